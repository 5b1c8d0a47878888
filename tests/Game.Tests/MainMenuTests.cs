/*
 * Boots the game, often to the main menu, then checks the start-up services, the build-version
 * rating keys, where the start button leads, the sound toggle and the back key's quit prompt.
 * Stored values are read back through PlayerPrefsUtilities.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Start-up loading and services; main menu navigation, sound toggle, back key.
public class MainMenuTests : World
{
    [Fact]
    public void LoaderInitializesEveryServiceAndOpensTheMainScreen()
    {
        MainMenuUIController menu = BootToMainMenu();
        Assert.True(PlayerStatisticsController.MainController.IsInitialized);
        Assert.True(MissionPackStatisticsController.MainController.IsInitialized);
        Assert.True(MissionBuildingController.MainController.IsInitialized);
        Assert.True(RemoteConfiguration.MainController.IsInitialized);
        // Game Center sign-in fails in these tests, and the loader still reaches the main screen
        // with every other service initialized.
        Assert.True(GameCenterCoordinator.MainCoordinator.AuthenticationFailed);
        Assert.True(ContentStoreCoordinator.SharedCoordinator.IsInitialized);
        Assert.True(GameplayLoader.MainLoader.IsInitialized);
        Assert.True(menu.IsMainPanelActive);
        // Without a stored choice, booting leaves sound on as 1.
        Assert.Equal(1, PlayerPrefsUtilities.GetInt("SoundOnOff", 0));
    }

    [Fact]
    public void NewBuildResetsTheRatingKeys()
    {
        Boot();
        // The keys are written after Boot but before the frames run, so the check during those
        // frames sees a build that differs from the current one, writes the current version and
        // resets the rated flag to 0.
        PlayerPrefsUtilities.SetString("RatingBuildVersion", "1.0.0");
        PlayerPrefsUtilities.SetInt("RatingBuildRated", 1);
        Engine.RunFrames(300);
        Assert.Equal(NativeToolkitManager.SharedManager.GetBuildVersion(), PlayerPrefsUtilities.GetString("RatingBuildVersion", ""));
        Assert.Equal(0, PlayerPrefsUtilities.GetInt("RatingBuildRated", -1));
    }

    [Fact]
    public void SameBuildKeepsTheRatingKeys()
    {
        Boot();
        PlayerPrefsUtilities.SetString("RatingBuildVersion", NativeToolkitManager.SharedManager.GetBuildVersion());
        PlayerPrefsUtilities.SetInt("RatingBuildRated", 1);
        Engine.RunFrames(300);
        Assert.Equal(1, PlayerPrefsUtilities.GetInt("RatingBuildRated", -1));
    }

    [Fact]
    public void StartOpensTheTutorialUntilItIsCompleted()
    {
        MainMenuUIController menu = BootToMainMenu();
        string tutorial = GameConstants.MainConstants.TutorialSceneName;
        // The player booted here has not completed the tutorial, so the start button must request
        // exactly the tutorial scene and nothing else.
        List<string> loaded = Requested(tutorial);
        menu.OnStartButtonClicked();
        Engine.RunFrame();
        Assert.Equal(new[] { tutorial }, loaded);
    }

    [Fact]
    public void StartOpensThePackBoardOnceTheTutorialIsCompleted()
    {
        MainMenuUIController menu = BootToMainMenu();
        // The tutorial is marked completed through the first player-statistics entry; start then
        // shows the pack panel in place of the main panel.
        PlayerStatisticsController.MainController.GetPlayerStatistics(0).TutorialCompleted = true;
        menu.OnStartButtonClicked();
        Engine.RunFrames(30);
        Assert.True(menu.IsMissionPackPanelActive);
        Assert.False(menu.IsMainPanelActive);
    }

    [Fact]
    public void SoundToggleStoresTheChoiceAndMutes()
    {
        MainMenuUIController menu = BootToMainMenu();
        menu.OnSoundToggled();
        // Toggling from the default of on stores 0 and sets the audio volume to 0.
        Assert.Equal(0, PlayerPrefsUtilities.GetInt("SoundOnOff", 1));
        Assert.Equal(0f, AudioController.MainController.Volume);
    }

    [Fact]
    public void BackKeyOnTheMainScreenQuitsOnlyOnYes()
    {
        BootToMainMenu();
        NativeToolkitManager.SharedManager.PressBackKey();
        Engine.RunFrames(10);
        // Answering the alert with 0 leaves the app running, and answering with 1 requests quit.
        NativeToolkitManager.SharedManager.AnswerAlert("0");
        Assert.False(Application.QuitRequested);
        NativeToolkitManager.SharedManager.PressBackKey();
        Engine.RunFrames(10);
        NativeToolkitManager.SharedManager.AnswerAlert("1");
        Assert.True(Application.QuitRequested);
    }
}
