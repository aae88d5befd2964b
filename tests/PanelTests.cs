/*
 * Tests the panels that open from the main menu, starting each case with Play.Launch, which writes
 * a finished tutorial, one owned weapon and skin 101 before the given prefs. Checks read saved
 * ints through Saved, object visibility through Shown and Text contents through Screen. Some
 * panels are opened directly through UIManager.ShowPanel rather than by taps, so their own logic
 * is tested apart from the menu buttons. Random draws, such as which skin a purchase unlocks,
 * depend on the seed Play.Start sets, so the tests check properties of the drawn skin rather than
 * a fixed ID.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// The Main menu's panels: skins, the weapon dial, the forge, daily missions and sign-in,
/// the menu part of the novice guide, and the buff reels.
/// </summary>
public class PanelTests
{
    /// <summary>
    /// Skin items are named by skin ID, mission rows by slot index, and sign-in days by day index
    /// from 0.
    /// </summary>
    private const string Skins = "Canvas/SkinPanel/ScrollView/Viewport/Content/";
    private const string Missions = "Canvas/DailyMissionPanel/Missions/";
    private const string Days = "Canvas/SignPanel/ScrollRect/Viewport/Grid/";

    [Fact]
    public void SkinsUnlockWithDiamondsOrVideoSelectAndClose()
    {
        // 150 diamonds covers the first skin at 100 but not the second at 200.
        Play.Launch("Diamond=150");
        GameObject hero = GameObject.Find("Player");
        // The one-second waits let the skin panel finish opening or closing before it is read.
        Play.Run("tap Canvas/MainPanel/SkinButton", "wait 1");
        Assert.Equal("150", Play.Screen("Canvas/SkinPanel/Diamond/Text"));
        Assert.Equal("100", Play.Screen("Canvas/SkinPanel/UnlockButton/Diamond"));

        // The skin drawn is random and cannot be 101, which is already owned; it is bought, saved
        // as owned and selected, and 150 − 100 leaves 50 diamonds.
        Play.Run("tap Canvas/SkinPanel/UnlockButton");
        int bought = Play.Saved("SelectSkin");
        Assert.NotEqual(101, bought);
        Assert.Equal(1, Play.Saved("Skin" + bought));
        Assert.Equal(50, Play.Saved("Diamond"));
        Assert.DoesNotContain(bought.ToString(), PlayerPrefs.GetString("GetSkinIndex").Split(','));
        Assert.Equal("200", Play.Screen("Canvas/SkinPanel/UnlockButton/Diamond"));
        // The old Player object is destroyed and a new one is shown, so the hero model is rebuilt
        // for the new skin.
        Assert.True(hero == null && Play.Shown("Player"));
        Assert.True(Play.Shown(Skins + bought + "/Select"));

        // Too few diamonds for the next one: nothing changes.
        Play.Run("tap Canvas/SkinPanel/UnlockButton");
        Assert.Equal(50, Play.Saved("Diamond"));
        Assert.Equal(bought, Play.Saved("SelectSkin"));

        // The video unlocks another for free.
        Play.Run("tap Canvas/SkinPanel/VideoUnlockButton");
        int watched = Play.Saved("SelectSkin");
        Assert.NotEqual(bought, watched);
        Assert.Equal(1, Play.Saved("Skin" + watched));
        Assert.Equal("300", Play.Screen("Canvas/SkinPanel/UnlockButton/Diamond"));

        // Tapping an owned skin selects it and moves the Select marker.
        Play.Run("tap " + Skins + "101");
        Assert.Equal(101, Play.Saved("SelectSkin"));
        Assert.True(Play.Shown(Skins + "101/Select"));

        Play.Run("tap Canvas/SkinPanel/CloseButton", "wait 1");
        Assert.False(Play.Shown("Canvas/SkinPanel"));
        // Closing returns the camera to its menu position.
        Assert.Equal(new Vector3(0, 1.14f, 8), Camera.main.transform.localPosition);
        Play.NoErrors();

        // A new skin given up after the win keeps its fragments: Claim plays a video that owns and selects it.
        Play.Launch("SkinFragment102=10");
        Play.Run("tap Canvas/MainPanel/SkinButton", "wait 1", "tap " + Skins + "102/ClaimButton");
        Assert.Equal(1, Play.Saved("Skin102"));
        Assert.Equal(102, Play.Saved("SelectSkin"));
        Assert.True(Play.Shown(Skins + "102/Select"));
        Assert.False(Play.Shown(Skins + "102/ClaimButton"));
        Play.NoErrors();
    }

    [Fact]
    public void SkinShopSelectsOnlyOwnedSkinsAndSellsOutOnceAllAreOwned()
    {
        // The badge on the Skins button shows while the diamonds cover the next price.
        Play.Launch("Diamond=99");
        Assert.False(Play.Shown("Canvas/MainPanel/SkinButton/NewSkin"));
        Play.Run("tap Canvas/MainPanel/SkinButton", "tap " + Skins + "102");
        Assert.Equal(101, Play.Saved("SelectSkin"));

        Play.Launch("Diamond=100");
        Assert.True(Play.Shown("Canvas/MainPanel/SkinButton/NewSkin"));

        // With 101 to 106 all owned, nothing is left to sell: the badge stays off despite 1000
        // diamonds, and both unlock buttons are hidden.
        Play.Launch("Diamond=1000", "Skin102=1", "Skin103=1", "Skin104=1", "Skin105=1", "Skin106=1");
        Assert.False(Play.Shown("Canvas/MainPanel/SkinButton/NewSkin"));
        Play.Run("tap Canvas/MainPanel/SkinButton");
        Assert.False(Play.Shown("Canvas/SkinPanel/UnlockButton"));
        Assert.False(Play.Shown("Canvas/SkinPanel/VideoUnlockButton"));
        Play.NoErrors();
    }

    [Fact]
    public void DialStartsByItselfForANewWeaponAndTheVideoSpinsToTheNext()
    {
        // Owning a second weapon with the new-unlock flag set opens the dial panel at boot, and
        // the menu's dial button stays hidden until the spin ends.
        Play.Launch("Weapon2=1", "UnlockWeaponIds=1,2", "IsHaveNewWeaponUnlock=1");
        Assert.True(Play.Shown("Canvas/DialPanel"));
        Assert.False(Play.Shown("Canvas/MainPanel/Dial"));
        // Eight seconds covers the whole spin and the equipping that follows.
        Play.Run("wait 8");
        Assert.Equal(2, Play.Saved("WeaponID"));
        Assert.Equal(0, Play.Saved("IsHaveNewWeaponUnlock"));
        Assert.Equal("Sword", Play.RightHand());
        Assert.False(Play.Shown("Canvas/DialPanel"));
        Assert.True(Play.Shown("Canvas/MainPanel/Dial"));
        // The dish stopped in the sword's slot (slot 1, at 300 degrees: 14.5 before to 25.5 after).
        float z = EngineHost.FindAll<DialPanel>().Single().transform.Find("Dial/Dish").eulerAngles.z;
        // (360 − z) % 360 turns the Euler z into a clockwise angle; the range adds a degree of
        // slack on each side of the slot, 284.5 to 326.5.
        Assert.InRange((360f - z) % 360f, 300f - 15.5f, 300f + 26.5f);

        // The dial video spins on to the next owned weapon, wrapping to the first.
        Play.Run("tap Canvas/MainPanel/Dial/VideoButton", "wait 8");
        Assert.Equal(1, Play.Saved("WeaponID"));
        Assert.Equal(0, Play.Saved("WeaponIndex"));
        Assert.Equal("Arrow", Play.RightHand());

        // The slots follow the dial's order, not the unlock order, and the weapon equipped is the
        // one in the slot the dish stops on.
        Play.Launch("Weapon2=1", "UnlockWeaponIds=2,1", "IsHaveNewWeaponUnlock=1");
        Assert.Equal("Sword", GameObject.Find("Canvas/DialPanel/Dial/Dish/1").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Play.Run("wait 8");
        Assert.Equal(2, Play.Saved("WeaponID"));
        Play.NoErrors();
    }

    [Fact]
    public void ForgeRaisesTheGradeSpendsTheCostsAndSwapsTheModels()
    {
        Play.Launch("Diamond=25", "BowFragment=12");
        Play.Run("tap Canvas/MainPanel/WeaponsButton", "tap Canvas/MainPanel/WeaponPanel/ForgeButton");
        // At grade 0 the forge shows damage 0 now and 5 after forging, with the Bow0 and Bow1
        // models side by side.
        Assert.Equal("0", Play.Screen("Canvas/ForgePanel/Damage/Current"));
        Assert.Equal("5", Play.Screen("Canvas/ForgePanel/Damage/Next"));
        Assert.NotNull(GameObject.Find("CurrentWeapons/CurrentWeapon/Bow0"));
        Assert.NotNull(GameObject.Find("NextWeapons/CurrentWeapon/Bow1"));

        // Cancel closes the panel and spends nothing.
        Play.Run("tap Canvas/ForgePanel/CancelButton");
        Assert.False(Play.Shown("Canvas/ForgePanel"));
        Assert.Equal(25, Play.Saved("Diamond"));

        // Confirming costs 10 diamonds and 5 fragments (25 to 15, 12 to 7), and every model moves
        // up one grade: Bow1 in hand and as current, Bow2 as next.
        Play.Run("tap Canvas/MainPanel/WeaponPanel/ForgeButton", "tap Canvas/ForgePanel/ConfirmButton");
        Assert.False(Play.Shown("Canvas/ForgePanel"));
        Assert.Equal(1, Play.Saved("WeaponGrade1"));
        Assert.Equal(15, Play.Saved("Diamond"));
        Assert.Equal(7, Play.Saved("BowFragment"));
        Assert.Equal("15", Play.Screen("Canvas/MainPanel/WeaponPanel/Diamond/Text"));
        Assert.NotNull(GameObject.Find("Weapons/Weapon/Bow1"));
        Assert.NotNull(GameObject.Find("CurrentWeapons/CurrentWeapon/Bow1"));
        Assert.NotNull(GameObject.Find("NextWeapons/CurrentWeapon/Bow2"));
        Play.NoErrors();
    }

    [Fact]
    public void OffersStayShutWithoutTheirConditions()
    {
        // One weapon: no dial. The forge's second cost is short (4 bow fragments of 5).
        Play.Launch("Diamond=10", "BowFragment=4");
        Assert.False(Play.Shown("Canvas/MainPanel/Dial"));
        Play.Run("tap Canvas/MainPanel/WeaponsButton", "tap Canvas/MainPanel/WeaponPanel/ForgeButton");
        Assert.False(Play.Shown("Canvas/ForgePanel"));

        // At the top grade the forge doesn't open, whatever is owned.
        Play.Launch("Diamond=1000", "BowFragment=1000", "WeaponGrade1=4");
        Play.Run("tap Canvas/MainPanel/WeaponsButton", "tap Canvas/MainPanel/WeaponPanel/ForgeButton");
        Assert.False(Play.Shown("Canvas/ForgePanel"));
        Assert.Equal(1000, Play.Saved("Diamond"));
        Play.NoErrors();
    }

    [Fact]
    public void DailyMissionClaimsAFinishedMissionAndSignInTakesOneDay()
    {
        // The launched DailyMissionIDs 1,3,9 fill slots 0, 1 and 2, so mission 1 at 5 is finished
        // and mission 3 is at 2 of 5.
        Play.Launch("DailyMission1=5", "DailyMission3=2", "Gold=40");
        Assert.False(Play.Shown("Canvas/MainPanel/DailyMissionButton"));
        Assert.False(Play.Shown("Canvas/MainPanel/SignButton"));

        UIManager.ShowPanel<DailyMissionPanel>();
        Assert.Equal("Defeat 5 waves of monsters", Play.Screen(Missions + "0/Description"));
        Assert.Equal("2/5", Play.Screen(Missions + "1/Schedule/Text"));
        Assert.False(Play.Shown(Missions + "1/GetButton"));
        // Claiming adds 100 to the 40 gold, making 140, and saves the claim flag for mission 1.
        Play.Run("tap " + Missions + "0/GetButton");
        // The reward is added to the gold.
        Assert.Equal(140, Play.Saved("Gold"));
        Assert.Equal(1, Play.Saved("IsGetDailyMissionReward1"));
        Assert.False(Play.Shown(Missions + "0/GetButton"));
        Assert.True(Play.Shown(Missions + "0/Completed"));
        // The short wait lets the countdown write its first hh:mm:ss value.
        Play.Run("wait 0.2");
        Assert.Matches(@"^\d\d:\d\d:\d\d$", Play.Screen("Canvas/DailyMissionPanel/CountDown"));
        Play.Run("tap Canvas/DailyMissionPanel/BackButton");
        Assert.False(Play.Shown("Canvas/DailyMissionPanel"));

        // With no SignDays saved, the first tile is Day 1; claiming saves one day and an
        // invariant-culture date of today.
        UIManager.ShowPanel<SignPanel>();
        Assert.Equal("Day 1", Play.Screen(Days + "0/Title"));
        Play.Run("tap Canvas/SignPanel/GetButton");
        Assert.Equal(1, Play.Saved("SignDays"));
        Assert.Equal(DateTime.Today, DateTime.Parse(PlayerPrefs.GetString("LastSignTime"), CultureInfo.InvariantCulture).Date);
        Assert.True(Play.Shown(Days + "0/Received"));
        Assert.False(Play.Shown(Days + "1/Received"));
        Assert.False(Play.Shown("Canvas/SignPanel/GetButton"));
        Play.Run("tap Canvas/SignPanel/CloseButton");
        // Reopening on the same day still hides Get, because today's sign-in is already taken.
        UIManager.ShowPanel<SignPanel>();
        Assert.False(Play.Shown("Canvas/SignPanel/GetButton"));
        Play.NoErrors();
    }

    [Fact]
    public void ClaimedMissionsStayClaimedAndSignInRestartsAfterTheLastDay()
    {
        // Mission 9 is at 7 and already claimed; seven days are signed, the last of them
        // yesterday.
        Play.Launch("DailyMission9=7", "IsGetDailyMissionReward9=1", "SignDays=7", "LastSignTime=" + DateTime.Now.AddDays(-1).ToString(CultureInfo.InvariantCulture));
        UIManager.ShowPanel<DailyMissionPanel>();
        Assert.False(Play.Shown(Missions + "2/GetButton"));
        Assert.True(Play.Shown(Missions + "2/Completed"));

        UIManager.ShowPanel<SignPanel>();
        // Opening the panel after the seventh day resets SignDays to 0, so day 7's tile is no
        // longer marked received.
        Assert.Equal(0, Play.Saved("SignDays"));
        Assert.False(Play.Shown(Days + "6/Received"));
        Play.Run("tap Canvas/SignPanel/GetButton");
        Assert.Equal(1, Play.Saved("SignDays"));
        Play.NoErrors();
    }

    [Fact]
    public void NoviceGuideWalksWeaponsUpgradeAndChangeWeapon()
    {
        // Only the two weapon steps of the guide are unfinished; 300 gold pays the first upgrade.
        Play.Launch("IsCompleteNoviceGuideUpgradeWeapon=0", "IsCompleteNoviceGuideChangeWeapon=0", "Gold=300", "BowFragment=5");
        Assert.Equal("Open Weapons", Play.Screen("Canvas/NoviceGuidePanel/Title"));
        Play.Run("tap Canvas/NoviceGuidePanel/WeaponsButton");
        Assert.True(Play.Shown("Canvas/MainPanel/WeaponPanel"));
        // While the guide is up, the panel's own Upgrade button is hidden, and the guide's copy
        // does the upgrade.
        Assert.False(Play.Shown("Canvas/MainPanel/WeaponPanel/UpgradeButton"));
        Assert.Equal("Upgrade your weapon", Play.Screen("Canvas/NoviceGuidePanel/Title"));

        // The guided upgrade costs 100 gold (300 to 200), raises DamageLevel to 2 and marks that
        // step done.
        Play.Run("tap Canvas/NoviceGuidePanel/UpgradeButton");
        Assert.Equal(1, Play.Saved("IsCompleteNoviceGuideUpgradeWeapon"));
        Assert.Equal(2, Play.Saved("DamageLevel"));
        Assert.Equal(200, Play.Saved("Gold"));
        // The next guide step shows only after a delay.
        Play.Run("wait 1.2");
        Assert.Equal("Change weapon", Play.Screen("Canvas/NoviceGuidePanel/Title"));

        Play.Run("tap Canvas/NoviceGuidePanel/ChangeWeaponButton");
        Assert.Equal(1, Play.Saved("IsCompleteNoviceGuideChangeWeapon"));
        Assert.Equal(2, Play.Saved("WeaponID"));
        Assert.False(Play.Shown("Canvas/NoviceGuidePanel"));
        Assert.Equal("Sword", Play.Screen("Canvas/MainPanel/WeaponPanel/Name"));
        // Once the guide closes, the panel's Upgrade button shows again with its own label.
        Assert.Equal("Upgrade", Play.Screen("Canvas/MainPanel/WeaponPanel/UpgradeButton/Text"));
        Play.NoErrors();
    }

    [Fact]
    public void NoviceGuideWaitsForTheBattlePartAndSkipsADoneUpgrade()
    {
        // Before the battle part: the menu shows only the logo, start and tabs; no guide yet.
        Play.Launch("IsCompleteNoviceGuideStage=0", "IsCompleteNoviceGuideUpgradeWeapon=0", "IsCompleteNoviceGuideChangeWeapon=0");
        Assert.True(Play.Shown("Canvas/MainPanel/Logo"));
        Assert.False(Play.Shown("Canvas/MainPanel/Gold"));
        Assert.False(Play.Shown("Canvas/MainPanel/SkinButton"));
        Assert.False(Play.Shown("Canvas/NoviceGuidePanel"));

        // Upgrade done, weapon change not: Weapons leads straight to the change step.
        Play.Launch("IsCompleteNoviceGuideChangeWeapon=0");
        Play.Run("tap Canvas/NoviceGuidePanel/WeaponsButton");
        Assert.Equal("Change weapon", Play.Screen("Canvas/NoviceGuidePanel/Title"));
        Assert.Equal(1, Play.Saved("DamageLevel"));
        Play.NoErrors();
    }

    [Fact]
    public void BuffReelsDrawThreeBuffsLetOnePickAndSkipPlaysIt()
    {
        Play.Launch();
        List<BuffItem> played = null;
        UnityAction<List<BuffItem>> player = items => played = items;
        // The handler stands in for the battle Player and records the list Skip passes to it.
        PlayerSystem.EventPlayBuffEffects += player; // in battle the Player listens
        UIManager.ShowPanel<BuffPanel>();
        string[] names = GlobalConfig.GetBuffList().Select(b => b.EnglishName).ToArray();
        // The top item of each of the three reels, Mask0 to Mask2.
        string[] drawn = Enumerable.Range(0, 3).Select(i => Play.Screen("Canvas/BuffPanel/Mask" + i + "/0/Title")).ToArray();
        Assert.Equal(3, drawn.Distinct().Count());
        Assert.All(drawn, name => Assert.Contains(name, names));

        // While the reels turn a tap picks nothing.
        BuffItem chosen = GameObject.Find("Canvas/BuffPanel/Mask1/0").GetComponent<BuffItem>();
        Play.Run("tap Canvas/BuffPanel/Mask1/0");
        Assert.Empty(PlayerSystem.SelectBuffItems);

        // Six seconds lets the reels stop, after which a tap picks the item.
        Play.Run("wait 6", "tap Canvas/BuffPanel/Mask1/0");
        Assert.Equal(new[] { chosen }, PlayerSystem.SelectBuffItems);
        // Picking hides that reel, shows Get All and keeps Skip hidden for now.
        Assert.False(Play.Shown("Canvas/BuffPanel/Mask1"));
        Assert.True(Play.Shown("Canvas/BuffPanel/GetAllButton"));
        Assert.False(Play.Shown("Canvas/BuffPanel/SkipButton"));

        // Get All does nothing (its handler is empty); Skip shows 2 s after the pick.
        Play.Run("tap Canvas/BuffPanel/GetAllButton", "wait 2.1");
        Assert.Single(PlayerSystem.SelectBuffItems);
        Play.Run("tap Canvas/BuffPanel/SkipButton");
        // Unsubscribed before the asserts, so a failure does not leave the handler on the static
        // event for later tests.
        PlayerSystem.EventPlayBuffEffects -= player;
        Assert.Equal(new[] { chosen }, played);
        // Skip sends the picked list to the event and sets both flags.
        Assert.True(PlayerSystem.IsSelectBuff && PlayerSystem.IsAddPower);
        Assert.False(Play.Shown("Canvas/BuffPanel"));
        Play.NoErrors();
    }
}
