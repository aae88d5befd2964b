/*
 * One tile in the buff picker. SetContent shows the buff's icon and its localized name. A click is
 * ignored unless PlayerSystem currently allows buff clicks; otherwise it records this tile as the
 * chosen buff and raises the selection and take-effect notifications.
 */
using ServerBase.Config;
using UnityEngine;
using UnityEngine.UI;

public class BuffItem : UIPanelBehaviour
{
    private Image image;
    private Text title;
    private ButtonEffect button;
    public BuffReference Reference;

    protected override void OnAwake()
    {
        image = this.GetComponent<Image>();
        title = t.Find("Title").GetComponent<Text>();
        button = this.GetComponent<ButtonEffect>();
        // Passing false turns off ButtonEffect's press-scale tween for this tile, though the click
        // sound and vibration still play.
        button.AddListener(OnClick,false);
    }

    public void SetContent(BuffReference reference)
    {
        Reference = reference;
        Global.SetSprite(image,"Buff", reference.BuffIcon, false);
        switch (PlayerSystem.Language)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                title.text = reference.ChineseName;
                break;
            default:
                title.text = reference.EnglishName;
                break;
        }
    }

    private void OnClick()
    {
        if (PlayerSystem.IsCanClickBuffButton == false)
        {
            return;
        }

        // The flag is cleared before anything else, so further taps return early and cannot add
        // the tile again until PlayerSystem.IsCanClickBuffButton is set true elsewhere.
        PlayerSystem.IsCanClickBuffButton = false;
        PlayerSystem.SelectBuffItems.Add(this);
        PlayerSystem.OnSelectBuff(this);
        PlayerSystem.OnBuffTakeEffect();
    }

}
