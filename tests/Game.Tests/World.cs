using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test begins from a fresh world with its own save folder; the boot scene is built as the
// player builds it.
public abstract class World : IDisposable
{
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameObject Boot()
    {
        return Scenes.Start(Folder);
    }

    // From the boot through the loader to the main menu, as the player starts the game.
    protected MainMenuUIController BootToMainMenu()
    {
        Boot();
        Engine.RunFrames(300);
        return UnityEngine.Object.FindObjectOfType<MainMenuUIController>();
    }

    public void Dispose()
    {
        if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
    }
}
