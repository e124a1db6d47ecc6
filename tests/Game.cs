using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game through the same scenes as example/, in a data folder of its own, and closes it after the test.
public abstract class Game : IDisposable
{
    /// <summary>
    /// A new folder for each test, so saves and player prefs never carry over.
    /// </summary>
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "scv-tests", Guid.NewGuid().ToString("N"));

    /// <summary>
    /// These statics outlive a test, so each test resets them first.
    /// </summary>
    protected Game()
    {
        Host.Errors.Clear();
        Scenes.BalanceUrl = null;
        Scenes.RewardedVersion = false;
        Scenes.InterstitialVersion = false;
    }

    protected void Launch()
    {
        Program.Start(Data);
    }

    protected static void Wait(float seconds) { Host.Run(seconds, Program.Step); }

    protected static void Tap(string target, string arg = null) { Program.Tap(target, arg); }

    protected static void Restart(string data)
    {
        Host.Quit();
        Program.Start(data);
    }

    protected static GameHandler G { get { return GameHandler.instance; } }

    public virtual void Dispose()
    {
        Host.Quit();
        // Any error the game logged fails the test even if its asserts passed.
        Assert.Empty(Host.Errors);
    }
}
