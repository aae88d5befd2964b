/*
 * Shows the revive prompt after a stage is lost. OnShow resets the countdown to
 * Define.ResurgenceTime, hides the give-up button and sets localized text. It then sends failure
 * analytics keyed by stage, wave and weapon. Each frame OnUpdate counts down, shows the rounded
 * seconds, and reveals give-up once Define.ShowButtonTime has passed. When the timer reaches zero
 * it returns to the Main scene. Revive plays a rewarded ad whose completion calls
 * PlayerSystem.OnResurgence and closes the panel. Give-up stops the sword sound, clears IsRotate
 * and loads Main.
 */
using DG.Tweening;
using Garvotro.GameLogic;
using ServerBase.Config;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ResurgencePanel : UIPanelBehaviour
{
    private Text countdown = null;
    private Text resurgence = null;
    private Text giveUp = null;
    private ButtonEffect giveUpButton = null;
    /// <summary>
    /// This holds the seconds left before the automatic return to Main. OnShow resets it because
    /// the same panel instance can be shown again.
    /// </summary>
    private float time = Define.ResurgenceTime;
    /// <summary>
    /// This counts up from zero on each show, and the give-up button is revealed when it reaches
    /// Define.ShowButtonTime.
    /// </summary>
    private float giveUpShowTime = 0;

    protected override void OnAwake()
    {
        resurgence = t.Find("ResurgenceButton/Text").GetComponent<Text>();
        giveUp = t.Find("GiveUpButton/Text").GetComponent<Text>();
        countdown = t.Find("Countdown").GetComponent<Text>();
        t.Find("ResurgenceButton").GetComponent<ButtonEffect>().AddListener(OnResurgenceClick, true);
        giveUpButton = t.Find("GiveUpButton").GetComponent<ButtonEffect>();
        giveUpButton.AddListener(OnGiveUpClick, true);
    }

    protected override void OnShow(params object[] args)
    {
        // Give-up stays hidden at first so that the revive button is the only choice during the
        // opening delay.
        giveUpButton.gameObject.SetActive(false);
        giveUpShowTime = 0;
        time = Define.ResurgenceTime;
        SetLanguage();

        GarvotroAnalyticsManager.Instance.LogEventToken("");
        GarvotroManager.Instance.ImpressionLogEventByGarvotro("Revive");//出示Revive广告时播放 
        GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Stage", "fail_level", PlayerSystem.Stage.ToString(), "");//玩家在主线关卡失败结算页面触发
        GarvotroAnalyticsManager.Instance.LogEventToken("");
        SDKManager.GetInstance().SetAnalytics("fail_level");
        // These keys join the Failed_Level prefix with the stage number and optional suffixes. For
        // example, stage 3 and wave 2 give the prefix followed by "3_2".
        SDKManager.GetInstance().SetAnalytics(Define.Failed_Level + PlayerSystem.Stage + "_" + PlayerSystem.Wave);
        SDKManager.GetInstance().SetAnalytics(Define.Failed_Level + PlayerSystem.Stage);
        SDKManager.GetInstance().SetAnalytics(Define.Failed_Level + PlayerSystem.Stage + "_Weapon_" + PlayerSystem.WeaponID); 
    }

    protected override void OnRegEvent()
    {
    }

    protected override void OnUnregEvent()
    {
    }

    /// <summary>
    /// The rules match the other panels: the callback needs ad type 0 closed with success and a
    /// pending ResurgencePanelRevive reward, and it clears RewardType before reviving.
    /// </summary>
    private void LightgameChannal_adCallBack(com.valvito.LightGame.ADEventArgs au)
    {
        if ((int)au.type == 0 && au.code == com.valvito.LightGame.ADCode.CloseWithSucceed)
        {
            if (PlayerSystem.RewardType == Define.RewardType.ResurgencePanelRevive)
            {
                PlayerSystem.RewardType = Define.RewardType.None;
                OnWatchVideoFinished();
            }

        }
    }

    protected override void OnUpdate()
    {
        time -= Time.deltaTime;
        giveUpShowTime += Time.deltaTime;
        // The value shown is rounded, not truncated. For example, 4.6 seconds left displays as 5.
        countdown.text = Mathf.Round(time).ToString();
        if (time <= 0)
        {
            // Running out of time is handled the same as giving up, except that the give-up
            // analytics are skipped.
            AudioManager.GetInstance().SoundStop("PlayerSwordSkill");
            PlayerSystem.IsRotate = false;
            SceneManager.LoadScene("Main");
        }
        // The activeSelf check means the button is switched on only once, not again on every later
        // frame.
        if (giveUpShowTime >= Define.ShowButtonTime)
        {
            if (giveUpButton.gameObject.activeSelf == false)
            {
                giveUpButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Besides setting the text, the revive label is moved: it sits at y 0 for Chinese and at y -14
    /// for other languages.
    /// </summary>
    private void SetLanguage()
    {
        SystemLanguage language = PlayerSystem.Language;
        switch (language)
        {
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                resurgence.text = Conf.LanguageReference[23].Chinese;
                resurgence.transform.localPosition = new Vector3(40, 0, 0);
                giveUp.text = Conf.LanguageReference[24].Chinese;
                break;
            default:
                resurgence.text = Conf.LanguageReference[23].English;
                resurgence.transform.localPosition = new Vector3(40, -14, 0);
                giveUp.text = Conf.LanguageReference[24].English;
                break;
        }
    }

    private void OnResurgenceClick()
    {
        // The revive happens only when the ad calls back into OnWatchVideoFinished.
        GarvotroManager.Instance.PlayRewardAd("Revive", OnWatchVideoFinished);//奖励广告的γ标识为“Revive” 
    }

    /// <summary>
    /// The player is revived through PlayerSystem.OnResurgence, the revive is logged with the
    /// Revive_Level prefix plus stage and wave, and the panel closes so play resumes.
    /// </summary>
    private void OnWatchVideoFinished()
    {
        GarvotroAnalyticsManager.Instance.LogEventToken("");
        PlayerSystem.OnResurgence();
        SDKManager.GetInstance().SetAnalytics(Define.Revive_Level + PlayerSystem.Stage + "_" + PlayerSystem.Wave);
        UIManager.ClosePanel<ResurgencePanel>(); 
    }

    /// <summary>
    /// The sound and the rotation flag are cleared before leaving the scene, the same as when the
    /// countdown expires. Only this path sends the "Level_Qui" analytics.
    /// </summary>
    private void OnGiveUpClick()
    {
        AudioManager.GetInstance().SoundStop("PlayerSwordSkill");
        PlayerSystem.IsRotate = false;

        SDKManager.GetInstance().SetAnalytics("Level_Qui");
        SceneManager.LoadScene("Main");
    }
}
