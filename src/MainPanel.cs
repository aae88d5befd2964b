/*
 * Builds and runs the main menu screen. OnAwake finds every widget by its child path and wires the
 * buttons and the debug toggles. OnStart loads the stored debug settings when the tools are
 * enabled, then calls SetContent and SetNoviceGuide. SetContent rebuilds the whole screen from the
 * static PlayerSystem state: the tabs, gold, player model, stage strip, active 3D scene, lighting,
 * red points, grill timer, dial and the three upgrade buttons. Static PlayerSystem events
 * registered in OnRegEvent call back into the same setters. Upgrade clicks spend gold or play a
 * reward ad, raise the level, save it and refresh all three upgrade buttons. OnUpdate drives the
 * pulse animations, touch rotation of the model and the grill timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Garvotro.GameLogic;
using com.valvito.LightGame;
using ServerBase.Config;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// OnStart, SetContent and every handler read fields that only OnAwake fills, so OnAwake has to
/// have run before any of them.
/// </summary>
public class MainPanel : UIPanelBehaviour
{
    /// <summary>
    /// Pulse of the start label: scale = 1 + |sin(radian * 2)| * 0.2, so it swings between 1 and
    /// 1.2 and repeats every pi/2, about 1.57 seconds.
    /// </summary>
    private float taptoStartScaleSpeed = 2f;
    private float taptoStartScale = 0.2f;
    /// <summary>
    /// Pulse of the new-skin badge: scale = 1 + |sin(radian * 3)| * 0.3, between 1 and 1.3,
    /// repeating about every 1.05 seconds.
    /// </summary>
    private float newSkinScaleSpeed = 3f;
    private float newSkinScale = 0.3f;

    private Text taptoStart;

    private Transform goldImage;
    /// <summary>
    /// Resting local position, cached before any tween, so that closing the skin panel slides the
    /// gold box back to exactly this spot after it was moved up by 500.
    /// </summary>
    private Vector3 goldImagePosition;
    private Text gold;

    private Image damageImage;
    private Image damageAdd;
    private Image damageGoldIcon;
    private Image damageHand;
    private Text damageTitle;
    private Text damageLevel;
    private Text damageGold;
    private GameObject damageVideo;
    private GameObject damageLevelUp;

    private Image energyImage;
    private Image energyAdd;
    private Image energyGoldIcon;
    private Image energyHand;
    private Text energyTitle;
    private Text energyLevel;
    private Text energyGold;
    private GameObject energyVideo;
    private GameObject energyLevelUp;

    private Image offlineImage;
    private Image offlineAdd;
    private Image offlineGoldIcon;
    private Image offlineHand;
    private Text offlineTitle;
    private Text offlineLevel;
    private Text offlineGold;
    private GameObject offlineVideo;
    private GameObject offlineLevelUp;

    private Image weapons;
    private Text weaponsText;
    private Image weaponsImage;
    private GameObject weaponsRedPoint;

    private Image gameLand;
    private Text gameLandText;
    private Image gameLandImage;

    private Image hook;
    private Text hookText;
    private Image hookImage;
    private GameObject hookRedPoint;

    private Transform rename;
    private Vector3 renamePosition;
    private Text playerName;
    private InputField playerNameInputField;
    private Vector3 playerNameInputFieldPosition;

    private Transform scene;
    private Vector3 scenePosition;
    private Text themeName;
    private Image currentScene;
    private Image nextScene;
    /// <summary>
    /// One marker per stage of the current theme, filled from children named "0", "1", ... in
    /// order, so index i is the i-th stage of a theme.
    /// </summary>
    private List<Image> stages = new List<Image>();
    /// <summary>
    /// Scene roots matched to the markers by position: entry i is the object named "Scene" + (i +
    /// 1), so SetContent reaches scene N at index N - 1.
    /// </summary>
    private List<GameObject> scenes = new List<GameObject>();

    private GameObject player;

    private Text dailyMission;
    private Text skin;
    private Transform newSkin;

    private GameObject dial;
    /// <summary>
    /// The six dial slot images, in slot order 0 to 5, used by SetDial to place weapon icons.
    /// </summary>
    private List<Image> images = new List<Image>();
    private Image selectWeapon;

    private GameObject logo;

    private WeaponPanel weaponPanel;

    private ButtonEffect dailyMissionButton;
    private ButtonEffect skinButton;
    private ButtonEffect signButton;
    private ButtonEffect energyButton;
    private ButtonEffect damageButton;
    private ButtonEffect offlineButton;

    private ButtonEffect setupButton;
    private Vector3 setupButtonPosition;
    private Transform move;
    private Image audio;
    private Image vibrate;

    private GameObject playerCollectCoin;
    private GameObject levelUp;

    private Material gray;

    /// <summary>
    /// Running total of seconds since the panel started; it is the shared phase for every pulse in
    /// OnUpdate and is never reset.
    /// </summary>
    private float radian;

    /// <summary>
    /// True while a barbecue batch is cooking; OnUpdate checks the grill timer only while this is
    /// set, and SetGrill is the only place that clears it.
    /// </summary>
    private bool isGrill;
    private bool isHaveBarbecueGold;

    /// <summary>
    /// Whether the settings drawer is open; it starts false and OnSetupClick flips it on each
    /// press.
    /// </summary>
    private bool isOpenSetup;

    private float time;

    /// <summary>
    /// Scratch list of the upgrade indices the player can pay for (0 damage, 1 energy, 2 offline);
    /// ShowHandInstruction fills it and clears it on every call.
    /// </summary>
    private List<int> _canShowHandList = new List<int>(3);

    /// <summary>
    /// The three pointing hands, added in the order damage, energy, offline so their indices match
    /// the codes in the scratch list and in _handShowingIndex.
    /// </summary>
    private List<Image> _handList;

    /// <summary>
    /// When set before start, OnStart loads the saved debug settings and leaves the debug button
    /// visible; when clear, the button is hidden and the debug stage override is turned off.
    /// </summary>
    public bool isOpenGmTools;
    /// <summary>
    /// Copied into PlayerSystem.IsAngleA at start.
    /// </summary>
    public bool isAngleA;

    private GameObject gmConfig;
    private Toggle playerConfig;
    private Toggle stageConfig;
    private InputField stageInputField;
    private Button resourcesConfig;
    private Button levelConfig;
    private InputField levelInputField;
    private Button getAllSkinsConfig;
    private Toggle playerHpConfig;
    private InputField playerHpInputField;
    private Toggle playerResurgenceConfig;
    private Toggle robotConfig;
    private Toggle normalMonsterHpConfig;
    private InputField normalMonsterhpInputField;
    private Toggle dinosaurHpConfig;
    private InputField dinosaurHpInputField;
    private Toggle waveConfig;
    private InputField waveInputField;
    private Toggle weaponConfig;
    private Toggle unlimitedEnergy;
    private Toggle NoUIBtn;
    private Toggle ToLevel;
    private InputField weaponInputField;
    private Toggle oneMonsterConfig;
    private GameObject description;

    private ButtonEffect gmConfigButton;

    /// <summary>
    /// Index into _handList of the hand last chosen to pulse. It starts at 0 and keeps its old
    /// value when no upgrade is affordable; SetDamage, SetEnergy and SetOffline hide that hand when
    /// its upgrade becomes too expensive.
    /// </summary>
    private int _handShowingIndex;

    protected override void OnAwake()
    {
        // Every lookup in this method goes by hierarchy path. If a child is renamed, Find returns
        // null and the GetComponent call on it throws, so the prefab layout and these strings have
        // to change together.
        taptoStart = t.Find("TaptoStartButton/Text").GetComponent<Text>();

        goldImage = t.Find("Gold");
        // Taken before any tween moves the box, so it holds the resting position used by the skin
        // panel slide.
        goldImagePosition = goldImage.transform.localPosition;
        gold = t.Find("Gold/Text").GetComponent<Text>();

        _handList = new List<Image>(3);

        // The damage, energy and offline buttons share one child layout (Add, GoldIcon, Title,
        // Level, Gold, Video, LevelUp, Image_Hand), which keeps their three setters alike.
        damageImage = t.Find("DamageButton").GetComponent<Image>();
        damageAdd = damageImage.transform.Find("Add").GetComponent<Image>();
        damageGoldIcon = damageImage.transform.Find("GoldIcon").GetComponent<Image>();
        damageTitle = damageImage.transform.Find("Title").GetComponent<Text>();
        damageLevel = damageImage.transform.Find("Level").GetComponent<Text>();
        damageGold = damageImage.transform.Find("Gold").GetComponent<Text>();
        damageVideo = damageImage.transform.Find("Video").gameObject;
        damageLevelUp = damageImage.transform.Find("LevelUp").gameObject;
        damageHand = damageImage.transform.Find("Image_Hand").GetComponent<Image>();

        energyImage = t.Find("EnergyButton").GetComponent<Image>();
        energyAdd = energyImage.transform.Find("Add").GetComponent<Image>();
        energyGoldIcon = energyImage.transform.Find("GoldIcon").GetComponent<Image>();
        energyTitle = energyImage.transform.Find("Title").GetComponent<Text>();
        energyLevel = energyImage.transform.Find("Level").GetComponent<Text>();
        energyGold = energyImage.transform.Find("Gold").GetComponent<Text>();
        energyVideo = energyImage.transform.Find("Video").gameObject;
        energyLevelUp = energyImage.transform.Find("LevelUp").gameObject;
        energyHand = energyImage.transform.Find("Image_Hand").GetComponent<Image>();

        offlineImage = t.Find("OfflineButton").GetComponent<Image>();
        offlineAdd = offlineImage.transform.Find("Add").GetComponent<Image>();
        offlineGoldIcon = offlineImage.transform.Find("GoldIcon").GetComponent<Image>();
        offlineTitle = offlineImage.transform.Find("Title").GetComponent<Text>();
        offlineLevel = offlineImage.transform.Find("Level").GetComponent<Text>();
        offlineGold = offlineImage.transform.Find("Gold").GetComponent<Text>();
        offlineVideo = offlineImage.transform.Find("Video").gameObject;
        offlineLevelUp = offlineImage.transform.Find("LevelUp").gameObject;
        offlineHand = offlineImage.transform.Find("Image_Hand").GetComponent<Image>();

        weapons = t.Find("WeaponsButton").GetComponent<Image>();
        weaponsText = t.Find("WeaponsButton/Text").GetComponent<Text>();
        weaponsImage = t.Find("WeaponsButton/Image").GetComponent<Image>();
        weaponsRedPoint = t.Find("WeaponsButton/RedPoint").gameObject;

        gameLand = t.Find("GameLandButton").GetComponent<Image>();
        gameLandText = t.Find("GameLandButton/Text").GetComponent<Text>();
        gameLandImage = t.Find("GameLandButton/Image").GetComponent<Image>();

        hook = t.Find("HookButton").GetComponent<Image>();
        hookText = t.Find("HookButton/Text").GetComponent<Text>();
        hookImage = t.Find("HookButton/Image").GetComponent<Image>();
        hookRedPoint = t.Find("HookButton/RedPoint").gameObject;

        rename = t.Find("Rename");
        playerNameInputField = t.Find("RenameInputField").GetComponent<InputField>();
        
        // The scene strip's resting position is cached for the same slide as the gold box.
        scene = t.Find("Scene");
        scenePosition = scene.transform.localPosition;
        themeName = t.Find("Scene/ThemeName").GetComponent<Text>();
        currentScene = t.Find("Scene/CurrentScene").GetComponent<Image>();
        nextScene = t.Find("Scene/NextScene").GetComponent<Image>();

        dailyMission = t.Find("DailyMissionButton/Text").GetComponent<Text>();
        skin = t.Find("SkinButton/Text").GetComponent<Text>();
        newSkin = t.Find("SkinButton/NewSkin");

        logo = t.Find("Logo").gameObject;

        move = t.Find("SetupButton/SetupMask/Move");
        audio = move.Find("AudioButton").GetComponent<Image>();
        vibrate = move.Find("VibrateButton").GetComponent<Image>();

        // All hands start hidden; ShowHandInstruction turns on at most one of them. The Add order
        // below fixes the index of each hand.
        damageHand.enabled = energyHand.enabled = offlineHand.enabled = false;
        _handList.Add(damageHand);
        _handList.Add(energyHand);
        _handList.Add(offlineHand);


        // Both lists grow together, so stage marker i and scene object "Scene" + (i + 1) always
        // share index i.
        int iChildCount = t.Find("Scene/Stages").childCount;
        for (int i = 0; i < iChildCount; i++)
        {
            Image stage = t.Find("Scene/Stages/" + i).GetComponent<Image>();
            stages.Add(stage);

            GameObject go = GameObject.Find("Scene" + (i + 1));
            scenes.Add(go);
        }

        dial = t.Find("Dial").gameObject;
        // Each dial slot is placed by rotating the top point (0, 55) around the dial centre by
        // (360 - i * 60) degrees, giving six points 60 degrees apart that run clockwise on screen.
        Vector2 dialCenterPoint = Vector2.zero;
        Vector2 dialTopPoint = new Vector2(0, 55);
        for (int i = 0; i < 6; i++)
        {
            // Worked example for i = 1: the angle is 300 degrees, cos = 0.5 and sin = -0.866, so x
            // = 0 * 0.5 - 55 * -0.866 ≈ 47.6 and y = 0 * -0.866 + 55 * 0.5 = 27.5, up and to the
            // right of the centre. For i = 0 the point stays at (0, 55).
            float angle = (360 - i * 60) * Mathf.Deg2Rad;
            float x = (dialTopPoint.x - dialCenterPoint.x) * Mathf.Cos(angle) - (dialTopPoint.y - dialCenterPoint.y) * Mathf.Sin(angle);
            float y = (dialTopPoint.x - dialCenterPoint.x) * Mathf.Sin(angle) + (dialTopPoint.y - dialCenterPoint.y) * Mathf.Cos(angle);
            Transform image = dial.transform.Find("Dial/" + i);
            image.localPosition = new Vector2(x, y);
            float z = 0;
            // A fixed tilt per slot. SetDial later sets each slot's rotation to 360 - i * 60, so
            // these tilts last only until the dial is first filled.
            switch (i)
            {
                case 0:
                    z = 45;
                    break;
                case 1:
                    z = 60;
                    break;
                case 2:
                    z = 90;
                    break;
                case 3:
                    z = 60;
                    break;
                case 4:
                    z = -60;
                    break;
                case 5:
                    z = 60;
                    break;
            }
            image.localEulerAngles = new Vector3(0, 0, z);
            Image down = image.GetComponent<Image>();
            images.Add(down);
        }
        // Centre image of the dial; SetDial shows the equipped weapon's icon in it.
        selectWeapon = dial.transform.Find("Select/SelectWeapon").GetComponent<Image>();

        GameObject uiPanel = t.Find("WeaponPanel").gameObject;
        weaponPanel = uiPanel.GetComponent<WeaponPanel>();
        // Reuses a WeaponPanel already on the object or adds one, so the tab switch always has a
        // component to show or hide.
        if (weaponPanel == null) weaponPanel = uiPanel.AddComponent<WeaponPanel>();

        // Debug panel. Each toggle and input field below writes its value straight through a
        // PlayerSystem setter when changed, so the settings are saved as soon as they are edited.
        gmConfig = t.Find("GMConfig").gameObject;

        playerConfig = gmConfig.transform.Find("PlayerConfig").GetComponent<Toggle>();
        playerConfig.onValueChanged.AddListener(OnPlayerConfigChanged);

        stageConfig = gmConfig.transform.Find("StageConfig").GetComponent<Toggle>();
        stageConfig.onValueChanged.AddListener(OnStageConfigChanged);
        stageInputField = stageConfig.transform.Find("InputField").GetComponent<InputField>();
        stageInputField.onValueChanged.AddListener(OnStageConfigInput);

        resourcesConfig = gmConfig.transform.Find("ResourcesConfig").GetComponent<Button>();
        resourcesConfig.onClick.AddListener(OnResourcesConfigClick);

        levelConfig = gmConfig.transform.Find("LevelConfig").GetComponent<Button>();
        levelConfig.onClick.AddListener(OnLevelConfigClick);
        levelInputField = levelConfig.transform.Find("InputField").GetComponent<InputField>();
        levelInputField.onValueChanged.AddListener(OnLevelConfigInput);

        getAllSkinsConfig = gmConfig.transform.Find("GetAllSkinsConfig").GetComponent<Button>();
        getAllSkinsConfig.onClick.AddListener(OnGetAllSkinsClick);

        playerHpConfig = gmConfig.transform.Find("PlayerHpConfig").GetComponent<Toggle>();
        playerHpConfig.onValueChanged.AddListener(OnPlayerHpConfigChanged);
        playerHpInputField = playerHpConfig.transform.Find("InputField").GetComponent<InputField>();
        playerHpInputField.onValueChanged.AddListener(OnPlayerHpConfigInput);

        playerResurgenceConfig = gmConfig.transform.Find("PlayerResurgenceConfig").GetComponent<Toggle>();
        playerResurgenceConfig.onValueChanged.AddListener(OnPlayerResurgenceConfigChanged);

        robotConfig = gmConfig.transform.Find("RobotConfig").GetComponent<Toggle>();
        robotConfig.onValueChanged.AddListener(OnRobotConfigChanged);

        normalMonsterHpConfig = gmConfig.transform.Find("NormalMonsterHpConfig").GetComponent<Toggle>();
        normalMonsterHpConfig.onValueChanged.AddListener(OnNormalMonsterHpConfigChanged);
        normalMonsterhpInputField = normalMonsterHpConfig.transform.Find("InputField").GetComponent<InputField>();
        normalMonsterhpInputField.onValueChanged.AddListener(OnNormalMonsterConfigInput);

        dinosaurHpConfig = gmConfig.transform.Find("DinosaurHpConfig").GetComponent<Toggle>();
        dinosaurHpConfig.onValueChanged.AddListener(OnDinosaurHpConfigChanged);
        dinosaurHpInputField = dinosaurHpConfig.transform.Find("InputField").GetComponent<InputField>();
        dinosaurHpInputField.onValueChanged.AddListener(OnDinosaurHpConfigInput);

        waveConfig = gmConfig.transform.Find("WaveConfig").GetComponent<Toggle>();
        waveConfig.onValueChanged.AddListener(OnWaveConfigChanged);
        waveInputField = waveConfig.transform.Find("InputField").GetComponent<InputField>();
        waveInputField.onValueChanged.AddListener(OnWaveConfigInput);

        // This toggle's listener and its input field are wired further down, after the energy,
        // no-UI and to-level toggles.
        weaponConfig = gmConfig.transform.Find("WeaponConfig").GetComponent<Toggle>();

        unlimitedEnergy = gmConfig.transform.Find("UnlimitedEnergy").GetComponent<Toggle>();
        unlimitedEnergy.onValueChanged.AddListener(OnUnlimitedEnergyChanged);

        NoUIBtn = gmConfig.transform.Find("NoUIBtn").GetComponent<Toggle>();
        NoUIBtn.onValueChanged.AddListener(OnNoUIBtnChanged);

        ToLevel = gmConfig.transform.Find("ToLevel").GetComponent<Toggle>();
        ToLevel.onValueChanged.AddListener(OnToLevelChanged);

        weaponConfig.onValueChanged.AddListener(OnWeaponConfigChanged);
        weaponInputField = weaponConfig.transform.Find("InputField").GetComponent<InputField>();
        weaponInputField.onValueChanged.AddListener(OnWeaponConfigInput);

        oneMonsterConfig = gmConfig.transform.Find("OneMonsterConfig").GetComponent<Toggle>();
        oneMonsterConfig.onValueChanged.AddListener(OnOneMonsterConfigChanged);

        // The description object is shown later in OnStart when the debug tools are enabled.
        description = gmConfig.transform.Find("Description").gameObject;

        description = gmConfig.transform.Find("Description").gameObject;

        t.Find("TaptoStartButton").GetComponent<ButtonEffect>().AddListener(OnTaptoStartClick, false);

        dailyMissionButton = t.Find("DailyMissionButton").GetComponent<ButtonEffect>();
        dailyMissionButton.AddListener(OnDailyMissionClick, true);
        // The daily mission button is hidden from the start, and SetNoviceGuide keeps it hidden in
        // both branches.
        dailyMissionButton.gameObject.SetActive(false);

        skinButton = t.Find("SkinButton").GetComponent<ButtonEffect>();
        skinButton.AddListener(OnSkinClick, true);

        signButton = t.Find("SignButton").GetComponent<ButtonEffect>();
        signButton.AddListener(OnSignClick, true);
        // The sign button is hidden in the same way and also stays hidden through SetNoviceGuide.
        signButton.gameObject.SetActive(false);

        energyButton = t.Find("EnergyButton").GetComponent<ButtonEffect>();
        energyButton.AddListener(OnEnergyClick, true);

        damageButton = t.Find("DamageButton").GetComponent<ButtonEffect>();
        damageButton.AddListener(OnDamageClick, true);

        offlineButton = t.Find("OfflineButton").GetComponent<ButtonEffect>();
        offlineButton.AddListener(OnOfflineClick, true);

        setupButton = t.Find("SetupButton").GetComponent<ButtonEffect>();
        // Resting position of the settings button, cached for the skin panel slide.
        setupButtonPosition = setupButton.transform.localPosition;
        setupButton.AddListener(OnSetupClick, false);

        // The audio and vibrate buttons sit inside the sliding drawer, so they move with it when
        // OnSetupClick tweens it.
        move.Find("AudioButton").GetComponent<ButtonEffect>().AddListener(OnAudioClick, false);
        move.Find("VibrateButton").GetComponent<ButtonEffect>().AddListener(OnVibrateClick, false);

        

        move.Find("PrivacyURLButton").GetComponent<ButtonEffect>().AddListener(OnPrivacyURLClick, false);

        // Starts a reward ad for the dial; OnWatchDialVideoFinished runs when it completes.
        dial.transform.Find("VideoButton").GetComponent<ButtonEffect>().AddListener(OnDialVideoClick, false);

        gmConfigButton = t.Find("GMConfigButton").GetComponent<ButtonEffect>();
        // Shows and hides the debug panel; OnStart hides this button entirely when the tools are
        // disabled.
        gmConfigButton.AddListener(OnGMConfigClick, false);
    }

    protected override IEnumerator OnStart()
    {
        // OnUpdate scales every animation by Time.deltaTime, so this rate changes smoothness but
        // not the speed of the pulses.
        Application.targetFrameRate = 60;

        PlayerSystem.IsAngleA = isAngleA;

        // The gray material dims upgrade buttons that cannot be paid for; it is loaded before
        // SetContent, which is the first code to use it.
        gray = Resources.Load<Material>("Materials/Gray");

        // Loads each saved debug value into its static PlayerSystem field first, then mirrors it
        // onto the widgets below.
        if (isOpenGmTools)
        {
            PlayerSystem.IsPlayerConfig = PlayerSystem.GetIsPlayerConfig();
            PlayerSystem.IsStageConfig = PlayerSystem.GetIsStageConfig();
            PlayerSystem.StageConfig = PlayerSystem.GetStageConfig();
            PlayerSystem.IsResourcesConfig = PlayerSystem.GetIsResourcesConfig();

            PlayerSystem.IsLevelConfig = PlayerSystem.GetIsLevelConfig();
            PlayerSystem.LevelConfig = PlayerSystem.GetLevelConfig();
            PlayerSystem.IsResourcesConfig = PlayerSystem.GetIsStageConfig();

            PlayerSystem.IsPlayerHpConfig = PlayerSystem.GetIsPlayerHpConfig();
            PlayerSystem.PlayerHpConfig = PlayerSystem.GetPlayerHpConfig();
            PlayerSystem.IsPlayerNotResurgenceConfig = PlayerSystem.GetIsPlayerNotResurgenceConfig();

            PlayerSystem.IsRobotConfig = PlayerSystem.GetIsRobotConfig();

            PlayerSystem.IsNormalMonsterHpConfig = PlayerSystem.GetIsNormalMonsterHpConfig();
            PlayerSystem.NormalMonsterHpConfig = PlayerSystem.GetNormalMonsterHpConfig();

            PlayerSystem.IsDinosaurHpConfig = PlayerSystem.GetIsDinosaurHpConfig();
            PlayerSystem.DinosaurHpConfig = PlayerSystem.GetDinosaurHpConfig();

            PlayerSystem.IsWaveConfig = PlayerSystem.GetIsWaveConfig();

            PlayerSystem.IsWeaponConfig = PlayerSystem.GetIsWeaponConfig();

            PlayerSystem.IsUnlimitedEnergy = PlayerSystem.GetIsUnlimitedEnergy();
            PlayerSystem.IsNoUIBtn = PlayerSystem.GetIsNoUIBtn();
            PlayerSystem.IsToLevel = PlayerSystem.GetIsToLevel();

            PlayerSystem.WaveConfig = PlayerSystem.GetWaveConfig();

            PlayerSystem.IsOneMonsterConfig = PlayerSystem.GetIsOneMonsterConfig();

            // In Unity, setting Toggle.isOn or InputField.text fires onValueChanged when the value
            // actually changes, so these assignments also run the handlers wired in OnAwake, which
            // save the same value again.
            playerConfig.isOn = PlayerSystem.IsPlayerConfig;

            stageConfig.isOn = PlayerSystem.IsStageConfig;
            stageInputField.text = PlayerSystem.StageConfig.ToString();

            levelInputField.text = PlayerSystem.LevelConfig.ToString();

            playerHpConfig.isOn = PlayerSystem.IsPlayerHpConfig;
            playerHpInputField.text = PlayerSystem.PlayerHpConfig.ToString();

            playerResurgenceConfig.isOn = PlayerSystem.IsPlayerNotResurgenceConfig;

            robotConfig.isOn = PlayerSystem.IsRobotConfig;

            normalMonsterHpConfig.isOn = PlayerSystem.IsNormalMonsterHpConfig;
            normalMonsterhpInputField.text = PlayerSystem.NormalMonsterHpConfig.ToString();

            dinosaurHpConfig.isOn = PlayerSystem.IsDinosaurHpConfig;

            NoUIBtn.isOn = PlayerSystem.IsNoUIBtn;
            ToLevel.isOn = PlayerSystem.IsToLevel;

            dinosaurHpConfig.isOn = PlayerSystem.IsDinosaurHpConfig;
            dinosaurHpInputField.text = PlayerSystem.DinosaurHpConfig.ToString();

            waveConfig.isOn = PlayerSystem.IsWaveConfig;
            waveInputField.text = PlayerSystem.WaveConfig.ToString();

            oneMonsterConfig.isOn = PlayerSystem.IsOneMonsterConfig;

            // The description is shown inside the panel, and the panel itself starts hidden until
            // the debug button is pressed.
            description.SetActive(true);

            gmConfig.SetActive(false);
        }
        else
        {
            // With the tools off, the stage override in OnTaptoStartClick can never apply, since
            // that path requires IsPlayerConfig.
            PlayerSystem.IsPlayerConfig = false;

            gmConfig.SetActive(false);
            gmConfigButton.gameObject.SetActive(false);
        }

        // SetContent runs first because SetNoviceGuide then overrides the visibility of buttons
        // that SetButtons has just turned on.
        SetContent();

        SetNoviceGuide();

        // The coroutine does all its work at once and ends without waiting a frame.
        yield break;
    }

    /// <summary>
    /// Rebuilds the whole screen from PlayerSystem. It is called at start, on EventRefreshMainPanel
    /// and after the weapons guide step, so every step has to be safe to repeat: the model and the
    /// effects are created only once, and widgets are overwritten rather than added to.
    /// </summary>
    private void SetContent()
    {
        // Game data is set up first so that every read below sees current values.
        PlayerSystem.InitGameData();

        // SetButtons also writes the tab back into PlayerSystem.ButtonType, and SetPanels shows
        // the weapon panel only on the Weapons tab.
        SetButtons(PlayerSystem.ButtonType);
        SetPanels(PlayerSystem.ButtonType);

        // Picks the hand to pulse from the upgrades the current gold can pay for.
        ShowHandInstruction();

        gold.text = PlayerSystem.Gold.ToString();

        // Creates the model on the first call; on later calls it only re-tints it and resets its
        // animator.
        SetPlayer();

        // A stage of 0 or below is treated as stage 1, the same rule OnTaptoStartClick uses.
        StageReference stageReference = GlobalConfig.GetStageReference(PlayerSystem.Stage > 0 ? PlayerSystem.Stage : 1);

        // This local GameObject hides the Image field of the same name, so in this method
        // "currentScene" is the 3D scene root and "this.currentScene" is the UI icon. The Scene
        // string becomes an index: Scene "3" selects scenes[2], the object "Scene3", and every
        // other scene root is turned off.
        GameObject currentScene = scenes[System.Convert.ToInt32(stageReference.Scene) - 1];
        for (int i = 0; i < scenes.Count; i++)
        {
            GameObject go = scenes[i];
            scenes[i].SetActive(currentScene == go);
        }

        var systemLanguage = PlayerSystem.Language;
        // Both Chinese variants use the Chinese column of the language table; every other system
        // language uses English.
        switch (systemLanguage)
        {
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.ChineseSimplified:
                themeName.text = stageReference.Theme + "." + stageReference.ChineseName;
                taptoStart.text = Conf.LanguageReference[1].Chinese;
                weaponsText.text = Conf.LanguageReference[2].Chinese;
                gameLandText.text = Conf.LanguageReference[3].Chinese;
                hookText.text = Conf.LanguageReference[4].Chinese;
                energyTitle.text = Conf.LanguageReference[33].Chinese;
                damageTitle.text = Conf.LanguageReference[34].Chinese;
                offlineTitle.text = Conf.LanguageReference[35].Chinese;
                dailyMission.text = Conf.LanguageReference[47].Chinese;
                skin.text = Conf.LanguageReference[48].Chinese;
                break;
            default:
                themeName.text = stageReference.Theme + "." + stageReference.EnglishName;
                taptoStart.text = Conf.LanguageReference[1].English;
                weaponsText.text = Conf.LanguageReference[2].English;
                gameLandText.text = Conf.LanguageReference[3].English;
                hookText.text = Conf.LanguageReference[4].English;
                energyTitle.text = Conf.LanguageReference[33].English;
                damageTitle.text = Conf.LanguageReference[34].English;
                offlineTitle.text = Conf.LanguageReference[35].English;
                dailyMission.text = Conf.LanguageReference[47].English;
                skin.text = Conf.LanguageReference[48].English;
                break;
        }
        // The icon of the current stage goes into the UI image field.
        Global.SetSprite(this.currentScene, "Scene", stageReference.Icon);
        // The preview shows the first stage of the next theme. When there is no next theme, for
        // example theme 5 with no theme 6 stages, it falls back to the first stage of the current
        // theme.
        List<StageReference> stageList = GlobalConfig.GetStageListFromTheme(stageReference.Theme + 1);
        Global.SetSprite(nextScene, "Scene", stageList.Count > 0 ? stageList[0].Icon : GlobalConfig.GetStageListFromTheme(stageReference.Theme)[0].Icon);
        // The markers are coloured against the current theme's stage list, one per stage, so a
        // theme cannot have more stages than there are marker children.
        stageList = GlobalConfig.GetStageListFromTheme(stageReference.Theme);
        for (int i = 0; i < stageList.Count; i++)
        {
            StageReference tStageReference = stageList[i];
            Image image = stages[i];
            // Stages already passed are green, the current stage is orange and taller (80 instead
            // of 50) and raised by 14, and later stages are white.
            if (tStageReference.Stage < stageReference.Stage)
            {
                image.color = new Color(120.0f / 255.0f, 1, 63.0f / 255.0f, 1);
                image.rectTransform.sizeDelta = new Vector2(24, 50);
                image.transform.localPosition = new Vector3(image.transform.localPosition.x, 0, 0);
            }
            else if (tStageReference.Stage == stageReference.Stage)
            {
                image.color = new Color(1, 201.0f / 255.0f, 14.0f / 255.0f, 1);
                image.rectTransform.sizeDelta = new Vector2(24, 80);
                image.transform.localPosition = new Vector3(image.transform.localPosition.x, 14, 0);
            }
            else
            {
                image.color = new Color(1, 1, 1, 1);
                image.rectTransform.sizeDelta = new Vector2(24, 50);
                image.transform.localPosition = new Vector3(image.transform.localPosition.x, 0, 0);
            }
        }
        // Lighting and placement of the active scene root depend on its scene number. Scenes "1"
        // and "4" use trilight ambient with the same three colours, the others use skybox ambient,
        // and any other value leaves the previous settings in place.
        switch (stageReference.Scene)
        {
            case "1":
                RenderSettings.ambientMode = AmbientMode.Trilight;
                RenderSettings.ambientSkyColor = new Color(241.0f / 255.0f, 198.0f / 255.0f, 126.0f / 255.0f);
                RenderSettings.ambientEquatorColor = new Color(243.0f / 255.0f, 210.0f / 255.0f, 1);
                RenderSettings.ambientGroundColor = new Color(53.0f / 255.0f, 0, 154.0f / 255.0f);
                currentScene.transform.position = new Vector3(0, 0.34f, 0);
                break;
            case "2":
                RenderSettings.ambientMode = AmbientMode.Skybox;
                currentScene.transform.position = new Vector3(-20, 28.8f, 100);
                break;
            case "3":
                RenderSettings.ambientMode = AmbientMode.Skybox;
                currentScene.transform.position = new Vector3(0, 0.5f, -5);
                currentScene.transform.localEulerAngles = new Vector3(0, 180, 0);
                break;
            case "4":
                RenderSettings.ambientMode = AmbientMode.Trilight;
                currentScene.transform.position = new Vector3(0, 0.34f, 0);
                RenderSettings.ambientSkyColor = new Color(241.0f / 255.0f, 198.0f / 255.0f, 126.0f / 255.0f);
                RenderSettings.ambientEquatorColor = new Color(243.0f / 255.0f, 210.0f / 255.0f, 1);
                RenderSettings.ambientGroundColor = new Color(53.0f / 255.0f, 0, 154.0f / 255.0f);
                break;
            case "5":
                RenderSettings.ambientMode = AmbientMode.Skybox;
                currentScene.transform.position = new Vector3(0, 0.44f, 0);
                currentScene.transform.localEulerAngles = new Vector3(0, 180, 0);
                break;
        }
        // The settings icons are set from the saved audio and vibrate flags.
        Global.SetSprite(audio, "Main", PlayerSystem.IsAudio ? "Audio" : "AudioShut", false);
        Global.SetSprite(vibrate, "Main", PlayerSystem.IsVibrate ? "Vibrate" : "VibrateShut", false);

        SetWeaponsRedPoint();

        // Settles any finished barbecue batch and may start the next one before the screen is
        // shown.
        SetGrill();

        AppraisePop();

        // The dial and the three upgrade buttons are refreshed only on the GameLand tab. The dial
        // needs at least two unlocked weapons.
        if (PlayerSystem.ButtonType == Define.ButtonType.GameLand)
        {
            if (PlayerSystem.GetUnlockWeaponCount() >= 2)
            {
                dial.SetActive(true);
                SDKManager.GetInstance().SetAnalytics("impression_Turntable");
                GarvotroManager.Instance.ImpressionLogEventByGarvotro("Turntable");
                GarvotroAnalyticsManager.Instance.LogEventToken(TokenAnalytics.Garvotro_TURNTABLE_IMPRESSION);
                SetDial();
            }
            // When a new weapon has just been unlocked, the main dial is hidden through
            // PlayerSystem and the dial panel is opened under the dial's transform.
            if (PlayerSystem.IsHaveNewWeaponUnlock)
            {
                PlayerSystem.OnShowMainDail(false);
                UIManager.ShowPanel<DialPanel>(dial.transform);
            }

            SetDamage();
            SetEnergy();
            SetOffline();
        }

        // The returned instance is discarded; the call is made only for its effect.
        OfflineManager.GetInstance();

        // Hides the level-up markers that PlayLevelUpEffect may have left on during an earlier
        // pass.
        energyLevelUp.SetActive(false);
        damageLevelUp.SetActive(false);
        offlineLevelUp.SetActive(false);

        // Updates the new-skin badge after the diamond count may have changed.
        RefreshNewSkin();
    }

    private void AppraisePop()
    {
        // Runs only when the current stage is exactly 2, passing the "firstAppraise" key to the
        // helper.
        if (PlayerSystem.Stage == 2)
        {
            GarvotroUtils.IfFirstCheckPlayerPrefs("firstAppraise");
        }
    }

    /// <summary>
    /// Skins are priced in unlock order from 1, so the next skin is number unlockCount + 1.
    /// Example: with 3 of 5 skins unlocked, the badge shows when the diamond count covers the price
    /// of skin 4; with all 5 unlocked it is always hidden.
    /// </summary>
    private void RefreshNewSkin()
    {
        int skinUnlockCount = PlayerSystem.GetSkinUnlockCount();

        List<SkinPriceReference> skinList = GlobalConfig.GetSkinPriceList();
        if (skinUnlockCount < skinList.Count)
        {
            SkinPriceReference skinPriceReference = GlobalConfig.GetSkinPriceReference(skinUnlockCount + 1);
            newSkin.gameObject.SetActive(skinPriceReference.Price <= PlayerSystem.Diamond);
        }
        else
            newSkin.gameObject.SetActive(false);
    }

    private void ShowHandInstruction()
    {
        // The previous hand is hidden and its looping scale tween killed first, so at most one
        // hand pulses at a time.
        _handList[_handShowingIndex].enabled = false;
        _handList[_handShowingIndex].rectTransform.DOKill();
        // Each upgrade's cost is read from the level table row for its current level, the same row
        // its button shows.
        if (PlayerSystem.Gold >= GlobalConfig.GetLevelReference(PlayerSystem.Damage).WeaponLevelNeedGold)
        {
            _canShowHandList.Add(0);
        }
        if (PlayerSystem.Gold >= GlobalConfig.GetLevelReference(PlayerSystem.EnergyLevel).EnergyNeedGold)
        {
            _canShowHandList.Add(1);
        }
        if (PlayerSystem.Gold >= GlobalConfig.GetLevelReference(PlayerSystem.OfflineLevel).OfflineNeedGold)
        {
            _canShowHandList.Add(2);
        }

        if (_canShowHandList.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so any affordable entry
            // can be chosen. Example: with gold 500 and costs damage 300, energy 800, offline 450,
            // the list is [0, 2], Range(0, 2) returns 0 or 1, and the damage or offline hand is
            // shown.
            int index = UnityEngine.Random.Range(0, _canShowHandList.Count);
            _handShowingIndex = _canShowHandList[index];

            _handList[_handShowingIndex].enabled = true;
            // The hand scales to 1.2 over 0.4 seconds and back, forever (-1 loops), until the next
            // call or an unaffordable refresh kills the tween.
            _handList[_handShowingIndex].rectTransform.DOScale(1.2f, 0.4f).SetLoops(-1, LoopType.Yoyo);
        }
        // Cleared so that the next call starts from an empty list.
        _canShowHandList.Clear();
    }


    private void SetNoviceGuide()
    {
        // Before the stage guide is done, only the logo and the remaining widgets stay; gold,
        // scene strip, skin, settings and upgrade buttons are all hidden.
        if (!PlayerSystem.IsCompleteNoviceGuideStage)
        {
            goldImage.gameObject.SetActive(false);
            scene.gameObject.SetActive(false);
            dailyMissionButton.gameObject.SetActive(false);
            skinButton.gameObject.SetActive(false);
            signButton.gameObject.SetActive(false);
            energyButton.gameObject.SetActive(false);
            damageButton.gameObject.SetActive(false);
            offlineButton.gameObject.SetActive(false);
            setupButton.gameObject.SetActive(false);

            logo.gameObject.SetActive(true);
        }
        else
        {
            goldImage.gameObject.SetActive(true);
            scene.gameObject.SetActive(true);
            dailyMissionButton.gameObject.SetActive(false);
            skinButton.gameObject.SetActive(true);
            signButton.gameObject.SetActive(false);
            // The upgrade buttons are turned on only on the GameLand tab; on the other tabs they
            // stay as SetButtons left them, which is hidden.
            if (PlayerSystem.ButtonType == Define.ButtonType.GameLand)
            {
                energyButton.gameObject.SetActive(true);
                damageButton.gameObject.SetActive(true);
                offlineButton.gameObject.SetActive(true);
            }
            setupButton.gameObject.SetActive(true);
    
            logo.gameObject.SetActive(false);

            // The upgrade-weapon step is checked before the change-weapon step; either unfinished
            // step opens the same guide panel.
            if (!PlayerSystem.IsCompleteNoviceGuideUpgradeWeapon)
            {
                UIManager.ShowPanel<NoviceGuidePanel>();
            }
            else if (!PlayerSystem.IsCompleteNoviceGuideChangeWeapon)
            {
                UIManager.ShowPanel<NoviceGuidePanel>();
            }
        }
    }

    /// <summary>
    /// Loads the skin's model prefab only when no model exists. A skin change goes through
    /// PlayerSystem_EventRefreshSelectSkin, which destroys and clears the model first so a new one
    /// is made here.
    /// </summary>
    private void SetPlayer()
    {
        ItemReference itemReference = GlobalConfig.GetItemReference(PlayerSystem.SelectSkin);
        if (player == null)
        {
            player = Resources.Load<GameObject>("Prefabs/Models/" + itemReference.Model);
            player = Instantiate<GameObject>(player);
            player.name = "Player";
            player.transform.position = new Vector3(0, 0.049f, 12.8f);
            player.transform.localEulerAngles = new Vector3(0, -180, 0);
        }
        // Skins with a ComposeCount of 0 or less get their body tinted with the colour string from
        // the player reference, for example "#FFAA00". Reading .material gives this renderer its
        // own material instance, so the shared asset is not changed.
        if (itemReference.ComposeCount <= 0)
        {
            Color clrBasic;
            ColorUtility.TryParseHtmlString(GlobalConfig.GetPlayerReference().Color, out clrBasic);
            player.transform.Find("HumanCharacterBase/Skin").GetComponent<SkinnedMeshRenderer>().material.color = clrBasic;
        }

        Animator animator = player.GetComponent<Animator>();
        // The idle controller replaces whatever controller the prefab carried, on every call.
        RuntimeAnimatorController runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("AnimatorControllers/PlayerIdleAnimatorController");
        animator.runtimeAnimatorController = runtimeAnimatorController;
        // MainPlayer is added only once, so repeated calls do not stack components.
        if (player.GetComponent<MainPlayer>() == null)
        {
            player.AddComponent<MainPlayer>();
        }
    }

    /// <summary>
    /// These are static events, so every handler added here has to be removed in OnUnregEvent;
    /// otherwise PlayerSystem would keep calling a destroyed panel.
    /// </summary>
    protected override void OnRegEvent()
    {
        PlayerSystem.EventRefreshGold += PlayerSystem_EventRefreshGold;
        PlayerSystem.EventRefreshWeaponsRedPoint += PlayerSystem_EventRefreshWeaponsRedPoint;
        PlayerSystem.EventRefreshSelectSkin += PlayerSystem_EventRefreshSelectSkin;
        PlayerSystem.EventOpenSkinPanel += PlayerSystem_EventOpenSkinPanel;
        PlayerSystem.EventRefreshMainPanel += PlayerSystem_EventRefreshMainPanel;
        PlayerSystem.EventNoviceGuideClickWeaponsButton += PlayerSystem_EventNoviceGuideClickWeaponsButton;
        PlayerSystem.EventShowMainDail += PlayerSystem_EventShowMainDail;
        PlayerSystem.EventRefreshNewSkin += RefreshNewSkin;
    }

    protected override void OnUnregEvent()
    {
        PlayerSystem.EventRefreshGold -= PlayerSystem_EventRefreshGold;
        PlayerSystem.EventRefreshWeaponsRedPoint -= PlayerSystem_EventRefreshWeaponsRedPoint;
        PlayerSystem.EventRefreshSelectSkin -= PlayerSystem_EventRefreshSelectSkin;
        PlayerSystem.EventOpenSkinPanel -= PlayerSystem_EventOpenSkinPanel;
        PlayerSystem.EventRefreshMainPanel -= PlayerSystem_EventRefreshMainPanel;
        PlayerSystem.EventNoviceGuideClickWeaponsButton -= PlayerSystem_EventNoviceGuideClickWeaponsButton;
        PlayerSystem.EventShowMainDail -= PlayerSystem_EventShowMainDail;
        PlayerSystem.EventRefreshNewSkin -= RefreshNewSkin;
    }

    /// <summary>
    /// Only the label changes here; the upgrade buttons keep their affordable or gray look until
    /// one of their setters runs again.
    /// </summary>
    private void PlayerSystem_EventRefreshGold()
    {
        gold.text = PlayerSystem.Gold.ToString();
    }

    private void PlayerSystem_EventRefreshWeaponsRedPoint()
    {
        SetWeaponsRedPoint();
    }

    /// <summary>
    /// The skin id argument is not used; SetPlayer reads PlayerSystem.SelectSkin itself. Unity's
    /// Destroy takes effect at the end of the frame, but the field is cleared now so SetPlayer
    /// builds the new model straight away.
    /// </summary>
    private void PlayerSystem_EventRefreshSelectSkin(int skinID)
    {
        Destroy(player);
        player = null;

        SetPlayer();
    }

    /// <summary>
    /// Opening the skin panel moves the camera to (0, 0.65, 7), tilts it 15 degrees down and slides
    /// the gold box, settings button and scene strip 500 units up. Closing moves the camera to the
    /// fixed point (0, 1.14, 8) with no tilt and returns the widgets to their cached positions.
    /// Every tween takes 0.5 seconds.
    /// </summary>
    private void PlayerSystem_EventOpenSkinPanel(bool isOpen)
    {
        if (isOpen)
        {
            Camera.main.transform.DOLocalMove(new Vector3(0, 0.65f, 7), 0.5f);
            Camera.main.transform.DORotate(new Vector3(15, 0, 0), 0.5f);
            goldImage.DOLocalMoveY(goldImagePosition.y + 500, 0.5f);
            setupButton.transform.DOLocalMoveY(setupButtonPosition.y + 500, 0.5f);
            scene.DOLocalMoveY(scenePosition.y + 500, 0.5f);
        }
        else
        {
            Camera.main.transform.DOLocalMove(new Vector3(0, 1.14f, 8), 0.5f);
            Camera.main.transform.DORotate(Vector3.zero, 0.5f);
            goldImage.DOLocalMoveY(goldImagePosition.y, 0.5f);
            setupButton.transform.DOLocalMoveY(setupButtonPosition.y, 0.5f);
            scene.DOLocalMoveY(scenePosition.y, 0.5f);
        }
    }

    private void PlayerSystem_EventRefreshMainPanel()
    {
        SetContent();
    }

    /// <summary>
    /// OnWeaponsClick stores the Weapons tab in PlayerSystem.ButtonType before SetContent runs, so
    /// the refresh keeps that tab selected.
    /// </summary>
    private void PlayerSystem_EventNoviceGuideClickWeaponsButton()
    {
        UIManager.ShowPanel<NoviceGuidePanel>();

        OnWeaponsClick();
        SetContent();
    }

    /// <summary>
    /// Showing the dial logs the same impressions as SetContent and refills the slots; hiding it
    /// only turns it off.
    /// </summary>
    private void PlayerSystem_EventShowMainDail(bool isShow)
    {
        dial.SetActive(isShow);
        if (isShow)
        {
            SDKManager.GetInstance().SetAnalytics("impression_Turntable");
            GarvotroManager.Instance.ImpressionLogEventByGarvotro("Turntable");
            GarvotroAnalyticsManager.Instance.LogEventToken(TokenAnalytics.Garvotro_TURNTABLE_IMPRESSION);
            SetDial();
        }
    }

    private void LightgameChannal_adCallBack(ADEventArgs au)
    {
        // Only a video ad closed with success grants anything. The reward goes to the upgrade
        // stored in PlayerSystem.RewardType; the skin unlock and any other type are ignored here.
        // The Speed type leads to the damage upgrade.
        if (au.type == ADType.Video && au.code == ADCode.CloseWithSucceed)
        {
            switch (PlayerSystem.RewardType)
            {
                case Define.RewardType.MainPanelEnergy:
                    OnWatchEnergyVideoFinished();
                    break;
                case Define.RewardType.MainPanelSpeed:
                    OnWatchSpeedVideoFinished();
                    break;
                case Define.RewardType.MainPanelOffline:
                    OnWatchOfflineVideoFinished();
                    break;
                case Define.RewardType.MainPanelDial:
                    OnWatchDialVideoFinished();
                    break;
                case Define.RewardType.SkinPanelUnlockSkin:
                default:
                    break;
                   
            }
        }
    }

    protected override void OnUpdate()
    {
        radian += Time.deltaTime;
        // Abs keeps the scale at 1 or above. Example: at radian 0.5, sin(1.0) ≈ 0.84, times 0.2
        // gives 0.168, so the scale is 1.168.
        float sin = Mathf.Sin(radian * taptoStartScaleSpeed) * taptoStartScale;
        taptoStart.transform.localScale = Vector3.one + Vector3.one * Mathf.Abs(sin);

        // Unlike the start label, the red points use the signed sine, so they shrink below the
        // base scale as well as grow above it. Both share one phase and so pulse in step.
        float redPointSin = Mathf.Sin(radian * Define.RedPointSpeed);
        weaponsRedPoint.transform.localScale = Vector3.one * Define.RedPointBasicScale + new Vector3(redPointSin, redPointSin, redPointSin) * Define.RedPointDeltaScale;
        hookRedPoint.transform.localScale = Vector3.one * Define.RedPointBasicScale + new Vector3(redPointSin, redPointSin, redPointSin) * Define.RedPointDeltaScale;

        // 如果touch数量大于0（touch的数量）
        if (player != null && Input.touchCount > 0)
        {
            // 如果touch 0(第一个点击) 的状态是移动中
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // A horizontal drag of the first touch spins the model around Y by 0.3 degrees per
                // pixel, the opposite way to the finger: a 100 pixel drag to the right gives -30
                // degrees.
                Vector2 deltaPos = Input.GetTouch(0).deltaPosition;
                player.transform.Rotate(0, -deltaPos.x * 0.3f, 0);
            }
        }

        // The hook red point is updated every frame from the uncollected barbecue gold.
        SetHookRedPoint();

        if (isGrill)
        {
            GrillLevelReference grillLevelReference = GlobalConfig.GetGrillLevelReference(PlayerSystem.GetGrillLevel());
            // The batch is done once LastBarbecueTime plus the grill level's Time in seconds is no
            // later than DateTime.Now, the device's local clock.
            if ((PlayerSystem.LastBarbecueTime.AddSeconds(grillLevelReference.Time) - System.DateTime.Now).TotalSeconds <= 0)
            {
                // Awards experience and gold for the finished batch and clears the pending and
                // speed-up flags before calling SetGrill. Because the pending flag is already
                // clear, SetGrill does not award the batch a second time and only decides whether
                // to start the next one.
                PlayerSystem.GrillExp += grillLevelReference.Exp;
                PlayerSystem.SetGrillExp(PlayerSystem.GrillExp);
                PlayerSystem.SetIsSpeedUp(false);
                PlayerSystem.SetIsHaveBarbecue(false);
                GrillStageReference grillStageReference = GlobalConfig.GetGrillStageReference(PlayerSystem.GrillStageLevel);
                // Gold is the level's base gold times the grill stage multiplier; a fractional
                // result goes through Convert.ToInt32, which rounds to the nearest integer with
                // halves to even. Example: 10 × 1.5 gives 15.
                PlayerSystem.BarbecueGold += System.Convert.ToInt32(grillLevelReference.Gold * grillStageReference.GoldMultiplier);
                PlayerSystem.SetBarbecueGold(PlayerSystem.BarbecueGold);
                PlayerSystem.SetDailyMission(3);
                SetGrill();
            }
        }
        // The badge pulses only while it is visible.
        if (newSkin.gameObject.activeSelf)
        {
            float newSkinSin = Mathf.Sin(radian * newSkinScaleSpeed) * newSkinScale;
            newSkin.localScale = Vector3.one + Vector3.one * Mathf.Abs(newSkinSin);
        }
    }

    private void SetDial()
    {
        List<DialReference> dialList = GlobalConfig.GetDialList();
        // The unlock list is a comma-separated string of weapon ids, and int.Parse needs every
        // entry to be a plain integer.
        string[] unlockWeaponIdArray = PlayerSystem.GetUnlockWeaponIds().Split(',');
        List<string> tAlreadyUnlockWeaponIconList = new List<string>();
        // Collects, in dial table order, the icons of dial weapons the player has unlocked, taking
        // at most one icon per dial entry.
        for (int i = 0; i < dialList.Count; i++)
        {
            DialReference dialReference = dialList[i];
            WeaponReference weaponReference = GlobalConfig.GetWeaponReference(dialReference.WeaponID);
            for (int j = 0; j < unlockWeaponIdArray.Length; j++)
            {
                if (dialReference.WeaponID == int.Parse(unlockWeaponIdArray[j]))
                {
                    tAlreadyUnlockWeaponIconList.Add(weaponReference.Icon);
                    break;
                }
            }
        }

        int weaponicon = 0;
        // Slot i takes the next collected icon and wraps around. Example: 6 slots and icons A and
        // B give A, B, A, B, A, B. The list needs at least one icon, and the dial table cannot
        // have more than the six slot images.
        for (int i = 0; i < dialList.Count; i++)
        {
            Image downImage = images[i];
            int angle = 360;
            // Slot 0 uses 360 degrees, the same orientation as 0, so every slot follows 360 - i *
            // 60 and this overwrites the tilts set in OnAwake.
            if (i > 0)
            {
                angle = 360 - i * 60;
            }
            downImage.transform.localScale = Vector3.one * 0.25f;
            downImage.transform.localRotation = Quaternion.Euler(0, 0, angle);
            Global.SetSprite(downImage, "Item", tAlreadyUnlockWeaponIconList[weaponicon++]);
            if (weaponicon == tAlreadyUnlockWeaponIconList.Count)
            {
                weaponicon = 0;
            }
        }
        // The centre shows the icon of the weapon currently equipped.
        WeaponReference weaponReference1 = GlobalConfig.GetWeaponReference(PlayerSystem.GetWeaponID());
        Global.SetSprite(selectWeapon, "Item", weaponReference1.Icon, 0.35f);
    }

    /// <summary>
    /// Settles the grill when the timer has run out. A pending batch is awarded, then a new one is
    /// started if there is enough meat, which takes the meat and stamps the current time. isGrill
    /// ends true while a batch is cooking and false when there is none.
    /// </summary>
    private void SetGrill()
    {
        GrillLevelReference grillLevelReference = GlobalConfig.GetGrillLevelReference(PlayerSystem.GetGrillLevel());
        GrillStageReference grillStageReference = GlobalConfig.GetGrillStageReference(PlayerSystem.GrillStageLevel);

        // Only one batch is handled per call, however long the timer has been over. Example: with
        // a 60 second batch and ten minutes away, one batch is paid and the next starts now.
        if ((PlayerSystem.LastBarbecueTime.AddSeconds(grillLevelReference.Time) - System.DateTime.Now).TotalSeconds <= 0)
        {
            // The pending flag keeps a finished batch from being paid twice when this runs again,
            // for example on each SetContent.
            if (PlayerSystem.IsHaveBarbecue)
            {
                PlayerSystem.GrillExp += grillLevelReference.Exp;
                PlayerSystem.SetGrillExp(PlayerSystem.GrillExp);
                PlayerSystem.SetIsHaveBarbecue(false);
                PlayerSystem.BarbecueGold += System.Convert.ToInt32(grillLevelReference.Gold * grillStageReference.GoldMultiplier);
                PlayerSystem.SetBarbecueGold(PlayerSystem.BarbecueGold);
            }
            if (PlayerSystem.Meat >= grillStageReference.Meat)
            {
                isGrill = true;
                PlayerSystem.Meat -= grillStageReference.Meat;
                PlayerSystem.SetMeat(PlayerSystem.Meat);
                PlayerSystem.LastBarbecueTime = System.DateTime.Now;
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
            // The timer is still running, so OnUpdate keeps polling until it ends.
            isGrill = true;
        }
    }

    /// <summary>
    /// The level label is the localized prefix plus the level. Row L of the level table holds the
    /// cost of going from level L to L + 1, so a level equal to the table's row count counts as
    /// maxed out.
    /// </summary>
    private void SetDamage()
    {
        var systemLanguage = PlayerSystem.Language;
        switch (systemLanguage)
        {
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.ChineseSimplified:
                damageLevel.text = Conf.LanguageReference[9].Chinese + PlayerSystem.Damage;
                break;
            default:
                damageLevel.text = Conf.LanguageReference[9].English + PlayerSystem.Damage;
                break;
        }

        if (PlayerSystem.Damage < GlobalConfig.GetLevelList().Count)
        {
            LevelReference levelReference = GlobalConfig.GetLevelReference(PlayerSystem.Damage);
            damageGold.text = levelReference.WeaponLevelNeedGold.ToString();
            // Affordable: the gold icon and cost are shown, the gray material is removed and the
            // blue title colour is restored.
            if (PlayerSystem.Gold >= levelReference.WeaponLevelNeedGold)
            {
                damageVideo.SetActive(false);
                damageGoldIcon.gameObject.SetActive(true);
                damageGoldIcon.material = null;
                damageImage.material = null;
                damageAdd.material = null;
                damageTitle.color = new Color(58.0f / 255.0f, 192.0f / 255.0f, 241.0f / 255.0f, 1);
                damageLevel.color = new Color(58.0f / 255.0f, 192.0f / 255.0f, 241.0f / 255.0f, 1);
                damageGold.color = Color.white;
            }
            else
            {
                // When the pulsing hand belongs to this button, it is hidden and its tween killed,
                // since the upgrade can no longer be paid for.
                if (_handShowingIndex == 0)
                {
                    _handList[_handShowingIndex].enabled = false;
                    _handList[_handShowingIndex].rectTransform.DOKill();
                }
                // When IsEnterGameLand is set, an unaffordable upgrade offers a video instead: the
                // cost text is replaced by the video label and the upgrade impression is logged.
                // This logging runs on every call in this state, including each refresh after
                // another upgrade.
                if (PlayerSystem.IsEnterGameLand)
                {
                    GarvotroAnalyticsManager.Instance.LogEventToken("docq2m");
                    GarvotroManager.Instance.ImpressionLogEventByGarvotro("Mainupgrade");
                    damageVideo.SetActive(true);
                    damageGoldIcon.gameObject.SetActive(false);
                    damageImage.material = null;
                    damageAdd.material =null;
                    damageTitle.color = new Color(58.0f / 255.0f, 192.0f / 255.0f, 241.0f / 255.0f, 1);
                    damageLevel.color = new Color(58.0f / 255.0f, 192.0f / 255.0f, 241.0f / 255.0f, 1);
                    damageGold.color = Color.white;
                    systemLanguage = PlayerSystem.Language;
                    switch (systemLanguage)
                    {
                        case SystemLanguage.ChineseTraditional:
                        case SystemLanguage.ChineseSimplified:
                            damageGold.text = Conf.LanguageReference[49].Chinese;
                            break;
                        default:
                            damageGold.text = Conf.LanguageReference[49].English;
                            break;
                    }
                }
                else
                {
                    // Otherwise the button is dimmed with the gray material and gray text, but it
                    // still shows the cost.
                    damageVideo.SetActive(false);
                    damageGoldIcon.gameObject.SetActive(true);
                    damageGoldIcon.material = gray;
                    damageImage.material = gray;
                    damageAdd.material = gray;
                    damageTitle.color = new Color(128.0f / 255.0f, 128.0f / 255.0f, 128.0f / 255.0f, 1);
                    damageLevel.color = new Color(128.0f / 255.0f, 128.0f / 255.0f, 128.0f / 255.0f, 1);
                    damageGold.color = new Color(128.0f / 255.0f, 128.0f / 255.0f, 128.0f / 255.0f, 1);
                }
            }
            // The cost text sits at x 15, leaving room for the gold icon to its left.
            damageGold.transform.localPosition = new Vector3(15, -90, 0);
        }
        else
        {
            // At the maximum level the icon and video are hidden, the text is centred at x 0 and
            // shows the max-level label.
            damageVideo.SetActive(false);
            damageGoldIcon.gameObject.SetActive(false);
            damageGold.transform.localPosition = new Vector3(0, -90, 0);
            systemLanguage = PlayerSystem.Language;
            switch (systemLanguage)
            {
                case SystemLanguage.ChineseTraditional:
                case SystemLanguage.ChineseSimplified:
                    damageGold.text = Conf.LanguageReference[36].Chinese;
                    break;
                default:
                    damageGold.text = Conf.LanguageReference[36].English;
                    break;
            }
        }
    }

    /// <summary>
    /// Works the same way as SetDamage for the energy level, using EnergyNeedGold, the green title
    /// colour and hand index 1.
    /// </summary>
    private void SetEnergy()
    {
        var systemLanguage = PlayerSystem.Language;
        switch (systemLanguage)
        {
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.ChineseSimplified:
                energyLevel.text = Conf.LanguageReference[9].Chinese + PlayerSystem.EnergyLevel;
                break;
            default:
                energyLevel.text = Conf.LanguageReference[9].English + PlayerSystem.EnergyLevel;
                break;
        }

        if (PlayerSystem.EnergyLevel < GlobalConfig.GetLevelList().Count)
        {
            LevelReference levelReference = GlobalConfig.GetLevelReference(PlayerSystem.EnergyLevel);
            energyGold.text = levelReference.EnergyNeedGold.ToString();
            if (PlayerSystem.Gold >= levelReference.EnergyNeedGold)
            {
                energyVideo.SetActive(false);
                energyGoldIcon.gameObject.SetActive(true);
                energyGoldIcon.material = null;
                energyImage.material = null;
                energyAdd.material =null;
                energyTitle.color = new Color(129.0f / 255.0f, 220.0f / 255.0f, 91.0f / 255.0f, 1);
                energyLevel.color = new Color(129.0f / 255.0f, 220.0f / 255.0f, 91.0f / 255.0f, 1);
                energyGold.color = Color.white;
            }
            else
            {
                if (_handShowingIndex == 1)
                {
                    _handList[_handShowingIndex].enabled = false;
                    _handList[_handShowingIndex].rectTransform.DOKill();
                }
                if (PlayerSystem.IsEnterGameLand)
                {
                    GarvotroAnalyticsManager.Instance.LogEventToken("docq2m");
                    GarvotroManager.Instance.ImpressionLogEventByGarvotro("Mainupgrade");
                    energyVideo.SetActive(true);
                    energyGoldIcon.gameObject.SetActive(false);
                    energyImage.material = null;
                    energyAdd.material =null;
                    energyTitle.color = new Color(129.0f / 255.0f, 220.0f / 255.0f, 91.0f / 255.0f, 1);
                    energyLevel.color = new Color(129.0f / 255.0f, 220.0f / 255.0f, 91.0f / 255.0f, 1);
                    energyGold.color = Color.white;
                    systemLanguage = PlayerSystem.Language;
                    switch (systemLanguage)
                    {
                        case SystemLanguage.ChineseTraditional:
                        case SystemLanguage.ChineseSimplified:
                            energyGold.text = Conf.LanguageReference[49].Chinese;
                            break;
                        default:
                            energyGold.text = Conf.LanguageReference[49].English;
                            break;
                    }
                }
                else
                {
                    energyVideo.SetActive(false);
                    energyGoldIcon.gameObject.SetActive(true);
                    energyGoldIcon.material = gray;
                    energyImage.material = gray;
                    energyAdd.material = gray;
                    energyTitle.color = new Color(128.0f / 255.0f, 128.0f / 255.0f, 128.0f / 255.0f, 1);
                    energyLevel.color = new Color(128.0f / 255.0f, 128.0f / 255.0f, 128.0f / 255.0f, 1);
                    energyGold.color = new Color(128.0f / 255.0f, 128.0f / 255.0f, 128.0f / 255.0f, 1);
                }
            }
            energyGold.transform.localPosition = new Vector3(15, -90, 0);
        }
        else
        {
            energyVideo.SetActive(false);
            energyGoldIcon.gameObject.SetActive(false);
            energyGold.transform.localPosition = new Vector3(0, -90, 0);
            systemLanguage = PlayerSystem.Language;
            switch (systemLanguage)
            {
                case SystemLanguage.ChineseTraditional:
                case SystemLanguage.ChineseSimplified:
                    energyGold.text = Conf.LanguageReference[36].Chinese;
                    break;
                default:
                    energyGold.text = Conf.LanguageReference[36].English;
                    break;
            }
        }
    }

    /// <summary>
    /// Works the same way as SetDamage for the offline level, using OfflineNeedGold, the yellow
    /// title colour and hand index 2.
    /// </summary>
    private void SetOffline()
    {
        var systemLanguage = PlayerSystem.Language;
        switch (systemLanguage)
        {
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.ChineseSimplified:
                offlineLevel.text = Conf.LanguageReference[9].Chinese + PlayerSystem.OfflineLevel;
                break;
            default:
                offlineLevel.text = Conf.LanguageReference[9].English + PlayerSystem.OfflineLevel;
                break;
        }

        if (PlayerSystem.OfflineLevel < GlobalConfig.GetLevelList().Count)
        {
            LevelReference levelReference = GlobalConfig.GetLevelReference(PlayerSystem.OfflineLevel);
            offlineGold.text = levelReference.OfflineNeedGold.ToString();
            if (PlayerSystem.Gold >= levelReference.OfflineNeedGold)
            {
                offlineVideo.SetActive(false);
                offlineGoldIcon.gameObject.SetActive(true);
                offlineGoldIcon.material = null;
                offlineImage.material = null;
                offlineAdd.material =null;
                offlineTitle.color = new Color(1, 220.0f / 255.0f, 96.0f / 255.0f, 1);
                offlineLevel.color = new Color(1, 220.0f / 255.0f, 96.0f / 255.0f, 1);
                offlineGold.color = Color.white;
            }
            else
            {
                if (_handShowingIndex == 2)
                {
                    _handList[_handShowingIndex].enabled = false;
                    _handList[_handShowingIndex].rectTransform.DOKill();
                }
                if (PlayerSystem.IsEnterGameLand)
                {
                    GarvotroAnalyticsManager.Instance.LogEventToken("docq2m");
                    GarvotroManager.Instance.ImpressionLogEventByGarvotro("Mainupgrade");
                    offlineVideo.SetActive(true);
                    offlineGoldIcon.gameObject.SetActive(false);
                    offlineImage.material = null;
                    offlineAdd.material =null;
                    offlineTitle.color = new Color(1, 220.0f / 255.0f, 96.0f / 255.0f, 1);
                    offlineLevel.color = new Color(1, 220.0f / 255.0f, 96.0f / 255.0f, 1);
                    offlineGold.color = Color.white;
                    systemLanguage = PlayerSystem.Language;
                    switch (systemLanguage)
                    {
                        case SystemLanguage.ChineseTraditional:
                        case SystemLanguage.ChineseSimplified:
                            offlineGold.text = Conf.LanguageReference[49].Chinese;
                            break;
                        default:
                            offlineGold.text = Conf.LanguageReference[49].English;
                            break;
                    }
                }
                else
                {
                    offlineVideo.SetActive(false);
                    offlineGoldIcon.gameObject.SetActive(true);
                    offlineGoldIcon.material = gray;
                    offlineImage.material = gray;
                    offlineAdd.material = gray;
                    offlineTitle.color = new Color(128.0f / 255.0f, 128.0f / 255.0f, 128.0f / 255.0f, 1);
                    offlineLevel.color = new Color(128.0f / 255.0f, 128.0f / 255.0f, 128.0f / 255.0f, 1);
                    offlineGold.color = new Color(128.0f / 255.0f, 128.0f / 255.0f, 128.0f / 255.0f, 1);
                }
            }
            offlineGold.transform.localPosition = new Vector3(15, -90, 0);
        }
        else
        {
            offlineVideo.SetActive(false);
            offlineGoldIcon.gameObject.SetActive(false);
            offlineGold.transform.localPosition = new Vector3(0, -90, 0);
            systemLanguage = PlayerSystem.Language;
            switch (systemLanguage)
            {
                case SystemLanguage.ChineseTraditional:
                case SystemLanguage.ChineseSimplified:
                    offlineGold.text = Conf.LanguageReference[36].Chinese;
                    break;
                default:
                    offlineGold.text = Conf.LanguageReference[36].English;
                    break;
            }
        }
    }

    /// <summary>
    /// The upgrade buttons are visible only on GameLand. The selected tab gets Frame1, white text
    /// and its icon raised to y 44 / -16; the others get Frame2, blue text and y 48 / -12. Any
    /// other value, such as Energy, still hides the upgrade buttons but leaves the tab styling and
    /// PlayerSystem.ButtonType unchanged.
    /// </summary>
    private void SetButtons(Define.ButtonType buttonType)
    {
        energyButton.gameObject.SetActive(buttonType == Define.ButtonType.GameLand);
        damageButton.gameObject.SetActive(buttonType == Define.ButtonType.GameLand);
        offlineButton.gameObject.SetActive(buttonType == Define.ButtonType.GameLand);

        switch (buttonType)
        {
            case Define.ButtonType.Weapons:
                PlayerSystem.ButtonType = Define.ButtonType.Weapons;
                Global.SetSprite(weapons, "Main", "Frame1");
                weaponsText.color = new Color(1, 1, 1, 1);
                weaponsText.transform.localPosition = new Vector3(0, 44, 0);
                Global.SetSprite(weaponsImage, "Main", "WeaponsDepot");
                weaponsImage.transform.localPosition = new Vector3(0, -16, 0);
                Global.SetSprite(gameLand, "Main", "Frame2");
                gameLandText.color = new Color(78.0f / 255.0f, 195.0f / 255.0f, 246.0f / 255.0f, 1);
                gameLandText.transform.localPosition = new Vector3(0, 48, 0);
                Global.SetSprite(gameLandImage, "Main", "GameLandBlue");
                gameLandImage.transform.localPosition = new Vector3(0, -12, 0);
                Global.SetSprite(hook, "Main", "Frame2");
                hookText.color = new Color(78.0f / 255.0f, 195.0f / 255.0f, 246.0f / 255.0f, 1);
                hookText.transform.localPosition = new Vector3(0, 48, 0);
                Global.SetSprite(hookImage, "Main", "HookBlue");
                hookImage.transform.localPosition = new Vector3(0, -12, 0);
                break;
            case Define.ButtonType.GameLand:
                PlayerSystem.ButtonType = Define.ButtonType.GameLand;
                Global.SetSprite(weapons, "Main", "Frame2");
                weaponsText.color = new Color(78.0f / 255.0f, 195.0f / 255.0f, 246.0f / 255.0f, 1);
                weaponsText.transform.localPosition = new Vector3(0, 48, 0);
                Global.SetSprite(weaponsImage, "Main", "WeaponsDepotBlue");
                weaponsImage.transform.localPosition = new Vector3(0, -12, 0);
                Global.SetSprite(gameLand, "Main", "Frame1");
                gameLandText.color = new Color(1, 1, 1, 1);
                gameLandText.transform.localPosition = new Vector3(0, 44, 0);
                Global.SetSprite(gameLandImage, "Main", "GameLand");
                gameLandImage.transform.localPosition = new Vector3(0, -16, 0);
                Global.SetSprite(hook, "Main", "Frame2");
                hookText.color = new Color(78.0f / 255.0f, 195.0f / 255.0f, 246.0f / 255.0f, 1);
                hookText.transform.localPosition = new Vector3(0, 48, 0);
                Global.SetSprite(hookImage, "Main", "HookBlue");
                hookImage.transform.localPosition = new Vector3(0, -12, 0);
                break;
            case Define.ButtonType.Hook:
                PlayerSystem.ButtonType = Define.ButtonType.Hook;
                Global.SetSprite(weapons, "Main", "Frame2");
                weaponsText.color = new Color(78.0f / 255.0f, 195.0f / 255.0f, 246.0f / 255.0f, 1);
                weaponsText.transform.localPosition = new Vector3(0, 48, 0);
                Global.SetSprite(weaponsImage, "Main", "WeaponsDepotBlue");
                weaponsImage.transform.localPosition = new Vector3(0, -12, 0);
                Global.SetSprite(gameLand, "Main", "Frame2");
                gameLandText.color = new Color(78.0f / 255.0f, 195.0f / 255.0f, 246.0f / 255.0f, 1);
                gameLandText.transform.localPosition = new Vector3(0, 48, 0);
                Global.SetSprite(gameLandImage, "Main", "GameLandBlue");
                gameLandImage.transform.localPosition = new Vector3(0, -12, 0);
                Global.SetSprite(hook, "Main", "Frame1");
                hookText.color = new Color(1, 1, 1, 1);
                hookText.transform.localPosition = new Vector3(0, 44, 0);
                Global.SetSprite(hookImage, "Main", "Hook");
                hookImage.transform.localPosition = new Vector3(0, -16, 0);
                break;
        }
    }

    /// <summary>
    /// Only the Weapons tab shows the weapon panel; every other tab hides it.
    /// </summary>
    private void SetPanels(Define.ButtonType buttonType)
    {
        weaponPanel.gameObject.SetActive(buttonType == Define.ButtonType.Weapons);
    }

    /// <summary>
    /// The red point starts hidden and is shown when any of four upgrades can be paid for in full:
    /// the level-up and grade-up of weapons 1 and 2. Each upgrade has two item costs and needs both
    /// met. The level lookups use the shared damage level for both weapons. Example: a row needing
    /// 200 gold and 5 bow fragments fails when the player has 300 gold and 3 fragments.
    /// </summary>
    private void SetWeaponsRedPoint()
    {
        weaponsRedPoint.SetActive(false);
        int damage = PlayerSystem.GetDamageLevel();
        WeaponLevelReference weaponLevelReference = GlobalConfig.GetWeaponLevelReference(1, damage);
        int itemType = weaponLevelReference.Item1;
        int count = weaponLevelReference.Item1Count;
        ItemReference itemReference = GlobalConfig.GetItemReference(itemType);
        bool isItemEnough = GetIsItemEnough(itemReference.ItemType, count);
        itemType = weaponLevelReference.Item2;
        count = weaponLevelReference.Item2Count;
        itemReference = GlobalConfig.GetItemReference(itemType);
        bool isItemEnough2 = GetIsItemEnough(itemReference.ItemType, count);
        if (isItemEnough && isItemEnough2)
        {
            weaponsRedPoint.SetActive(true);
        }
        int grade = PlayerSystem.GetWeaponGrade(1);
        WeaponGradeReference weaponGradeReference = GlobalConfig.GetWeaponGradeReference(1, grade);
        itemType = weaponGradeReference.Item1;
        count = weaponGradeReference.Item1Count;
        itemReference = GlobalConfig.GetItemReference(itemType);
        bool isItemEnough3 = GetIsItemEnough(itemReference.ItemType, count);
        itemType = weaponGradeReference.Item2;
        count = weaponGradeReference.Item2Count;
        itemReference = GlobalConfig.GetItemReference(itemType);
        bool isItemEnough4 = GetIsItemEnough(itemReference.ItemType, count);
        if (isItemEnough3 && isItemEnough4)
        {
            weaponsRedPoint.SetActive(true);
        }
        WeaponLevelReference weaponLevelReference2 = GlobalConfig.GetWeaponLevelReference(2, damage);
        itemType = weaponLevelReference2.Item1;
        count = weaponLevelReference2.Item1Count;
        itemReference = GlobalConfig.GetItemReference(itemType);
        bool isItemEnough5 = GetIsItemEnough(itemReference.ItemType, count);
        itemType = weaponLevelReference2.Item2;
        count = weaponLevelReference2.Item2Count;
        itemReference = GlobalConfig.GetItemReference(itemType);
        bool isItemEnough6 = GetIsItemEnough(itemReference.ItemType, count);
        if (isItemEnough5 && isItemEnough6)
        {
            weaponsRedPoint.SetActive(true);
        }
        int grade2 = PlayerSystem.GetWeaponGrade(2);
        WeaponGradeReference weaponGradeReference2 = GlobalConfig.GetWeaponGradeReference(2, grade2);
        itemType = weaponGradeReference2.Item1;
        count = weaponGradeReference2.Item1Count;
        itemReference = GlobalConfig.GetItemReference(itemType);
        bool isItemEnough7 = GetIsItemEnough(itemReference.ItemType, count);
        itemType = weaponGradeReference2.Item2;
        count = weaponGradeReference2.Item2Count;
        itemReference = GlobalConfig.GetItemReference(itemType);
        bool isItemEnough8 = GetIsItemEnough(itemReference.ItemType, count);
        if (isItemEnough7 && isItemEnough8)
        {
            weaponsRedPoint.SetActive(true);
        }
    }
    /// <summary>
    /// Maps an item type to the matching balance: 2 gold, 3 bow fragments, 4 sword fragments, 5
    /// diamonds. Any other type returns false, so a cost in an unlisted item never counts as
    /// affordable.
    /// </summary>
    private bool GetIsItemEnough(int itemType, int count)
    {
        bool isItemEnough = false;
        switch (itemType)
        {
            case 2:
                isItemEnough = PlayerSystem.Gold >= count;
                break;
            case 5:
                isItemEnough = PlayerSystem.Diamond >= count;
                break;
            case 3:
                isItemEnough = PlayerSystem.BowFragment >= count;
                break;
            case 4:
                isItemEnough = PlayerSystem.SwordFragment >= count;
                break;
        }
        return isItemEnough;
    }

    private void SetHookRedPoint()
    {
        // Shown while there is uncollected barbecue gold.
        hookRedPoint.SetActive(PlayerSystem.BarbecueGold > 0);
    }


    private void OnTaptoStartClick()
    {
        PlayerSystem.IsGameOver = false;

        // Gives each robot a different random nickname by drawing ids without replacement.
        // Example: ids [10, 11, 12, 13] with the draw at index 2 give 12 and leave [10, 11, 13]
        // for the next robot. There must be at least as many nicknames as robots.
        List<int> nickNameIdList = new List<int>();
        List<NickNameReference> nickNameList = GlobalConfig.GetNickNameList();
        for (int i = 0; i < nickNameList.Count; i++)
        {
            nickNameIdList.Add(nickNameList[i].ID);
        }
        List<int> newNickNameList = new List<int>();
        List<PlayerReference> robotList = GlobalConfig.GetRobotList();
        for (int i = 0; i < robotList.Count; i++)
        {
            int random = UnityEngine.Random.Range(0, nickNameIdList.Count);
            newNickNameList.Add(nickNameIdList[random]);
            nickNameIdList.RemoveAt(random);
        }
        for (int i = 0; i < robotList.Count; i++)
        {
            PlayerSystem.SetNickName(robotList[i].ID, newNickNameList[i]);
        }

        // The debug stage wins only when player config and stage config are both on and the stage
        // is positive; it also overwrites PlayerSystem.Stage. Otherwise the current stage is used,
        // with 0 or below treated as 1.
        if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsStageConfig && PlayerSystem.StageConfig > 0)
        {
            StageReference stageReference = GlobalConfig.GetStageReference(PlayerSystem.StageConfig);
            PlayerSystem.Stage = PlayerSystem.StageConfig;
            // Loads the scene named by the stage's Scene value. Unity performs the load on the
            // next frame, so the analytics below still run here.
            SceneManager.LoadScene(stageReference.Scene);
        }
        else
        {
            StageReference stageReference = GlobalConfig.GetStageReference(PlayerSystem.Stage > 0 ? PlayerSystem.Stage : 1);
            SceneManager.LoadScene(stageReference.Scene);
        }
        
        
        SDKManager.GetInstance().SetAnalytics("enter_level");
        SDKManager.GetInstance().VibrateOnce(Define.VibrateOnceTime);
        // Logs PlayerSystem.Stage, which on the debug path already holds the override.
        GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Stage", "enter_level", PlayerSystem.Stage.ToString());
        GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Basic", "click", "Start");
    }

    private void OnDailyMissionClick()
    {
        UIManager.ShowPanel<DailyMissionPanel>();
    }

    private void OnSkinClick()
    {
        UIManager.ShowPanel<SkinPanel>();
        SDKManager.GetInstance().SetAnalytics("ClickSkin");
        GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Main", "click", "Skin");
    }

    private void OnSignClick()
    {
        UIManager.ShowPanel<SignPanel>();
    }

    /// <summary>
    /// At the maximum level the click does nothing. An affordable click plays the effects, spends
    /// the gold, saves it, logs the old level, raises and saves the level, then refreshes all three
    /// buttons because lower gold can change whether the others are affordable. Example: gold 1000,
    /// cost 400, level 5 leaves gold 600, logs Energy_5 and sets level 6.
    /// </summary>
    private void OnEnergyClick()
    {
        if (PlayerSystem.EnergyLevel < GlobalConfig.GetLevelList().Count)
        {
            LevelReference levelReference = GlobalConfig.GetLevelReference(PlayerSystem.EnergyLevel);
            if (PlayerSystem.Gold >= levelReference.EnergyNeedGold)
            {
                AudioManager.GetInstance().SoundPlay("Gold");
                PlayPlayerLevelUpEffect();
                PlayLevelUpEffect(Define.ButtonType.Energy);
                PlayerSystem.Gold -= levelReference.EnergyNeedGold;
                PlayerSystem.SetGold(PlayerSystem.Gold);

                SDKManager.GetInstance().SetAnalytics("ClickEnergy_" + PlayerSystem.EnergyLevel);
                GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Main", "click", String.Format("Energy_{0}", PlayerSystem.EnergyLevel));
                PlayerSystem.EnergyLevel ++;
                PlayerSystem.SetEnergyLevel(PlayerSystem.EnergyLevel);

                SetEnergy();
                SetDamage();
                SetOffline();

                // The gold label is not set in this method; only PlayerSystem.OnRefreshGold is
                // called.
                PlayerSystem.OnRefreshGold();

                PlayerSystem.SetDailyMission(8);
            }
            else if(PlayerSystem.IsEnterGameLand)
            {
                GarvotroManager.Instance.PlayRewardAd("Mainupgrade", OnWatchEnergyVideoFinished);
            }
        }
    }

    /// <summary>
    /// Same upgrade as a paid click but no gold is spent and the gold refresh is not called. It
    /// clears RewardType so a later ad close does not grant this upgrade again.
    /// </summary>
    private void OnWatchEnergyVideoFinished()
    {
        GarvotroAnalyticsManager.Instance.LogEventToken("6i7x4v");
        AudioManager.GetInstance().SoundPlay("Gold");
        PlayPlayerLevelUpEffect();
        PlayLevelUpEffect(Define.ButtonType.Energy);
        Debug.Log("garvotro upload"+PlayerSystem.EnergyLevel);
        SDKManager.GetInstance().SetAnalytics("ClickEnergy_" + PlayerSystem.EnergyLevel);
        GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Main", "click", String.Format("Energy_{0}", PlayerSystem.EnergyLevel));
        PlayerSystem.EnergyLevel ++;
        PlayerSystem.SetEnergyLevel(PlayerSystem.EnergyLevel);
        SetEnergy();
        SetDamage();
        SetOffline();

        PlayerSystem.SetDailyMission(8);
        PlayerSystem.RewardType = Define.RewardType.None;
    }

    /// <summary>
    /// Follows the same rules as OnEnergyClick for the damage level, and after the upgrade also
    /// calls PlayerSystem.ChangeMonsterHpLevel(false).
    /// </summary>
    private void OnDamageClick()
    {
        if (PlayerSystem.Damage < GlobalConfig.GetLevelList().Count)
        {
            LevelReference levelReference = GlobalConfig.GetLevelReference(PlayerSystem.Damage);
            if (PlayerSystem.Gold >= levelReference.WeaponLevelNeedGold)
            {
                AudioManager.GetInstance().SoundPlay("Gold");
                PlayPlayerLevelUpEffect();
                PlayLevelUpEffect(Define.ButtonType.Damage);
                PlayerSystem.Gold -= levelReference.WeaponLevelNeedGold;
                PlayerSystem.SetGold(PlayerSystem.Gold);

                SDKManager.GetInstance().SetAnalytics("ClickDamage_" + PlayerSystem.Damage);
                GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Main", "click", String.Format("Damage_{0}", PlayerSystem.Damage));
                PlayerSystem.Damage ++;
                PlayerSystem.SetDamageLevel(PlayerSystem.Damage);

                SetEnergy();
                SetDamage();
                SetOffline();

                PlayerSystem.OnRefreshGold();

                PlayerSystem.SetDailyMission(9);
                PlayerSystem.ChangeMonsterHpLevel(false);
            }
            else if(PlayerSystem.IsEnterGameLand)
            {
                GarvotroManager.Instance.PlayRewardAd("Mainupgrade", OnWatchSpeedVideoFinished);
            }
        }
    }

    /// <summary>
    /// The free damage upgrade after an ad. It also calls ChangeMonsterHpLevel, and it clears
    /// RewardType when done.
    /// </summary>
    private void OnWatchSpeedVideoFinished()
    {
        GarvotroAnalyticsManager.Instance.LogEventToken("6i7x4v");
        GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Main", "click", String.Format("Damage_{0}", PlayerSystem.Damage));
        AudioManager.GetInstance().SoundPlay("Gold");
        PlayPlayerLevelUpEffect();
        PlayLevelUpEffect(Define.ButtonType.Damage);
        SDKManager.GetInstance().SetAnalytics("click_Damage_" + PlayerSystem.Damage);
        PlayerSystem.Damage ++;
        PlayerSystem.SetDamageLevel(PlayerSystem.Damage);
        PlayerSystem.ChangeMonsterHpLevel(false);
        SetEnergy();
        SetDamage();
        SetOffline();

        PlayerSystem.SetDailyMission(9);
        PlayerSystem.RewardType = Define.RewardType.None;
    }

    /// <summary>
    /// Follows the same rules as OnEnergyClick for the offline level.
    /// </summary>
    private void OnOfflineClick()
    {
        if (PlayerSystem.OfflineLevel < GlobalConfig.GetLevelList().Count)
        {
            LevelReference levelReference = GlobalConfig.GetLevelReference(PlayerSystem.OfflineLevel);
            if (PlayerSystem.Gold >= levelReference.OfflineNeedGold)
            {
                AudioManager.GetInstance().SoundPlay("Gold");
                PlayPlayerLevelUpEffect();
                PlayLevelUpEffect(Define.ButtonType.Offline);
                PlayerSystem.Gold -= levelReference.OfflineNeedGold;
                PlayerSystem.SetGold(PlayerSystem.Gold);

                SDKManager.GetInstance().SetAnalytics("ClickOffline_" + PlayerSystem.OfflineLevel);
                GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Main", "click", String.Format("Offline_{0}", PlayerSystem.OfflineLevel));
                PlayerSystem.OfflineLevel ++;
                PlayerSystem.SetOfflineLevel(PlayerSystem.OfflineLevel);

                SetEnergy();
                SetDamage();
                SetOffline();

                PlayerSystem.OnRefreshGold();

                PlayerSystem.SetDailyMission(10);
            }
            else if(PlayerSystem.IsEnterGameLand)
            {
                GarvotroManager.Instance.PlayRewardAd("Mainupgrade", OnWatchOfflineVideoFinished);
            }
        }
    }

    /// <summary>
    /// The free offline upgrade after an ad. It clears RewardType when done.
    /// </summary>
    private void OnWatchOfflineVideoFinished()
    {
        GarvotroAnalyticsManager.Instance.LogEventToken("6i7x4v");
        GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Main", "click", String.Format("Offline_{0}", PlayerSystem.OfflineLevel));
        AudioManager.GetInstance().SoundPlay("Gold");
        PlayPlayerLevelUpEffect();
        PlayLevelUpEffect(Define.ButtonType.Offline);
        SDKManager.GetInstance().SetAnalytics("ClickOffline_" + PlayerSystem.OfflineLevel);
        PlayerSystem.OfflineLevel++;
        PlayerSystem.SetOfflineLevel(PlayerSystem.OfflineLevel);
        SetEnergy();
        SetDamage();
        SetOffline();

        PlayerSystem.SetDailyMission(10);
        PlayerSystem.RewardType = Define.RewardType.None;
    }

    /// <summary>
    /// The dial reward hides the main dial, opens the dial panel under it and clears RewardType.
    /// </summary>
    private void OnWatchDialVideoFinished()
    {
        SDKManager.GetInstance().SetAnalytics("click_Turntable");
        GarvotroAnalyticsManager.Instance.LogEventToken(TokenAnalytics.GARVOTRO_TURNTABLE_REWARD);
        PlayerSystem.OnShowMainDail(false);
        UIManager.ShowPanel<DialPanel>(dial.transform);
        PlayerSystem.RewardType = Define.RewardType.None;
    }

    /// <summary>
    /// The coin effect is created on first use at the model's position, which needs the model to
    /// exist by then. Later calls replay the root system and its Dust, Glow and Sparks children.
    /// </summary>
    private void PlayPlayerLevelUpEffect()
    {
        if (playerCollectCoin == null)
        {
            GameObject go = Resources.Load<GameObject>("Prefabs/Effects/PlayerCollectCoin");
            playerCollectCoin = Instantiate<GameObject>(go);
            playerCollectCoin.name = "PlayerCollectCoin";
            playerCollectCoin.transform.position = player.transform.position;
            playerCollectCoin.transform.localEulerAngles = new Vector3(-90, 0, 0);
        }
        playerCollectCoin.GetComponent<ParticleSystem>().Play();
        playerCollectCoin.transform.Find("Dust").GetComponent<ParticleSystem>().Play();
        playerCollectCoin.transform.Find("Glow").GetComponent<ParticleSystem>().Play();
        playerCollectCoin.transform.Find("Sparks").GetComponent<ParticleSystem>().Play();
    }

    /// <summary>
    /// Turns on the level-up marker of the upgraded button only and hides the other two. It then
    /// replays the shared LevelUp effect, which is created once and placed at (0, 1500, 1500).
    /// </summary>
    private void PlayLevelUpEffect(Define.ButtonType buttonType)
    {
        energyLevelUp.gameObject.SetActive(buttonType == Define.ButtonType.Energy);
        damageLevelUp.gameObject.SetActive(buttonType == Define.ButtonType.Damage);
        offlineLevelUp.gameObject.SetActive(buttonType == Define.ButtonType.Offline);

        if (levelUp == null)
        {
            GameObject go = Resources.Load<GameObject>("Prefabs/Effects/LevelUp");
            levelUp = Instantiate<GameObject>(go);
            levelUp.name = "LevelUp";
            levelUp.transform.position = new Vector3(0, 1500, 1500);
        }
        levelUp.transform.Find("LevelUp").GetComponent<ParticleSystem>().Play();
    }

    /// <summary>
    /// The settings drawer slides between y 300 when closed and y 0 when open, over 0.5 seconds
    /// each way.
    /// </summary>
    private void OnSetupClick()
    {
        if (isOpenSetup)
        {
            isOpenSetup = false;
            move.DOLocalMoveY(300, 0.5f);
        }
        else
        {
            isOpenSetup = true;
            move.DOLocalMoveY(0, 0.5f);
        }
    }

    /// <summary>
    /// Flips the saved audio flag and swaps the icon to match.
    /// </summary>
    private void OnAudioClick()
    {
        if (PlayerSystem.IsAudio)
        {
            PlayerSystem.IsAudio = false;
            Global.SetSprite(audio, "Main", "AudioShut");
        }
        else
        {
            PlayerSystem.IsAudio = true;
            Global.SetSprite(audio, "Main", "Audio");
        }
    }

    /// <summary>
    /// Flips the saved vibrate flag and swaps the icon to match.
    /// </summary>
    private void OnVibrateClick()
    {
        if (PlayerSystem.IsVibrate)
        {
            PlayerSystem.IsVibrate = false;
            Global.SetSprite(vibrate, "Main", "VibrateShut");
        }
        else
        {
            PlayerSystem.IsVibrate = true;
            Global.SetSprite(vibrate, "Main", "Vibrate");
        }
    }

    private void OnPrivacyURLClick()
    {
        SDK.Instance.OpenProtocol();
    }

    /// <summary>
    /// The "Turntable" ad grants the dial reward through OnWatchDialVideoFinished.
    /// </summary>
    private void OnDialVideoClick()
    {
        GarvotroManager.Instance.PlayRewardAd("Turntable", OnWatchDialVideoFinished);
    }

    private void OnPlayerNameInput(string text)
    {
    }

    /// <summary>
    /// Switches to the Weapons tab and its panel; the change lives in PlayerSystem.ButtonType, so a
    /// later SetContent keeps it.
    /// </summary>
    private void OnWeaponsClick()
    {
        SetButtons(Define.ButtonType.Weapons);
        SetPanels(Define.ButtonType.Weapons);
    }

    private void OnGameLandClick()
    {
        SetButtons(Define.ButtonType.GameLand);
        SetPanels(Define.ButtonType.GameLand);
        // Undoes any touch rotation so the model faces the camera again.
        if (player != null)
        {
            player.transform.localEulerAngles = new Vector3(0, -180, 0);
        }
    }

    /// <summary>
    /// The tab is stored as Hook before the Barbecue scene loads, and the SetContent of the next
    /// main panel reads that stored value.
    /// </summary>
    private void OnHookClick()
    {
        SetButtons(Define.ButtonType.Hook);
        SetPanels(Define.ButtonType.Hook);
        SceneManager.LoadScene("Barbecue");
    }

    /// <summary>
    /// Setting isOn to the value it already has does not fire onValueChanged again, so the mirror
    /// assignments in these handlers do not recurse.
    /// </summary>
    private void OnPlayerConfigChanged(bool isOn)
    {
        playerConfig.isOn = isOn;
        PlayerSystem.SetIsPlayerConfig(isOn);
    }

    private void OnStageConfigChanged(bool isOn)
    {
        stageConfig.isOn = isOn;
        PlayerSystem.SetIsStageConfig(isOn);
    }

    /// <summary>
    /// Empty text counts as 0, which disables the stage override in OnTaptoStartClick. Text that is
    /// not an integer, such as a lone minus sign, makes Convert.ToInt32 throw a FormatException.
    /// </summary>
    private void OnStageConfigInput(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            text = "0";
        }
        PlayerSystem.SetStageConfig(System.Convert.ToInt32(text));
    }

    private void OnResourcesConfigClick()
    {
        // Sets fixed large balances only while player config is on; no label is refreshed here.
        if (PlayerSystem.IsPlayerConfig)
        {
            PlayerSystem.SetGold(100000);
            PlayerSystem.SetDiamond(10000);
            PlayerSystem.SetBowFragment(10000);
            PlayerSystem.SetSwordFragment(10000);
        }
    }

    private void OnLevelConfigClick()
    {
    }

    private void OnGetAllSkinsClick()
    {
        if (playerConfig)
        {
            // Marks every skin in the skin list as unlocked.
            List<ItemReference> skins = GlobalConfig.GetSkinList();
            for (var i = 0; i < skins.Count; i++)
            {
                PlayerSystem.SetSkin(skins[i].ID, true);
            }
        }
    }

    /// <summary>
    /// Empty text is saved as 0.
    /// </summary>
    private void OnLevelConfigInput(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            text = "0";
        }
        PlayerSystem.SetLevelConfig(System.Convert.ToInt32(text));
    }

    private void OnPlayerHpConfigChanged(bool isOn)
    {
        playerHpConfig.isOn = isOn;
        PlayerSystem.SetIsPlayerHpConfig(isOn);
    }

    /// <summary>
    /// Empty text is saved as 0.
    /// </summary>
    private void OnPlayerHpConfigInput(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            text = "0";
        }
        PlayerSystem.SetPlayerHpConfig(System.Convert.ToInt32(text));
    }

    private void OnPlayerResurgenceConfigChanged(bool isOn)
    {
        playerResurgenceConfig.isOn = isOn;
        PlayerSystem.SetIsPlayerNotResurgenceConfig(isOn);
    }

    private void OnRobotConfigChanged(bool isOn)
    {
        robotConfig.isOn = isOn;
        PlayerSystem.SetIsRobotConfig(isOn);
    }

    private void OnNormalMonsterHpConfigChanged(bool isOn)
    {
        normalMonsterHpConfig.isOn = isOn;
        PlayerSystem.SetIsNormalMonsterHpConfig(isOn);
    }

    /// <summary>
    /// Empty text is saved as 0.
    /// </summary>
    private void OnNormalMonsterConfigInput(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            text = "0";
        }
        PlayerSystem.SetNormalMonsterHpConfig(System.Convert.ToInt32(text));
    }

    private void OnDinosaurHpConfigChanged(bool isOn)
    {
        dinosaurHpConfig.isOn = isOn;
        PlayerSystem.SetIsDinosaurHpConfig(isOn);
    }

    /// <summary>
    /// Empty text is saved as 0.
    /// </summary>
    private void OnDinosaurHpConfigInput(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            text = "0";
        }
        PlayerSystem.SetDinosaurHpConfig(System.Convert.ToInt32(text));
    }

    private void OnWaveConfigChanged(bool isOn)
    {
        waveConfig.isOn = isOn;
        PlayerSystem.SetIsWaveConfig(isOn);
    }

    private void OnWeaponConfigChanged(bool isOn)
    {
        weaponConfig.isOn = isOn;
        PlayerSystem.SetIsWeaponConfig(isOn);
    }
    
    private void OnUnlimitedEnergyChanged(bool isOn)
    {
        unlimitedEnergy.isOn = isOn;
        PlayerSystem.SetIsUnlimitedEnergy(isOn);
    }

    private void OnNoUIBtnChanged(bool isOn)
    {
        NoUIBtn.isOn = isOn;
        PlayerSystem.SetIsNoUIBtn(isOn);
    }

    private void OnToLevelChanged(bool isOn)
    {
        ToLevel.isOn = isOn;
        PlayerSystem.SetIsToLevel(isOn);
    }

    /// <summary>
    /// Empty text is saved as 0.
    /// </summary>
    private void OnWaveConfigInput(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            text = "0";
        }
        PlayerSystem.SetWaveConfig(System.Convert.ToInt32(text));
    }

    /// <summary>
    /// Empty text becomes weapon 1. The value goes straight into PlayerSystem.WeaponID rather than
    /// through a setter as the other fields do.
    /// </summary>
    private void OnWeaponConfigInput(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            text = "1";
        }
        PlayerSystem.WeaponID = System.Convert.ToInt32(text);
    }

    private void OnOneMonsterConfigChanged(bool isOn)
    {
        oneMonsterConfig.isOn = isOn;
        PlayerSystem.SetIsOneMonsterConfig(isOn);
    }

    private void OnGMConfigClick()
    {
        // Flips the debug panel between shown and hidden.
        gmConfig.SetActive(!gmConfig.activeSelf);
    }
}
