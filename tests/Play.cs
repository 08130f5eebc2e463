using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh player for each test: its own PlayerPrefs file, a seeded Random, Main loaded.
/// </summary>
public abstract class PlayTest : IDisposable
{
    protected readonly string prefsFile = Path.GetTempFileName();

    protected PlayTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
        UnityEngine.Random.InitState(1);
        Program.Start();
    }

    public void Dispose()
    {
        Engine.Reset();
        File.Delete(prefsFile);
    }

    /// <summary>
    /// Runs example commands, one a line, and returns what they print.
    /// </summary>
    protected static string Run(params string[] lines)
    {
        return string.Concat(lines.Select(Program.Command));
    }

    /// <summary>
    /// Opens the Game scene from Main as the player does: "play", then the load screen's time.
    /// </summary>
    protected static void OpenGame()
    {
        Run("click play", "wait 2.2");
        Assert.NotNull(GameMode.Inst);
    }

    protected static T Find<T>(string name) where T : Component
    {
        return Resources.FindObjectsOfTypeAll<T>().First(c => c.name == name && c.gameObject.scene.name != null);
    }
}
