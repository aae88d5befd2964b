/*
 * Calculates and pays out offline gold when the player returns to the game. OnShow takes the time
 * since PlayerSystem.ApplicationQuitTime and counts whole five-minute units, capped at ten. It
 * multiplies that count by the Offline value of the level reference for PlayerSystem.OfflineLevel
 * and keeps the result in the gold field. Collect adds that amount. Triple plays a rewarded ad,
 * and its completion callback adds three times the amount. Both paths save the new gold, raise the
 * refresh events and close the panel, so OnShow must run before either button is clicked.
 */
using DG.Tweening;
using Game;
using Garvotro.GameLogic;
using ServerBase.Config;
using System;
using UnityEngine;
using UnityEngine.UI;

public class OfflinePanel : UIPanelBehaviour
{
    private Text title = null;
    private Text subTitle = null;
    private Text goldText = null;
    private Text trible = null;
    private Text collect = null;
    private ButtonEffect tribleButton = null;
    private ButtonEffect collectButton = null;
    /// <summary>
    /// The pulse goes from scale 1 up to 1 + tribleScale (1.2) and back. Taking the absolute value
    /// of the sine makes it repeat every pi / tribleScaleSpeed, about 1.57 seconds.
    /// </summary>
    private float tribleScaleSpeed = 2.0f;
    private float tribleScale = 0.2f;
    /// <summary>
    /// This is the base amount fixed in OnShow. The collect path pays it once and the ad path pays
    /// it three times.
    /// </summary>
    private int gold = 0;
    private float time = 0;
    private float radian = 0;

    protected override void OnAwake()
    {
        title = t.Find("Title").GetComponent<Text>();
        subTitle = t.Find("SubTitle").GetComponent<Text>();
        goldText = t.Find("Gold").GetComponent<Text>();
        trible = t.Find("TribleButton/Text").GetComponent<Text>();
        collect = t.Find("CollectButton/Text").GetComponent<Text>();
        tribleButton = t.Find("TribleButton").GetComponent<ButtonEffect>();
        tribleButton.AddListener(OnTribleClick, true);
        collectButton = t.Find("CollectButton").GetComponent<ButtonEffect>();
        collectButton.AddListener(OnCollectClick, true);
    }

    protected override void OnShow(params object[] args)
    {
        TimeSpan timeSpan = DateTime.Now - PlayerSystem.ApplicationQuitTime;
        // Convert.ToInt32 rounds the minutes before the integer division. For example, 37.6
        // minutes rounds to 38, and 38 / 5 gives 7 units.
        int times = Convert.ToInt32(timeSpan.TotalMinutes) / 5;
        // The cap means anything beyond 50 minutes away pays the same as 50 minutes.
        if (times > 10)
        {
            times = 10;
        }
        LevelReference reference = GlobalConfig.GetLevelReference(PlayerSystem.OfflineLevel);
        // For example, an Offline value of 20 with 7 units gives 140 gold.
        gold = reference.Offline * times;
        goldText.text = gold.ToString();
        SetLanguage();

        GarvotroAnalyticsManager.Instance.LogEventToken("");//在弹出三倍领取的页面触发 
        GarvotroManager.Instance.ImpressionLogEventByGarvotro("OfflineTriple");//出示离线领取 
    }

    /// <summary>
    /// Both Chinese variants read the Chinese column of language entries 41 to 44, and every other
    /// language falls back to English.
    /// </summary>
    private void SetLanguage()
    {
        SystemLanguage language = PlayerSystem.Language;
        switch (language)
        {
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                title.text = Conf.LanguageReference[41].Chinese;
                subTitle.text = Conf.LanguageReference[42].Chinese;
                trible.text = Conf.LanguageReference[43].Chinese;
                collect.text = Conf.LanguageReference[44].Chinese;
                break;
            default:
                title.text = Conf.LanguageReference[41].English;
                subTitle.text = Conf.LanguageReference[42].English;
                trible.text = Conf.LanguageReference[43].English;
                collect.text = Conf.LanguageReference[44].English;
                break;
        }
    }

    protected override void OnRegEvent()
    {
    }

    protected override void OnUnregEvent()
    {
    }

    /// <summary>
    /// The callback acts only on a successful close of ad type 0 while the pending reward is this
    /// panel's triple. It resets RewardType to None before paying, so a repeated callback cannot
    /// pay twice.
    /// </summary>
    private void LightgameChannal_adCallBack(com.valvito.LightGame.ADEventArgs au)
    {
        if ((int)au.type == 0 && au.code == com.valvito.LightGame.ADCode.CloseWithSucceed)
        {
            if (PlayerSystem.RewardType == Define.RewardType.OfflinePanelTrible)
            {
                PlayerSystem.RewardType = Define.RewardType.None;
                OnWatchVideoFinished();
            }

        }
    }

    protected override void OnUpdate()
    {
        radian += Time.deltaTime;
        // The radian value grows without bound. Only its sine is used, so the scale stays between
        // 1 and 1.2.
        float scale = Mathf.Sin(radian * tribleScaleSpeed) * tribleScale;
        tribleButton.transform.localScale = Vector3.one + Vector3.one * Mathf.Abs(scale);
    }

    private void OnTribleClick()
    {
        // OnWatchVideoFinished is passed as the completion callback. Nothing is granted until the
        // ad reports back.
        GarvotroManager.Instance.PlayRewardAd("OfflineTriple", OnWatchVideoFinished);//奖励广告的γ标识为“OfflineTriple” 
    }

    private void OnWatchVideoFinished()
    {
        GarvotroAnalyticsManager.Instance.LogEventToken("");
        // The gold is added to PlayerSystem.Gold, then written back through SetGold, and only then
        // are the listeners refreshed, so they read the new total.
        PlayerSystem.Gold += gold * 3;
        PlayerSystem.SetGold(PlayerSystem.Gold);
        PlayerSystem.OnRefreshGold();
        PlayerSystem.OnRefreshMainPanel();
        UIManager.ClosePanel<OfflinePanel>();
    }

    private void OnCollectClick()
    {
        // This is the same sequence as the ad path, but it pays the base amount once.
        PlayerSystem.Gold += gold;
        PlayerSystem.SetGold(PlayerSystem.Gold);
        PlayerSystem.OnRefreshGold();
        PlayerSystem.OnRefreshMainPanel();
        UIManager.ClosePanel<OfflinePanel>();
    }
}
