/*
 * Runs the barbecue screen. OnShow stores the BarbecueManager passed in and calls SetContent.
 * SetContent settles a finished batch, starts a new one when enough meat is held, and sets every
 * label, button, star and grill prop from PlayerSystem and GlobalConfig values. OnUpdate
 * recomputes a countdown each frame from PlayerSystem.LastBarbecueTime plus the grill level's
 * Time; when it reaches zero it pays exp and barbecue gold and calls SetContent again. The
 * rewarded-ad buttons (get meat, speed up) and the next-stage button change PlayerSystem state and
 * then also call SetContent. Collected gold arrives through a PlayerSystem event, and the weapons
 * and land tabs record the choice and load the Main scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using com.valvito.LightGame;
using Garvotro;
using Garvotro.GameLogic;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using ServerBase.Config;

/// <summary>
/// References are looked up once in OnAwake: panel children under t, and the four grill props as
/// scene objects found by name. isGrill says whether a batch is being timed, isHaveBarbecueGold
/// says whether the gold pile has been shown through barbecueManager, and radian accumulates
/// seconds for the red-point pulse.
/// </summary>
public class BarbecuePanel : UIPanelBehaviour
{
    /// <summary>
    /// 金币Text
    /// </summary>
    Text gold;

    /// <summary>
    /// 烧烤场Text
    /// </summary>
    Text title;

    /// <summary>
    /// 等级Text
    /// </summary>
    Text level;

    /// <summary>
    /// 经验Slider
    /// </summary>
    Slider expSlider;

    /// <summary>
    /// 经验Text
    /// </summary>
    Text exp;

    /// <summary>
    /// SpeedUp视频图片
    /// </summary>
    GameObject speedUpVideo;

    /// <summary>
    /// SpeedUp五倍
    /// </summary>
    GameObject fiveTimes;

    /// <summary>
    /// 集合星级Image的List
    /// </summary>
    List<Image> stars = new List<Image>();

    /// <summary>
    /// 集合烧烤架的List
    /// </summary>
    List<GameObject> barbecues = new List<GameObject>();

    /// <summary>
    /// 集合火的List
    /// </summary>
    List<GameObject> fires = new List<GameObject>();

    /// <summary>
    /// 剩余Text
    /// </summary>
    Text remaining;

    /// <summary>
    /// 肉数量Text
    /// </summary>
    Text meatCount;

    /// <summary>
    /// 烤架1的Animator
    /// </summary>
    Animator barbecue0;

    /// <summary>
    /// 肉的GameObject
    /// </summary>
    GameObject meat00;

    /// <summary>
    /// 集合烤架1的Grill的List
    /// </summary>
    List<GameObject> grills0 = new List<GameObject>();

    /// <summary>
    /// 肉
    /// </summary>
    GameObject meats0;

    /// <summary>
    /// 烤架2的Animator
    /// </summary>
    Animator barbecue1;

    /// <summary>
    /// 风箱的Animator
    /// </summary>
    Animator airBlower1;

    /// <summary>
    /// 肉
    /// </summary>
    GameObject meats1;

    /// <summary>
    /// 集合肉的List
    /// </summary>
    List<GameObject> meats10 = new List<GameObject>();

    /// <summary>
    /// 肉
    /// </summary>
    GameObject meats2;

    /// <summary>
    /// 集合肉的List
    /// </summary>
    List<GameObject> meats20 = new List<GameObject>();

    /// <summary>
    /// 烤架4的Animator
    /// </summary>
    Animator barbecue3;

    /// <summary>
    /// 风箱的Animator
    /// </summary>
    Animator airBlower3;

    /// <summary>
    /// 集合肉的List
    /// </summary>
    List<GameObject> meats30 = new List<GameObject>();

    /// <summary>
    /// 集合肉的List
    /// </summary>
    List<GameObject> meats31 = new List<GameObject>();

    /// <summary>
    /// NextStageText
    /// </summary>
    Text nextStage;

    /// <summary>
    /// SpeedUpText
    /// </summary>
    Text speedUp;

    /// <summary>
    /// GetMeatText
    /// </summary>
    Text getMeat;

    /// <summary>
    /// GetMeatRectTransform
    /// </summary>
    RectTransform getMeatRectTransform;

    /// <summary>
    /// GetMeatButtonRectTransform
    /// </summary>
    RectTransform getMeatButtonRectTransform;

    /// <summary>
    /// GetMeatVideo
    /// </summary>
    Transform getMeatVideo;

    /// <summary>
    /// 倒计时Slider
    /// </summary>
    Slider countdownSlider;

    /// <summary>
    /// 倒计时Text
    /// </summary>
    Text countdown;

    /// <summary>
    /// 武器库Image
    /// </summary>
    Image weapons;

    /// <summary>
    /// 武器库Text
    /// </summary>
    Text weaponsText;

    /// <summary>
    /// 武器库Image
    /// </summary>
    Image weaponsImage;

    /// <summary>
    /// 武器库RedPoint
    /// </summary>
    GameObject weaponsRedPoint;

    /// <summary>
    /// 楼盘Image
    /// </summary>
    Image gameLand;

    /// <summary>
    /// 楼盘Text
    /// </summary>
    Text gameLandText;

    /// <summary>
    /// 楼盘Image
    /// </summary>
    Image gameLandImage;

    /// <summary>
    /// 钩子Image
    /// </summary>
    Image hook;

    /// <summary>
    /// 钩子Text
    /// </summary>
    Text hookText;

    /// <summary>
    /// 钩子Image
    /// </summary>
    Image hookImage;

    /// <summary>
    /// 钩子RedPoint
    /// </summary>
    GameObject hookRedPoint;

    /// <summary>
    /// SpeedUpImage
    /// </summary>
    Image speedUpImage;

    /// <summary>
    /// SpeedUpRectTransform
    /// </summary>
    RectTransform speedUpRectTransform;

    /// <summary>
    /// SpeedUpButtonRectTransform
    /// </summary>
    RectTransform speedUpButtonRectTransform;

    /// <summary>
    /// 倒计时SliderFillImage
    /// </summary>
    Image countdownSliderFillImage;

    /// <summary>
    /// NextStageImage
    /// </summary>
    Image nextStageImage;

    /// <summary>
    /// NextStageButtonEffect
    /// </summary>
    ButtonEffect nextStageButton;

    /// <summary>
    /// SpeedUpButtonEffect
    /// </summary>
    ButtonEffect speedUpButton;

    /// <summary>
    /// SpeedUp2ButtonEffect 五倍加速
    /// </summary>
    ButtonEffect speedUp2Button;

    /// <summary>
    /// GetMeatButtonEffect
    /// </summary>
    ButtonEffect getMeatButton;

    /// <summary>
    /// speedUpSequence
    /// </summary>
    Sequence speedUpSequence;

    /// <summary>
    /// countdownSliderFillSequence
    /// </summary>
    Sequence countdownSliderFillSequence;

    /// <summary>
    /// 烧烤管理
    /// </summary>
    BarbecueManager barbecueManager;

    /// <summary>
    /// 是否收获
    /// </summary>
    bool isHarvest;

    /// <summary>
    /// 是否烧烤中
    /// </summary>
    bool isGrill;

    /// <summary>
    /// 是否收获完成
    /// </summary>
    bool isHaveBarbecueGold;

    /// <summary>
    /// 收获时间
    /// </summary>
    DateTime harvestTime;

    /// <summary>
    /// 角度
    /// </summary>
    float radian;

    protected override void OnAwake()
    {
        // These two are stored on PlayerSystem for use outside this panel. A "UICamera" object
        // must exist in the scene, because GetComponent is called directly on the Find result.
        PlayerSystem.GoldImage = t.Find("Gold/Image");
        PlayerSystem.UICamera = GameObject.Find("UICamera").GetComponent<Camera>();
        gold = t.Find("Gold/Text").GetComponent<Text>();
        title = t.Find("Title").GetComponent<Text>();
        level = t.Find("Level").GetComponent<Text>();
        expSlider = t.Find("ExpSlider").GetComponent<Slider>();
        exp = expSlider.transform.Find("Exp").GetComponent<Text>();
        speedUpVideo = t.Find("SpeedUpButton/Video").gameObject;
        fiveTimes = t.Find("SpeedUpButton/FiveTimes").gameObject;
        // One pass fills stars, barbecues and fires with four entries each, so index i refers to
        // the same stage (i + 1) in all three lists. SetContent relies on that match.
        for (int i = 0; i < 4; i++)
        {
            Image star = t.Find("Stars/" + i).GetComponent<Image>();
            stars.Add(star);

            // GameObject.Find only returns active objects, so Barbecue1 to Barbecue4 must be
            // active when the panel wakes. SetContent hides the ones above the current stage
            // afterwards.
            GameObject barbecue = GameObject.Find("Barbecue" + (i + 1));
            barbecues.Add(barbecue);

            GameObject fire = barbecue.transform.Find("Fire").gameObject;
            fires.Add(fire);
        }

        // 0
        barbecue0 = barbecues[0].transform.Find("Barbecue").GetComponent<Animator>();
        // These are the props of grill 0 (stage 1): one meat piece, a meat row and two grill
        // pieces. SetContent toggles them together with its fire and animator.
        meat00 = barbecues[0].transform.Find("Barbecue/polySurface169/Meat").gameObject;

        meats0 = barbecues[0].transform.Find("Barbecue/Meats").gameObject;

        // Fills grills0 with Grill0 and Grill1 under the grill 0 root.
        for (int i = 0; i < 2; i++)
        {
            GameObject grill0 = barbecues[0].transform.Find("Barbecue/Grill" + i).gameObject;
            grills0.Add(grill0);
        }
        
        // 1
        barbecue1 = barbecues[1].transform.Find("Barbecue/Barbecue").GetComponent<Animator>();
        // Grill 1 (stage 2) has a second animator for the air blower. SetContent enables and
        // disables it together with the grill animator.
        airBlower1 = barbecues[1].transform.Find("Barbecue/AirBlower").GetComponent<Animator>();
        meats1 = barbecues[1].transform.Find("Barbecue/Meats").gameObject;

        for (int i = 0; i < 2; i++)
        {
            GameObject meat10 = barbecues[1].transform.Find("Barbecue/Barbecue/Meat" + i).gameObject;
            meats10.Add(meat10);
        }

        // 2
        meats2 = barbecues[2].transform.Find("Barbecue/Meats").gameObject;

        // Grill 2 (stage 3) has no animator, only a meat row and four meat objects, Meat0 to
        // Meat3.
        for (int i = 0; i < 4; i++)
        {
            GameObject meat20 = barbecues[2].transform.Find("Barbecue/Meat" + i).gameObject;
            meats20.Add(meat20);
        }

        // 3
        barbecue3 = barbecues[3].transform.Find("Barbecue/Barbecue").GetComponent<Animator>();
        airBlower3 = barbecues[3].transform.Find("Barbecue/AirBlower").GetComponent<Animator>();

        // Grill 3 (stage 4) keeps two pairs of meat. Meat0 and Meat1 under the root go into
        // meats30, and the same names under pCylinder253 go into meats31; the local variable is
        // reused for the second lookup.
        for (int i = 0; i < 2; i++)
        {
            GameObject meat30 = barbecues[3].transform.Find("Barbecue/Meat" + i).gameObject;
            meats30.Add(meat30);

            meat30 = barbecues[3].transform.Find("Barbecue/Barbecue/pCylinder253/Meat" + i).gameObject;
            meats31.Add(meat30);
        }

        remaining = t.Find("Remaining").GetComponent<Text>();
        meatCount = t.Find("MeatCount").GetComponent<Text>();
        nextStage = t.Find("NextStageButton/Text").GetComponent<Text>();
        speedUp = t.Find("SpeedUpButton/Text").GetComponent<Text>();
        getMeat = t.Find("GetMeatButton/Text").GetComponent<Text>();
        getMeatRectTransform = t.Find("GetMeatButton").GetComponent<RectTransform>();
        getMeatButtonRectTransform = t.Find("GetMeatButton/Button").GetComponent<RectTransform>();
        getMeatVideo = t.Find("GetMeatButton/Video").transform;
        countdownSlider = t.Find("CountdownSlider").GetComponent<Slider>();
        countdown = countdownSlider.transform.Find("Countdown").GetComponent<Text>();
        weapons = t.Find("WeaponsButton").GetComponent<Image>();
        weaponsText = t.Find("WeaponsButton/Text").GetComponent<Text>();
        weaponsImage = t.Find("WeaponsButton/Image").GetComponent<Image>();
        gameLand = t.Find("GameLandButton").GetComponent<Image>();
        gameLandText = t.Find("GameLandButton/Text").GetComponent<Text>();
        gameLandImage = t.Find("GameLandButton/Image").GetComponent<Image>();
        weaponsRedPoint = t.Find("WeaponsButton/RedPoint").gameObject;
        hook = t.Find("HookButton").GetComponent<Image>();
        hookText = t.Find("HookButton/Text").GetComponent<Text>();
        hookImage = t.Find("HookButton/Image").GetComponent<Image>();
        hookRedPoint = t.Find("HookButton/RedPoint").gameObject;
        speedUpImage = t.Find("SpeedUpButton").GetComponent<Image>();
        speedUpRectTransform = t.Find("SpeedUpButton").GetComponent<RectTransform>();
        speedUpButtonRectTransform = t.Find("SpeedUpButton/Button").GetComponent<RectTransform>();
        countdownSliderFillImage = t.Find("CountdownSlider/Fill Area/Fill").GetComponent<Image>();
        nextStageImage = t.Find("NextStageButton").GetComponent<Image>();

        // The bool passed to AddListener is false for the three bottom tabs and true for the
        // next-stage, speed-up and get-meat buttons.
        t.Find("WeaponsButton").GetComponent<ButtonEffect>().AddListener(OnWeaponsClick, false);
        t.Find("GameLandButton").GetComponent<ButtonEffect>().AddListener(OnGameLandClick, false);
        // The hook tab gets no action; OnShow already shows it as the selected tab through
        // SetButtons.
        t.Find("HookButton").GetComponent<ButtonEffect>().AddListener(null, false);
        nextStageButton = t.Find("NextStageButton").GetComponent<ButtonEffect>();
        nextStageButton.AddListener(OnNextStageClick, true);
        speedUpButton = t.Find("SpeedUpButton").GetComponent<ButtonEffect>();
        speedUpButton.AddListener(OnSpeedUpClick, true);
        // speedUp2Button gets no listener here; SetContent only shows or hides it, together with
        // speedUpButton.
        speedUp2Button = t.Find("SpeedUp2Button").GetComponent<ButtonEffect>();
        getMeatButton = t.Find("GetMeatButton").GetComponent<ButtonEffect>();
        getMeatButton.AddListener(OnGetMeatClick, true);
    }

    /// <summary>
    /// Each subscription here has a matching removal in OnUnregEvent, so handlers are not added
    /// twice. Keep the two lists in step when adding events.
    /// </summary>
    protected override void OnRegEvent()
    {
        PlayerSystem.EventRefreshGold += PlayerSystem_EventRefreshGold;
        PlayerSystem.EventRefreshBarbecueGolds += PlayerSystem_EventRefreshBarbecueGolds;
        PlayerSystem.EventCollectGold += PlayerSystem_EventCollectGold;
    }

    protected override void OnUnregEvent()
    {
        PlayerSystem.EventRefreshGold -= PlayerSystem_EventRefreshGold;
        PlayerSystem.EventRefreshBarbecueGolds -= PlayerSystem_EventRefreshBarbecueGolds;
        PlayerSystem.EventCollectGold -= PlayerSystem_EventCollectGold;
    }

    /// <summary>
    /// Writes the stored gold value straight to the label, with no counting animation.
    /// </summary>
    private void PlayerSystem_EventRefreshGold()
    {
        gold.text = PlayerSystem.Gold.ToString();
    }

    /// <summary>
    /// Clearing the flag lets the next settled batch, in OnUpdate or SetContent, call
    /// barbecueManager.ShowGolds again.
    /// </summary>
    private void PlayerSystem_EventRefreshBarbecueGolds()
    {
        isHaveBarbecueGold = false;
    }

    /// <summary>
    /// Moves the whole barbecue pot into Gold, stores both values and raises the barbecue-gold
    /// refresh. The follow-ups are staggered: the coin sound at 0.5 s, the counter roll at 2 s
    /// (lasting 1 s), then a gold refresh at 4 s. Invoke finds these methods by their name strings,
    /// so renaming any of them silently stops its call.
    /// </summary>
    private void PlayerSystem_EventCollectGold()
    {
        PlayerSystem.Gold += PlayerSystem.BarbecueGold;
        PlayerSystem.SetGold(PlayerSystem.Gold);
        PlayerSystem.SetBarbecueGold(0);
        PlayerSystem.OnRefreshBarbecueGolds();
        Invoke("PlayBarbecueCollectGold", 0.5f);
        Invoke("RunGoldEffect", 2f);
        Invoke("RefreshGold", 4f);
    }

    /// <summary>
    /// Acts only when a reward video closes with success. RewardType is reset to None before the
    /// matching handler runs, so one reward reaches one handler; other reward types are left as
    /// they are.
    /// </summary>
    void LightgameChannal_adCallBack(ADEventArgs au)
    {
        if (au.type == ADType.RewardVideoAD && au.code == ADCode.CloseWithSucceed)
        {
            switch (PlayerSystem.RewardType)
            {
                case Define.RewardType.BarbecuePanelGetMeat:
                    PlayerSystem.RewardType = Define.RewardType.None;
                    OnWatchGetMeatVideoFinished();
                    break;
                case Define.RewardType.BarbecuePanelSpeedUp:
                    PlayerSystem.RewardType = Define.RewardType.None;
                    OnWatchSpeedUpVideoFinished();
                    break;
            }
        }
    }

    /// <summary>
    /// PlayBarbecueCollectGold
    /// </summary>
    void PlayBarbecueCollectGold()
    {
        // Called by name from PlayerSystem_EventCollectGold half a second after a collection;
        // plays the "Gold" clip once.
        AudioManager.GetInstance().SoundPlay("Gold", false);
    }

    /// <summary>
    /// 运行金币特效
    /// </summary>
    void RunGoldEffect()
    {
        // Tweens a float for 1 second from PlayerSystem.Gold to Gold + BarbecueGold, both read
        // when the tween is created, and writes each step as a whole number. Convert.ToInt32
        // rounds to the nearest integer, so 150.6 shows as 151.
        DOTween.To(value => { int v = Convert.ToInt32(value); gold.text = v.ToString(); }, PlayerSystem.Gold, PlayerSystem.Gold + PlayerSystem.BarbecueGold, 1);
    }

    /// <summary>
    /// 刷新金币
    /// </summary>
    void RefreshGold()
    {
        // Called by name from PlayerSystem_EventCollectGold four seconds after a collection, once
        // the one-second counter tween has ended.
        PlayerSystem.OnRefreshGold();
    }

    /// <summary>
    /// args[0] must be the BarbecueManager; with `as`, any other type gives null, and SetContent
    /// calls ShowGolds on it whenever barbecue gold is pending.
    /// </summary>
    protected override void OnShow(params object[] args)
    {
        // The order matters: SetContent settles the timer and sets isGrill first, then the weapons
        // red point, the language texts, and the tab look with Hook selected.
        barbecueManager = args[0] as BarbecueManager;
        SetContent();
        SetWeaponsRedPoint();
        SetLanguage();
        SetButtons(Define.ButtonType.Hook);
    }

    protected override void OnUpdate()
    {
        // radian grows by frame time with no bound; only its sine is used, so the pulse stays
        // periodic.
        radian += Time.deltaTime;

        // Sin stays within -1..1, so each red point's scale swings between RedPointBasicScale -
        // RedPointDeltaScale and RedPointBasicScale + RedPointDeltaScale on every axis. Both
        // points share the same phase.
        float scale = Mathf.Sin(radian * Define.RedPointSpeed);
        weaponsRedPoint.transform.localScale = Vector3.one * Define.RedPointBasicScale + new Vector3(scale, scale, scale) * Define.RedPointDeltaScale;
        hookRedPoint.transform.localScale = Vector3.one * Define.RedPointBasicScale + new Vector3(scale, scale, scale) * Define.RedPointDeltaScale;

        // Checked every frame, so the hook red point appears as soon as BarbecueGold becomes
        // positive.
        SetHookRedPoint();

        // Only SetContent sets isGrill. While it is true, the remaining time is recomputed each
        // frame from the stored start time, not from a counter, so frame rate does not change the
        // timer.
        if (isGrill)
        {
            ServerBase.Config.GrillLevelReference grillLevelReference = GlobalConfig.GetGrillLevelReference(PlayerSystem.GetGrillLevel());

            // Remaining time = start + the level's Time - now. Example: Time 600 s, started 100 s
            // ago, gives 500 s left, the label "00:08:20" and a slider of (600 - 500) / 600 ≈
            // 0.17, which fills as the batch cooks.
            TimeSpan timeSpan = PlayerSystem.LastBarbecueTime.AddSeconds(grillLevelReference.Time) - DateTime.Now;
            if (timeSpan.TotalSeconds > 0)
            {
                countdown.text = string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
                countdownSlider.value = (float)(grillLevelReference.Time - timeSpan.TotalSeconds) / grillLevelReference.Time;
            }
            else
            {
                countdown.text = "00:00:00";
                countdownSlider.value = 0;

                // When the timer runs out the batch is settled here: the level's Exp is added,
                // IsSpeedUp and IsHaveBarbecue are cleared, and the level's Gold × the stage's
                // GoldMultiplier goes into the barbecue pot (Gold 100 × 1.5 adds 150). SetContent
                // then starts the next batch if meat allows; its own settle block runs only while
                // IsHaveBarbecue is true.
                PlayerSystem.GrillExp += grillLevelReference.Exp;
                PlayerSystem.SetGrillExp(PlayerSystem.GrillExp);

                PlayerSystem.SetIsSpeedUp(false);
                PlayerSystem.SetIsHaveBarbecue(false);

                ServerBase.Config.GrillStageReference grillStageReference = GlobalConfig.GetGrillStageReference(PlayerSystem.GrillStageLevel);
                PlayerSystem.BarbecueGold += Convert.ToInt32(grillLevelReference.Gold * grillStageReference.GoldMultiplier);
                PlayerSystem.SetBarbecueGold(PlayerSystem.BarbecueGold);
                PlayerSystem.SetDailyMission(3);
                // The pile is shown once; the flag stays true until the barbecue-gold refresh
                // handler clears it, so later batches add gold without a second ShowGolds.
                if (!isHaveBarbecueGold)
                {
                    barbecueManager.ShowGolds();
                    isHaveBarbecueGold = true;
                }

                SetContent();
            }
        }
        else
        {
            // With no batch being timed, the countdown is zeroed and both flags are cleared on
            // every frame.
            countdown.text = "00:00:00";
            countdownSlider.value = 0;

            PlayerSystem.SetIsSpeedUp(false);
            PlayerSystem.SetIsHaveBarbecue(false);
        }
    }

    /// <summary>
    /// 设置内容
    /// </summary>
    void SetContent()
    {
        // SetContent decides the grill state. Each action that changes meat, stage or the timer
        // calls it afterwards, so that state and the visuals stay in step.
        gold.text = PlayerSystem.Gold.ToString();

        int grillLevel = PlayerSystem.GetGrillLevel();
        ServerBase.Config.GrillLevelReference grillLevelReference = GlobalConfig.GetGrillLevelReference(grillLevel);
        ServerBase.Config.GrillStageReference grillStageReference = GlobalConfig.GetGrillStageReference(PlayerSystem.GrillStageLevel);

        // Shows the pile for gold already waiting, for example when the panel opens with an
        // uncollected pot.
        if (!isHaveBarbecueGold && PlayerSystem.BarbecueGold > 0)
        {
            barbecueManager.ShowGolds();
            isHaveBarbecueGold = true;
        }

        // Uses the same remaining-time formula as OnUpdate. An expired or never-started batch
        // takes the first branch; a batch still cooking only sets isGrill to true.
        TimeSpan timeSpan = PlayerSystem.LastBarbecueTime.AddSeconds(grillLevelReference.Time) - DateTime.Now;
        if (timeSpan.TotalSeconds <= 0)
        {
            // Pays a finished batch that OnUpdate has not settled, such as one that ended before
            // the panel opened. Clearing IsHaveBarbecue keeps this block from paying the same
            // batch again.
            if (PlayerSystem.IsHaveBarbecue)
            {
                PlayerSystem.GrillExp += grillLevelReference.Exp;
                PlayerSystem.SetGrillExp(PlayerSystem.GrillExp);

                PlayerSystem.SetIsHaveBarbecue(false);

                PlayerSystem.BarbecueGold += Convert.ToInt32(grillLevelReference.Gold * grillStageReference.GoldMultiplier);
                PlayerSystem.SetBarbecueGold(PlayerSystem.BarbecueGold);
                PlayerSystem.SetDailyMission(3);
                if (!isHaveBarbecueGold)
                {
                    barbecueManager.ShowGolds();
                    isHaveBarbecueGold = true;
                }
            }

            // Starts a new batch when a full stage portion of meat is held: the portion is taken
            // and now becomes the stored start time. Example: Meat 5 with a stage Meat of 3 leaves
            // 2 and sets isGrill; Meat 2 would leave isGrill false.
            if (PlayerSystem.Meat >= grillStageReference.Meat)
            {
                isGrill = true;
                PlayerSystem.Meat -= grillStageReference.Meat;
                PlayerSystem.SetMeat(PlayerSystem.Meat);
                PlayerSystem.LastBarbecueTime = DateTime.Now;
                PlayerSystem.SetLastBarbecueTime(PlayerSystem.LastBarbecueTime);
                PlayerSystem.SetIsHaveBarbecue(true);
            }
            else
            {
                isGrill = false;
            }
        }
        else
        {
            isGrill = true;
        }

        int grillExp = PlayerSystem.GrillExp;

        // The bar shows the exp gained within the current level as a fraction of that level's
        // NeedExp, and the text shows the same values as "current/need".
        expSlider.value = (float)PlayerSystem.GetGrillCurrentExp(grillExp, grillLevel) / grillLevelReference.NeedExp;
        exp.text = PlayerSystem.GetGrillCurrentExp(grillExp, grillLevel) + "/" + grillLevelReference.NeedExp;
        meatCount.text = "x" + PlayerSystem.Meat;

        List<GrillStageReference> grillStageList = GlobalConfig.GetGrillStageList();
        bool isExpLevelMax = false;
        // The next-stage button replaces the exp bar whenever the grill level has reached the
        // level of a stage above the current one.
        for (int i = 0; i < grillStageList.Count; i++)
        {
            // Example: the current stage has Level 1, stages exist at levels 1, 10 and 20, and the
            // grill level is 12. The Level-10 stage matches, so isExpLevelMax becomes true.
            if (grillStageList[i].Level <= grillLevel && grillStageList[i].Level > grillStageReference.Level)
            {
                isExpLevelMax = true;
                break;
            }
        }

        nextStageButton.gameObject.SetActive(isExpLevelMax);
        expSlider.gameObject.SetActive(!isExpLevelMax);

        if (isExpLevelMax)
        {
            // While the next-stage button is shown, the button image and the level label each loop
            // red, yellow, white at 0.5 s per step, repeating without end.
            Sequence sequenceNextStageImageColor = DOTween.Sequence();
            var tweenColor = nextStageImage.DOColor(Color.red, 0.5f);
            sequenceNextStageImageColor.Append(tweenColor);
            tweenColor = nextStageImage.DOColor(Color.yellow, 0.5f);
            sequenceNextStageImageColor.Append(tweenColor);
            tweenColor = nextStageImage.DOColor(Color.white, 0.5f);
            sequenceNextStageImageColor.Append(tweenColor);
            sequenceNextStageImageColor.SetLoops(-1);

            Sequence sequenceLevelColor = DOTween.Sequence();
            tweenColor = level.DOColor(Color.red, 0.5f);
            sequenceLevelColor.Append(tweenColor);
            tweenColor = level.DOColor(Color.yellow, 0.5f);
            sequenceLevelColor.Append(tweenColor);
            tweenColor = level.DOColor(Color.white, 0.5f);
            sequenceLevelColor.Append(tweenColor);
            sequenceLevelColor.SetLoops(-1);
        }

        // Chinese and ChineseSimplified use the Chinese strings; every other language uses
        // English. The label is the string followed by current and max level, such as "…5/30".
        switch (PlayerSystem.Language)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                level.text = ServerBase.Config.Conf.LanguageReference[9].Chinese + PlayerSystem.GetGrillLevel() + "/" + GlobalConfig.GetGrillMaxLevel();
                break;
            default:
                level.text = ServerBase.Config.Conf.LanguageReference[9].English + PlayerSystem.GetGrillLevel() + "/" + GlobalConfig.GetGrillMaxLevel();
                break;
        }

        // Stars and grill roots below GrillStageLevel are shown. Stage 2 lights stars 0 and 1,
        // shows Barbecue1 and Barbecue2, and hides the other two.
        for (int i = 0; i < stars.Count; i++)
        {
            Global.SetSprite(stars[i], "Barbecue", i < PlayerSystem.GrillStageLevel ? "Star" : "StarDark", false);
            if (i < PlayerSystem.GrillStageLevel)
            {
                barbecues[i].SetActive(true);
            }
            else
            {
                barbecues[i].SetActive(false);
            }
        }

        // Get meat is shown only when idle and short of a portion. The two speed-up buttons are
        // shown in exactly the opposite case, so one group is always visible.
        getMeatButton.gameObject.SetActive(PlayerSystem.Meat < grillStageReference.Meat && !isGrill);
        speedUpButton.gameObject.SetActive(PlayerSystem.Meat >= grillStageReference.Meat || isGrill);
        speedUp2Button.gameObject.SetActive(PlayerSystem.Meat >= grillStageReference.Meat || isGrill);

        // Each SetContent call logs one ad impression: "Getmeat" when that button is shown,
        // otherwise "Speedup" unless a speed-up is already active.
        if (PlayerSystem.Meat < grillStageReference.Meat && !isGrill)
        {
            GarvotroManager.Instance.ImpressionLogEventByGarvotro("Getmeat");
        }
        else if (!PlayerSystem.IsSpeedUp)
        {
            GarvotroManager.Instance.ImpressionLogEventByGarvotro("Speedup");
        }

        // Idle and short of meat: the music stops, the players turn sad, and the current stage's
        // fire, animators and meat are switched off. Only stages 1 to 4 have props here; any other
        // stage value changes none.
        if (PlayerSystem.Meat < grillStageReference.Meat && !isGrill)
        {
            AudioManager.GetInstance().BGMStop();
            PlayerSystem.OnRefreshBarbecuePlayersState(Define.PlayerState.Sad);
            switch (PlayerSystem.GrillStageLevel)
            {
                case 1:
                    fires[0].SetActive(false);
                    barbecue0.enabled = false;
                    meats0.SetActive(false);
                    meat00.SetActive(false);
                    for (int i = 0; i < grills0.Count; i++)
                    {
                        grills0[i].SetActive(false);
                    }
                    break;
                case 2:
                    fires[1].SetActive(false);
                    barbecue1.enabled = false;
                    airBlower1.enabled = false;
                    meats1.SetActive(false);
                    for (int i = 0; i < meats10.Count; i++)
                    {
                        meats10[i].SetActive(false);
                    }
                    break;
                case 3:
                    fires[2].SetActive(false);
                    meats2.SetActive(false);
                    for (int i = 0; i < meats20.Count; i++)
                    {
                        meats20[i].SetActive(false);
                    }
                    break;
                case 4:
                    fires[3].SetActive(false);
                    barbecue3.enabled = false;
                    airBlower3.enabled = false;
                    for (int i = 0; i < meats30.Count; i++)
                    {
                        meats30[i].SetActive(false);
                    }
                    for (int i = 0; i < meats31.Count; i++)
                    {
                        meats31[i].SetActive(false);
                    }
                    break;
            }
        }
        else
        {
            // Cooking, or a batch just started: the fire music plays, the players dance, and the
            // current stage's props are switched on. Only the current stage's props are changed;
            // lower stages keep their roots visible with their props as they were.
            AudioManager.GetInstance().BGMPlay("BarbecueFire");
            PlayerSystem.OnRefreshBarbecuePlayersState(Define.PlayerState.Dance);
            switch (PlayerSystem.GrillStageLevel)
            {
                case 1:
                    fires[0].SetActive(true);
                    barbecue0.enabled = true;
                    meats0.SetActive(true);
                    meat00.SetActive(true);
                    for (int i = 0; i < grills0.Count; i++)
                    {
                        grills0[i].SetActive(true);
                    }
                    break;
                case 2:
                    fires[1].SetActive(true);
                    barbecue1.enabled = true;
                    airBlower1.enabled = true;
                    meats1.SetActive(true);
                    for (int i = 0; i < meats10.Count; i++)
                    {
                        meats10[i].SetActive(true);
                    }
                    break;
                case 3:
                    fires[2].SetActive(true);
                    meats2.SetActive(true);
                    for (int i = 0; i < meats20.Count; i++)
                    {
                        meats20[i].SetActive(true);
                    }
                    break;
                case 4:
                    fires[3].SetActive(true);
                    barbecue3.enabled = true;
                    airBlower3.enabled = true;
                    for (int i = 0; i < meats30.Count; i++)
                    {
                        meats30[i].SetActive(true);
                    }
                    for (int i = 0; i < meats31.Count; i++)
                    {
                        meats31[i].SetActive(true);
                    }
                    break;
            }
        }

        // During a speed-up, the button's flashing is paused through timeScale 0 and its colour is
        // set to white, and the countdown fill loops between two colours. Each sequence is built
        // once when first needed, then only paused or resumed through timeScale.
        if (PlayerSystem.IsSpeedUp)
        {
            if (speedUpSequence != null)
            {
                speedUpSequence.timeScale = 0;
            }

            speedUpImage.DOColor(Color.white, 0);

            if (countdownSliderFillSequence == null)
            {
                countdownSliderFillSequence = DOTween.Sequence();
                var tweenCountdownSliderFillImageColor = countdownSliderFillImage.DOColor(new Color(1, 0.6862745f, 0.08235294f, 1), 0.5f);
                countdownSliderFillSequence.Append(tweenCountdownSliderFillImageColor);
                tweenCountdownSliderFillImageColor = countdownSliderFillImage.DOColor(new Color(0.6f, 0.30588236f, 0.06666667f, 1), 0.5f);
                countdownSliderFillSequence.Append(tweenCountdownSliderFillImageColor);
                countdownSliderFillSequence.SetLoops(-1);
            }

            countdownSliderFillSequence.timeScale = 1;

            // In the English speed-up text the label sits 4 units further right. The video icon is
            // hidden and the five-times badge is shown.
            switch (PlayerSystem.Language)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    speedUp.text = ServerBase.Config.Conf.LanguageReference[22].Chinese;
                    speedUp.transform.localPosition = new Vector3(20, 0, 0);
                    break;                
                default:
                    speedUp.text = ServerBase.Config.Conf.LanguageReference[22].English;
                    speedUp.transform.localPosition = new Vector3(24, 0, 0);
                    break;
            }

            speedUpVideo.SetActive(false);
            fiveTimes.SetActive(true);
        }
        else
        {
            // Not sped up: the speed-up label shows the offer text at x 20 in both languages.
            switch (PlayerSystem.Language)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    speedUp.text = ServerBase.Config.Conf.LanguageReference[21].Chinese;
                    speedUp.transform.localPosition = new Vector3(20, 0, 0);
                    break;
                default:
                    speedUp.text = ServerBase.Config.Conf.LanguageReference[21].English;
                    speedUp.transform.localPosition = new Vector3(20, 0, 0);
                    break;
            }

            // The button flashes red, yellow, white to offer a speed-up; the fill tween is paused
            // and the fill is given its resting colour.
            if (speedUpSequence == null)
            {
                speedUpSequence = DOTween.Sequence();
                var tweenSpeedUpImageColor = speedUpImage.DOColor(Color.red, 0.5f);
                speedUpSequence.Append(tweenSpeedUpImageColor);
                tweenSpeedUpImageColor = speedUpImage.DOColor(Color.yellow, 0.5f);
                speedUpSequence.Append(tweenSpeedUpImageColor);
                tweenSpeedUpImageColor = speedUpImage.DOColor(Color.white, 0.5f);
                speedUpSequence.Append(tweenSpeedUpImageColor);
                speedUpSequence.SetLoops(-1);
            }

            speedUpSequence.timeScale = 1;

            if (countdownSliderFillSequence != null)
            {
                countdownSliderFillSequence.timeScale = 0;
            }
            countdownSliderFillImage.color = new Color(32.0f / 255, 197.0f / 255, 1, 1);

            speedUpVideo.SetActive(true);
            fiveTimes.SetActive(false);
        }
    }

    /// <summary>
    /// SetWeaponsRedPoint
    /// </summary>
    void SetWeaponsRedPoint()
    {
        // Starts hidden and is switched on if any of four upgrades can be paid for: the level and
        // the grade of weapon 1 and of weapon 2, each with two item costs that must both be met.
        // Both level lookups use the same GetDamageLevel value.
        weaponsRedPoint.SetActive(false);

        // Weapon

        int damageLevel = PlayerSystem.GetDamageLevel();
        ServerBase.Config.WeaponLevelReference weaponLevelReference = GlobalConfig.GetWeaponLevelReference(1, damageLevel);
        int itemType = weaponLevelReference.Item1;
        int itemCount = weaponLevelReference.Item1Count;
        ServerBase.Config.ItemReference itemReference = GlobalConfig.GetItemReference(itemType);
        // A cost gives an item id; that item's ItemReference supplies the ItemType that
        // GetIsItemEnough checks against a balance.
        bool isItem1Enough = GetIsItemEnough(itemReference.ItemType, itemCount);

        itemType = weaponLevelReference.Item2;
        itemCount = weaponLevelReference.Item2Count;
        itemReference = GlobalConfig.GetItemReference(itemType);
        bool isItem2Enough = GetIsItemEnough(itemReference.ItemType, itemCount);

        if (isItem1Enough && isItem2Enough)
        {
            weaponsRedPoint.SetActive(true);
        }

        int gradeLevel = PlayerSystem.GetWeaponGrade(1);
        ServerBase.Config.WeaponGradeReference weaponGradeReference = GlobalConfig.GetWeaponGradeReference(1, gradeLevel);
        itemType = weaponGradeReference.Item1;
        itemCount = weaponGradeReference.Item1Count;
        itemReference = GlobalConfig.GetItemReference(itemType);
        bool isItem3Enough = GetIsItemEnough(itemReference.ItemType, itemCount);

        itemType = weaponGradeReference.Item2;
        itemCount = weaponGradeReference.Item2Count;
        itemReference = GlobalConfig.GetItemReference(itemType);
        bool isItem4Enough = GetIsItemEnough(itemReference.ItemType, itemCount);

        if (isItem3Enough && isItem4Enough)
        {
            weaponsRedPoint.SetActive(true);
        }

        weaponLevelReference = GlobalConfig.GetWeaponLevelReference(2, damageLevel);
        itemType = weaponLevelReference.Item1;
        itemCount = weaponLevelReference.Item1Count;
        itemReference = GlobalConfig.GetItemReference(itemType);
        isItem1Enough = GetIsItemEnough(itemReference.ItemType, itemCount);

        itemType = weaponLevelReference.Item2;
        itemCount = weaponLevelReference.Item2Count;
        itemReference = GlobalConfig.GetItemReference(itemType);
        isItem2Enough = GetIsItemEnough(itemReference.ItemType, itemCount);

        if (isItem1Enough && isItem2Enough)
        {
            weaponsRedPoint.SetActive(true);
        }

        gradeLevel = PlayerSystem.GetWeaponGrade(2);
        weaponGradeReference = GlobalConfig.GetWeaponGradeReference(2, gradeLevel);
        itemType = weaponGradeReference.Item1;
        itemCount = weaponGradeReference.Item1Count;
        itemReference = GlobalConfig.GetItemReference(itemType);
        isItem3Enough = GetIsItemEnough(itemReference.ItemType, itemCount);

        itemType = weaponGradeReference.Item2;
        itemCount = weaponGradeReference.Item2Count;
        itemReference = GlobalConfig.GetItemReference(itemType);
        isItem4Enough = GetIsItemEnough(itemReference.ItemType, itemCount);

        if (isItem3Enough && isItem4Enough)
        {
            weaponsRedPoint.SetActive(true);
        }
    }

    /// <summary>
    /// GetIsItemEnough
    /// </summary>
    /// <param name="itemType">物品类型</param>
    /// <param name="count">数量</param>
    /// <returns>物品是否足够</returns>
    bool GetIsItemEnough(int itemType, int count)
    {
        // Item types map to balances: 2 Gold, 3 BowFragment, 4 SwordFragment, 5 Diamond. Any other
        // type returns false, which keeps its upgrade from lighting the red point. Example: type
        // 2, count 300, Gold 250 gives false.
        bool isItemEnough = false;

        switch (itemType)
        {
            case 2:
                isItemEnough = (PlayerSystem.Gold >= count);
                break;
            case 5:
                isItemEnough = (PlayerSystem.Diamond >= count);
                break;
            case 3:
                isItemEnough = (PlayerSystem.BowFragment >= count);
                break;
            case 4:
                isItemEnough = (PlayerSystem.SwordFragment >= count);
                break;
        }

        return isItemEnough;
    }

    /// <summary>
    /// SetHookRedPoint
    /// </summary>
    void SetHookRedPoint()
    {
        // The hook tab's red point shows that barbecue gold is waiting to be collected.
        hookRedPoint.SetActive(PlayerSystem.BarbecueGold > 0);
    }

    /// <summary>
    /// 设置语言
    /// </summary>
    private void SetLanguage()
    {
        // The language also sets the layout. English gets wider get-meat and speed-up buttons (240
        // instead of 201), a larger title font and video icons further left. The five-times badge
        // position is set only in the English branch.
        switch (PlayerSystem.Language)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    weaponsText.text = ServerBase.Config.Conf.LanguageReference[2].Chinese;
                    gameLandText.text = ServerBase.Config.Conf.LanguageReference[3].Chinese;
                    hookText.text = ServerBase.Config.Conf.LanguageReference[4].Chinese;

                    title.text = ServerBase.Config.Conf.LanguageReference[17].Chinese;

                    title.fontSize = 60;

                    remaining.text = ServerBase.Config.Conf.LanguageReference[18].Chinese;
                    nextStage.text = ServerBase.Config.Conf.LanguageReference[19].Chinese;
                    getMeat.text = ServerBase.Config.Conf.LanguageReference[20].Chinese;
                    getMeatRectTransform.sizeDelta = new Vector2(201, 99);
                    getMeatButtonRectTransform.sizeDelta = new Vector2(190, 83);
                    speedUpRectTransform.sizeDelta = new Vector2(201, 99);
                    speedUpButtonRectTransform.sizeDelta = new Vector2(190, 83);
                    getMeatVideo.localPosition = new Vector3(-64, 0, 0);
                    speedUpVideo.transform.localPosition = new Vector3(-64, 0, 0);
                    break;
                default:
                    weaponsText.text = ServerBase.Config.Conf.LanguageReference[2].English;
                    gameLandText.text = ServerBase.Config.Conf.LanguageReference[3].English;
                    hookText.text = ServerBase.Config.Conf.LanguageReference[4].English;

                    title.text = ServerBase.Config.Conf.LanguageReference[17].English;

                    title.fontSize = 76;

                    remaining.text = ServerBase.Config.Conf.LanguageReference[18].English;
                    nextStage.text = ServerBase.Config.Conf.LanguageReference[19].English;
                    getMeat.text = ServerBase.Config.Conf.LanguageReference[20].English;
                    getMeatRectTransform.sizeDelta = new Vector2(240, 99);
                    getMeatButtonRectTransform.sizeDelta = new Vector2(230, 83);
                    speedUpRectTransform.sizeDelta = new Vector2(240, 99);
                    speedUpButtonRectTransform.sizeDelta = new Vector2(230, 83);
                    getMeatVideo.localPosition = new Vector3(-84, 0, 0);
                    speedUpVideo.transform.localPosition = new Vector3(-84, 0, 0);
                    fiveTimes.transform.localPosition = new Vector3(-86, 0, 0);
                    break;
            }
    }

    /// <summary>
    /// 点击武器库按钮
    /// </summary>
    private void OnWeaponsClick()
    {
        // Stops the music, marks Weapons as the selected tab in PlayerSystem.ButtonType, then
        // loads the Main scene.
        AudioManager.GetInstance().BGMStop();
        SetButtons(Define.ButtonType.Weapons);
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// 点击领地按钮
    /// </summary>
    private void OnGameLandClick()
    {
        // The same flow as OnWeaponsClick, with GameLand stored as the selected tab.
        AudioManager.GetInstance().BGMStop();
        SetButtons(Define.ButtonType.GameLand);
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// SetButtons
    /// </summary>
    void SetButtons(Define.ButtonType buttonType)
    {
        // The selected tab gets Frame1, white text at y 44 and its plain icon at y -16. The other
        // two get Frame2, blue text at y 48 and their Blue icons at y -12. Each case also stores
        // the choice in PlayerSystem.ButtonType; any other enum value changes nothing.
        switch (buttonType)
        {
            case Define.ButtonType.Weapons:
                PlayerSystem.ButtonType = Define.ButtonType.Weapons;
                Global.SetSprite(weapons, "Main", "Frame1", true);
                weaponsText.color = new Color(1, 1, 1, 1);
                weaponsText.transform.localPosition = new Vector3(0, 44, 0);
                Global.SetSprite(weaponsImage, "Main", "WeaponsDepot", true);
                weaponsImage.transform.localPosition = new Vector3(0, -16, 0);

                Global.SetSprite(gameLand, "Main", "Frame2", true);
                gameLandText.color = new Color(78.0f / 255, 195.0f / 255, 246.0f / 255, 1);
                gameLandText.transform.localPosition = new Vector3(0, 48, 0);
                Global.SetSprite(gameLandImage, "Main", "GameLandBlue", true);
                gameLandImage.transform.localPosition = new Vector3(0, -12, 0);

                Global.SetSprite(hook, "Main", "Frame2", true);
                hookText.color = new Color(78.0f / 255, 195.0f / 255, 246.0f / 255, 1);
                hookText.transform.localPosition = new Vector3(0, 48, 0);
                Global.SetSprite(hookImage, "Main", "HookBlue", true);
                hookImage.transform.localPosition = new Vector3(0, -12, 0);
                break;
            case Define.ButtonType.GameLand:
                PlayerSystem.ButtonType = Define.ButtonType.GameLand;
                Global.SetSprite(weapons, "Main", "Frame2", true);
                weaponsText.color = new Color(78.0f / 255, 195.0f / 255, 246.0f / 255, 1);
                weaponsText.transform.localPosition = new Vector3(0, 48, 0);
                Global.SetSprite(weaponsImage, "Main", "WeaponsDepotBlue", true);
                weaponsImage.transform.localPosition = new Vector3(0, -12, 0);

                Global.SetSprite(gameLand, "Main", "Frame1", true);
                gameLandText.color = new Color(1, 1, 1, 1);
                gameLandText.transform.localPosition = new Vector3(0, 44, 0);
                Global.SetSprite(gameLandImage, "Main", "GameLand", true);
                gameLandImage.transform.localPosition = new Vector3(0, -16, 0);

                Global.SetSprite(hook, "Main", "Frame2", true);
                hookText.color = new Color(78.0f / 255, 195.0f / 255, 246.0f / 255, 1);
                hookText.transform.localPosition = new Vector3(0, 48, 0);
                Global.SetSprite(hookImage, "Main", "HookBlue", true);
                hookImage.transform.localPosition = new Vector3(0, -12, 0);
                break;
            case Define.ButtonType.Hook:
                PlayerSystem.ButtonType = Define.ButtonType.Hook;
                Global.SetSprite(weapons, "Main", "Frame2", true);
                weaponsText.color = new Color(78.0f / 255, 195.0f / 255, 246.0f / 255, 1);
                weaponsText.transform.localPosition = new Vector3(0, 48, 0);
                Global.SetSprite(weaponsImage, "Main", "WeaponsDepotBlue", true);
                weaponsImage.transform.localPosition = new Vector3(0, -12, 0);

                Global.SetSprite(gameLand, "Main", "Frame2", true);
                gameLandText.color = new Color(78.0f / 255, 195.0f / 255, 246.0f / 255, 1);
                gameLandText.transform.localPosition = new Vector3(0, 48, 0);
                Global.SetSprite(gameLandImage, "Main", "GameLandBlue", true);
                gameLandImage.transform.localPosition = new Vector3(0, -12, 0);

                Global.SetSprite(hook, "Main", "Frame1", true);
                hookText.color = new Color(1, 1, 1, 1);
                hookText.transform.localPosition = new Vector3(0, 44, 0);
                Global.SetSprite(hookImage, "Main", "Hook", true);
                hookImage.transform.localPosition = new Vector3(0, -16, 0);
                break;
        }
    }

    /// <summary>
    /// 当点击下一站
    /// </summary>
    void OnNextStageClick()
    {
        // Only the reference for GrillStageLevel + 1 is compared below.
        ServerBase.Config.GrillStageReference grillStageReference = GlobalConfig.GetGrillStageReferenceByGrillLevel(PlayerSystem.GetGrillLevel());
        grillStageReference = GlobalConfig.GetGrillStageReference(PlayerSystem.GrillStageLevel + 1);

        // Advances only when the grill level is at least the Level of the next stage's
        // reference. Otherwise the click does nothing.
        if (PlayerSystem.GetGrillLevel() >= grillStageReference.Level)
        {
            // Example: at stage 1, with a next-stage Level of 10 and grill level 12, the stage
            // becomes 2 and is saved. SetContent then lights the second star and shows the second
            // grill.
            PlayerSystem.GrillStageLevel++;
            PlayerSystem.SetGrillStageLevel(PlayerSystem.GrillStageLevel);
            SetContent();
        }
    }

    /// <summary>
    /// 当点击加速
    /// </summary>
    void OnSpeedUpClick()
    {
        // Ignored while a speed-up is active. Otherwise a reward ad plays with
        // OnWatchSpeedUpVideoFinished as its completion callback.
        if (PlayerSystem.IsSpeedUp)
        {
            return;
        }

        GarvotroManager.Instance.PlayRewardAd("Speedup", OnWatchSpeedUpVideoFinished);
    }

    /// <summary>
    /// 当观看加速视频结束
    /// </summary>
    void OnWatchSpeedUpVideoFinished()
    {
        // The flag is checked again, so a second callback for the same ad does not shorten the
        // timer twice.
        if (!PlayerSystem.IsSpeedUp)
        {
            PlayerSystem.SetIsSpeedUp(true);

            ServerBase.Config.GrillLevelReference grillLevelReference = GlobalConfig.GetGrillLevelReference(PlayerSystem.GetGrillLevel());

            TimeSpan timeSpan = PlayerSystem.LastBarbecueTime.AddSeconds(grillLevelReference.Time) - DateTime.Now;
            // The speed-up removes 80% of the remaining time by moving the start time back. With
            // 500 s left, second = 400, the start moves 400 s earlier and 100 s remain. A negative
            // remainder moves the start forward by the same rule.
            int second = Convert.ToInt32(timeSpan.TotalSeconds * 0.8f);
            PlayerSystem.LastBarbecueTime = PlayerSystem.LastBarbecueTime.AddSeconds(-second);
            PlayerSystem.SetLastBarbecueTime(PlayerSystem.LastBarbecueTime);

            // Reports daily mission 4; settling a batch reports mission 3.
            PlayerSystem.SetDailyMission(4);
            SetContent();
        }
    }

    /// <summary>
    /// 当点击获取肉
    /// </summary>
    void OnGetMeatClick()
    {
        // The ad always plays; OnWatchGetMeatVideoFinished decides whether meat is granted.
        GarvotroManager.Instance.PlayRewardAd("Getmeat", OnWatchGetMeatVideoFinished);
    }

    /// <summary>
    /// 当观看获取肉视频结束
    /// </summary>
    void OnWatchGetMeatVideoFinished()
    {
        ServerBase.Config.GrillStageReference grillStageReference = GlobalConfig.GetGrillStageReference(PlayerSystem.GrillStageLevel);

        // Grants exactly one stage portion, and only when short of one. Example: Meat 1 with a
        // portion of 3 becomes 4; SetContent then takes 3 to start a batch, leaving 1.
        if (PlayerSystem.Meat < grillStageReference.Meat)
        {
            PlayerSystem.Meat += grillStageReference.Meat;
            PlayerSystem.SetMeat(PlayerSystem.Meat);
            SetContent();
        }
    }
}
