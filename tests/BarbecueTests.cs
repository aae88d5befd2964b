using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The Barbecue scene's jobs, entered from Main's Hook tab as a player does.</summary>
public class BarbecueTests
{
    private const string Panel = "Canvas/BarbecuePanel/";

    /// <summary>A fresh start, saved changes, then the Hook tab.</summary>
    private static void Enter(Action saved = null)
    {
        Play.Start();
        saved?.Invoke();
        Play.Run("tap Canvas/MainPanel/HookButton", "wait 0.5");
    }

    /// <summary>The wall clock moves on: the game times batches by DateTime.Now from LastBarbecueTime.</summary>
    private static void Later(int seconds)
    {
        PlayerSystem.LastBarbecueTime = PlayerSystem.LastBarbecueTime.AddSeconds(-seconds);
        Play.Run("wait 0.1");
    }

    private static int Remaining()
    {
        return (int)TimeSpan.ParseExact(Play.Screen(Panel + "CountdownSlider/Countdown"), @"hh\:mm\:ss", CultureInfo.InvariantCulture).TotalSeconds;
    }

    /// <summary>The clip each barbecue player's animator plays.</summary>
    private static string[] Clips()
    {
        FieldInfo index = typeof(Animator).GetField("clipIndex", BindingFlags.NonPublic | BindingFlags.Instance);
        return Enumerable.Range(1, 6).Select(i =>
        {
            Animator animator = GameObject.Find("Player" + i + "/Player").GetComponent<Animator>();
            return animator.runtimeAnimatorController.animationClips[(int)index.GetValue(animator)].name;
        }).ToArray();
    }

    private static Gold[] Coins()
    {
        return EngineHost.FindAll<Gold>().Where(g => g.gameObject.activeInHierarchy).ToArray();
    }

    [Fact]
    public void EnterShowsGrillsUpToTheStageAndPlayersSadWithoutMeatOrDancingWithIt()
    {
        Enter();
        Assert.Equal("x0", Play.Screen(Panel + "MeatCount"));
        Assert.Equal(new[] { true, false, false, false }, Enumerable.Range(1, 4).Select(i => Play.Shown("Barbecue" + i)));
        Assert.False(Play.Shown("Barbecue1/Fire"));
        Assert.True(Play.Shown(Panel + "GetMeatButton") && !Play.Shown(Panel + "SpeedUpButton"));
        Assert.All(Clips(), c => Assert.StartsWith("PlayerSad", c));

        // Stage 3 with 5 meat: three grills, a batch of 3 meat starts at once, the players dance.
        Enter(() => { PlayerSystem.SetGrillStageLevel(3); PlayerSystem.SetMeat(5); });
        Assert.Equal("x2", Play.Screen(Panel + "MeatCount"));
        Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(1, 4).Select(i => Play.Shown("Barbecue" + i)));
        Assert.True(Play.Shown("Barbecue3/Fire") && Play.Shown("Barbecue3/Barbecue/Meat3"));
        Assert.True(Play.Shown(Panel + "SpeedUpButton") && !Play.Shown(Panel + "GetMeatButton"));
        Assert.All(Clips(), c => Assert.StartsWith("PlayerDance", c));
        Play.NoErrors();
    }

    [Fact]
    public void GetMeatByVideoStartsABatchWhoseCountdownRuns()
    {
        Enter();
        Play.Run("tap " + Panel + "GetMeatButton", "wait 0.1");
        // One batch worth of meat is added and goes straight onto the grill.
        Assert.Equal("x0", Play.Screen(Panel + "MeatCount"));
        Assert.Equal(1, PlayerPrefs.GetInt("IsHaveBarbecue"));
        Assert.InRange(Remaining(), 59, 60);
        Assert.All(Clips(), c => Assert.StartsWith("PlayerDance", c));
        Assert.True(Play.Shown(Panel + "SpeedUpButton") && !Play.Shown(Panel + "GetMeatButton"));

        Later(20);
        Assert.InRange(Remaining(), 39, 40);
        Play.NoErrors();
    }

    [Fact]
    public void SpeedUpByVideoCutsTheRemainingTimeToAFifthOncePerBatch()
    {
        Enter(() => PlayerSystem.SetMeat(1));
        Later(10);
        Play.Run("tap " + Panel + "SpeedUpButton", "wait 0.1");
        // 50 s left: the start moves 40 s back, 10 s are left.
        Assert.InRange(Remaining(), 9, 10);
        Assert.Equal("Speeding Up", Play.Screen(Panel + "SpeedUpButton/Text"));
        Assert.Equal(1, PlayerPrefs.GetInt("DailyMission4"));

        // A second tap on the same batch changes nothing.
        Play.Run("tap " + Panel + "SpeedUpButton", "wait 0.1");
        Assert.InRange(Remaining(), 9, 10);
        Assert.Equal(1, PlayerPrefs.GetInt("DailyMission4"));
        Play.NoErrors();
    }

    [Fact]
    public void ABatchCompletesWithExpGoldAndOnePileOfCoins()
    {
        // Grill level 2 (90 s a batch, 100 gold, 5 exp), two meat.
        Enter(() => { PlayerSystem.SetGrillExp(10); PlayerSystem.SetMeat(2); });
        Assert.Empty(Coins());
        Later(90);
        Assert.Equal(15, PlayerPrefs.GetInt("GrillExp"));
        Assert.Equal(100, PlayerPrefs.GetInt("BarbecueGold"));
        Assert.Equal(1, PlayerPrefs.GetInt("DailyMission3"));
        Assert.Equal(6, Coins().Length);
        // The second meat starts the next batch at once.
        Assert.Equal("x0", Play.Screen(Panel + "MeatCount"));
        Assert.InRange(Remaining(), 89, 90);

        // The next batch adds to the uncollected gold, not to the coins; then the players are sad.
        Later(90);
        Assert.Equal(200, PlayerPrefs.GetInt("BarbecueGold"));
        Assert.Equal(6, Coins().Length);
        Assert.True(Play.Shown(Panel + "GetMeatButton"));
        Play.Run("wait 0.1");
        Assert.All(Clips(), c => Assert.StartsWith("PlayerSad", c));
        Play.NoErrors();
    }

    [Fact]
    public void TappingACoinPaysTheGoldFliesTheCoinsAndThePlayersCheer()
    {
        Enter(() => PlayerSystem.SetMeat(1));
        Later(60);
        // A click beside the coins collects nothing.
        Play.Run("click 540 1800", "wait 0.1");
        Assert.Equal(50, PlayerPrefs.GetInt("BarbecueGold"));

        Vector3 point = Camera.main.WorldToScreenPoint(Coins()[0].transform.position);
        Play.Run(string.Format(CultureInfo.InvariantCulture, "click {0:0} {1:0}", point.x, point.y), "wait 0.4");
        Assert.Equal(50, PlayerPrefs.GetInt("Gold"));
        Assert.Equal(0, PlayerPrefs.GetInt("BarbecueGold"));
        Assert.All(Coins(), c => Assert.True(c.transform.position.y > 0.5f));
        Assert.All(Clips(), c => Assert.Equal("PlayerCheer", c));

        // The coins reach the gold icon and go back to the pool; the counter shows the new gold.
        Play.Run("wait 4");
        Assert.Empty(Coins());
        Assert.Equal("50", Play.Screen(Panel + "Gold/Text"));
        Assert.False(Play.Shown(Panel + "HookButton/RedPoint"));
        // Four cheers, then idle.
        Assert.All(Clips(), c => Assert.Equal("PlayerIdle", c));
        Play.NoErrors();
    }

    [Fact]
    public void NextStageAsFarAsTheGrillLevelAllows()
    {
        // Grill level 2 reaches the stages whose row asks for level 2 or less: stage 3 of 4.
        Enter(() => PlayerSystem.SetGrillExp(10));
        Play.Run("tap " + Panel + "NextStageButton", "tap " + Panel + "NextStageButton");
        Assert.Equal(3, PlayerPrefs.GetInt("GrillStageLevel"));
        Assert.All(Enumerable.Range(1, 3), i => Assert.True(Play.Shown("Barbecue" + i)));
        // The next row asks for grill level 3: the button is gone and the exp bar is back.
        Assert.StartsWith("error: no active object", Play.Run("tap " + Panel + "NextStageButton"));
        Assert.Equal("0/20", Play.Screen(Panel + "ExpSlider/Exp"));
        Play.NoErrors();
    }

    [Fact]
    public void WeaponsOrGameLandGoesBackToMainOnThatTab()
    {
        Enter();
        Play.Run("tap " + Panel + "WeaponsButton", "wait 0.5");
        Assert.False(Play.Shown("Canvas/BarbecuePanel") || Play.Shown("Barbecue1"));
        Assert.True(Play.Shown("Canvas/MainPanel/WeaponPanel"));
        Assert.False(Play.Shown("Canvas/MainPanel/DamageButton"));

        Play.Run("tap Canvas/MainPanel/HookButton", "wait 0.5", "tap " + Panel + "GameLandButton", "wait 0.5");
        Assert.False(Play.Shown("Canvas/MainPanel/WeaponPanel"));
        Assert.True(Play.Shown("Canvas/MainPanel/DamageButton"));
        Play.NoErrors();
    }

    [Fact]
    public void MainGrillsOnInTheBackgroundAndTheGoldWaitsAsCoins()
    {
        Enter(() => PlayerSystem.SetMeat(1));
        Play.Run("tap " + Panel + "GameLandButton", "wait 0.5");
        Assert.False(Play.Shown("Canvas/MainPanel/HookButton/RedPoint"));
        Later(60);
        Assert.Equal(new[] { 5, 50, 0, 1 }, new[] { "GrillExp", "BarbecueGold", "IsHaveBarbecue", "DailyMission3" }.Select(k => PlayerPrefs.GetInt(k)));
        Assert.True(Play.Shown("Canvas/MainPanel/HookButton/RedPoint"));

        Play.Run("tap Canvas/MainPanel/HookButton", "wait 0.5");
        Assert.Equal(6, Coins().Length);
        Assert.Equal(50, PlayerPrefs.GetInt("BarbecueGold"));
        Play.NoErrors();
    }
}
