/*
 * Drives the main menu through the update notice, the receipt validation error, the options
 * screens, ads and push. It checks each screen by its active roots and each saved choice by the
 * keys it leaves in the player prefs. Every test starts from a fresh boot through the inherited
 * helpers and reads components back with Live, so later assertions see the objects that earlier
 * clicks changed. The validation test also fixes an order: the error is shown first, and the
 * update notice appears only once the error is dismissed.
 */
using UnityEngine;
using Xunit;

// Version notice and validation error, options, ads, push.
public class MenuOptionsTests : MenuWorld
{
    [Fact]
    public void UpdateNoticeShowsOnlyWhenTheConfigurationOffersAnUpdate()
    {
        // A plain boot to the menu must leave the notice hidden. The second boot sets
        // UpdateAvailable before 300 frames run, so the notice is up when it is checked, with the
        // later button and not the mandatory one.
        BootToMainMenu();
        Assert.False(Live<VersionCheckUIController>().UIRoot.activeSelf);

        Boot();
        RemoteConfiguration.MainController.UpdateAvailable = true;
        Engine.RunFrames(300);
        VersionCheckUIController notice = Live<VersionCheckUIController>();
        Assert.True(notice.UIRoot.activeSelf);
        Assert.True(notice.ButtonLater.activeSelf);
        Assert.False(notice.ButtonMandatory.activeSelf);
        // Pressing update leaves the notice up; only the later button hides it.
        notice.OnUpdateButtonClicked();
        Assert.True(notice.UIRoot.activeSelf);
        notice.OnUpdateLaterButtonClicked();
        Assert.False(notice.UIRoot.activeSelf);
    }

    [Fact]
    public void AnInvalidReceiptShowsTheErrorFirstAndTheUpdateNoticeAfterIt()
    {
        Boot();
        RemoteConfiguration.MainController.UpdateAvailable = true;
        // The invalid Thailand result is reported while an update is also offered, before the 300
        // frames run.
        ContentUnlockController.MainController.HandleMissionPackValidation(MissionPackSet.Thailand, ContentStoreCoordinator.ValidationResult.Invalid);
        Engine.RunFrames(300);
        MainMenuController menu = Live<MainMenuController>();
        VersionCheckUIController notice = Live<VersionCheckUIController>();
        Assert.True(menu.ValidationErrorRoot.gameObject.activeSelf);
        Assert.False(notice.UIRoot.activeSelf);
        menu.DismissValidationError();
        Assert.False(menu.ValidationErrorRoot.gameObject.activeSelf);
        Assert.True(notice.UIRoot.activeSelf);
        // An invalid receipt unlocks nothing, so no statistics exist for the pack.
        Assert.Null(Statistics(MissionPackSet.Thailand));
    }

    [Fact]
    public void OptionsKeepUnitsCalibrationAndAutopilotAndResetClearsThem()
    {
        BootToMainMenu();
        OptionsMenuUIController options = Live<OptionsMenuUIController>();
        options.OpenOptionsMenu();
        options.OnMeasurementUnitsButtonClicked();
        foreach (UIOptionSelector selector in Object.FindObjectsOfType<UIOptionSelector>())
        {
            // The wind selector is pressed three times and every other selector once. The asserts
            // below expect these presses to leave speed on MPH, altitude on FT and wind on KMH.
            int presses = selector.MeasurementCategorySet == MeasurementCategorySet.Wind ? 3 : 1;
            for (int i = 0; i < presses; i++) selector.OptionButtonWasPressed();
        }
        Assert.Equal((int)MeasurementUnits.MPH, PlayerPrefsUtilities.GetInt("SpeedUnit", -1));
        Assert.Equal((int)MeasurementUnits.FT, PlayerPrefsUtilities.GetInt("AltitudeUnit", -1));
        Assert.Equal((int)MeasurementUnits.KMH, PlayerPrefsUtilities.GetInt("WindUnit", -1));

        options.CloseOptionsMenu();
        options.OnCalibrationOptionButtonClicked();
        Assert.True(options.InputCalibrationRoot.activeSelf);
        // The vector has length 1 (0.5² + 0.866² = 1). Two frames run before the press and 60
        // after it; then the stored neutral pitch must be 150 degrees to two decimals, and the
        // calibration screen must be closed.
        Input.acceleration = new Vector3(0f, -0.5f, -0.8660254f);
        Engine.RunFrames(2);
        Live<InputCalibrationUIController>().OnInputCalibrationButtonClicked();
        Engine.RunFrames(60);
        Assert.Equal(150f, PlayerPrefsUtilities.GetFloat("NeutralPitchAngle", 0f), 2);
        Assert.False(options.InputCalibrationRoot.activeSelf);

        options.AutopilotSwitch.OnButtonToggleClicked();
        // The autopilot flag is read with PlayerPrefs directly, not through PlayerPrefsUtilities.
        Assert.Equal(1, PlayerPrefs.GetInt("autopilotDisabled", 0));
        options.OnRestorePurchaseButtonClicked();
        Engine.RunFrames(200);
        // After 200 frames the restore must have left neither its hint nor the loading overlay up.
        Assert.False(options.RestoreHint.activeSelf);
        Assert.False(options.LoadingUI.activeSelf);
        options.ResetLocalData();
        // The reset must remove the unit, autopilot and calibration keys alike.
        Assert.False(PlayerPrefs.HasKey("SpeedUnit") || PlayerPrefs.HasKey("autopilotDisabled") || PlayerPrefs.HasKey("NeutralPitchAngle"));
    }

    [Fact]
    public void OptionsOpenedAgainStillStoreTheUnit()
    {
        BootToMainMenu();
        OptionsMenuUIController options = Live<OptionsMenuUIController>();
        options.OpenOptionsMenu();
        options.CloseOptionsMenu();
        options.OpenOptionsMenu();
        options.OnMeasurementUnitsButtonClicked();
        // A single press after a close and reopen must still store MPH, so reopening must not
        // detach the selector.
        Live<UIOptionSelector>().OptionButtonWasPressed();
        Assert.Equal((int)MeasurementUnits.MPH, PlayerPrefsUtilities.GetInt("SpeedUnit", -1));
    }

    [Fact]
    public void AdsAreOffAndNoneIsShown()
    {
        MainMenuUIController menu = Pilot();
        bool shown = false;
        AdvertisementController ads = AdvertisementController.MainController;
        ads.InterstitialDidShow += (controller, network, zone) => shown = true;
        menu.OnStartButtonClicked();
        OpenBoard(menu);
        Assert.False(RemoteConfiguration.MainController.CurrentConfig.ShouldDisplayAds());
        Assert.False(shown);
    }

    [Fact]
    public void PackBoardFromTheMissionBoardTurnsPushOn()
    {
        MainMenuUIController menu = Pilot();
        OpenBoard(menu);
        Assert.Equal(0, PlayerPrefsUtilities.GetInt("PushNotificationEnabled", 0));
        menu.OnMissionPackFromMissionBoardButtonClicked();
        Assert.Equal(1, PlayerPrefsUtilities.GetInt("PushNotificationEnabled", 0));
        Assert.True(menu.IsMissionPackPanelActive);
    }
}
