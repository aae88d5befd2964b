/*
 * Fills one day cell in the sign-in grid from a SignReference. It shows the gold icon when the
 * item type is 2 and leaves the icon as it is otherwise. It also sets the reward amount and the
 * localized day title.
 */
using ServerBase.Config;
using UnityEngine;
using UnityEngine.UI;


public class SignItem : UIPanelBehaviour
{
    private Text title = null;
    private Text count = null;
    private Image icon = null;
    private GameObject received = null;

    protected override void OnAwake()
    {
        title = t.Find("Title").GetComponent<Text>();
        count = t.Find("Count").GetComponent<Text>();
        icon = t.Find("Icon").GetComponent<Image>();
        received = t.Find("Received").gameObject;
    }

    public void SetContent(SignReference signReference, int signDays, int index)
    {
        switch (signReference.ItemType)
        {
            case 2://金币
                Global.SetSprite(icon, "Item", "Gold", false);
                break;
            default:
                break;
        }
        count.text = signReference.Reward.ToString();
        SystemLanguage language = PlayerSystem.Language;
        switch (language)
        {
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                title.text = signReference.DayChinese;
                break;
            default:
                title.text = signReference.DayEnglish;
                break;
        }
        // Cells with an index below signDays show as received. For example, with signDays 3, cells
        // 0, 1 and 2 are marked.
        received.SetActive(index < signDays);
    }

}
