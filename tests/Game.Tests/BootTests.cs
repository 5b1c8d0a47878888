/*
 * Each test boots through World's Boot, changes one input such as the device or stored language,
 * advances the engine and checks the localization language or the recorded scene-load requests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The boot scene chooses the language and runs the selected scene.
public class BootTests : World
{
    [Fact]
    public void SupportedDeviceLanguageIsKept()
    {
        Boot();
        Application.systemLanguage = SystemLanguage.Italian;
        Engine.RunFrame();
        Assert.Equal("Italian", LocalizationUtilities.LocalizationLanguage);
    }

    [Fact]
    public void UnsupportedDeviceLanguageFallsBackToEnglish()
    {
        Boot();
        LocalizationUtilities.LocalizationLanguage = "Thai";
        Application.systemLanguage = SystemLanguage.German;
        Engine.RunFrame();
        Assert.Equal("English", LocalizationUtilities.LocalizationLanguage);
    }

    [Fact]
    public void SelectedSceneIsLoadedOnceOverManyFrames()
    {
        Boot();
        // The list is taken before the sixty frames run, so a single entry shows the loading scene
        // was requested once and never again on later frames.
        List<string> loaded = Requested(Scenes.LoadingSceneName);
        Engine.RunFrames(60);
        Assert.Equal(new[] { Scenes.LoadingSceneName }, loaded);
    }
}
