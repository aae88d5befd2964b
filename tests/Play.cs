using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the README does, with its saved data in a fresh folder, and types
/// commands into it through the program's own command code.
/// </summary>
public static class Play
{
    /// <summary>A fresh data folder, optional saved PlayerPrefs lines (`key=value`), then the start.</summary>
    public static void Start(params string[] prefs)
    {
        NewProcess();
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

    /// <summary>
    /// Puts back what the game keeps once a process (its saved values and sprite atlases are loaded
    /// once, the tab and the picked buffs are remembered), so the next start is a new process's.
    /// </summary>
    public static void NewProcess()
    {
        PlayerSystem.IsInitGameData = false;
        Global.spriteAtlases.Clear();
        PlayerSystem.ButtonType = Define.ButtonType.GameLand;
        PlayerSystem.SelectBuffItems.Clear();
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

    /// <summary>Fails the test when the game logged an error or an exception.</summary>
    public static void NoErrors()
    {
        Assert.Equal(0, UnityEngine.Debug.ErrorCount);
    }
}
