using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test begins from a fresh world with its own save folder; the boot scene is built as the
// player builds it.
public abstract class World : IDisposable
{
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    // The device of every test: English and offline, unless the test says otherwise.
    protected World()
    {
        Application.systemLanguage = SystemLanguage.English;
        Application.internetReachability = NetworkReachability.NotReachable;
    }

    protected GameObject Boot()
    {
        return Scenes.Start(Folder);
    }

    // From the boot through the loader to the main menu, as the player starts the game.
    protected MainMenuUIController BootToMainMenu()
    {
        Boot();
        Engine.RunFrames(300);
        return Live<MainMenuUIController>();
    }

    protected static PlayerStatistics Player { get { return PlayerStatisticsController.MainController.GetPlayerStatistics(0); } }

    protected static T Live<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    // A part a scene wired into a controller.
    protected static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    // What the game logs while it runs.
    protected static string Log(Action run)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { run(); } finally { Console.SetOut(console); }
        return log.ToString();
    }

    // Scenes the game asks for from now on.
    protected static List<string> Requested(string scene)
    {
        List<string> requested = new List<string>();
        SceneManager.RegisterScene(scene, () => requested.Add(scene));
        return requested;
    }

    public void Dispose()
    {
        if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
    }
}
