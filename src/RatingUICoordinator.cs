/*
 * Decides when to show the rating prompt and records the player's answer in PlayerPrefs.
 * CheckRatingConditions combines a native toolkit check with game conditions based on successful
 * landings. When both hold, it shows the UI and subscribes to its four button events. Rate, later
 * and never unsubscribe, send an analytics event, hide the UI and store a new landing threshold
 * and baseline. No only switches the prompt to its follow-up buttons and keeps the subscriptions.
 */
using UnityEngine;
using System;

public class RatingUICoordinator : MonoBehaviour {

	// member variables ******************************************************************************************************
	//
	[SerializeField]
	private RatingUIController ratingUIController;

	[SerializeField]
	private AudioSource uiAudioSource;

	#region methods

	/// <summary>
	/// Determines if can show the rating template (when min successful landings is reached) and shows it if so.
    /// </summary>
    /// <returns></returns>
    public bool CheckRatingConditions() {

        // Both checks run as separate statements, so AreGameConditionsMet and its log always
        // execute even when the native check fails.
        bool ratingConditionsMet = NativeToolkitManager.SharedManager.AppiRaterRatingConditionsMet();

        bool gameConditionsMet = AreGameConditionsMet();

        bool ratingConditionsAndGameConditionsMet = ratingConditionsMet && gameConditionsMet;

        if (ratingConditionsAndGameConditionsMet) {
            ShowRatingUI();
        }

        return ratingConditionsAndGameConditionsMet;
    }

	private void ShowRatingUI() {

        // The native rating count is incremented every time the prompt is actually shown.
        NativeToolkitManager.SharedManager.AppiRaterIncrementRatingCount();

        this.ratingUIController.EnableRatingUI(true);
		this.ratingUIController.PlayAppearingAnimation(true);
		// Handlers stay attached until rate, later or never is pressed, so the follow-up buttons
		// shown after no still reach this coordinator.
		BeginListeningToUIEvents();
	}

	private bool AreGameConditionsMet() {

		// Only a selected mission whose status is Completed can lead to the prompt.
		MissionConfigs cm = MissionBuildingController.MainController.MissionSelected;

		// No mission was selected or no mission was successfully completed
		if (cm == null || !cm.Status.Equals(MissionStatusSet.Completed)) {
			return false;
		}
		
		// Any positive stored value, written as 1 by the rate button, blocks the prompt for as
		// long as the key holds it.
		int buildRated = PlayerPrefsUtilities.GetInt("RatingBuildRated", 0);

		// Already rated previously
		if (buildRated > 0) {
			return false;
		}

		int successfulLandings = PlayerStatisticsController.MainController.GetPlayerStatistics(0).MissionsPassed;
		
		// The baseline defaults to the current landing count, so with nothing stored the
		// difference is 0 and the check passes only if the threshold is 0 or less.
		int nextRateLandings = PlayerPrefsUtilities.GetInt("RatingNextRateLandings", RemoteConfiguration.MainController.NextRateLandings);
		int lastRateLandings = PlayerPrefsUtilities.GetInt("RatingLastRateLandings", successfulLandings);
		
        DebugLog.ForceLog("M2 [RatingUICoordinator]: AreGameConditionsMet successfulLandings " + successfulLandings + " nextRateLandings " + nextRateLandings + " lastRateLandings " + lastRateLandings);

        // Example: baseline 10, threshold 5 and 15 missions passed gives 15 - 10 = 5, which is at
        // least 5, so the prompt is shown.
        if (successfulLandings - lastRateLandings >= nextRateLandings) {

			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Also stores the build version, which nothing in this class reads back.
	/// </summary>
	private void ResetGameConditions(bool rated, int nextRateLandings, int lastRateLandings) {
		
		string buildVersion = NativeToolkitManager.SharedManager.GetBuildVersion();

		PlayerPrefsUtilities.SetString("RatingBuildVersion", buildVersion);
		PlayerPrefsUtilities.SetInt("RatingBuildRated", rated ? 1 : 0);		
		PlayerPrefsUtilities.SetInt("RatingNextRateLandings", nextRateLandings);
		PlayerPrefsUtilities.SetInt("RatingLastRateLandings", lastRateLandings);
	}

	private void BeginListeningToUIEvents() {

		this.ratingUIController.CommitRateButtonPressed += UIControllerCommitRateButtonPressed;
		this.ratingUIController.CommitLaterButtonPressed += UIControllerCommitLaterButtonPressed;
		this.ratingUIController.CommitNeverButtonPressed += UIControllerCommitNeverButtonPressed;
		this.ratingUIController.CommitNoButtonPressed += UIControllerCommitNoButtonPressed;
	}

    private void UIControllerCommitRateButtonPressed(RatingUIController controller) {

        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource, false);

        EndListeningToUIEvents();

        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Rating, AnalyticsMinorRatingEventSet.OK, 0f);

        NativeToolkitManager.SharedManager.AppiRaterRateButtonPressed();

		// The new baseline is the landing count at answer time, so the next prompt needs
		// NextRateLandings more successful missions.
		int successfulLandings = PlayerStatisticsController.MainController.GetPlayerStatistics(0).MissionsPassed;

		ResetGameConditions(true, RemoteConfiguration.MainController.NextRateLandings, successfulLandings);
		
		this.ratingUIController.EnableRatingUI(false);
	}
	
	private void UIControllerCommitLaterButtonPressed(RatingUIController controller) {

        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource, false);

        EndListeningToUIEvents();

		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Rating, AnalyticsMinorRatingEventSet.Later, 0f);

        NativeToolkitManager.SharedManager.AppiRaterNotNowButtonPressed();

        int successfulLandings = PlayerStatisticsController.MainController.GetPlayerStatistics(0).MissionsPassed;
		
		// Later only differs from rate by its analytics event, the unrated flag and the
		// NextRateLandingsLater interval.
		ResetGameConditions(false, RemoteConfiguration.MainController.NextRateLandingsLater, successfulLandings);

		this.ratingUIController.EnableRatingUI(false);
	}

	private void UIControllerCommitNoButtonPressed(RatingUIController controller) {

        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource, false);

        // No neither unsubscribes nor saves anything; it only replays the prompt with the later
        // and never buttons.
        this.ratingUIController.PlayAppearingAnimation(false);
	}
	
	private void UIControllerCommitNeverButtonPressed(RatingUIController controller) {

        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource, false);

        EndListeningToUIEvents();

		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Rating, AnalyticsMinorRatingEventSet.No, 0f);

        // Never calls the same native not-now handler as later; it differs by the No analytics
        // event and the NextRateLandingsNever interval.
        NativeToolkitManager.SharedManager.AppiRaterNotNowButtonPressed();

        int successfulLandings = PlayerStatisticsController.MainController.GetPlayerStatistics(0).MissionsPassed;
		
		ResetGameConditions(false, RemoteConfiguration.MainController.NextRateLandingsNever, successfulLandings);

		this.ratingUIController.EnableRatingUI(false);
	}
		
	/// <summary>
	/// Removing a handler that is not attached has no effect on a C# event, so this is harmless if
	/// called again.
	/// </summary>
	private void EndListeningToUIEvents() {
		
		this.ratingUIController.CommitRateButtonPressed -= UIControllerCommitRateButtonPressed;	
		this.ratingUIController.CommitLaterButtonPressed -= UIControllerCommitLaterButtonPressed;
		this.ratingUIController.CommitNeverButtonPressed -= UIControllerCommitNeverButtonPressed;
		this.ratingUIController.CommitNoButtonPressed -= UIControllerCommitNoButtonPressed;
	}

    #endregion
}
