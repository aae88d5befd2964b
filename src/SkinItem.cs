/*
 * Shows one skin in the skin list and lets the player claim or select it. SetContent stores the
 * item reference and picks the icon, silhouette, highlight and claim button from the player's
 * ownership, fragment and selection state. Claiming plays a reward ad whose callback grants and
 * selects the skin, while selecting works only for owned skins. Both raise the select-skin
 * refresh, and every item answers it by redrawing from its stored reference.
 */
using Garvotro.GameLogic;
using ServerBase.Config;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 皮肤道具
/// </summary>
public class SkinItem : UIPanelBehaviour
{
    private Image icon;                         //图标
    private GameObject whiteCircle;             //白色背景
    private GameObject selectSkin;              //选择道具
    private Text count;                         //数量
    private ButtonEffect cliamButton;           //领取
    private Text claim;                         //领取按钮的文本
    private ItemReference itemReference;        //道具对象

    /// <summary>
    /// Runs from Awake, so the child lookups and click listeners are ready before the creating
    /// panel calls SetContent; the child names must match the prefab.
    /// </summary>
    protected override void OnAwake()
    {
        icon = t.Find("Icon").GetComponent<Image>();
        whiteCircle = t.Find("WhiteCircle").gameObject;
        selectSkin = t.Find("Select").gameObject;
        count = t.Find("Count").GetComponent<Text>();
        claim = t.Find("ClaimButton/Text").GetComponent<Text>();
        cliamButton = t.Find("ClaimButton").GetComponent<ButtonEffect>();
        cliamButton.AddListener(OnCliamClick, true);
        GetComponent<ButtonEffect>().AddListener(OnChoiceClick, false);
    }

    /// <summary>
    /// Registered in Awake and removed in OnDestroy, so inactive items still receive the event.
    /// </summary>
    protected override void OnRegEvent()
    {
        PlayerSystem.EventRefreshSelectSkin += PlayerSystemEventRefreshSelectSkin;
    }

    protected override void OnUnregEvent()
    {
        PlayerSystem.EventRefreshSelectSkin -= PlayerSystemEventRefreshSelectSkin;
    }

    /// <summary>
    /// The skin ID is ignored; every item redraws from its own stored reference, so SetContent must
    /// have run once before this event fires.
    /// </summary>
    private void PlayerSystemEventRefreshSelectSkin(int skinID)
    {
        SetContent(itemReference);
    }

    private void LightgameChannal_adCallBack(com.valvito.LightGame.ADEventArgs au)
    {
        if (PlayerSystem.UnlockSkinID == itemReference.ID &&
            au.type == com.valvito.LightGame.ADType.Video &&
            au.code == com.valvito.LightGame.ADCode.CloseWithSucceed &&
            PlayerSystem.RewardType == Define.RewardType.SkinPanelGetSkin)
        {
            PlayerSystem.RewardType = Define.RewardType.None;
            OnWatchVideoFinished();
        }
    }

    /// <summary>
    /// 设置皮肤道具内容
    /// </summary>
    /// <param name="reference">道具配置文件</param>
    public void SetContent(ItemReference reference)
    {
        itemReference = reference;
        whiteCircle.SetActive(reference.ID == PlayerSystem.SelectSkin);
        selectSkin.SetActive(reference.ID == PlayerSystem.SelectSkin);
        int skinFragment = PlayerSystem.GetSkinFragment(reference.ID);
        // There are three display cases: unowned with enough fragments shows the claim button,
        // unowned with too few shows the silhouette, and owned shows the normal icon. For example,
        // 3 fragments with a compose count of 5 falls into the silhouette case.
        if (!PlayerSystem.GetSkin(reference.ID))
        {
            Global.SetSprite(icon, "Skin", reference.Icon, true);
            if (skinFragment >= reference.ComposeCount)
            {
                cliamButton.gameObject.SetActive(true);
                count.gameObject.SetActive(false);
                GarvotroAnalyticsManager.Instance.LogEventToken("");
            }
            else
            {
                Global.SetSprite(icon, "Skin", reference.Shadow, true);
                cliamButton.gameObject.SetActive(false);
                count.gameObject.SetActive(false);
                // Builds the progress text as fragments over required, for example 3/5.
                count.text = skinFragment + "/" + reference.ComposeCount;
            }
        }
        else
        {
            Global.SetSprite(icon, "Skin", reference.Icon, true);
            cliamButton.gameObject.SetActive(false);
            count.gameObject.SetActive(false);
        }

        SetLanguage();
    }
    /// <summary>
    /// 设置语言
    /// </summary>
    private void SetLanguage()
    {
        SystemLanguage systemLanguage = PlayerSystem.Language;

        switch (systemLanguage)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                {
                    claim.text = Conf.LanguageReference[32].Chinese;
                    break;
                }
            default:
                {
                    claim.text = Conf.LanguageReference[32].English;
                    break;
                }
        }
    }

    /// <summary>
    /// 领取按钮点击
    /// </summary>
    private void OnCliamClick()
    {
        // Stores the skin being claimed before the ad starts, and OnWatchVideoFinished is passed
        // as the completion callback.
        PlayerSystem.UnlockSkinID = itemReference.ID;
        GarvotroManager.Instance.PlayRewardAd("Claimskin", OnWatchVideoFinished);
    }

    /// <summary>
    /// 观看广告完成
    /// </summary>
    private void OnWatchVideoFinished()
    {
        GarvotroAnalyticsManager.Instance.LogEventToken("");
        // Grants the skin, then makes it the selected skin, and raises the refresh event last so
        // every item redraws against the updated state.
        PlayerSystem.SetSkin(itemReference.ID, true);
        PlayerSystem.SelectSkin = itemReference.ID;
        PlayerSystem.SetSelectSkin(PlayerSystem.SelectSkin);
        SDKManager.GetInstance().SetAnalytics("Get_Skin" + itemReference.ID);
        PlayerSystem.OnRefreshSelectSkin(itemReference.ID);
    }

    /// <summary>
    /// 选择按钮点击
    /// </summary>
    private void OnChoiceClick()
    {
        // Clicks on unowned skins do nothing here.
        if (PlayerSystem.GetSkin(itemReference.ID))
        {
            PlayerSystem.SelectSkin = itemReference.ID;
            PlayerSystem.SetSelectSkin(PlayerSystem.SelectSkin);
            PlayerSystem.OnRefreshSelectSkin(itemReference.ID);
        }
    }
}
