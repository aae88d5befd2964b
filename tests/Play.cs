using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the README does, with its saved data in a fresh folder, and types
/// commands into it through the program's own command code.
/// </summary>
public static class Play
{
    /// <summary>What a launched game has saved (the first launch's defaults, times as the game writes them), missions rolled today.</summary>
    public static readonly string[] Launched =
    {
        "IsInitGameData=1", "IsSecondInitGameData=1", "WeaponID=1", "Weapon1=1", "Stage=1", "GrillStageLevel=1",
        "LastBarbecueTime=" + new DateTime(1970, 1, 1).ToString(CultureInfo.InvariantCulture), "EnergyLevel=1", "DamageLevel=1", "OfflineLevel=1",
        "ApplicationQuitTime=" + DateTime.Now.ToString(CultureInfo.InvariantCulture), "Skin101=1", "SelectSkin=101", "IsAudio=1", "IsVibrate=1",
        "IsCompleteNoviceGuideStage=1", "IsCompleteNoviceGuideUpgradeWeapon=1", "IsCompleteNoviceGuideChangeWeapon=1",
        "PlayerName=Hero", "DailyMissionIDs=1,3,9", "LastRandomDailyMissionsTime=" + DateTime.Now.ToString(CultureInfo.InvariantCulture),
    };

    /// <summary>
    /// A fresh data folder, optional saved PlayerPrefs lines (`key=value`), then the start. A game
    /// still running is ended first, while its own data folder is current.
    /// </summary>
    public static void Start(params string[] prefs)
    {
        EngineHost.Reset();
        NewProcess();
        UnityEngine.Random.InitState(1);
        string folder = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("PROGRAM_DATA", folder);
        EngineHost.Reset();
        foreach (string pref in prefs)
        {
            string[] kv = pref.Split('=', 2);
            if (int.TryParse(kv[1], out int number))
            {
                PlayerPrefs.SetInt(kv[0], number);
            }
            else
            {
                PlayerPrefs.SetString(kv[0], kv[1]);
            }
        }
        Program.Boot();
        EngineHost.Step();
    }

    /// <summary>Starts on what a launched game has saved, plus prefs (later ones win).</summary>
    public static void Launch(params string[] prefs)
    {
        Start(Launched.Concat(prefs).ToArray());
    }

    /// <summary>
    /// Puts back what the game keeps once a process (its saved values and sprite atlases are loaded
    /// once; the tab, the picked buffs, the artifact and skill states are remembered), so the next start is a new process's.
    /// </summary>
    public static void NewProcess()
    {
        PlayerSystem.IsInitGameData = false;
        Global.spriteAtlases.Clear();
        PlayerSystem.ButtonType = Define.ButtonType.GameLand;
        PlayerSystem.SelectBuffItems.Clear();
        PlayerSystem.ArtifactTime = 0;
        PlayerSystem.IsRotate = false;
        PlayerSystem.IsAddPower = false;
        PlayerSystem.IsUnlimitedEnergy = false;
        MonsterSystem.TurtleShellHp.Clear();
    }

    /// <summary>Runs typed commands, one a line, and returns what they printed.</summary>
    public static string Run(params string[] lines)
    {
        StringWriter output = new StringWriter();
        foreach (string line in lines)
        {
            Program.Execute(line, output);
        }
        return output.ToString();
    }

    /// <summary>Launches on the launched data plus prefs (later ones win) and taps Tap to Start.</summary>
    public static void Hunt(params string[] prefs)
    {
        Launch(prefs);
        Run("wait 0.5", "tap Canvas/MainPanel/TaptoStartButton", "wait 0.1");
    }

    /// <summary>
    /// Plays on in steps of 0.1 s until done (at most seconds), reviving the hero by video when he
    /// falls before it is done.
    /// </summary>
    public static void FightUntil(Func<bool> done, float seconds, Action everyStep = null)
    {
        const string revive = "Canvas/ResurgencePanel/ResurgenceButton";
        for (float t = 0; t < seconds && !done(); t += 0.1f)
        {
            Run("wait 0.1");
            if (!done() && Shown(revive))
            {
                Run("tap " + revive);
            }
            everyStep?.Invoke();
        }
        Assert.True(done(), "not done after " + seconds + " s\n" + Run("screen"));
    }

    /// <summary>Captures what the game logs while it lives.</summary>
    public sealed class Log : IDisposable
    {
        private readonly TextWriter old = Console.Out;
        private readonly StringWriter text = new StringWriter();

        /// <summary>Starts capturing.</summary>
        public Log() => Console.SetOut(text);

        /// <summary>What was logged so far.</summary>
        public override string ToString() => text.ToString();

        /// <summary>Stops capturing.</summary>
        public void Dispose() => Console.SetOut(old);
    }

    /// <summary>Runs act and returns what the game logged meanwhile.</summary>
    public static string Logged(Action act)
    {
        using Log log = new Log();
        act();
        return log.ToString();
    }

    /// <summary>Runs the commands and returns what the game logged meanwhile.</summary>
    public static string Logged(params string[] commands) => Logged(() => Run(commands));

    /// <summary>The name of the weapon model in the menu hero's right hand.</summary>
    public static string RightHand() =>
        GameObject.Find("Player").GetComponentsInChildren<Transform>().First(t => t.name == "RightHandPivot").GetChild(0).name;

    /// <summary>The text of the active Text at PATH, as the `screen` command shows it.</summary>
    public static string Screen(string path)
    {
        foreach (string line in Run("screen").Split('\n'))
        {
            if (line.StartsWith(path + ": "))
            {
                return line.Substring(path.Length + 2).TrimEnd('\r');
            }
        }
        return null;
    }

    /// <summary>Whether an active object stands at path.</summary>
    public static bool Shown(string path) => GameObject.Find(path) != null;

    /// <summary>The saved int at key.</summary>
    public static int Saved(string key) => PlayerPrefs.GetInt(key);

    /// <summary>Fails the test when the game logged an error or an exception.</summary>
    public static void NoErrors()
    {
        Assert.Equal(0, UnityEngine.Debug.ErrorCount);
    }
}
