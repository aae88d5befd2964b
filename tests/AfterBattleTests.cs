/*
 * Each test drives the game only through typed commands and reads back what a player would see:
 * Play starts a hunt with the given saved values, fights or waits game time, taps objects by their
 * scene path, then checks screen text, visibility and saved integers. The wins, falls and offers
 * follow from the starting values, such as a high stage and monster level making the hero fall, or
 * stage 2 with IsOneArtifact=1 bringing the skin offer. Every test ends with Play.NoErrors, so any
 * logged error fails it even when the assertions pass.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The screens that end a stage: settlement, new weapon and skin, the skin offer, revive,
/// leaving the hunt and the battle part of the novice guide, played through the typed commands.
/// </summary>
public class AfterBattleTests
{
    /// <summary>
    /// Path prefix shared by every settlement-panel object; the trailing slash lets child names be
    /// appended directly.
    /// </summary>
    private const string Settlement = "Canvas/SettlementPanel/";

    /// <summary>Plays on until the object at path shows (at most 240 s), reviving a fallen hero.</summary>
    private static void Until(string path) => Play.FightUntil(() => Play.Shown(path), 240);

    /// <summary>
    /// Brackets the six-second delay: at 5.8 s after the game ends the panel is still hidden, and
    /// after 0.3 s more it shows.
    /// </summary>
    [Fact]
    public void WinShowsTheRolledRewardsSixSecondsAfterTheLastWaveCreditsThemAndClaimGoesToMain()
    {
        Play.Hunt();
        // The hunt is started with no extra values, so the hero wins; the 240 s limit only bounds
        // the fight.
        Play.FightUntil(() => PlayerSystem.IsGameOver, 240);
        Play.Run("wait 5.8");
        Assert.False(Play.Shown("Canvas/SettlementPanel"));
        Play.Run("wait 0.3", "wait 0.6");
        Assert.Equal("Victory", Play.Screen(Settlement + "Title"));
        // Gold, meat and the sword fragments always roll (rate 1000); the fragments fill the bar.
        Assert.Equal(100, Play.Saved("Gold"));
        Assert.Equal(5, Play.Saved("Meat"));
        Assert.Equal(5, Play.Saved("WeaponFragment202"));
        // Five sword fragments fill half the bar, which implies ten complete a weapon; the weapon
        // test below starts at 5, gains 5 and ends back at 0.
        Assert.Equal("50%", Play.Screen(Settlement + "Percent"));
        Assert.Contains("+100", Play.Run("screen"));
        // The stage is saved as 2 before Claim is tapped, so the win is credited when the panel
        // shows, not on Claim.
        Assert.Equal(2, Play.Saved("Stage"));
        // Claim shows 2 s after the panel.
        Assert.False(Play.Shown(Settlement + "ClaimButton"));
        // The panel showed 0.3 to 0.9 s before this, so 1.5 s more passes the 2 s Claim delay
        // before the tap.
        Play.Run("wait 1.5", "tap " + Settlement + "ClaimButton", "wait 0.5");
        Assert.Equal("100", Play.Screen("Canvas/MainPanel/Gold/Text"));
        Assert.Equal("1.Dragon Nest", Play.Screen("Canvas/MainPanel/Scene/ThemeName"));
        Play.NoErrors();
    }

    [Fact]
    public void DoubleRewardCreditsTheListedItemsAgainThenGoesToMain()
    {
        // Starting gold 7 gives a worked sum: 7 plus 100 from the win plus 100 again from doubling
        // is 207.
        Play.Hunt("Gold=7");
        Until("Canvas/SettlementPanel");
        int meat = Play.Saved("Meat");
        Play.Run("tap " + Settlement + "DoubleRewardButton", "wait 0.6");
        Assert.Equal(207, Play.Saved("Gold"));
        Assert.Equal(meat + 5, Play.Saved("Meat"));
        Assert.Equal(5, Play.Saved("WeaponFragment202")); // fragments are not doubled
        // The screen reports the doubled amount, 200, rather than the second 100 credited.
        Assert.Contains("+200", Play.Run("screen"));
        Play.Run("wait 0.5");
        Assert.Equal("207", Play.Screen("Canvas/MainPanel/Gold/Text"));
        Play.NoErrors();
    }

    [Fact]
    public void RewardRowsCreditGoldFragmentsDiamondsAndMeatOnly()
    {
        Play.Launch();
        // A bare reward row is built from the item prefab so SetContent can be called without any
        // hunt.
        Item row = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/Item")).AddComponent<Item>();
        foreach (int id in new[] { 2, 3, 4, 5, 6, 102, 202 })
        {
            row.SetContent(GlobalConfig.GetItemReference(id), 4);
        }
        string[] keys = { "Gold", "BowFragment", "SwordFragment", "Diamond", "Meat", "SkinFragment102", "WeaponFragment202" };
        // Ids 2 to 6 each credit 4 to their own saved key; the skin and weapon fragment ids 102
        // and 202 credit nothing through a row.
        Assert.Equal(new[] { 4, 4, 4, 4, 4, 0, 0 }, keys.Select(Play.Saved));
        Play.NoErrors();
    }

    [Fact]
    public void WeaponFragmentsCompletingAWeaponUnlockItAndMainsDialEquipsIt()
    {
        // Five saved fragments plus the five rolled on a win complete the sword, id 2, with
        // weapons 1 and 3 already unlocked.
        Play.Hunt("WeaponFragment202=5", "UnlockWeaponIds=1,3", "Weapon3=1");
        Until("Canvas/NewWeaponPanel");
        Assert.Equal("You unlocked <color=#ff0000>Sword</color>!", Play.Screen("Canvas/NewWeaponPanel/Description"));
        Assert.True(Play.Shown("WeaponCamera") && Play.Shown("Sword0"));
        Assert.Equal(1, Play.Saved("Weapon2"));
        Assert.Equal(0, Play.Saved("WeaponFragment202"));
        // The new id 2 is inserted between 1 and 3, not appended after them.
        Assert.Equal("1,2,3", PlayerPrefs.GetString("UnlockWeaponIds")); // sorted by number
        int gold = Play.Saved("Gold");
        Play.Run("tap Canvas/NewWeaponPanel/GetItButton");
        Assert.False(Play.Shown("Canvas/NewWeaponPanel"));
        Assert.Equal("Victory", Play.Screen(Settlement + "Title"));
        // Gold is unchanged after Get It, so the settlement shown again reuses the earlier roll.
        Assert.Equal(gold, Play.Saved("Gold")); // shown again, not rolled again
        Play.Run("wait 2.1", "tap " + Settlement + "ClaimButton", "wait 0.5");
        Assert.True(Play.Shown("Canvas/DialPanel"));
        // Ten seconds lets the dial finish on its own; it then rests on id 2, the second entry of
        // 1,2,3.
        Play.Run("wait 10");
        Assert.False(Play.Shown("Canvas/DialPanel"));
        Assert.Equal(2, Play.Saved("WeaponID")); // the dial steps to the second unlocked id
        Assert.Equal("Sword", Play.RightHand());
        Assert.Equal(0, Play.Saved("IsHaveNewWeaponUnlock"));
        Play.NoErrors();
    }

    [Fact]
    public void SkinFragmentsCompletingASkinShowNewSkinPanelAndGetItGrantsTheSkin()
    {
        // Stage 10 with five skin fragments makes the win complete skin 102, and the stage stays
        // 10 after the win.
        Play.Hunt("Stage=10", "SkinFragment102=5");
        Until("Canvas/NewSkinPanel");
        Assert.Equal("New Skin", Play.Screen("Canvas/NewSkinPanel/Title"));
        Assert.True(Play.Shown("SkinCamera") && Play.Shown("Hero2"));
        Assert.Equal(10, Play.Saved("SkinFragment102"));
        Assert.Equal(10, Play.Saved("Stage"));
        // Get It plays a video that owns and selects the skin, then shows the settlement.
        Play.Run("tap Canvas/NewSkinPanel/GetItButton");
        Assert.Equal(1, Play.Saved("Skin102"));
        Assert.Equal(102, Play.Saved("SelectSkin"));
        Assert.False(Play.Shown("Canvas/NewSkinPanel"));
        Assert.Equal("Victory", Play.Screen(Settlement + "Title"));
        Play.NoErrors();
    }

    [Fact]
    public void SkinOfferByVideoOwnsAndSelectsTheSkinNoGoesOnToTheSettlement()
    {
        // The offer list starts 102,103,102, so skin 102 is the one offered and shown as Hero2.
        Play.Hunt("Stage=2", "IsOneArtifact=1", "GetSkinIndex=102,103,102");
        Until("Canvas/GetSkinAdvPanel");
        Assert.True(Play.Shown("Canvas/GetSkinAdvPanel/Camera/SkinParent/Hero2(Clone)"));
        Play.Run("tap Canvas/GetSkinAdvPanel/Btn_Adv");
        Assert.Equal(1, Play.Saved("Skin102"));
        Assert.Equal(102, Play.Saved("SelectSkin"));
        // Both 102 entries leave the list, not only the first.
        Assert.Equal("103", PlayerPrefs.GetString("GetSkinIndex")); // every 102 is dropped
        Assert.False(Play.Shown("Canvas/GetSkinAdvPanel"));
        Assert.Equal("Victory", Play.Screen(Settlement + "Title"));
        Play.NoErrors();

        // The second run sets no list; after declining, the saved list still holds 103 to 106 but
        // no 102, and skin 101 stays selected.
        Play.Hunt("Stage=2", "IsOneArtifact=1");
        Until("Canvas/GetSkinAdvPanel");
        Play.Run("tap Canvas/GetSkinAdvPanel/Btn_No");
        Assert.Equal(0, Play.Saved("Skin102"));
        Assert.Equal(101, Play.Saved("SelectSkin"));
        Assert.Equal("103,104,105,106", PlayerPrefs.GetString("GetSkinIndex"));
        Assert.Equal("Victory", Play.Screen(Settlement + "Title"));
        Play.NoErrors();
    }

    [Theory]
    [InlineData("Stage=3")] // stage 3 is not one the offer follows (2, 5, 8, ...)
    [InlineData("Stage=2", "Skin102=1", "Skin103=1", "Skin104=1", "Skin105=1", "Skin106=1")] // all owned
    [InlineData("Stage=2", "GetSkinIndex=")] // nothing left to offer
    public void NoSkinOfferGoesStraightToTheSettlement(params string[] prefs)
    {
        // IsOneArtifact=1 is added to each case, so any missing offer comes from the stage, owned
        // skins or empty list alone.
        Play.Hunt(prefs.Append("IsOneArtifact=1").ToArray());
        Until("Canvas/SettlementPanel");
        Assert.False(Play.Shown("Canvas/GetSkinAdvPanel"));
        Play.NoErrors();
    }

    [Fact]
    public void DeathCountsDownAndReviveByVideoBringsTheHeroBackWithFullHp()
    {
        // Stage 10 with monster level 3 makes the hero fall, which brings up the revive panel.
        Play.Hunt("Stage=10", "MonsterHpLevel=3");
        Until("Canvas/ResurgencePanel");
        Play.Run("wait 0.1");
        Assert.Equal("10", Play.Screen("Canvas/ResurgencePanel/Countdown"));
        Play.Run("wait 1");
        Assert.Equal("9", Play.Screen("Canvas/ResurgencePanel/Countdown"));
        // The tap lands about 3.2 s into the countdown, before it runs out.
        Play.Run("wait 2.1", "tap Canvas/ResurgencePanel/ResurgenceButton");
        Assert.False(Play.Shown("Canvas/ResurgencePanel"));
        Play.Run("wait 1.1");
        Assert.Equal("100/100", Play.Screen("Canvas/GamePanel/PlayerHpSlider/Hp"));
        Assert.True(PlayerSystem.Player.currentHp > 0);

        // The next fall counts Give Up's delay afresh.
        Until("Canvas/ResurgencePanel");
        Play.Run("wait 0.1");
        // Give Up was shown after about 3 s of the first fall; 0.1 s into the second it is hidden
        // again, so the delay restarted.
        Assert.False(Play.Shown("Canvas/ResurgencePanel/GiveUpButton"));
        Play.NoErrors();
    }

    [Fact]
    public void GivingUpOrTheEndOfTheCountGoesBackToMain()
    {
        Play.Hunt("Stage=10", "MonsterHpLevel=3");
        Until("Canvas/ResurgencePanel");
        Assert.False(Play.Shown("Canvas/ResurgencePanel/GiveUpButton"));
        // Give Up is hidden at first and tappable after 3.1 s.
        Play.Run("wait 3.1", "tap Canvas/ResurgencePanel/GiveUpButton", "wait 0.1");
        Assert.True(Play.Shown("Canvas/MainPanel"));

        Play.Run("tap Canvas/MainPanel/TaptoStartButton");
        Until("Canvas/ResurgencePanel");
        // With no tap, the panel still shows at 9.5 s and main is back by 10.1 s, while the saved
        // stage stays 10, unchanged by the loss.
        Play.Run("wait 9.5");
        Assert.True(Play.Shown("Canvas/ResurgencePanel"));
        Play.Run("wait 0.6");
        Assert.True(Play.Shown("Canvas/MainPanel"));
        Assert.Equal(10, Play.Saved("Stage"));
        Play.NoErrors();
    }

    [Fact]
    public void LeavingTheHuntAsksNoGoesBackToTheFightYesToMain()
    {
        Play.Hunt();
        Play.Run("tap Canvas/GamePanel/BackButton");
        Assert.Equal("Leave the hunt?", Play.Screen("Canvas/LeaveHuntPanel/Content"));
        // Five seconds after No, the fight has run on far enough for a wave to start.
        Play.Run("tap Canvas/LeaveHuntPanel/NoButton", "wait 5");
        Assert.False(Play.Shown("Canvas/LeaveHuntPanel"));
        Assert.True(PlayerSystem.Wave >= 1); // the first wave came meanwhile
        Play.Run("tap Canvas/GamePanel/BackButton", "tap Canvas/LeaveHuntPanel/YesButton", "wait 0.1");
        Assert.True(Play.Shown("Canvas/MainPanel"));
        Assert.False(Play.Shown("Canvas/GamePanel"));
        Play.NoErrors();
    }

    [Fact]
    public void NoviceGuideWalksMoveTheFirstWaveAndTheBossWarningAndWinningSavesIt()
    {
        Play.Hunt("IsCompleteNoviceGuideStage=0", "IsCompleteNoviceGuideUpgradeWeapon=0",
            "IsCompleteNoviceGuideChangeWeapon=0");
        Assert.Equal("Drag to move", Play.Screen("Canvas/NoviceGuidePanel/Title"));
        Assert.False(Play.Shown("Canvas/GamePanel/BackButton"));
        Play.Run("wait 5");
        // For five seconds of waiting no monster appears; the wave waits for the guided move.
        Assert.Empty(MonsterSystem.Monsters); // nothing comes before the move
        // Dragging the joystick 100 units up over 2.5 s completes the move step, which starts wave
        // 1 of 2 and the next hint.
        Play.Run("drag Canvas/Joystick 0 100 2.5");
        Assert.Equal("Stop to attack automatically", Play.Screen("Canvas/NoviceGuidePanel/Title"));
        Assert.Equal("Wave 1/2", Play.Screen("Canvas/GamePanel/Wave"));
        Assert.NotEmpty(MonsterSystem.Monsters);
        Play.Run("wait 4.1");
        Assert.False(Play.Shown("Canvas/NoviceGuidePanel"));
        Play.FightUntil(() => PlayerSystem.Wave == 2, 240);
        Assert.Equal("Final Wave", Play.Screen("Canvas/GamePanel/Wave"));
        Until("Canvas/SettlementPanel");
        Assert.Equal(1, Play.Saved("IsCompleteNoviceGuideStage"));
        // Only the stage guide is saved as complete; the weapon guides set to 0 at the start stay
        // 0.
        Assert.Equal(0, Play.Saved("IsCompleteNoviceGuideUpgradeWeapon"));
        Play.NoErrors();
    }
}
