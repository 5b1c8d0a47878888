/*
 * Shows a pop-up offering a bonus mission for a mission pack and loads that mission when the
 * player presses play. OpenPopUp turns on the UI and stores the pack. It rewinds and replays the
 * hostess and balloon tweens, fills the label from a localized template and the pack's localized
 * name, and reports an analytics event. OnPlayButtonClicked goes through PlayExtraMission, which
 * uses the stored pack and the player's experience to pick a mission from the remote
 * configuration. It then hands that mission to the gameplay loader. ResetUI puts the fields and
 * tweens back to their closed state.
 */
using UnityEngine;

public class ExtraMissionController : MonoBehaviour
{
    [SerializeField]
    private GameObject uiRoot;

    [SerializeField]
    private string messageKey;

    [SerializeField]
    private UILabel messageLabel;

    [SerializeField]
    private TweenPosition hostessTweenPosition;

    [SerializeField]
    private TweenAlpha hostessTweenAlpha;

    [SerializeField]
    private TweenPosition balloonTweenPosition;

    [SerializeField]
    private TweenAlpha balloonTweenAlpha;

    [SerializeField]
    private MissionPackConfigsController missionPackConfigsController;

    private MissionPackSet missionPackSet;

    private bool isOpened;

    /// <summary>
    /// Set once a load has begun, so PlayExtraMission returns early on repeated clicks and only one
    /// mission loads; OpenPopUp clears it for the next pack.
    /// </summary>
    private bool isMissionLoaded;

    public bool IsOpened {
        get { return isOpened; }
    }

    public void OpenPopUp(MissionPackSet missionPack)
    {
        isOpened = true;
        uiRoot.SetActive(true);

        isMissionLoaded = false;

        missionPackSet = missionPack;

        // Rewinding before PlayForward makes the entrance animation start again from the beginning
        // on every opening, even if an earlier run stopped partway.
        hostessTweenPosition.ResetToBeginning();
        hostessTweenAlpha.ResetToBeginning();

        balloonTweenPosition.ResetToBeginning();
        balloonTweenAlpha.ResetToBeginning();

        string localizedString = LocalizationUtilities.GetLocalizedString(messageKey);
        MissionPackConfigsSet missionPackConfigsSet = missionPackConfigsController.GetMissionPackConfigsSetFromSet(missionPack);

        string localizedPackName = LocalizationUtilities.GetLocalizedString(missionPackConfigsSet.missionPackConfigs.packNameKey);
        // The localized messageKey text is a format string whose {0} placeholder receives the
        // localized pack name.
        messageLabel.text = string.Format(localizedString, localizedPackName);

        hostessTweenPosition.PlayForward();
        hostessTweenAlpha.PlayForward();

        balloonTweenPosition.PlayForward();
        balloonTweenAlpha.PlayForward();

        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.SceneriesMenu, AnalyticsMinorSceneriesMenuEventSet.PopUpSpecialMission, missionPackSet, 0.0f);
    }

    private void ResetUI()
    {
        isOpened = false;
        uiRoot.SetActive(false);

        isMissionLoaded = false;

        missionPackSet = MissionPackSet.None;

        hostessTweenPosition.ResetToBeginning();
        hostessTweenAlpha.ResetToBeginning();

        balloonTweenPosition.ResetToBeginning();
        balloonTweenAlpha.ResetToBeginning();
    }

    private void PlayExtraMission()
    {
        BusinessModelConfiguration businessModelConfiguration = RemoteConfiguration.MainController.CurrentConfig;
        // With no current remote configuration no mission can be chosen, so the click is ignored
        // and isMissionLoaded stays false, which lets a later click try again.
        if (isMissionLoaded || businessModelConfiguration == null)
            return;

        isMissionLoaded = true;

        // Sets the count stored under this key back to zero when the bonus mission starts.
        PlayerPrefsUtilities.SetInt("LandingsElapsedToExtraMission", 0);

        MissionPackConfigsSet missionPackConfigsSet = missionPackConfigsController.GetMissionPackConfigsSetFromSet(missionPackSet);

        int playerExperience = PlayerStatisticsController.MainController.GetPlayerExperience(0);
        MissionConfigs missionConfigs = businessModelConfiguration.GetExtraMission(missionPackConfigsSet, playerExperience);

        // Set before loading because gameplay components read MissionSelected when play starts;
        // LandingCoordinator takes its flaps, gear and path-failure thresholds from it.
        MissionBuildingController.MainController.MissionSelected = missionConfigs;

        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.SceneryBonus_, missionPackSet, AnalyticsMinorSceneryEventSet.Start, missionConfigs.DifficultyLevelSet, missionConfigs.LicenseSet, 0.0f);

        GameplayLoader.MainLoader.LoadMission(missionConfigs);
    }

    public void OnPlayButtonClicked()
    {
        PlayExtraMission();
    }
}
