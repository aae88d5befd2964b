/*
 * Shows the end-of-stage result. OnShow reads args[0] as a win flag. On a win it rolls six
 * configured reward slots for the current stage. Skin and weapon fragments update a progress bar,
 * and fragments that complete a skin or weapon open a new-item panel after one second. All other
 * rewards become entries in the scroll list. Pass analytics are then sent, PlayerSystem.Stage
 * advances unless it is already the last stage, and the text is localized. Double reward plays a
 * rewarded ad that doubles the listed entries and then loads Main. The claim button appears after
 * Define.ShowSkipButtonTime and loads Main at once.
 */
using DG.Tweening;
using Game;
using Garvotro.GameLogic;
using ServerBase.Config;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettlementPanel : UIPanelBehaviour
{
    private Transform scrollView = null;
    private Transform content = null;
    private Text title = null;
    private Text subTitle = null;
    private Text doubleRewardText = null;
    private Text claim = null;
    private Image sliderBackground = null;
    private Image sliderForeground = null;
    private Text percent = null;
    private GameObject item = null;
    private Image icon = null;
    private ButtonEffect doubleRewardButton = null;
    private ButtonEffect claimButton = null;
    /// <summary>
    /// These set the pulse of the double-reward button. Its scale swings between 1 and 1.2, and the
    /// pattern repeats about every 1.57 seconds.
    /// </summary>
    private float doubleRewardScaleSpeed = 2.0f;
    private float doubleRewardScale = 0.2f;
    private List<Sprite> sprites = null;
    /// <summary>
    /// These keep the ID of the last fragment item granted. ShowSkinPanel and ShowWeaponPanel read
    /// them later, after a delay started with Invoke.
    /// </summary>
    private int skinID = 0;
    private int weaponItemID = 0;
    /// <summary>
    /// This holds only the non-fragment rewards, so the ad callback can redraw them doubled.
    /// </summary>
    private List<Reward> rewards = null;
    /// <summary>
    /// SetReward sets these flags when it grants a fragment, and OnShow reads them to choose the
    /// layout with or without the progress bar.
    /// </summary>
    private bool isHaveSkinFragment = false;
    private bool isHaveWeaponFragment = false;
    private float radian = 0;
    private float time = 0;
    private bool hasClickDoubleRewardFlg = false;


    protected override void OnAwake()
    {
        scrollView = t.Find("ScrollView");
        content = t.Find("ScrollView/Viewport/Content");
        title = t.Find("Title").GetComponent<Text>();
        subTitle = t.Find("SubTitle").GetComponent<Text>();
        doubleRewardText = t.Find("DoubleRewardButton/Text").GetComponent<Text>();
        claim = t.Find("ClaimButton/Text").GetComponent<Text>();
        sliderBackground = t.Find("SliderBackground").GetComponent<Image>();
        sliderForeground = t.Find("SliderForeground").GetComponent<Image>();
        percent = t.Find("Percent").GetComponent<Text>();
        item = t.Find("Item").gameObject;
        icon = t.Find("Item/Icon").GetComponent<Image>();
        doubleRewardButton = t.Find("DoubleRewardButton").GetComponent<ButtonEffect>();
        doubleRewardButton.AddListener(OnDoubleRewardClick, true);
        claimButton = t.Find("ClaimButton").GetComponent<ButtonEffect>();
        claimButton.AddListener(OnClaimClick, true);
    }

    protected override void OnShow(params object[] args)
    {
        claimButton.gameObject.SetActive(false);
        time = 0;
        // The caller must pass at least one argument. Convert.ToBoolean turns it into the win
        // flag.
        bool isWin = Convert.ToBoolean(args[0]);
        if (isWin)
        {
            // The list must exist before the SetReward calls, because SetReward appends
            // non-fragment rewards to it.
            rewards = new List<Reward>();
            RewardReference rewardReference = GlobalConfig.GetRewardReference(PlayerSystem.Stage);
            // Each slot is rolled on its own and in order. A later fragment of the same kind
            // replaces the icon, the stored ID and the progress animation set by an earlier one.
            SetReward(rewardReference.Item1, rewardReference.Item1Rate, rewardReference.Item1Count);
            SetReward(rewardReference.Item2, rewardReference.Item2Rate, rewardReference.Item2Count);
            SetReward(rewardReference.Item3, rewardReference.Item3Rate, rewardReference.Item3Count);
            SetReward(rewardReference.Item4, rewardReference.Item4Rate, rewardReference.Item4Count);
            SetReward(rewardReference.Item5, rewardReference.Item5Rate, rewardReference.Item5Count);
            SetReward(rewardReference.Item6, rewardReference.Item6Rate, rewardReference.Item6Count);
            // With a fragment, the scroll view sits at y 45 and the progress bar, item icon and
            // percentage are shown. Without one, the list moves up to y 80 and those elements are
            // hidden.
            if (isHaveSkinFragment || isHaveWeaponFragment)
            {
                scrollView.localPosition = new Vector3(14, 45, 0);
                subTitle.transform.localPosition = new Vector3(0, 222, 0);
                sliderBackground.gameObject.SetActive(true);
                sliderForeground.gameObject.SetActive(true);
                item.SetActive(true);
                percent.gameObject.SetActive(true);
            }
            else
            {
                scrollView.localPosition = new Vector3(14, 80, 0);
                subTitle.transform.localPosition = new Vector3(0, 222, 0);
                sliderBackground.gameObject.SetActive(false);
                sliderForeground.gameObject.SetActive(false);
                item.SetActive(false);
                percent.gameObject.SetActive(false);
            }

            GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Stage", "pass_level", PlayerSystem.Stage.ToString(), "");//玩家在主线任意节点 触发passed  
            // The stage is still the one just cleared here, so the extra event fires only for
            // clearing stage 10.
            if (PlayerSystem.Stage == 10)
            {
                GarvotroAnalyticsManager.Instance.LogEventToken("");
            }
            GarvotroAnalyticsManager.Instance.LogEventToken("");


            // The stage advances only while it is below the number of configured stages. For
            // example, with 5 stages, stage 4 becomes 5 and stage 5 stays at 5. The reward and
            // analytics above already used the cleared stage.
            List<StageReference> stageReferences = GlobalConfig.GetStateList();
            if (PlayerSystem.Stage < stageReferences.Count)
            {
                PlayerSystem.Stage++;
                PlayerSystem.SetStage(PlayerSystem.Stage);
            }
            GarvotroAnalyticsManager.Instance.LogEventToken("");
            SetLanguage();

            GarvotroManager.Instance.ImpressionLogEventByGarvotro("DoubleReward");//出示DoubleReward广告时播放 
        }
    }

    protected override void OnRegEvent()
    {
    }

    protected override void OnUnregEvent()
    {
        // ChangeMonsterHpLevel(true) runs when this panel's events are unregistered, not when it
        // is shown.
        PlayerSystem.ChangeMonsterHpLevel(true);
    }

    /// <summary>
    /// The callback needs ad type 0 closed with success and a pending SettlementPanelDoubleReward.
    /// It clears RewardType before doubling so the doubling happens only once.
    /// </summary>
    private void LightgameChannal_adCallBack(com.valvito.LightGame.ADEventArgs au)
    {
        if ((int)au.type == 0 && au.code == com.valvito.LightGame.ADCode.CloseWithSucceed)
        {
            if (PlayerSystem.RewardType == Define.RewardType.SettlementPanelDoubleReward)
            {
                PlayerSystem.RewardType = Define.RewardType.None;
                OnWatchVideoFinished();
            }

        }
    }

    protected override void OnUpdate()
    {
        radian += Time.deltaTime;
        float scale = Mathf.Sin(radian * doubleRewardScaleSpeed) * doubleRewardScale;
        doubleRewardButton.transform.localScale = Vector3.one + Vector3.one * Mathf.Abs(scale);
        // The comparison is strict, so the claim button appears on the first frame after
        // Define.ShowSkipButtonTime has passed.
        time += Time.deltaTime;
        if (time > Define.ShowSkipButtonTime)
        {
            if (claimButton.gameObject.activeSelf == false)
            {
                claimButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Both Chinese variants use the Chinese column of language entries 5, 59, 7 and 8, and every
    /// other language uses the English column.
    /// </summary>
    private void SetLanguage()
    {
        SystemLanguage language = PlayerSystem.Language;
        switch (language)
        {
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                title.text = Conf.LanguageReference[5].Chinese;
                subTitle.text = Conf.LanguageReference[59].Chinese;
                doubleRewardText.text = Conf.LanguageReference[7].Chinese;
                claim.text = Conf.LanguageReference[8].Chinese;
                break;
            default:
                title.text = Conf.LanguageReference[5].English;
                subTitle.text = Conf.LanguageReference[59].English;
                doubleRewardText.text = Conf.LanguageReference[7].English;
                claim.text = Conf.LanguageReference[8].English;
                break;
        }
    }

    /// <summary>
    /// The item reference is looked up before the roll. Random.Range(0, 1000) returns 0 to 999, and
    /// the slot succeeds when the result is at most itemRate. A rate of 0 gives a 1 in 1000 chance,
    /// and a rate of 999 or more always succeeds.
    /// </summary>
    private void SetReward(int itemID, int itemRate, int itemCount)
    {
        ItemReference itemReference = GlobalConfig.GetItemReference(itemID);
        if (UnityEngine.Random.Range(0, 1000) <= itemRate)
        {
            int itemType = itemReference.ItemType;
            switch (itemType)
            {
                // The new count is saved first, then the bar animates over 0.5 seconds from the
                // old count to the new one as a fraction of ComposeCount. For example, 3 stored
                // plus 2 gained with ComposeCount 10 moves the bar from 30% to 50%.
                case 7://皮肤碎片
                    isHaveSkinFragment = true;
                    skinID = itemReference.ID;
                    Global.SetSprite(icon, "Skin", itemReference.Icon, true);
                    icon.transform.localEulerAngles = Vector3.zero;
                    int skinFragment = PlayerSystem.GetSkinFragment(itemReference.ID);
                    int skinEndFragment = skinFragment + itemCount;
                    PlayerSystem.SetSkinFragment(itemReference.ID, skinEndFragment);
                    DOTween.To(delegate (float value)
                    {
                        sliderForeground.fillAmount = value / itemReference.ComposeCount;
                        percent.text = Convert.ToInt32((value / itemReference.ComposeCount) * 100f) + "%";
                    }, skinFragment, skinEndFragment, 0.5f);
                    // Reaching ComposeCount only schedules the skin panel. In this branch the
                    // saved fragment count is left as it is.
                    if (skinEndFragment >= itemReference.ComposeCount)
                    {
                        Invoke("ShowSkinPanel", 1f);
                    }
                    break;
                // This branch works like the skin branch, but the icon is tilted -45 degrees and
                // shown at 0.8 scale.
                case 8://武器碎片
                    isHaveWeaponFragment = true;
                    weaponItemID = itemReference.ID;
                    Global.SetSprite(icon, "Item", itemReference.Icon, 0.8f);
                    icon.transform.localEulerAngles = new Vector3(0, 0, -45f);
                    int weaponFragment = PlayerSystem.GetWeaponFragment(itemReference.ID);
                    int weaponEndFragment = weaponFragment + itemCount;
                    PlayerSystem.SetWeaponFragment(itemReference.ID, weaponEndFragment);
                    DOTween.To(delegate (float value)
                    {
                        sliderForeground.fillAmount = value / itemReference.ComposeCount;
                        percent.text = Convert.ToInt32((value / itemReference.ComposeCount) * 100f) + "%";
                    }, weaponFragment, weaponEndFragment, 0.5f);
                    // When a weapon's fragments reach ComposeCount, the weapon is unlocked, its
                    // fragment count is reset to 0, the new-weapon flag is set and the weapon
                    // panel is scheduled.
                    if (weaponEndFragment >= itemReference.ComposeCount)
                    {
                        WeaponReference weaponReference = GlobalConfig.GetWeaponReferenceByItemID(itemReference.ID);
                        PlayerSystem.SetWeapon(weaponReference.ID, true);
                        PlayerSystem.SetWeaponFragment(itemReference.ID, 0);
                        PlayerSystem.SetIsHaveNewWeaponUnlock(true);
                        Invoke("ShowWeaponPanel", 1f);
                        // The new ID is appended to the stored comma list, which is then parsed,
                        // sorted and rejoined. For example, "1,4" plus 3 becomes "1,3,4".
                        string[] ids = string.Format("{0},{1}", PlayerSystem.GetUnlockWeaponIds(), weaponReference.ID).Split(',');
                        List<int> weaponIDList = new List<int>();
                        for (int i = 0; i < ids.Length; i++)
                        {
                            weaponIDList.Add(int.Parse(ids[i]));
                        }
                        weaponIDList.Sort();
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < weaponIDList.Count; i++)
                        {
                            if (i > 0)
                            {
                                sb.Append(string.Format(",{0}", weaponIDList[i]));
                            }
                            else
                            {
                                sb.Append(weaponIDList[i]);
                            }
                        }
                        PlayerSystem.SetUnlockWeaponIds(sb.ToString());
                    }
                    break;
                default:
                    // Each ordinary reward becomes an Item entry under the list content, and a
                    // Reward record with its count is added so the ad path can double it.
                    GameObject itemGo = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/Item"));
                    itemGo.transform.SetParent(content);
                    itemGo.transform.localScale = Vector3.one;
                    Item itemScript = itemGo.AddComponent<Item>();
                    itemScript.SetContent(itemReference, itemCount);
                    Reward reward = new Reward();
                    reward.ItemReference = itemReference;
                    reward.Count = itemCount;
                    reward.Item = itemScript;
                    rewards.Add(reward);
                    break;
            }
        }
    }

    /// <summary>
    /// This is called by name through Invoke, so renaming the method breaks the call silently. It
    /// opens the skin panel for the stored skinID and closes this panel.
    /// </summary>
    private void ShowSkinPanel()
    {
        UIManager.ShowPanel<NewSkinPanel>(skinID);
        UIManager.ClosePanel<SettlementPanel>();
    }

    /// <summary>
    /// This logs the weapon-get click under both analytics services before opening the new-weapon
    /// panel and closing this one.
    /// </summary>
    private void ShowWeaponPanel()
    {
        SDKManager.GetInstance().SetAnalytics("click_Getweapon_" + weaponItemID);
        GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Stage", "click", string.Format("Getweapon_{0}", weaponItemID), "");
        UIManager.ShowPanel<NewWeaponPanel>(weaponItemID);
        UIManager.ClosePanel<SettlementPanel>();
    }

    private void OnDoubleRewardClick()
    {
        // The doubling is done only in OnWatchVideoFinished, when the ad calls back.
        GarvotroManager.Instance.PlayRewardAd("DoubleReward", OnWatchVideoFinished);//奖励广告的γ标识为“DoubleReward”
    }

    private void OnWatchVideoFinished()
    {
        // Only entries in the rewards list are redrawn as doubled. Fragments have already been
        // applied and are not doubled.
        for (int i = 0; i < rewards.Count; i++)
        {
            Reward reward = rewards[i];
            reward.Item.SetDoubleRewardContent(reward.ItemReference, reward.Count);
        }
        GarvotroAnalyticsManager.Instance.LogEventToken("");
        // The one-second delay gives the doubled values time to show before the scene changes.
        // LoadMainScene is called through Invoke by name.
        Invoke("LoadMainScene", 1.0f);
    }

    private void LoadMainScene()
    {
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Claiming does not pay anything extra. It only leaves for the Main scene.
    /// </summary>
    private void OnClaimClick()
    {
        SceneManager.LoadScene("Main");
    }

    private void OnClaimReal()
    {
        SceneManager.LoadScene("Main");
    }
}
