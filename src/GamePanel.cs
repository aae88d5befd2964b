/*
 * Runs the in-battle HUD: player and boss health bars, the power button with its skill icon and
 * animated fire, the wave label, a back button and a timed artifact mode. OnAwake caches the child
 * widgets and wires up the buttons. OnShow resets hp, power and the skill icon for the equipped
 * weapon. PlayerSystem and MonsterSystem events then push hp, power, wave and boss hp changes;
 * they are subscribed in OnRegEvent and removed in OnUnregEvent. Update plays the fire frames
 * while power is full and counts down PlayerSystem.ArtifactTime, ending artifact mode at zero.
 */
using DG.Tweening;
using ServerBase.Config;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;

public class GamePanel : UIPanelBehaviour
{
    private Slider playerHpSlider;

    private Slider bossHpSlider;

    private Text bossName;

    private Text playerHp;

    private Text Txt_Artifact_Title;

    private Image powerImage;

    private Image skill;

    private Image skillFire;

    private Text waveText;

    private Button powerButton;

    private ButtonEffect backButton;

    private Button Btn_Artifact;

    private GameObject Artifact_Panel;

    private Image Img_ArtifactTime;

    private Image Img_Finger;

    private SpriteAtlas fireAtlas;

    /// <summary>
    /// Current frame of fireAtlas shown on skillFire; Update advances it and wraps it to 0 at
    /// spriteCount.
    /// </summary>
    private int index;

    /// <summary>
    /// Set only in OnShow. PlayerSystem_EventRefreshHp has a parameter with the same name, so hp
    /// events do not change this field; OnPowerClick reads it.
    /// </summary>
    private float currentHp;

    /// <summary>
    /// Latest power values from the power event. Update only animates while power is above 0, and
    /// both OnPowerClick and Update treat currentPower &gt;= power as full.
    /// </summary>
    private float currentPower;

    private int power;

    /// <summary>
    /// Seconds collected since the last fire frame change; it is reset when a frame advances or
    /// when power drops below full.
    /// </summary>
    private float time;

    protected override void OnAwake()
    {
        // Child paths must match the panel hierarchy exactly; a missing child makes Find return
        // null and the GetComponent call after it throw.
        playerHpSlider = t.Find("PlayerHpSlider").GetComponent<Slider>();
        bossHpSlider = t.Find("BossHpSlider").GetComponent<Slider>();
        bossName = bossHpSlider.transform.Find("BossName").GetComponent<Text>();
        playerHp = playerHpSlider.transform.Find("Hp").GetComponent<Text>();
        powerImage = t.Find("PowerButton/Power").GetComponent<Image>();
        skill = t.Find("PowerButton/Skill").GetComponent<Image>();
        skillFire = t.Find("PowerButton/SkillFire").GetComponent<Image>();
        waveText = t.Find("Wave").GetComponent<Text>();
        powerButton = t.Find("PowerButton").GetComponent<Button>();
        powerButton.onClick.AddListener(OnPowerClick);
        backButton = t.Find("BackButton").GetComponent<ButtonEffect>();
        Btn_Artifact = t.Find("Btn_Artifact").GetComponent<Button>();
        Img_ArtifactTime = t.Find("Img_ArtifactTime_Bgm/Img_ArtifactTime").GetComponent<Image>();
        Img_Finger = t.Find("Img_Finger").GetComponent<Image>();
        Artifact_Panel = t.Find("Artifact_Panel").gameObject;
        Txt_Artifact_Title = t.Find("Txt_Artifact_Title").GetComponent<Text>();
        backButton.AddListener(OnBackClick);
        Btn_Artifact.onClick.AddListener(OnClickArtifact);
        // Update picks sprites by index.ToString(), so this atlas needs sprites named 0 up to
        // spriteCount - 1.
        fireAtlas = Resources.Load<SpriteAtlas>("SpriteAtlases/Fire");
        // When the flag is 1, the artifact button is shown at startup and an impression is logged
        // under the same "Legend" key that the artifact ad uses.
        if (PlayerSystem.IsOneArtifact == 1)
        {
            Btn_Artifact.gameObject.SetActive(true);
            GarvotroManager.Instance.ImpressionLogEventByGarvotro("Legend");
        }

        SetLanguage();
    }

    /// <summary>
    /// 设置多语言
    /// </summary>
    public void SetLanguage()
    {
        // Both Chinese variants use the Chinese column; every other language falls back to
        // English. The panel's other language switches follow the same rule.
        switch (PlayerSystem.Language)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                Txt_Artifact_Title.text = Conf.LanguageReference[66].Chinese;
                break;

            default:
                Txt_Artifact_Title.text = Conf.LanguageReference[66].English;
                break;
        }
    }

    /// <summary>
    ///  新手显示全民传奇
    /// </summary>
    public void ShowNewPlayerArtifact()
    {
        // Shows the artifact button together with its guide overlay, title and pointing finger;
        // OnClickArtifact hides the overlay, title and finger again on the free path.
        Btn_Artifact.gameObject.SetActive(true);
        GarvotroManager.Instance.ImpressionLogEventByGarvotro("Legend");
        Artifact_Panel.SetActive(true);
        Txt_Artifact_Title.gameObject.SetActive(true);
        Img_Finger.gameObject.SetActive(true);
        // Pulses the finger between its current scale and 1.2 every 0.4 s, with no end.
        // SetUpdate(true) runs the tween on unscaled time, so it keeps moving while Time.timeScale
        // is 0.
        Img_Finger.rectTransform.DOScale(1.2f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
    }

    /// <summary>
    /// 刷新面板
    /// </summary>
    protected override void OnShow(params object[] args)
    {
        PlayerReference playerReference = GlobalConfig.GetPlayerReference();
        WeaponReference weaponReference = GlobalConfig.GetWeaponReference(PlayerSystem.WeaponID);

        // A config hp override wins only when both flags are set and the value is positive.
        // Otherwise hp comes from the Energy of the level row for EnergyLevel; for example,
        // PlayerHpConfig 0 falls through to the level value.
        if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsPlayerHpConfig && PlayerSystem.PlayerHpConfig > 0)
        {
            currentHp = PlayerSystem.PlayerHpConfig;
        }
        else
        {
            LevelReference levelReference = GlobalConfig.GetLevelReference(PlayerSystem.EnergyLevel);
            currentHp = levelReference.Energy;
        }

        // Power starts empty on every show, and the player row's Power is the full threshold until
        // a power event replaces it.
        currentPower = 0;
        power = playerReference.Power;
        powerImage.fillAmount = 0;
        // A weapon type with no case here leaves the sprite that skill already had.
        switch (weaponReference.WeaponType)
        {
            case Define.WeaponType.Bow:
                Global.SetSprite(skill, "Skill", "BowArrowRain", false);
                break;
            case Define.WeaponType.Sword:
                Global.SetSprite(skill, "Skill", "SwordWhirlwind", false);
                break;
            case Define.WeaponType.Dart:
                Global.SetSprite(skill, "Skill", "DartSkill", false);
                break;
            case Define.WeaponType.Axe:
                Global.SetSprite(skill, "Skill", "AxeSkill", false);
                break;
            case Define.WeaponType.Staff:
                Global.SetSprite(skill, "Skill", "StaffSkill", false);
                break;
            case Define.WeaponType.Spear:
                Global.SetSprite(skill, "Skill", "SpearSkill", false);
                break;
        }
        // The boss bar stays hidden until the first boss hp event shows it and sets the boss name.
        bossHpSlider.gameObject.SetActive(false);
        // The back button is offered only once the novice guide stage is complete.
        backButton.gameObject.SetActive(PlayerSystem.IsCompleteNoviceGuideStage);
        SetWave(1);
    }

    protected override void OnRegEvent()
    {
        PlayerSystem.EventRefreshHp += PlayerSystem_EventRefreshHp;
        PlayerSystem.EventRefreshPower += PlayerSystem_EventRefreshPower;
        PlayerSystem.EventShowWave += PlayerSystem_EventShowWave;
        MonsterSystem.EventRefreshBossHp += MonsterSystem_EventRefreshBossHp;
    }

    protected override void OnUnregEvent()
    {
        PlayerSystem.EventRefreshHp -= PlayerSystem_EventRefreshHp;
        PlayerSystem.EventRefreshPower -= PlayerSystem_EventRefreshPower;
        PlayerSystem.EventShowWave -= PlayerSystem_EventShowWave;
        MonsterSystem.EventRefreshBossHp -= MonsterSystem_EventRefreshBossHp;
    }

    /// <summary>
    /// Example: currentHp 37.2 and hp 100 give a slider value of 0.372 and the text "38/100",
    /// because the number shown is rounded up.
    /// </summary>
    private void PlayerSystem_EventRefreshHp(float currentHp, int hp)
    {
        playerHpSlider.value = (float)currentHp / hp;
        playerHp.text = Mathf.Ceil(currentHp) + "/" + hp;
    }

    /// <summary>
    /// 刷新能量条
    /// </summary>
    private void PlayerSystem_EventRefreshPower(float currentPower, int power)
    {
        // Stored so that Update and OnPowerClick act on the latest values.
        this.currentPower = currentPower;
        this.power = power;
        // Example: 45 of 60 gives a fill of 0.75, a disabled button, a grey icon and hidden fire.
        powerImage.fillAmount = (float)currentPower / power;
        // Turning off the Button component blocks clicks until power is full; OnPowerClick still
        // checks again.
        powerButton.enabled = currentPower >= power;

        if (currentPower >= power)
        {
            skill.color = new Color(253, 251f / 255, 60f / 255);
        }
        else
        {
            skill.color = new Color(220f / 255, 220f / 255, 220f / 255);
        }
        // Update applies the same colour and fire state every frame; setting them here shows the
        // change right away.
        skillFire.gameObject.SetActive(currentPower >= power);
    }

    private void PlayerSystem_EventShowWave(int wave)
    {
        SetWave(wave);
    }

    /// <summary>
    /// 显示波数
    /// </summary>
    private void SetWave(int wave)
    {
        // After the guide, waves are counted against GameManager.maxWave. During the guide, a
        // fixed total of 2 is used. Example: maxWave 5 and wave 3 fill entry 29 with "3/5", while
        // wave 5 shows entry 30 alone.
        switch (PlayerSystem.Language)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                if (PlayerSystem.IsCompleteNoviceGuideStage)
                {
                    if (wave == GameManager.Instance.maxWave)
                    {
                        waveText.text = Conf.LanguageReference[30].Chinese;
                    }
                    else
                    {
                        waveText.text = string.Format(Conf.LanguageReference[29].Chinese, wave + "/" + GameManager.Instance.maxWave);
                    }
                }
                else
                {
                    if (wave == 2)
                    {
                        waveText.text = Conf.LanguageReference[30].Chinese;
                    }
                    else
                    {
                        waveText.text = string.Format(Conf.LanguageReference[29].Chinese, wave + "/2");
                    }
                }
                break;

            default:
                //已完成新手关卡
                if (PlayerSystem.IsCompleteNoviceGuideStage)
                {
                    if (wave == GameManager.Instance.maxWave)
                    {
                        //Boss
                        waveText.text = Conf.LanguageReference[30].English;
                    }
                    else
                    {
                        //第wave/maxWave波
                        waveText.text = string.Format(Conf.LanguageReference[29].English, wave + "/" + GameManager.Instance.maxWave);
                    }
                }
                else
                {
                    if (wave == 2)
                    {
                        //Boss
                        waveText.text = Conf.LanguageReference[30].English;
                    }
                    else
                    {
                        //第wave/2波
                        waveText.text = string.Format(Conf.LanguageReference[29].English, wave + "/2");
                    }
                }
                break;
        }
    }

    private void MonsterSystem_EventRefreshBossHp(MonsterReference reference, float currentHp, int hp)
    {
        // The name is set only when the bar first becomes visible; later events only move the
        // value. OnShow hides the bar, so the next battle sets the name again.
        if (!bossHpSlider.gameObject.activeSelf)
        {
            bossHpSlider.gameObject.SetActive(true);
            switch (PlayerSystem.Language)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    bossName.text = reference.ChineseName;
                    break;

                default:
                    bossName.text = reference.EnglishName;
                    break;
            }
        }
        bossHpSlider.value = (float)currentHp / hp;
    }

    /// <summary>
    /// 绘制UI
    /// </summary>
    private void Update()
    {
        //绘制UI
        if (power > 0)
        {
            // The frame advances once the gathered delta time passes 0.05 s, about 20 frames a
            // second. With 8 sprites, index 7 goes to 8 and then wraps to 0.
            if (currentPower >= power)
            {
                skill.color = new Color(253, 251f / 255, 60f / 255);
                // Time.deltaTime is scaled time, so the animation stops while Time.timeScale is 0.
                time += Time.deltaTime;
                if (time > 0.05f)
                {
                    time = 0;
                    index++;
                    if (index >= fireAtlas.spriteCount)
                    {
                        index = 0;
                    }
                    if (!skillFire.gameObject.activeSelf)
                    {
                        skillFire.gameObject.SetActive(true);
                    }
                    Global.SetSprite(skillFire, fireAtlas, index.ToString(), false);
                }
            }
            else
            {
                // Resetting time makes the first frame wait the full 0.05 s the next time power
                // becomes full.
                time = 0;
                skill.color = new Color(220f / 255, 220f / 255, 220f / 255);
                skillFire.gameObject.SetActive(false);
            }
        }

        //绘制全民传奇
        ArtifactTime();
    }

    private void ArtifactTime()
    {
        //全名传奇时间
        if (PlayerSystem.ArtifactTime > 0)
        {
            // The countdown lives in PlayerSystem rather than on the panel. The fill is the
            // remaining time over artifactTime; for example, 12 s left of 30 gives 0.4.
            PlayerSystem.ArtifactTime -= Time.deltaTime;
            Img_ArtifactTime.fillAmount = PlayerSystem.ArtifactTime / artifactTime;
            if (PlayerSystem.ArtifactTime <= 0)
            {
                // Clamping to 0 makes this block run once. It then ends the player's artifact
                // state, brings back the button, hides the timer and returns the player to Idle.
                PlayerSystem.ArtifactTime = 0;
                Player.Instance.SwitchArtifactEnd();
                Btn_Artifact.gameObject.SetActive(true);
                GarvotroManager.Instance.ImpressionLogEventByGarvotro("Legend");
                Img_ArtifactTime.transform.parent.gameObject.SetActive(false);
                Player.Instance.SetAnimator(Define.PlayerState.Idle);
                PlayerSystem.OnRefreshJudgePlayerState();
            }
        }
    }

    private void OnPowerClick()
    {
        // The skill fires only when the battle has started, power is full and the hp field is
        // above 0. That hp field is the value set in OnShow.
        if (!PlayerSystem.IsStartBattle)
        {
            return;
        }
        if (currentPower < power)
        {
            return;
        }
        if (currentHp <= 0)
        {
            return;
        }
        PlayerSystem.OnRefreshReleaseSkill();
    }

    /// <summary>
    /// 返回按钮
    /// </summary>
    private void OnBackClick()
    {
        UIManager.ShowPanel<LeaveHuntPanel>();
    }

    /// <summary>
    /// 点击全民传奇
    /// </summary>
    private void OnClickArtifact()
    {
        // The artifact is free on stage 2 while GetIsOneArtifact is 0. That path restores
        // Time.timeScale to 1, hides the guide, stores the flag as 1 so it cannot happen again,
        // and starts right away. Every other case plays a reward ad and passes OnWatchArtifact as
        // the callback.
        if (PlayerSystem.Stage == 2 && PlayerSystem.GetIsOneArtifact() == 0)
        {
            Time.timeScale = 1;
            Artifact_Panel.SetActive(false);
            Txt_Artifact_Title.gameObject.SetActive(false);
            Img_Finger.gameObject.SetActive(false);
            PlayerSystem.SetIsOneArtifact(1);
            OnWatchArtifact();
        }
        else
        {
            GarvotroManager.Instance.PlayRewardAd("Legend", OnWatchArtifact);
        }
    }

    /// <summary>
    /// 观看视频播放全名传奇
    /// </summary>
    private void OnWatchArtifact()
    {
        // artifactTime is both the starting countdown and the divisor in ArtifactTime, so the
        // timer fill starts at 1.
        PlayerSystem.ArtifactTime = artifactTime;
        Player.Instance.SwitchArtifact();
        Btn_Artifact.gameObject.SetActive(false);
        Img_ArtifactTime.transform.parent.gameObject.SetActive(true);
        Player.Instance.SetAnimator(Define.PlayerState.Idle);
        PlayerSystem.OnRefreshJudgePlayerState();
    }

    /// <summary>
    /// Length of artifact mode in seconds. As a field initializer, it is set before any method
    /// runs.
    /// </summary>
    private float artifactTime = 30;
}
