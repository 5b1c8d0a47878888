#region Using Statements
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
#endregion

/// <summary>
/// Coordigator subcomponent that controls the end game UI in both success and failure case.
/// </summary>
public class EndGameCoordinator : GameplayComponent {
	#region Fields
	/// <summary>
	/// The failing reason keys.
	/// </summary>
	[SerializeField]
	private List<MissionFailedCauseConfigsSet> missionFailedKeys;

	/// <summary>
	/// The score description key when no penality is attribuited.
	/// </summary>
	[SerializeField]
	private string noPenalityKey;

	/// <summary>
	/// The duration of the passenger report in seconds.
	/// </summary>
	[SerializeField]
	private float passengerReportDuration;
	#endregion

	#region Overriden Methods
	/// <summary>
	/// Invoked when the gameplay starts.
	/// </summary>
	public override void OnGameplayStarted() {
		base.OnGameplayStarted();
		BeginListeningToGameplayEvents();
		BeginListeningToEndGameUIEvents();
		// Turns every point name label back on, since the score report may have hidden some of
		// them.
		ResetEndGameUI();
	}

	/// <summary>
	/// Invoked when the gameplay ends.
	/// </summary>
	public override void OnGameplayEnded() {
		// Cancels a pending end of the report, so the callback cannot run after gameplay has
		// ended.
		CancelInvoke("OnPassengersReportEnded");
		EndListeningToGameplayEvents();
		EndListeningToEndGameUIEvents();
		Controller.EndGameUIController.StopIU();
		base.OnGameplayEnded();
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Resets the end game UI.
	/// </summary>
	private void ResetEndGameUI() {
		EndGameUIController endGameUIController = Controller.EndGameUIController;
		endGameUIController.ResetUI();
		endGameUIController.ScorePointUITable.SafePassengersUI.PointsNameLabel.gameObject.SetActive(true);
		endGameUIController.ScorePointUITable.HurtedPassengersUI.PointsNameLabel.gameObject.SetActive(true);
		endGameUIController.ScorePointUITable.DeadPassengersUI.PointsNameLabel.gameObject.SetActive(true);
		endGameUIController.ScorePointUITable.SpeedUI.PointsNameLabel.gameObject.SetActive(true);
		endGameUIController.ScorePointUITable.RollUI.PointsNameLabel.gameObject.SetActive(true);
		endGameUIController.ScorePointUITable.PitchUI.PointsNameLabel.gameObject.SetActive(true);
	}

	/// <summary>
	/// Setups the mission completed passenger statistics.
	/// </summary>
	private void SetupMissionStatisticsReportUI() {
		ScoreCoordinator scoreCoordinator = Controller.ScoreCoordinator;
		EndGameUIController endGameUIController = Controller.EndGameUIController;

		endGameUIController.SetupMissionCompletedUI(true, Controller.EndGameAmbientAudioSource);
		// The counters start at zero so the passenger report can fill them in as it runs.
		endGameUIController.SafePassengersLabel.text = "0";
		endGameUIController.HurtedPassengersLabel.text = "0";
		endGameUIController.DeadPassengersLabel.text = "0";
		endGameUIController.ScoreDescriptionLabel.text = "Score Points,";
		endGameUIController.ScorePointsLabel.text = Controller.ScoreCoordinator.ScoreTotalBasePoints.ToString();
		endGameUIController.SetupMissionCompletedPassengersReportUI();
		// The top score is the base points plus 100 for each safe point. With base 500 and 4 safe
		// points that is 900, and only an exact match counts as a perfect game.
		int maxScorePoints = scoreCoordinator.ScoreTotalBasePoints + (scoreCoordinator.SafeTotalPoints * 100);
		endGameUIController.IsPerfectGame = maxScorePoints == scoreCoordinator.ScorePoints;
		StartReportingPassengersStatus();
	}

	/// <summary>
	/// Invoked when the passengers report ended.
	/// </summary>
	public void OnPassengersReportEnded() {
		Controller.NotifyMissionTutorialAnalytics(AnalyticsMinorTutorialEventSet.Results1);
		Controller.EndGameUIController.OnPassengerReportEnded();
		StartReportingScorePointsStatus();
	}

	/// <summary>
	/// Starts reporting the passengers status.
	/// </summary>
	private void StartReportingPassengersStatus() {
		ScoreCoordinator scoreCoordinator = Controller.ScoreCoordinator;
		EndGameUIController endGameUIController = Controller.EndGameUIController;
		List<PassengerUIReport> uiReports = new List<PassengerUIReport>();
		uiReports.AddRange(GetPassengersReportList(scoreCoordinator.SafePassengers, endGameUIController.SafeReports));
		uiReports.AddRange(GetPassengersReportList(scoreCoordinator.InjuredPassengers, endGameUIController.HurtedReports));
		uiReports.AddRange(GetPassengersReportList(scoreCoordinator.DeadPassengers, endGameUIController.DeadReports));
		StartRandomPassengerReports(uiReports);
	}

	/// <summary>
	/// Starts reporting the score table.
	/// </summary>
	private void StartReportingScorePointsStatus() {
		ScoreCoordinator scoreCoordinator = Controller.ScoreCoordinator;
		EndGameUIController endGameUIController = Controller.EndGameUIController;
		// Percentages are floored, so safe takes the rounding remainder. With 10 passengers, 3
		// dead and 3 hurt, this gives 30 % dead, 30 % hurt and 40 % safe.
		int deadPercentage = Mathf.FloorToInt((float)scoreCoordinator.DeadPassengers / (float)scoreCoordinator.Passengers * 100);
		int hurtedPercentage = Mathf.FloorToInt(((float)scoreCoordinator.InjuredPassengers / (float)scoreCoordinator.Passengers) * 100);
		// If dead plus hurt would go over 100 %, hurt is cut to what is left after dead, so the
		// three values stay at 100 %.
		hurtedPercentage = (100 - (deadPercentage + hurtedPercentage)) < 0 ? 100 - deadPercentage : hurtedPercentage;
		// The clamp keeps safe within 0..100 whatever the two other values are.
		int safePercentage = Mathf.Clamp(100 - (deadPercentage + hurtedPercentage), 0, 100);

		endGameUIController.ScorePointUITable.SafePassengersUI.DescriptionLabel.text = safePercentage + "%";
		endGameUIController.ScorePointUITable.SafePassengersUI.PointsLabel.text = GetScoreTextFromPoints("+", scoreCoordinator.SafePoints);
		endGameUIController.ScorePointUITable.SafePassengersUI.PointsNameLabel.gameObject.SetActive(scoreCoordinator.SafePoints > 0);
		endGameUIController.ScorePointUITable.HurtedPassengersUI.DescriptionLabel.text = hurtedPercentage+ "%";
		endGameUIController.ScorePointUITable.HurtedPassengersUI.PointsLabel.text = GetScoreTextFromPoints("+", scoreCoordinator.InjuredPoints);
		endGameUIController.ScorePointUITable.HurtedPassengersUI.PointsNameLabel.gameObject.SetActive(scoreCoordinator.InjuredPoints > 0);
		endGameUIController.ScorePointUITable.DeadPassengersUI.DescriptionLabel.text = deadPercentage + "%";
		endGameUIController.ScorePointUITable.DeadPassengersUI.PointsLabel.text = GetScoreTextFromPoints("-", scoreCoordinator.DeadPoints);
		endGameUIController.ScorePointUITable.DeadPassengersUI.PointsNameLabel.gameObject.SetActive(scoreCoordinator.DeadPoints > 0);

		// A negative speed delta is shown with "+". Any other delta, including zero, is shown with
		// "-".
		string speedSign = scoreCoordinator.SpeedDelta < 0 ? "+" : "-";
		// Integer division means any speed impact under 5 counts as no penalty. An impact of 4
		// gives 0 and shows the no-penalty text, while 7 gives 1 and shows the km/h value.
		int speedPenality = scoreCoordinator.SpeedValueImpact / 5;
		// Appends to whatever text the label holds at this moment, rather than replacing it.
		endGameUIController.ScorePointUITable.SpeedUI.DescriptionLabel.text += " (" +
			(speedPenality == 0 ? "-" : speedSign + scoreCoordinator.SpeedValueImpact + "km/h") + "):";
		endGameUIController.ScorePointUITable.SpeedUI.PointsLabel.text = (speedPenality == 0 ? LocalizationUtilities.GetLocalizedString(noPenalityKey) :
			GetScoreTextFromPoints("-", scoreCoordinator.SpeedErrorPoints));
		endGameUIController.ScorePointUITable.SpeedUI.PointsNameLabel.gameObject.SetActive(speedPenality != 0);

		if (scoreCoordinator.RollAngleImpact != 0) {
			// Roll is always shown with "+", whatever direction the roll took.
			string rollSign = "+";
			endGameUIController.ScorePointUITable.RollUI.DescriptionLabel.text += string.Format(" ({0}{1}{2}):",
				rollSign, scoreCoordinator.RollAngleImpact, '°');
			endGameUIController.ScorePointUITable.RollUI.PointsLabel.text = GetScoreTextFromPoints("-", scoreCoordinator.RollErrorPoints);
		} else {
			endGameUIController.ScorePointUITable.RollUI.DescriptionLabel.text += " (-):";
			endGameUIController.ScorePointUITable.RollUI.PointsLabel.text = LocalizationUtilities.GetLocalizedString(noPenalityKey);
		}
		endGameUIController.ScorePointUITable.RollUI.PointsNameLabel.gameObject.SetActive(scoreCoordinator.RollAngleImpact != 0);

		if (scoreCoordinator.PitchAngleImpact != 0) {
			// A positive pitch delta is shown with "-", and zero or a negative delta with "+".
			string pitchSign = scoreCoordinator.PitchDelta > 0 ? "-" : "+";
			endGameUIController.ScorePointUITable.PitchUI.DescriptionLabel.text += string.Format(" ({0}{1}{2}):",
				pitchSign, scoreCoordinator.PitchAngleImpact, '°');
			endGameUIController.ScorePointUITable.PitchUI.PointsLabel.text = GetScoreTextFromPoints("-", scoreCoordinator.PitchErrorPoints);
		} else {
			endGameUIController.ScorePointUITable.PitchUI.DescriptionLabel.text += " (-):";
			endGameUIController.ScorePointUITable.PitchUI.PointsLabel.text = LocalizationUtilities.GetLocalizedString(noPenalityKey);
		}
		endGameUIController.ScorePointUITable.PitchUI.PointsNameLabel.gameObject.SetActive(scoreCoordinator.PitchAngleImpact != 0);

		endGameUIController.StarsCount = scoreCoordinator.Stars;
		endGameUIController.StartScorePointsReportBehaviour();
	}

	private string GetScoreTextFromPoints(string sign, int points) {
		// Zero or negative points show "-" instead of a signed number.
		return (points <= 0) ? "-" : sign + points;
	}

	/// <summary>
	/// Gets the passengers status list.
	/// </summary>
	/// <returns>The passengers status list.</returns>
	/// <param name="passengers">The total passenger count.</param>
	private List<PassengerUIReport> GetPassengersReportList(int passengers, List<PassengerUIReport> totalReports) {
		// resize the grid if the passengers are less than the grid elements
		List<PassengerUIReport> reports = new List<PassengerUIReport>();
		int reportsCount = totalReports.Count;
		// Uses no more slots than there are passengers, so that every visible slot counts at least
		// one. With 2 passengers and 5 slots, only 2 slots show, each +1.
		while (reportsCount > passengers) {
			reportsCount--;
		}

		// Zero passengers, or an empty slot list, gives an empty list, so nothing in that category
		// is animated.
		if (reportsCount <= 0) {
			return reports;
		}

		// Spreads the passengers over the slots, and the last slot takes the remainder. With 7
		// passengers and 3 slots each slot shows +2 and the last shows 7 - 2*2 = +3. With 6
		// passengers each of the 3 slots shows +2. Both int operands divide as integers, so
		// FloorToInt does not change the value.
		int passengerReportAverage = Mathf.FloorToInt(passengers/reportsCount);
		if (passengers % reportsCount != 0) {
			for (int j = 0; j < reportsCount - 1; j++) {
				PassengerUIReport report = totalReports[j];
				report.CountLabel.text = "+" + passengerReportAverage;
				reports.Add(report);
			}
			// The last slot takes whatever the equal shares leave over, so the shown numbers
			// always add up to the passenger count.
			passengerReportAverage = passengers - (passengerReportAverage * (reportsCount - 1));
			PassengerUIReport lastReport = totalReports[reportsCount - 1];
			lastReport.CountLabel.text = "+" + passengerReportAverage;
			reports.Add(lastReport);
		} else {
			for (int j = 0; j < reportsCount; j++) {
				PassengerUIReport report = totalReports[j];
				report.CountLabel.text = "+" + passengerReportAverage;
				reports.Add(report);
			}
		}
	
		return reports;
	}

	/// <summary>
	/// Starts the random passenger reports.
	/// </summary>
	/// <param name="reports">The reports list.</param>
	private void StartRandomPassengerReports(List<PassengerUIReport> reports) {
		int reportIndex = 1;
		float reportStartRowAnimationDelay = 0.2f;
		float reportStartSoundDuration = passengerReportDuration;
		float reportStartDelay = 0.0f;
		while (reports.Count > 0) {
			// Staggers the start of each report. Each report waits a fixed 0.2 s row offset per
			// position, plus the full sound duration of every report before it. With a duration of
			// 1 s, the starts are 0.2, 1.4 and 2.6 s.
			reportStartDelay = (reportStartRowAnimationDelay * reportIndex) + (reportIndex - 1) * reportStartSoundDuration;
			// Reports are picked in random order, and the start times still rise one after
			// another. Each picked item is removed, so the loop ends once every report has been
			// scheduled.
			int songIndex = UnityEngine.Random.Range(0, reports.Count);
			reports[songIndex].StartReportBehaviour(reportStartDelay);
			reports.RemoveAt(songIndex);
			reportIndex++;
		}
		CancelInvoke("OnPassengersReportEnded");
		// Schedules the end after the last report has played: its start, plus one row offset, plus
		// one sound duration, plus 1 s of padding. With no reports the delay stays 0, so the end
		// fires after 0.2 + duration + 1 s. The earlier pending call is cancelled first so it
		// cannot fire twice.
		Invoke("OnPassengersReportEnded", reportStartDelay + reportStartRowAnimationDelay + reportStartSoundDuration + 1.0f);
	}

	/// <summary>
	/// Callback sent when skip passenger report button is clicked.
	/// </summary>
	public void OnSkipPassengerReportButtonClicked() {
		// The completed flag keeps a second tap from replaying the click sound and scheduling the
		// end again.
		if (Controller.EndGameUIController.IsPassengerReportCompleted) {
			return;
		}
		Controller.EndGameUIController.IsPassengerReportCompleted = true;
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, Controller.UIAudioSource, false);
		StopAllPassengerReport();
		// The totals are written straight away, because the animations that would have filled them
		// in were just reset.
		Controller.EndGameUIController.SafePassengersLabel.text = Controller.ScoreCoordinator.SafePassengers.ToString();
		Controller.EndGameUIController.HurtedPassengersLabel.text = Controller.ScoreCoordinator.InjuredPassengers.ToString();
		Controller.EndGameUIController.DeadPassengersLabel.text = Controller.ScoreCoordinator.DeadPassengers.ToString();

		// Not immediate. To prevent the next button to be clicked by accident.
		CancelInvoke("OnPassengersReportEnded");
		// Any pending end of the report is cancelled first, so the end fires only once, 0.1 s
		// after the skip.
		Invoke("OnPassengersReportEnded", 0.1f);
	}

	/// <summary>
	/// Callback sent when skip score report button is clicked.
	/// </summary>
	public void OnSkipScoreReportButtonClicked() {
		EndGameUIController endGameUIController = Controller.EndGameUIController;
		// The flag makes repeated taps ignored after the first skip.
		if (endGameUIController.IsScoreReportCompleted) {
			return;
		}
		endGameUIController.IsScoreReportCompleted = true;
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, Controller.UIAudioSource, false);
		endGameUIController.StopScoreReport();
		endGameUIController.SetupFinalCompletedScoreTableImmediately();
		endGameUIController.StartStarsReportBehaviour();
		// Shows the final score directly, since the score animation was stopped before it could
		// reach it.
		endGameUIController.ScorePointsLabel.text = Controller.ScoreCoordinator.ScorePoints.ToString();
	}

	/// <summary>
	/// Stops all passenger report.
	/// </summary>
	private void StopAllPassengerReport() {
		EndGameUIController endGameUIController = Controller.EndGameUIController;
		foreach (PassengerUIReport report in endGameUIController.SafeReports) {
			report.ResetBehaviour();
		}
		foreach (PassengerUIReport report in endGameUIController.HurtedReports) {
			report.ResetBehaviour();
		}
		foreach (PassengerUIReport report in endGameUIController.DeadReports) {
			report.ResetBehaviour();
		}
	}

	/// <summary>
	/// Callback sent when the mission fail button continue is clicked.
	/// </summary>
	/// <param name="sender">The sender of the callback.</param>
	public void OnMissionFailContinueButtonClicked(EndGameUIController sender) {
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, Controller.UIAudioSource, false);
		// Listeners are removed before anything is recorded, so a second continue event cannot
		// record statistics twice.
		EndListeningToEndGameUIEvents();
		MissionConfigs missionConfigs = MissionBuildingController.MainController.MissionSelected;

		// A failed licence mission records no statistics. Only missions without a licence count
		// failures.
		if (!missionConfigs.IsLicenseMission) {
			RecordScoreNoLicense(false);
		}

		Controller.Pause = false;
		// Sets the status before the debriefing scene loads, since the scene change ends this
		// scene.
		MissionBuildingController.MainController.MissionSelected.Status = MissionStatusSet.Failed;
		Controller.StopAllEndGameSamples();
		Controller.NotifyMissionAnalyticsFailPassengers();
		Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsFailedContinue);
		SceneManager.LoadScene(GameConstants.MainConstants.DebriefingSceneName);
	}

	/// <summary>
	/// Callback sent when the mission complete button continue is clicked.
	/// </summary>
	/// <param name="sender">The sender of the callback.</param>
	public void OnMissionCompleteContinueButtonClicked(EndGameUIController sender) {
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, Controller.UIAudioSource, false);
		// Listeners are removed first, so statistics are recorded once for each result.
		EndListeningToEndGameUIEvents();

		MissionConfigs missionConfigs = MissionBuildingController.MainController.MissionSelected;
		// Licence missions can unlock a licence before the common statistics are recorded.
		if (missionConfigs.IsLicenseMission) {
			RecordScoreLicense(true);
		} else {
			RecordScoreNoLicense(true);
		}
		Controller.Pause = false;
		MissionBuildingController.MainController.MissionSelected.Status = MissionStatusSet.Completed;
		Controller.StopAllEndGameSamples();
		Controller.NotifyMissionAnalyticsSuccessFlyPassengers();
		Controller.NotifyMissionAnalyticsSuccessPassengers();
		// A perfect game sends the perfect-score event in place of the star-count event, and never
		// both.
		if (Controller.EndGameUIController.IsPerfectGame) {
			Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsSuccessScorePerfect);
			// We use also the F2P analytics service for the perfect landing event
			AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.FirstTimeEvent, AnalyticsMinorFirstTimeEventEventSet.PerfectLanding, 0.0f);
		} else {
			Controller.NotifyMissionSuccessStarsAnalytics();
		}
		Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsSuccessContinue);
		Controller.NotifyMissionTutorialAnalytics(AnalyticsMinorTutorialEventSet.Results2);
		SceneManager.LoadScene(GameConstants.MainConstants.DebriefingSceneName);
	}

	/// <summary>
	/// Callback sent when the restart button is clicked in the mission did fail panel.
	/// </summary>
	/// <param name="sender">The sender of the callback.</param>
	public void OnMissionFailedRestartButtonClicked(EndGameUIController sender) {
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, Controller.UIAudioSource, false);
		// Listeners are removed so the button cannot start a second restart.
		EndListeningToEndGameUIEvents();
		Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsFailedRetry);
		// Tags the next ad load as a retry before the game restarts.
		GameplayLoader.MainLoader.AdGameZoneSet = AdGameZoneSet.LoadingRetry;
		GameplayLoader.MainLoader.AdZoneSet = AdZoneSet.VideoRetry;
		Controller.RestartGame();
	}

	/// <summary>
	/// Callback sent when the restart butotn is clicked in the mission did complete panel.
	/// </summary>
	/// <param name="sender">The sender of the callback.</param>
	public void OnMissionCompletedRestartButtonClicked(EndGameUIController sender) {
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, Controller.UIAudioSource, false);
		EndListeningToEndGameUIEvents();
		Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsSuccessRetry);
		GameplayLoader.MainLoader.AdGameZoneSet = AdGameZoneSet.LoadingRetry;
		GameplayLoader.MainLoader.AdZoneSet = AdZoneSet.VideoRetry;
		Controller.RestartGame();
	}

	/// <summary>
	/// Setups the last final view immeditely.
	/// </summary>
	/// <param name="completed">If set to <c>true</c> replay completed.</param>
	/// <param name="sharedConfigs">The sharead configurations of the last replay.</param>
	private void SetupLastFinalViewImmeditely(bool completed, GameplaySharedConfigs sharedConfigs) {
		// Mission did fail configuration
		if (!completed) {
			Controller.EndGameUIController.SetupMissionFailedUI(missionFailedKeys, false, Controller.EndGameAmbientAudioSource);
			return;
		}

		// Mission did compomplete configuration
		Controller.EndGameUIController.SetupMissionCompletedUI(false, Controller.EndGameAmbientAudioSource);
		Controller.EndGameUIController.OnPassengerReportEnded();
		EndGameUIController endGameUIController = Controller.EndGameUIController;
		// Replay percentages are rounded, not floored. Adding 0.005 before scaling lifts each
		// value by half a percentage point, so 1/3 becomes 33.83 and rounds to 34.
		int deadPercentage = Mathf.RoundToInt(((float)sharedConfigs.deadPassengers / (float)sharedConfigs.totalPassengers + 0.005f) * 100);
		int hurtedPercentage = Mathf.RoundToInt(((float)sharedConfigs.hurtedPassengers / (float)sharedConfigs.totalPassengers + 0.005f) * 100);
		hurtedPercentage = (100 - (deadPercentage + hurtedPercentage)) < 0 ? 100 - deadPercentage : hurtedPercentage;
		int safePercentage = Mathf.Clamp(100 - (deadPercentage + hurtedPercentage), 0, 100);

		// Table configuration
		endGameUIController.ScorePointUITable.SafePassengersUI.DescriptionLabel.text = safePercentage + "%";
		endGameUIController.ScorePointUITable.SafePassengersUI.PointsLabel.text = GetScoreTextFromPoints("+", sharedConfigs.safePassengersPoints);
		endGameUIController.ScorePointUITable.SafePassengersUI.PointsNameLabel.gameObject.SetActive(sharedConfigs.safePassengersPoints > 0);
		endGameUIController.ScorePointUITable.HurtedPassengersUI.DescriptionLabel.text = hurtedPercentage + "%";
		endGameUIController.ScorePointUITable.HurtedPassengersUI.PointsLabel.text = GetScoreTextFromPoints("+", sharedConfigs.hurtedPassengersPoints);
		endGameUIController.ScorePointUITable.HurtedPassengersUI.PointsNameLabel.gameObject.SetActive(sharedConfigs.hurtedPassengersPoints > 0);
		endGameUIController.ScorePointUITable.DeadPassengersUI.DescriptionLabel.text = deadPercentage + "%";
		endGameUIController.ScorePointUITable.DeadPassengersUI.PointsLabel.text = GetScoreTextFromPoints("-", sharedConfigs.deadPassengersPoints);
		endGameUIController.ScorePointUITable.DeadPassengersUI.PointsNameLabel.gameObject.SetActive(sharedConfigs.deadPassengersPoints > 0);
		string speedSign = sharedConfigs.speedDelta < 0 ? "+" : "-";
		// The same 5-unit threshold as the live table: a speed value under 5 shows no penalty.
		int speedPenality = sharedConfigs.speedValue / 5;
		endGameUIController.ScorePointUITable.SpeedUI.DescriptionLabel.text += " (" + (speedPenality == 0 ? "-" : speedSign + sharedConfigs.speedValue + "km/h") + "):";
		endGameUIController.ScorePointUITable.SpeedUI.PointsLabel.text = (speedPenality == 0 ? LocalizationUtilities.GetLocalizedString(noPenalityKey) :
			GetScoreTextFromPoints("-", sharedConfigs.speedErrorPoints));
		endGameUIController.ScorePointUITable.SpeedUI.PointsNameLabel.gameObject.SetActive(speedPenality != 0);

		if (sharedConfigs.rollAngle != 0) {
			string rollSign = "+";
			endGameUIController.ScorePointUITable.RollUI.DescriptionLabel.text += string.Format(" ({0}{1}{2}):", rollSign, sharedConfigs.rollAngle, '°');
			endGameUIController.ScorePointUITable.RollUI.PointsLabel.text = GetScoreTextFromPoints("-", sharedConfigs.rollErrorPoints);
		} else {
			endGameUIController.ScorePointUITable.RollUI.DescriptionLabel.text += " (-):";
			endGameUIController.ScorePointUITable.RollUI.PointsLabel.text = LocalizationUtilities.GetLocalizedString(noPenalityKey);
		}
		endGameUIController.ScorePointUITable.RollUI.PointsNameLabel.gameObject.SetActive(sharedConfigs.rollAngle != 0);

		if (sharedConfigs.pitchAngle != 0) {
			string pitchSign = sharedConfigs.pitchDelta > 0 ? "-" : "+";
			endGameUIController.ScorePointUITable.PitchUI.DescriptionLabel.text += " (" +
				(sharedConfigs.pitchAngle == 0 ? "-" : string.Format("{0}{1}{2}", pitchSign, sharedConfigs.pitchAngle, '°')) + "):";
			endGameUIController.ScorePointUITable.PitchUI.PointsLabel.text = (sharedConfigs.pitchAngle == 0 ? LocalizationUtilities.GetLocalizedString(noPenalityKey) :
				GetScoreTextFromPoints("-", sharedConfigs.pitchErrorPoints));
		} else {
			endGameUIController.ScorePointUITable.PitchUI.DescriptionLabel.text += " (-):";
			endGameUIController.ScorePointUITable.PitchUI.PointsLabel.text = LocalizationUtilities.GetLocalizedString(noPenalityKey);
		}
		endGameUIController.ScorePointUITable.PitchUI.PointsNameLabel.gameObject.SetActive(sharedConfigs.pitchAngle != 0);

		endGameUIController.StarsCount = sharedConfigs.stars;
		endGameUIController.ScorePointsLabel.text = sharedConfigs.earnedPoints.ToString();

		Controller.EndGameUIController.SetupFinalCompletedViewImmediately();
	}

	/// <summary>
	/// Records the player score no license aspect.
	/// </summary>
	/// <param name="completed">If set to <c>true</c> completed.</param>
	private void RecordScoreNoLicense(bool completed) {
		int playerIndex = 0;

		// Get the current player statistics and mission pack statistics
		PlayerStatistics statistics = PlayerStatisticsController.MainController.GetPlayerStatistics(playerIndex);

		// Get the current mission pack statistics
		MissionPackSet missionPackSet = MissionBuildingController.MainController.MissionSelected.MissionPackSet;
		MissionPackStatistics packStatistics = MissionPackStatisticsController.MainController.GetMissionPackStatisticsOrNewFromSet(missionPackSet);

		UpdatePackStatistics(packStatistics);

		// Record the score
		RecordScoreGeneric(statistics, playerIndex, packStatistics, missionPackSet, completed);
	}

	/// <summary>
	/// Updates the pack statistics.
	/// </summary>
	/// <param name="packStatistics">The pack statistics.</param>
	private void UpdatePackStatistics(MissionPackStatistics packStatistics) {
		BusinessModelConfiguration configuration = RemoteConfiguration.MainController.CurrentConfig;
		// With no current configuration, the pack statistics are left as they are.
		if (configuration == null) {
			return;
		}
		configuration.UpdatePackStatistics(packStatistics);
	}

	/// <summary>
	/// Records the player score with license aspect.
	/// </summary>
	/// <param name="completed">If set to <c>true</c> mission completed.</param>
	private void RecordScoreLicense(bool completed) {
		int playerIndex = 0;

		// Get the current player statistics and mission pack statistics
		PlayerStatistics statistics = PlayerStatisticsController.MainController.GetPlayerStatistics(playerIndex);

		// Record license unlock
		if (completed) {
			// Check the license unlockin
			LicenseSet licenseSet = GetUnlockedLicense(statistics);
			// LicenseSet.None means nothing was unlocked, so the statistics stay unchanged.
			if (!licenseSet.Equals(LicenseSet.None)) {
				statistics.LastUnlockedLicense = licenseSet;
				statistics.UnlockedLicenses.Add(licenseSet);
				statistics.TutorialCompleted = true;
				PlayerStatisticsController.MainController.NotifyLicenseUnlocked(licenseSet);
			}
		}

		// Get the current mission pack statistics
		MissionPackSet missionPackSet = MissionBuildingController.MainController.MissionSelected.MissionPackSet;
		MissionPackStatistics packStatistics = MissionPackStatisticsController.MainController.GetMissionPackStatisticsOrNewFromSet(missionPackSet);

		// Record the score
		RecordScoreGeneric(statistics, playerIndex, packStatistics, missionPackSet, completed);
	}

	/// <summary>
	/// Records the player score generically.
	/// </summary>
	/// <param name="statistics">The player statistics.</param>
	/// <param name="playerIndex">The player index.</param>
	/// <param name="packStatistics">The mission pack statistics.</param>
	/// <param name="missionPackSet">The mission pack set.</param>
	/// <param name="completed">If set to <c>true</c> mission completed.</param>
	private void RecordScoreGeneric(PlayerStatistics statistics, int playerIndex, MissionPackStatistics packStatistics, MissionPackSet missionPackSet, bool completed) {
		ScoreCoordinator scoreCoordinator = Controller.ScoreCoordinator;
		GameplayStatusController gameplayStatusController = GameplayStatusController.MainController;
		MissionConfigs missionConfigs = MissionBuildingController.MainController.MissionSelected;

		// Get stablished error threshold before updating the player statistics
		PlayerLevelSet previusPlayerLevel = PlayerStatisticsController.MainController.GetPlayerLevel(playerIndex);
	
		// Update the player statistics
		statistics.TotalScorePoints += completed ? scoreCoordinator.ScorePoints : 0;
		// Flight time, mission count and passenger total grow even on failure. Score, stars,
		// experience and saved counts grow only on completion.
		statistics.TotalFlightTime += gameplayStatusController.FlightTime;
		statistics.TotalMissions += 1;
		statistics.MissionsPassed += completed ? 1 : 0;
		statistics.MissionsFailed += completed ? 0 : 1;
		statistics.Mission3StarsCount += completed ? (scoreCoordinator.Stars == 3 ? 1 : 0) : 0;
		statistics.Mission2StarsCount += completed ? (scoreCoordinator.Stars == 2 ? 1 : 0) : 0;
		statistics.Mission1StarCount += completed ? (scoreCoordinator.Stars == 1 ? 1 : 0) : 0;
		DriverClassSet previousClass = statistics.Class;
		DriverClassSet playerClass = GetPlayerClass(statistics);
		// The class is recomputed on every call but stored only on completion, so a failure never
		// changes the rank.
		statistics.Class = completed ? playerClass : previousClass;
		// A rank-up is flagged only when a completion moves the class to a different value.
		missionConfigs.IsRankUp = completed && !previousClass.Equals(playerClass);
		if (missionConfigs.IsRankUp) {
			PlayerStatisticsController.MainController.NotifyRank(playerClass);
		}
		if (completed) {
			// Licence thresholds are checked against the total that already includes this
			// mission's points.
			UpdateActiveLicense(statistics);
		}
		statistics.TotalPassengers += scoreCoordinator.Passengers;
		statistics.SavedPassengers += completed ? scoreCoordinator.SafePassengers : 0;
		statistics.ExperiencePoints += completed ? GetEarnedExperiencePoints(gameplayStatusController.RetryCount, scoreCoordinator.ScorePoints) : 0;
		bool isWaterLanding = Controller.AirstripController.TerrainType.Equals(TerrainTypeSet.Water);
		statistics.WaterLandings += (completed && isWaterLanding) ? 1 : 0;
		bool isPerfectLanding = Controller.EndGameUIController.IsPerfectGame;
		statistics.PerfectLandings += (completed && isPerfectLanding) ? 1 : 0;

		// Update the mission pack statistics
		packStatistics.MissionsCompleted += completed ? 1 : 0;
		packStatistics.MissionsFailed += completed ? 0 : 1;
		packStatistics.TotalScorePoints += completed ? scoreCoordinator.ScorePoints : 0;
		packStatistics.TotalStars += completed ? scoreCoordinator.Stars : 0;

		// Check levels
		PlayerLevelSet newPlayerLevel = PlayerStatisticsController.MainController.GetPlayerLevel(playerIndex);
		// The level tag is sent only when the update changed the level.
		if (!previusPlayerLevel.Equals(newPlayerLevel)) {
			// Send the new level tag
			GameThriveController.MainController.SendTag(GameThriveTagSet.Level, newPlayerLevel);
		}

		// Save the updated statistics
		PlayerStatisticsController.MainController.UpdateStatisticsForPlayer(statistics, playerIndex);
		MissionPackStatisticsController.MainController.UpdateStatisticsForMissionPack(packStatistics, missionPackSet);

		// Notify mission ended
		PlayerStatisticsController.MainController.NotifyMissionEnded(completed, isPerfectLanding, isWaterLanding);
		MissionPackStatisticsController.MainController.NotifyMissionEnded(missionPackSet);

		// Send analytics dimension data
		AnalyticsController.MainController.NotifyCompletedLandingsDimension(statistics.TotalMissions);

		// Report the score on the leaderboard. We do that only here if we are in the mission briefing
		// It's more challenging to update the leaderboard for all the mission completed scenes.
		// Considering that we can acces the missions only from the briefing, we post the
		// global mission pack score in this scene as well and we update it only at the end of a mission
		ReportScoreOnLeaderboard(packStatistics.TotalScorePoints, missionPackSet);
	}

	/// <summary>
	/// Reports the score on the leaderboard.
	/// </summary>
	/// <param name="totalPoints">The total points.</param>
	/// <param name="missionPackSet">The mission pack set.</param>
	private void ReportScoreOnLeaderboard(int totalPoints, MissionPackSet missionPackSet) {
		MissionPackGenericConfigs missionPackGenericConfigs = GetGenericConfigsFromSet(missionPackSet);
		// A pack with no generic configs posts nothing.
		if (missionPackGenericConfigs == null) {
			return;
		}
		// Report the score on the leaderboard. Separate leaderboards for Google Play and Game Center since for google play the leaderboard
		// is shared with game configuration while for the game center is shared with all games
		GameCenterCoordinator.MainCoordinator.ReportLeaderboardScore(totalPoints, missionPackGenericConfigs.leaderboardID, missionPackGenericConfigs.googlePlayLeaderboardID);
	}

	/// <summary>
	/// Gets the unlocked license.
	/// </summary>
	/// <returns>The new unlocked license.</returns>
	/// <param name="statistics">The player statistics.</param>
	private LicenseSet GetUnlockedLicense(PlayerStatistics statistics) {
		// Get the last license unlocked
		LicenseSet lastLicenseSet = statistics.LastUnlockedLicense;
		// Check what is the next license unlockable according to the license sorting and the active licenses
		List<LicenseSet> licenseSorting = GameConstants.MainConstants.LicenseSorting;
		// If the last licence is not in the sorting, IndexOf returns -1, so the first active
		// licence in the sorting is returned.
		int lastLicenseIndex = licenseSorting.IndexOf(lastLicenseSet);
		for (int i = 0; i < licenseSorting.Count; i++) {
			LicenseSet licenseSet = licenseSorting[i];
			// Returns the first licence after the last unlocked one that is already active,
			// following the sorting order. Later unlocks move one step at a time.
			if (i > lastLicenseIndex && statistics.ActiveLicenses.Contains(licenseSet)) {
				return licenseSet;
			}
		}
		// No license unlocked
		return LicenseSet.None;
	}

	/// <summary>
	/// Updates the active license.
	/// </summary>
	/// <param name="statistics">The player statistics.</param>
	private void UpdateActiveLicense(PlayerStatistics statistics) {
		// Update the active license according the total score points
		int totalScorePoints = statistics.TotalScorePoints;
		List<LicenseSet> licenseSorting = GameConstants.MainConstants.LicenseSorting;
		foreach (LicenseSet licenseSet in licenseSorting) {
			// None is a placeholder in the sorting and has no unlock threshold to check.
			if (licenseSet.Equals(LicenseSet.None)) {
				continue;
			}
			LicenseConfigs licenseConfigs = PlayerStatisticsController.MainController.GetLicenseConfigsFromSet(licenseSet);
			// Adds every licence whose threshold has been reached, and never removes one. A
			// licence already active is not added again.
			if (!statistics.ActiveLicenses.Contains(licenseSet) &&
				totalScorePoints >= licenseConfigs.poitsToUnlock) {
				statistics.ActiveLicenses.Add(licenseSet);
			}
		}
	}

	private int GetEarnedExperiencePoints(int retrys, int scorePoints) {
		// Each retry costs 300 points, and more than 3 retries costs a flat 1500. With 2 retries
		// the cost is 600, and with 4 retries 1200 becomes 1500.
		int pointsDeducted = 300 * retrys;
		pointsDeducted = pointsDeducted > 900 ? 1500 : pointsDeducted;
		// The clamp keeps experience from going below zero when the cost is larger than the score.
		int scorePointsDelta = Mathf.Clamp(scorePoints - pointsDeducted, 0, Int32.MaxValue);
		return scorePointsDelta;
	}

	/// <summary>
	/// Gets the player rank according the statistics.
	/// </summary>
	/// <returns>The player rank.</returns>
	/// <param name="statistics">The player statistics.</param>
	private DriverClassSet GetPlayerClass(PlayerStatistics statistics) {
		// Stars are weighted by each mission's star count: 2 three-star and 1 one-star mission
		// give 7.
		int totalStars = statistics.Mission3StarsCount * 3 + statistics.Mission2StarsCount * 2 + statistics.Mission1StarCount;
		// Ranks are tested from highest to lowest, so the first threshold met wins.
		if (totalStars >= GetRankStars(DriverClassSet.SuperHero)) {
			return DriverClassSet.SuperHero;
		}
		if (totalStars >= GetRankStars(DriverClassSet.Hero)) {
			return DriverClassSet.Hero;
		}
		if (totalStars >= GetRankStars(DriverClassSet.Captain)) {
			return DriverClassSet.Captain;
		}
		if (totalStars >= GetRankStars(DriverClassSet.NationalPilot)) {
			return DriverClassSet.NationalPilot;
		}
		if (totalStars >= GetRankStars(DriverClassSet.RegionalPilot)) {
			return DriverClassSet.RegionalPilot;
		}
		return DriverClassSet.Novice;
	}

	/// <summary>
	/// Gets the rank stars according the rank.
	/// </summary>
	/// <returns>The rank stars.</returns>
	/// <param name="rank">The player rank.</param>
	private int GetRankStars(DriverClassSet rank) {
		foreach (RankConfigs rankConfigs in GameConstants.MainConstants.RankConfigs) {
			if (rankConfigs.rankSet.Equals(rank)) {
				return rankConfigs.rankStars;
			}
		}
		// Some issue happened
		return int.MaxValue;
	}

	/// <summary>
	/// Gets the generic configs from set.
	/// </summary>
	/// <returns>The generic configs from set.</returns>
	/// <param name="missionPackSet">The mission pack set.</param>
	public MissionPackGenericConfigs GetGenericConfigsFromSet(MissionPackSet missionPackSet) {
		foreach (MissionPackGenericConfigs missionPackGenericConfigs in GameConstants.MainConstants.MissionPackGenericConfigs) {
			if (missionPackGenericConfigs.missionPackSet.Equals(missionPackSet)) {
				return missionPackGenericConfigs;
			}
		}
		// Null when no config matches the pack. Callers must check for it.
		return null;
	}
	#endregion

	#region Listeners
	/// <summary>
	/// Begins listening to the gameplay events.
	/// </summary>
	private void BeginListeningToGameplayEvents() {
		Controller.EndGamePhaseDidBegin += OnEndGamePhaseBegan;
	}

	/// <summary>
	/// Begins listening to the EndGameUIController events.
	/// </summary>
	public void BeginListeningToEndGameUIEvents() {
		EndGameUIController endGameUIController = Controller.EndGameUIController;

		endGameUIController.MissionFailedContinueDidCall += OnMissionFailContinueButtonClicked;
		endGameUIController.MissionCompletedContinueDidCall += OnMissionCompleteContinueButtonClicked;
		endGameUIController.MissionFailedRetryDidCall += OnMissionFailedRestartButtonClicked;
		endGameUIController.MissionCompletedRetryDidCall += OnMissionCompletedRestartButtonClicked;
	}

	/// <summary>
	/// Invoked when the end game phase begain.
	/// </summary>
	/// <param name="sender">The sender of the callback.</param>
	/// <param name="completed">If set to <c>true</c> the gameplay replay completed.</param>
	/// <param name="isReplay">If set to <c>true</c> the gameplay replay is a replay.</param>
	/// <param name="sharedConfigs">The sharead configurations of the last replay.</param>
	public void OnEndGamePhaseBegan(GameplayController sender, bool completed, bool isReplay, GameplaySharedConfigs sharedConfigs) {
		// Load ads here since usually the gameplay ends when the plane is at the airstrip. It wouldn't be polite to
		// start the ad while the gameplay end
		GameplayLoader.MainLoader.LoadAds();
		// In-game sounds are stopped before the end-game sounds and UI begin.
		Controller.StopAllInGameSamples();
		// Update the briefing UI to display the next option instead of the debriefing
		Controller.BriefingUIController.SetupEndGameUI();
		// A replay shows the final view at once, with no animated report.
		if (isReplay) {
			SetupLastFinalViewImmeditely(completed, sharedConfigs);
			return;
		}
		if (completed) {
			SetupMissionStatisticsReportUI();
			Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsSuccessView);
			return;
		}
		// The true flag marks a live failure, where the replay path passes false.
		Controller.EndGameUIController.SetupMissionFailedUI(missionFailedKeys, true, Controller.EndGameAmbientAudioSource);
		Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsFailedView);
	}
	#endregion

	#region Disable Listeners
	/// <summary>
	/// Ends listening to the EndGameUIController events.
	/// </summary>
	public void EndListeningToEndGameUIEvents() {
		EndGameUIController endGameUIController = Controller.EndGameUIController;

		endGameUIController.MissionFailedContinueDidCall -= OnMissionFailContinueButtonClicked;
		endGameUIController.MissionCompletedContinueDidCall -= OnMissionCompleteContinueButtonClicked;
		endGameUIController.MissionFailedRetryDidCall -= OnMissionFailedRestartButtonClicked;
		endGameUIController.MissionCompletedRetryDidCall -= OnMissionCompletedRestartButtonClicked;
	}

	/// <summary>
	/// Ends listening to the gameplay events.
	/// </summary>
	private void EndListeningToGameplayEvents() {
		Controller.EndGamePhaseDidBegin -= OnEndGamePhaseBegan;
	}
	#endregion
}
