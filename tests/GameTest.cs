using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the engine afresh, with its own empty data folder.</summary>
public abstract class GameTest : IDisposable
{
    // The data folder, where the share screenshot lands too, goes in a folder of the test's own.
    readonly string testPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected string dataPath { get { return Path.Combine(testPath, "saves"); } }

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        Application.platform = RuntimePlatform.LinuxPlayer;
        Player.Reset();
    }

    /// <summary>Launches the game as the start program does; it reaches the title.</summary>
    protected static void Boot() { Game.Program.Boot(); }

    /// <summary>A typed command, as a player gives it to the start program.</summary>
    protected static void Run(string command) { Assert.True(Game.Program.Run(command) || Player.quit); }

    protected static string Screen() { return Game.Program.Print(); }

    public void Dispose()
    {
        Player.Reset();
        if (Directory.Exists(testPath))
            Directory.Delete(testPath, true);
    }
}
