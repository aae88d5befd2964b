/*
 * Tests the main menu by starting the game on seeded PlayerPrefs, typing tap, drag, wait and type
 * commands through Play, and checking screen text, saved prefs and PlayerSystem statics. Launch
 * here seeds only the prefs it is given, so each test starts from first-launch data plus its own
 * values. Reopen starts a new process on the same data folder, which is how restart behaviour such
 * as offline gold, grill payouts and saved developer settings is reached. The game's state is
 * static and shared, so the assembly runs tests one at a time and each test begins with a launch.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu's jobs, typed as a player would, and the rules they rest on.</summary>
public class MenuTests
{
    /// <summary>
    /// Path prefixes as the screen dump prints them; Setup is the settings strip's sliding content
    /// under the Setup button.
    /// </summary>
    private const string Menu = "Canvas/MainPanel/";
    private const string Setup = Menu + "SetupButton/SetupMask/Move/";

    /// <summary>
    /// Calls Play.Start, not Play.Launch, so none of Play.Launched is written and the game runs its
    /// first-launch setup; the short wait lets the first frames fill in the menu texts before
    /// anything reads them.
    /// </summary>
    private static void Launch(params string[] prefs)
    {
        Play.Start(prefs);
        Play.Run("wait 0.1");
    }

    /// <summary>Opens the game again on the same saved data.</summary>
    private static void Reopen()
    {
        // NewProcess clears the values the game keeps once a process, such as IsInitGameData,
        // before Boot, so the boot loads saved values again; the data folder and EngineHost are
        // not reset, so the prefs written so far survive.
        Play.NewProcess();
        Program.Boot();
        Play.Run("wait 0.1");
    }

    /// <summary>Saves the time minutes from now under key, as the game writes times.</summary>
    private static void SaveTime(string key, double minutes)
    {
        // The invariant culture keeps the stored text readable whatever the current culture is; a
        // negative minutes value dates it in the past, for example -30 is half an hour ago.
        PlayerPrefs.SetString(key, DateTime.Now.AddMinutes(minutes).ToString(CultureInfo.InvariantCulture));
    }

    [Fact]
    public void OpeningShowsGoldUpgradesAndTheArmedHero()
    {
        // On first-launch data every upgrade is Lv.1, priced 100 for damage, 80 for energy and 60
        // for offline.
        Launch("Gold=250");
        Assert.Equal("250", Play.Screen(Menu + "Gold/Text"));
        // SelectMany reads level then price for each button in turn, giving the flat order of the
        // expected array.
        Assert.Equal(new[] { "Lv.1", "100", "Lv.1", "80", "Lv.1", "60" }, new[] { "DamageButton", "EnergyButton", "OfflineButton" }
            .SelectMany(b => new[] { Play.Screen(Menu + b + "/Level"), Play.Screen(Menu + b + "/Gold") }));
        GameObject hero = GameObject.Find("Player");
        Assert.NotNull(hero.GetComponent<MainPlayer>());
        Assert.Equal(new Vector3(0, 0.049f, 12.8f), hero.transform.position);
        Assert.Contains(hero.GetComponentsInChildren<Transform>(), t => t.name == "Bow");
        Play.NoErrors();
    }

    [Fact]
    public void UpgradesSpendGoldRaiseLevelsAndSave()
    {
        // MonsterHpLevel starts at 3 so that the drop caused by the damage upgrade can be seen.
        Launch("Gold=5000", "MonsterHpLevel=3");
        Play.Run("tap " + Menu + "DamageButton", "tap " + Menu + "EnergyButton", "tap " + Menu + "OfflineButton");
        // Three buys at first-level prices: 5000 − 100 − 80 − 60 = 4760.
        Assert.Equal("4760", Play.Screen(Menu + "Gold/Text"));
        Assert.Equal("Lv.2", Play.Screen(Menu + "DamageButton/Level"));
        Assert.Equal("200", Play.Screen(Menu + "DamageButton/Gold"));
        Assert.Equal(4760, PlayerPrefs.GetInt("Gold"));
        Assert.Equal(new[] { 2, 2, 2 }, new[] { PlayerSystem.GetDamageLevel(), PlayerSystem.GetEnergyLevel(), PlayerSystem.GetOfflineLevel() });
        // Each of the three upgrades adds one to a daily-mission counter, saved under
        // DailyMission9, DailyMission8 and DailyMission10.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { 9, 8, 10 }.Select(m => PlayerPrefs.GetInt("DailyMission" + m)));
        // A damage upgrade eases the monsters' HP step.
        Assert.Equal(2, PlayerPrefs.GetInt("MonsterHpLevel"));
        Play.NoErrors();
    }

    [Fact]
    public void ShortGoldUpgradesByVideoAfterTheFirstBattle()
    {
        // IsEnterGameLand=1 marks a battle already entered; with 10 gold, below every price, the
        // buttons show Free, and a tap plays a video instead of spending.
        Launch("Gold=10", "IsEnterGameLand=1");
        Assert.Equal("Free", Play.Screen(Menu + "EnergyButton/Gold"));
        string log = Play.Logged("tap " + Menu + "DamageButton", "tap " + Menu + "EnergyButton", "tap " + Menu + "OfflineButton");
        // Splitting on the marker and subtracting one counts its occurrences: one video for each
        // of the three taps.
        Assert.Equal(3, log.Split("[SDK] Video").Length - 1);
        Assert.Equal("Lv.2", Play.Screen(Menu + "EnergyButton/Level"));
        Assert.Equal(new[] { 2, 2, 2 }, new[] { PlayerSystem.GetDamageLevel(), PlayerSystem.GetEnergyLevel(), PlayerSystem.GetOfflineLevel() });
        Assert.Equal(10, PlayerSystem.Gold);
        Play.NoErrors();
    }

    [Fact]
    public void TapsThatCannotBuyChangeNothing()
    {
        // Short of gold before any battle: no video is offered.
        Launch("Gold=50");
        string log = Play.Logged("tap " + Menu + "DamageButton", "tap " + Menu + "EnergyButton", "tap " + Menu + "OfflineButton");
        Assert.DoesNotContain("[SDK] Video", log);
        Assert.Equal("50", Play.Screen(Menu + "Gold/Text"));
        Assert.Equal(new[] { 1, 1, 1 }, new[] { PlayerSystem.GetDamageLevel(), PlayerSystem.GetEnergyLevel(), PlayerSystem.GetOfflineLevel() });

        // At the last level the price gives way to the max label, and gold buys nothing more.
        PlayerPrefs.SetInt("DamageLevel", 10);
        // Written straight to the prefs and then reopened, because the game loads saved values
        // only once a process.
        PlayerPrefs.SetInt("Gold", 5000);
        Reopen();
        // At level 10 the damage price shows Max, and a tap with 5000 gold changes neither level
        // nor gold.
        Assert.Equal("Max", Play.Screen(Menu + "DamageButton/Gold"));
        Play.Run("tap " + Menu + "DamageButton");
        Assert.Equal(10, PlayerSystem.GetDamageLevel());
        Assert.Equal(5000, PlayerSystem.GetGold());
        Play.NoErrors();
    }

    [Fact]
    public void TabsSwitchPanelsAndHookOpensTheBarbecue()
    {
        Launch();
        Play.Run("tap " + Menu + "WeaponsButton");
        Assert.Equal("Bow", Play.Screen(Menu + "WeaponPanel/Name"));
        // Screen returns null when no active Text stands at the path, so the upgrade buttons are
        // hidden on the Weapons tab.
        Assert.Null(Play.Screen(Menu + "DamageButton/Level"));
        Assert.Equal(Define.ButtonType.Weapons, PlayerSystem.ButtonType);

        // The drag turns the hero away from the front first, so the 180 degrees that follows shows
        // that GameLand resets his facing.
        Play.Run("drag Canvas/MainPanel 100 0 0.3", "tap " + Menu + "GameLandButton");
        Assert.Null(Play.Screen(Menu + "WeaponPanel/Name"));
        Assert.Equal("Lv.1", Play.Screen(Menu + "DamageButton/Level"));
        // Back on GameLand the hero faces the front again.
        Assert.Equal(180f, GameObject.Find("Player").transform.eulerAngles.y, 2);

        // The wait lets the switch to the barbecue scene finish before the main panel's absence is
        // checked.
        Play.Run("tap " + Menu + "HookButton", "wait 0.1");
        Assert.Equal(Define.ButtonType.Hook, PlayerSystem.ButtonType);
        Assert.Null(GameObject.Find("Canvas/MainPanel"));
        Assert.NotNull(GameObject.Find("BarbecueManager"));
        Play.NoErrors();
    }

    [Fact]
    public void WeaponsTabUpgradesSwitchesAndTurns()
    {
        Launch("Gold=5000", "BowFragment=10");
        Play.Run("tap " + Menu + "WeaponsButton", "tap " + Menu + "WeaponPanel/UpgradeButton");
        Assert.Equal("Lv.2/10", Play.Screen(Menu + "WeaponPanel/Level"));
        // One weapon upgrade costs 100 gold and 2 bow fragments here (5000 to 4900, 10 to 8),
        // raises the same DamageLevel as the damage button and counts toward DailyMission7.
        Assert.Equal("4900", Play.Screen(Menu + "WeaponPanel/Gold/Text"));
        Assert.Equal("8", Play.Screen(Menu + "WeaponPanel/Fragment/Text"));
        Assert.Equal(new[] { 2, 4900, 8, 1 }, new[] { PlayerSystem.GetDamageLevel(), PlayerPrefs.GetInt("Gold"), PlayerPrefs.GetInt("BowFragment"), PlayerPrefs.GetInt("DailyMission7") });

        // Change Weapon steps Bow (ID 1) to Sword (ID 2) and, on a second tap, back to 1.
        Play.Run("tap " + Menu + "WeaponPanel/ChangeWeaponButton");
        Assert.Equal("Sword", Play.Screen(Menu + "WeaponPanel/Name"));
        Assert.Equal(2, PlayerSystem.GetWeaponID());
        Transform[] armed = GameObject.Find("Player").GetComponentsInChildren<Transform>();
        Assert.Contains(armed, t => t.name == "Sword");
        Assert.DoesNotContain(armed, t => t.name == "Bow");
        // The grade-0 sword stays at the hand offset it was given, frame after frame.
        Play.Run("wait 0.1");
        Assert.Equal(new Vector3(0, 0.02f, 0), armed.First(t => t.name == "Sword").localPosition);
        Play.Run("tap " + Menu + "WeaponPanel/ChangeWeaponButton");
        Assert.Equal(1, PlayerSystem.GetWeaponID());

        // A drag of 100 px to the right turns the hero and the weapon preview by -30 degrees.
        Play.Run("drag Canvas/MainPanel 100 0 0.3");
        Assert.Equal(150f, GameObject.Find("Player").transform.eulerAngles.y, 2);
        Assert.Equal(330f, GameObject.Find("Weapons/Weapon").transform.localEulerAngles.y, 2);
        Play.NoErrors();
    }

    [Fact]
    public void WeaponUpgradeNeedsBothCostItems()
    {
        // Each seed is short of one cost, 1 fragment against the 2 needed or 99 gold against 100;
        // Launch inside the loop restarts on fresh data each time.
        foreach (string[] seed in new[] { new[] { "Gold=5000", "BowFragment=1" }, new[] { "Gold=99", "BowFragment=10" } })
        {
            Launch(seed);
            Play.Run("tap " + Menu + "WeaponsButton", "tap " + Menu + "WeaponPanel/UpgradeButton");
            Assert.Equal("Lv.1/10", Play.Screen(Menu + "WeaponPanel/Level"));
            Assert.Equal(1, PlayerSystem.GetDamageLevel());
            // Rebuilding the seed strings from live state shows that neither gold nor fragments
            // moved.
            Assert.Equal(seed, new[] { "Gold=" + PlayerSystem.GetGold(), "BowFragment=" + PlayerSystem.GetBowFragment() });
        }
        Play.NoErrors();
    }

    [Fact]
    public void AtTheTopDamageLevelTheForgeCostsStillShow()
    {
        // Play.Launch writes the launched defaults, then DamageLevel=10, the top level.
        Play.Launch("DamageLevel=10");
        Play.Run("tap " + Menu + "WeaponsButton");
        Assert.Equal("Lv.10/10", Play.Screen(Menu + "WeaponPanel/Level"));
        // The expected counts come from the same config the panel reads, so they follow whatever
        // the config holds.
        ServerBase.Config.WeaponGradeReference grade = GlobalConfig.GetWeaponGradeReference(1, 0);
        Assert.Equal("x" + grade.Item1Count, Play.Screen(Menu + "WeaponPanel/ForgeConsume/Consume0/Text"));
        Assert.Equal("x" + grade.Item2Count, Play.Screen(Menu + "WeaponPanel/ForgeConsume/Consume1/Text"));
        Play.NoErrors();
    }

    [Fact]
    public void SettingsStripTogglesAudioVibrateAndAsksForPrivacy()
    {
        Launch("Gold=5000");
        // Taken before opening so the same transform can be checked after the strip slides open (y
        // 0) and closed (y 300).
        Transform strip = GameObject.Find(Menu + "SetupButton/SetupMask/Move").transform;
        // The 0.6 s wait covers the slide before the position is read.
        Play.Run("tap " + Menu + "SetupButton", "wait 0.6");
        Assert.Equal(0f, strip.localPosition.y, 2);

        // Audio and vibrate go off first, so the damage upgrade tapped last shows that the gold
        // sound and the vibration are both suppressed.
        string log = Play.Logged("tap " + Setup + "AudioButton", "tap " + Setup + "VibrateButton", "tap " + Setup + "PrivacyURLButton", "tap " + Menu + "DamageButton");
        Assert.False(PlayerSystem.IsAudio);
        Assert.False(PlayerSystem.IsVibrate);
        Assert.Equal("AudioShut", GameObject.Find(Setup + "AudioButton").GetComponent<Image>().sprite.name);
        Assert.Equal("VibrateShut", GameObject.Find(Setup + "VibrateButton").GetComponent<Image>().sprite.name);
        Assert.Contains("[SDK] OpenProtocol", log);
        // Two taps vibrate before vibration is off; the upgrade after it is silent and still.
        Assert.Equal(2, log.Split("vibrate(").Length - 1);
        Assert.DoesNotContain(UnityEngine.EngineHost.FindAll<AudioSource>(), s => s.clip != null && s.clip.name == "Gold");

        // Audio comes back on, and a second tap on Setup slides the strip back to 300.
        Play.Run("tap " + Setup + "AudioButton", "tap " + Menu + "SetupButton", "wait 0.6");
        Assert.True(PlayerSystem.IsAudio);
        Assert.Equal(300f, strip.localPosition.y, 2);
        Play.NoErrors();
    }

    [Fact]
    public void OfflineEarningsCanBeCollectedOrTripled()
    {
        Launch();
        // Written after Launch, because Start switches to a fresh data folder; Reopen then reads
        // this quit time.
        SaveTime("ApplicationQuitTime", -30);
        Reopen();
        // Thirty minutes away at offline level 1 is worth 60 gold.
        Assert.Equal("60", Play.Screen("Canvas/OfflinePanel/Gold"));
        Play.Run("tap Canvas/OfflinePanel/CollectButton");
        Assert.Null(Play.Screen("Canvas/OfflinePanel/Gold"));
        Assert.Equal("60", Play.Screen(Menu + "Gold/Text"));
        Assert.Equal(60, PlayerPrefs.GetInt("Gold"));

        SaveTime("ApplicationQuitTime", -30);
        Reopen();
        Play.Run("tap Canvas/OfflinePanel/TribleButton");
        // Triple pays 3 × 60 = 180 on top of the 60 already collected, making 240.
        Assert.Equal("240", Play.Screen(Menu + "Gold/Text"));
        Assert.Equal(240, PlayerPrefs.GetInt("Gold"));
        Play.NoErrors();
    }

    [Fact]
    public void OfflineEarningsNeedFiveMinutesAndStopAtTenSteps()
    {
        Launch();
        // Four minutes is below the five-minute minimum, so no offline panel opens.
        SaveTime("ApplicationQuitTime", -4);
        Reopen();
        Assert.Null(GameObject.Find("Canvas/OfflinePanel"));

        // 300 minutes is far past ten five-minute steps, so the 200 shown at level 2 is the capped
        // amount.
        SaveTime("ApplicationQuitTime", -300);
        PlayerPrefs.SetInt("OfflineLevel", 2);
        Reopen();
        Assert.Equal("200", Play.Screen("Canvas/OfflinePanel/Gold"));
        Play.NoErrors();
    }

    [Fact]
    public void SavedTimesStillReadAfterTheDeviceLanguageChanges()
    {
        // The culture is restored in finally, so later tests do not run in German or US culture.
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Launch();
            // Written through the game's own setter while the culture is German, then read after
            // Reopen under en-US; the 60 shows the saved text still parsed.
            PlayerSystem.SetApplicationQuitTime(DateTime.Now.AddMinutes(-30));
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Reopen();
            Assert.Equal("60", Play.Screen("Canvas/OfflinePanel/Gold"));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Play.NoErrors();
    }

    [Fact]
    public void GrillDoneWhileAwayIsPaidAtOpeningAndRestartsOnMeat()
    {
        Launch();
        SaveTime("LastBarbecueTime", -10);
        PlayerPrefs.SetInt("IsHaveBarbecue", 1);
        PlayerPrefs.SetInt("Meat", 3);
        Reopen();
        // The finished grill is paid (GrillExp 5, BarbecueGold 50), and a new one starts at once:
        // IsHaveBarbecue stays 1 and Meat drops from 3 to 2.
        Assert.Equal(new[] { 5, 50, 1, 2 }, new[] { "GrillExp", "BarbecueGold", "IsHaveBarbecue", "Meat" }.Select(k => PlayerPrefs.GetInt(k)));
        // The new grill's start time is set to about now.
        Assert.True((DateTime.Now - PlayerSystem.GetLastBarbecueTime()).TotalSeconds < 5);
        Play.NoErrors();
    }

    /// <summary>Boots with the developer tools switched on in the layout, as its inspector would.</summary>
    private static void LaunchWithTools(Action play)
    {
        // The flag is set on the loaded prefab asset, so the panel built at boot gets it; finally
        // sets it back so later tests boot without tools.
        MainPanel layout = Resources.Load<GameObject>("Prefabs/UI/MainPanel").GetComponent<MainPanel>();
        try
        {
            layout.isOpenGmTools = true;
            Launch();
            play();
        }
        finally
        {
            layout.isOpenGmTools = false;
        }
    }

    [Fact]
    public void DeveloperToolsSaveTheirSettingsAndGiveResources()
    {
        const string gm = Menu + "GMConfig/";
        LaunchWithTools(() =>
        {
            // Resources gives nothing until player config is on.
            Play.Run("tap " + Menu + "GMConfigButton", "tap " + gm + "ResourcesConfig");
            Assert.Equal(0, PlayerSystem.GetGold());
            // Turns on player config, then stage 3, wave 2, player HP 999 and unlimited energy,
            // then taps Resources again.
            Play.Run("tap " + gm + "PlayerConfig", "tap " + gm + "StageConfig", "type " + gm + "StageConfig/InputField 3",
                "tap " + gm + "WaveConfig", "type " + gm + "WaveConfig/InputField 2", "type " + gm + "PlayerHpConfig/InputField 999",
                "tap " + gm + "UnlimitedEnergy", "tap " + gm + "ResourcesConfig");
            // Each toggle and field is saved as an int under its own key.
            Assert.Equal(new[] { 1, 1, 3, 1, 2, 999, 1 }, new[] { "IsPlayerConfig", "IsStageConfig", "StageConfig", "IsWaveConfig",
                "WaveConfig", "PlayerHpConfig", "IsUnlimitedEnergy" }.Select(k => PlayerPrefs.GetInt(k)));
            // With player config on, Resources grants 100000 gold and 10000 diamonds.
            Assert.Equal(new[] { 100000, 10000 }, new[] { PlayerSystem.GetGold(), PlayerSystem.GetDiamond() });

            // The next opening shows the saved settings on the tools.
            Reopen();
            Play.Run("tap " + Menu + "GMConfigButton");
            Assert.True(GameObject.Find(gm + "StageConfig").GetComponent<Toggle>().isOn);
            Assert.Equal("3", GameObject.Find(gm + "StageConfig/InputField").GetComponent<InputField>().text);
            Assert.True(PlayerSystem.IsPlayerConfig && PlayerSystem.IsWaveConfig);
            Play.NoErrors();
        });
    }

    [Fact]
    public void WithoutToolsSavedDeveloperSettingsAreIgnored()
    {
        // The static is set true and the pref saved as 1, so the false read afterwards shows that
        // the boot clears both when tools are off.
        PlayerSystem.IsPlayerConfig = true;
        Launch("IsPlayerConfig=1");
        Assert.False(PlayerSystem.IsPlayerConfig);
        Assert.Null(GameObject.Find(Menu + "GMConfigButton"));
        Assert.Null(GameObject.Find(Menu + "GMConfig"));
        Play.NoErrors();
    }
}
