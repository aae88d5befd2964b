/*
 * Runs the skin shop panel. On first show it builds one SkinItem per configured skin, and on each
 * show it sets the diamond count and next unlock price and slides its widgets in with tweens.
 * Unlocking with diamonds or through a reward ad both pick a random ID from
 * PlayerSystem.GetUnlockSkins, grant and select it, and raise the skin and selected-skin
 * refreshes. They then remove that ID from the player's stored comma-separated skin index. The
 * base positions captured in OnAwake are the targets for every slide in and out.
 */
using DG.Tweening;
using ServerBase.Config;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 皮肤面板
/// </summary>
public class SkinPanel : UIPanelBehaviour
{
    private Transform background;           //背景
    private Transform scrollView;           //滚动视图
    private Transform content;              //视口
    private Transform diamond;              //钻石图标
    private Text diamondText;               //钻石数量
    private Text needDiamondText;           //需要的钻石数量
    private Text unlockText;                //解锁的文本
    private Text videoUnlockText;           //看广告解锁的文本
    private List<SkinItem> skinItems = new List<SkinItem>();                    //皮肤道具列表
    private ButtonEffect unlockButton;        //解锁按钮
    private ButtonEffect videoUnlockButton;   //看广告解锁按钮
    private ButtonEffect closeButton;         //关闭按钮

    /// <summary>
    /// These layout positions are captured once in OnAwake; OnShow and OnCloseClick offset from
    /// them, so they must stay fixed while a slide is running.
    /// </summary>
    private Vector3 backgroundPosition;         //背景位置
    private Vector3 scrollViewPosition;         //滚动视图位置
    private Vector3 diamondPosition;            //钻石图标位置
    private Vector3 unlockButtonPosition;       //解锁按钮位置
    private Vector3 videoUnlockButtonPosition;  //看广告解锁按钮位置
    private Vector3 closeButtonPosition;        //关闭按钮位置

    /// <summary>
    /// Price of the next unlock tier, set by SetContent and checked by OnUnlockClick.
    /// </summary>
    private int price;                          //当前价格

    /// <summary>
    /// These give the pulse in OnUpdate: scale = 1 + |sin(radian × 3)| × 0.1, so the button swings
    /// between 1.0 and 1.1 about every 1.05 seconds.
    /// </summary>
    private float newSkinScaleSpeed = 3;        //新皮肤动画运行速度
    private float newSkinScale = 0.1f;          //新皮肤放大范围
    private float radian = 0;                   //弧度

    protected override void OnAwake()
    {
        background = t.Find("Background");
        backgroundPosition = background.transform.localPosition;
        scrollView = t.Find("ScrollView");
        scrollViewPosition = scrollView.transform.localPosition;
        content = t.Find("ScrollView/Viewport/Content");
        diamond = t.Find("Diamond");
        diamondPosition = diamond.localPosition;
        diamondText = diamond.transform.Find("Text").GetComponent<Text>();
        needDiamondText = t.Find("UnlockButton/Diamond").GetComponent<Text>();
        unlockText = t.Find("UnlockButton/Text").GetComponent<Text>();
        videoUnlockText = t.Find("VideoUnlockButton/Text").GetComponent<Text>();
        unlockButton = t.Find("UnlockButton").GetComponent<ButtonEffect>();
        unlockButtonPosition = unlockButton.transform.localPosition;
        unlockButton.AddListener(OnUnlockClick, true);
        videoUnlockButton = t.Find("VideoUnlockButton").GetComponent<ButtonEffect>();
        videoUnlockButtonPosition = videoUnlockButton.transform.localPosition;
        videoUnlockButton.AddListener(OnVideoUnlockClick, true);
        closeButton = t.Find("CloseButton").GetComponent<ButtonEffect>();
        closeButtonPosition = closeButton.transform.localPosition;
        closeButton.AddListener(OnCloseClick, false);
    }

    protected override void OnRegEvent()
    {
        PlayerSystem.EventRefreshSkin += PlayerSystem_EventRefreshSkin;
    }

    protected override void OnUnregEvent()
    {
        PlayerSystem.EventRefreshSkin -= PlayerSystem_EventRefreshSkin;
    }

    /// <summary>
    /// Redraws the price area and diamond count whenever the player's skins change.
    /// </summary>
    private void PlayerSystem_EventRefreshSkin()
    {
        SetContent();
    }

    private void LightgameChannal_adCallBack(com.valvito.LightGame.ADEventArgs au)
    {
        if (au.type == com.valvito.LightGame.ADType.Video &&
            au.code == com.valvito.LightGame.ADCode.CloseWithSucceed &&
            PlayerSystem.RewardType == Define.RewardType.SkinPanelUnlockSkin)
        {
            PlayerSystem.RewardType = Define.RewardType.None;
            OnWatchUnlockSkinVideoFinished();
        }
    }

    protected override void OnShow(params object[] args)
    {
        SDKManager.GetInstance().SetAnalytics("impression_Videoskin");
        GarvotroManager.Instance.ImpressionLogEventByGarvotro("Videoskin");
        GarvotroAnalyticsManager.Instance.LogEventToken("");

        //发送打开皮肤面板的事件
        PlayerSystem.OnOpenSkinPanel(true);

        // Items are built only while the list is empty, so later shows reuse the same items
        // instead of duplicating them.
        List<ItemReference> list = GlobalConfig.GetSkinList();
        if (skinItems.Count <= 0)
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/SkinItem");
            for (int i = 0; i < list.Count; i++)
            {
                ItemReference item = list[i];
                GameObject go = Instantiate(prefab);
                go.transform.SetParent(content);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.name = item.ID.ToString();

                // AddComponent runs the item's Awake, which finds its children and registers
                // listeners, so SetContent can be called right after.
                SkinItem skinItem = go.AddComponent<SkinItem>();
                skinItem.SetContent(item);
                skinItems.Add(skinItem);
            }
        }
        // Refreshed on every show, since diamonds and unlocks may have changed while the panel was
        // hidden.
        SetContent();
        SetLanguage();

        // Each widget starts off-screen, 1000 units below or 500 units above its base position,
        // and the tweens below move only Y back to the base in 0.5 seconds. For example, a base Y
        // of 200 starts the background at -800.
        background.localPosition = backgroundPosition - new Vector3(0, 1000f);
        scrollView.localPosition = scrollViewPosition - new Vector3(0, 1000f);
        diamond.localPosition = diamondPosition + new Vector3(0, 500f);
        unlockButton.transform.localPosition = unlockButtonPosition - new Vector3(0, 1000f);
        videoUnlockButton.transform.localPosition = videoUnlockButtonPosition - new Vector3(0, 1000f);
        closeButton.transform.localPosition = closeButtonPosition + new Vector3(0, 500f);

        background.DOLocalMoveY(backgroundPosition.y, 0.5f, false);
        scrollView.DOLocalMoveY(scrollViewPosition.y, 0.5f);
        diamond.DOLocalMoveY(diamondPosition.y, 0.5f);
        unlockButton.transform.DOLocalMoveY(unlockButtonPosition.y, 0.5f);
        videoUnlockButton.transform.DOLocalMoveY(videoUnlockButtonPosition.y, 0.5f);
        closeButton.transform.DOLocalMoveY(closeButtonPosition.y, 0.5f);
    }

    protected override void OnUpdate()
    {
        // radian holds the seconds accumulated while the panel updates and is never reset, so the
        // pulse keeps its phase across shows.
        radian += Time.deltaTime;
        float offset = Mathf.Sin(radian * newSkinScaleSpeed) * newSkinScale;
        videoUnlockButton.transform.localScale = Vector3.one + Vector3.one * Mathf.Abs(offset);
    }

    /// <summary>
    /// 设置内容
    /// </summary>
    private void SetContent()
    {
        diamondText.text = PlayerSystem.Diamond.ToString();

        // The next tier is reference number count + 1: with 2 skins unlocked and 5 price entries,
        // entry 3 is used. Once the count reaches the list length, both unlock buttons are hidden.
        int count = PlayerSystem.GetSkinUnlockCount();
        List<SkinPriceReference> list = GlobalConfig.GetSkinPriceList();
        if (count < list.Count)
        {
            SkinPriceReference reference = GlobalConfig.GetSkinPriceReference(count + 1);
            price = reference.Price;
            needDiamondText.text = reference.Price.ToString();
            // Red marks a price the player cannot yet afford.
            needDiamondText.color = reference.Price > PlayerSystem.Diamond ? Color.red : Color.white;

            unlockButton.gameObject.SetActive(true);
            videoUnlockButton.gameObject.SetActive(true);
        }
        else
        {
            unlockButton.gameObject.SetActive(false);
            videoUnlockButton.gameObject.SetActive(false);
        }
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
                    unlockText.text = Conf.LanguageReference[62].Chinese;
                    videoUnlockText.text = Conf.LanguageReference[62].Chinese;
                    break;
                }
            default:
                {
                    unlockText.text = Conf.LanguageReference[62].English;
                    videoUnlockText.text = Conf.LanguageReference[62].English;
                    break;
                }
        }
    }

    /// <summary>
    /// 解锁按钮点击
    /// </summary>
    private void OnUnlockClick()
    {
        // Below the price the click does nothing; diamonds are spent only after this check.
        if (PlayerSystem.Diamond >= price)
        {
            SDKManager.GetInstance().SetAnalytics("click_Diamondskin");
            GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Main", "click", "Diamondskin", "");
            List<int> list = PlayerSystem.GetUnlockSkins();
            // Random.Range with int bounds excludes the maximum, so any index from 0 to Count - 1
            // is possible; the list must not be empty, or list[0] throws.
            int index = UnityEngine.Random.Range(0, list.Count);
            int id = list[index];
            // Diamonds are taken and stored before the skin is granted, so a grant always follows
            // a successful deduction.
            PlayerSystem.Diamond -= price;
            PlayerSystem.SetDiamond(PlayerSystem.Diamond);
            PlayerSystem.SetSkin(id, true);
            PlayerSystem.OnRefreshSkin();
            PlayerSystem.SetSelectSkin(id);
            PlayerSystem.OnRefreshSelectSkin(id);
            RefreshGetSkin(id);
        }
    }

    /// <summary>
    /// 看广告按钮点击
    /// </summary>
    private void OnVideoUnlockClick()
    {
        // OnWatchUnlockSkinVideoFinished is handed to the ad player as its completion callback; no
        // diamonds are involved on this path.
        GarvotroManager.Instance.PlayRewardAd("Videoskin", OnWatchUnlockSkinVideoFinished);
    }

    /// <summary>
    /// 看广告完成
    /// </summary>
    private void OnWatchUnlockSkinVideoFinished()
    {
        SDKManager.GetInstance().SetAnalytics("click_Videoskin");
        GarvotroAnalyticsManager.Instance.LogEventToken("");
        // Makes the same random grant as OnUnlockClick without spending diamonds, and the same
        // non-empty list requirement applies.
        List<int> list = PlayerSystem.GetUnlockSkins();
        int index = UnityEngine.Random.Range(0, list.Count);
        int id = list[index];
        PlayerSystem.SetSkin(id, true);
        PlayerSystem.OnRefreshSkin();
        PlayerSystem.SetSelectSkin(id);
        PlayerSystem.OnRefreshSelectSkin(id);
        RefreshGetSkin(id);
    }

    /// <summary>
    /// 关闭按钮点击
    /// </summary>
    private void OnCloseClick()
    {
        //清除新皮肤
        PlayerSystem.OnRefreshNewSkin();
        //发送关闭皮肤面板的事件
        PlayerSystem.OnOpenSkinPanel(false);

        // Reverses the OnShow slide. All six tweens last 0.5 seconds, so the panel closes when the
        // close button's tween completes, at the same time as the others.
        background.DOLocalMoveY(backgroundPosition.y - 1000f, 0.5f, false);
        scrollView.DOLocalMoveY(scrollViewPosition.y - 1000f, 0.5f);
        diamond.DOLocalMoveY(diamondPosition.y + 500f, 0.5f);
        unlockButton.transform.DOLocalMoveY(unlockButtonPosition.y - 1000f, 0.5f);
        videoUnlockButton.transform.DOLocalMoveY(videoUnlockButtonPosition.y - 1000f, 0.5f);
        closeButton.transform.DOLocalMoveY(closeButtonPosition.y + 500f, 0.5f).OnComplete(() =>
        {
            UIManager.ClosePanel<SkinPanel>();
        });
    }

    /// <summary>
    /// 刷新获得的皮肤
    /// </summary>
    private void RefreshGetSkin(int skinId)
    {
        //已有的皮肤
        string[] propertyArr = PlayerSystem.GetSkinIndex.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        //遍历并去除已选择的皮肤
        List<int> skinIdList = new List<int>();
        // For example, a stored index of "3,5,7" with skinId 5 gives the list 3, 7. Empty entries
        // such as in "3,,7" are dropped by RemoveEmptyEntries, and a non-numeric entry makes
        // int.Parse throw.
        for (int j = 0; j < propertyArr.Length; j++)
        {
            int id = int.Parse(propertyArr[j]);
            if (id != skinId)
            {
                skinIdList.Add(id);
            }
        }

        //设置新的获得皮肤
        StringBuilder stringBuilder = new StringBuilder();
        // Rebuilds the comma-separated form with no trailing comma, so 3 and 7 become "3,7".
        for (int i = 0; i < skinIdList.Count; i++)
        {
            if (i > 0)
            {
                stringBuilder.Append(string.Format(",{0}", skinIdList[i]));
            }
            else
            {
                stringBuilder.Append(skinIdList[i]);
            }
        }
        //设置到本地
        PlayerSystem.SetGetSkinIndex(stringBuilder.ToString());
    }
}
