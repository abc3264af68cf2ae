using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game scene of the start on the engine stand-in, with its own save folder,
/// and fails if any message or coroutine threw.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "snake-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected SceneTest()
    {
        Directory.CreateDirectory(saveFolder);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveFolder);
        Console.SetOut(log);
        GameManager.skinStates = null;
        GameManager.hapticsDisabled = false;
        GameManager.VoiceDisabled = false;
        PlayerController.swipeBlocked = false;
        GameScene.Register();
    }

    protected string SavePath => Path.Combine(saveFolder, "playerInfo.dat");

    protected void Start(string saveJson = null)
    {
        if (saveJson != null)
        {
            File.WriteAllText(SavePath, saveJson);
        }
        Engine.Reset(0);
    }

    /// <summary>Runs typed commands and returns what they and the game printed meanwhile.</summary>
    protected string Play(params string[] commands)
    {
        int from = log.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            Commands.Execute(command, log);
        }
        return log.ToString().Substring(from);
    }

    protected static T Find<T>() where T : Component
    {
        return Commands.FindAll<T>()[0];
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(saveFolder, true);
        Assert.Empty(Engine.Exceptions);
    }
}
