/*
 * Records gameplay video through the shared KamcordAdaptor and reports replay sharing to
 * analytics. OnGameplayStarted resets state and subscribes to the controller's gameplay events.
 * GameplayDidBegin then starts recording, and EndGamePhaseDidBegin stops it with metadata from
 * GetMetadata and sets up the end-game replay buttons. Update accumulates flight time between
 * those two points. A replay button records whether the mission failed and opens the viewer, which
 * is subscribed to share and upload events until it disappears; those handlers choose success or
 * failure analytics from missionFailed. Disabling, level exit and gameplay end each stop recording
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RecorderCoordinator : GameplayComponent
{
	[SerializeField]
	private string titleKey;

	[SerializeField]
	private string subtitle1Key;

	[SerializeField]
	private string subtitle2Key;

	/// <summary>
	/// Seconds of unpaused play before the end-game phase. It is reset on enable, gameplay start
	/// and gameplay phase start, and handed to GameplayStatusController when the end-game phase
	/// begins.
	/// </summary>
	private float missionFligthTime;

	/// <summary>
	/// Set by the first successful upload after a replay button opens the viewer, so the no-social
	/// share event and the first-time event are sent at most once per opening.
	/// </summary>
	private bool replaySharedToNotified;

	/// <summary>
	/// Set by whichever replay button opened the viewer, and selects the Failed or Success variant
	/// of the share analytics events.
	/// </summary>
	private bool missionFailed;

	public string TitleKey
	{
		get
		{
			return this.titleKey;
		}
	}

	public string Subtitle1Key
	{
		get
		{
			return this.subtitle1Key;
		}
	}

	public string Subtitle2Key
	{
		get
		{
			return this.subtitle2Key;
		}
	}

	private bool IsInternetReachable
	{
		get
		{
			return ConnectionUtilities.IsInternetReachable();
		}
	}

	public void OnEnable()
	{
		this.missionFligthTime = 0f;
	}

	public override void OnGameplayStarted()
	{
		base.OnGameplayStarted();
		this.missionFligthTime = 0f;
		this.replaySharedToNotified = false;
		this.missionFailed = false;
		this.BeginListeningToGameplayEvents();
	}

	public void Update()
	{
		// Time stops counting once the end-game phase starts or while paused, so 30 s of play with
		// 5 s paused yields 25.
		if (!this.IsGameplayStarted || this.IsEndGamePhase || this.IsGameplayPaused)
		{
			return;
		}
		this.missionFligthTime += Time.deltaTime;
	}

	public override void OnGameplayEnded()
	{
		base.OnGameplayEnded();
		// Detaches from gameplay and viewer events so no further callbacks arrive after gameplay
		// ends, then stops any recording; the metadata may be null when a prerequisite is missing.
		this.EndListeningToGameplayEvents();
		this.EndListeningToKamcordEvents();
		this.StopKamcordRecording(this.GetMetadata());
		this.replaySharedToNotified = false;
	}

	public RecorderMetadata GetMetadata()
	{
		MissionConfigs missionConfigs = null;
		MissionPackSet missionPackSet = MissionPackSet.None;
		DamageConfigs damageConfigs = null;
		ScoreCoordinator scoreCoordinator = null;
		// Each assignment inside the condition runs only if every check before it passed. The
		// chain stops at the first missing controller, constants, mission, pack set, damage config
		// or score coordinator and returns null.
		if (!MissionBuildingController.IsMainControllerCreated || !GameConstants.AreMainConstantsCreated || (missionConfigs = MissionBuildingController.MainController.MissionSelected) == null || (missionPackSet = missionConfigs.MissionPackSet) == MissionPackSet.None || (damageConfigs = missionConfigs.Damage) == null || this.Controller == null || (scoreCoordinator = this.Controller.ScoreCoordinator) == null)
		{
			return null;
		}
		List<MissionPackGenericConfigs> missionPackGenericConfigs = GameConstants.MainConstants.MissionPackGenericConfigs;
		string text = string.Empty;
		// The loop does not break, so if several entries share the pack set, the last one's name
		// key wins; with no match the key stays empty.
		using (List<MissionPackGenericConfigs>.Enumerator enumerator = missionPackGenericConfigs.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				MissionPackGenericConfigs missionPackGenericConfigs2 = enumerator.Current;
				if (missionPackGenericConfigs2 != null && missionPackGenericConfigs2.missionPackSet == missionPackSet)
				{
					text = missionPackGenericConfigs2.missionPackNameKey;
				}
			}
		}
		// Score and stars are read at call time, so the metadata reflects the score at the moment
		// recording stops.
		return new RecorderMetadata
		{
			ScenarioTitle = LocalizationUtilities.GetLocalizedString(text),
			DamageName = LocalizationUtilities.GetLocalizedString(damageConfigs.GetRandomDamageKey()),
			Score = scoreCoordinator.ScorePoints,
			Stars = scoreCoordinator.Stars
		};
	}

	/// <summary>
	/// Stops recording and drops the viewer listeners when the component is disabled; gameplay
	/// listeners are removed in OnGameplayEnded.
	/// </summary>
	public void OnDisable()
	{
		this.EndListeningToKamcordEvents();
		this.StopKamcordRecording(this.GetMetadata());
	}

	public void OnLevelExit()
	{
		this.StopKamcordRecording(this.GetMetadata());
	}

	private void StopRecorderController()
	{
		this.StopKamcordRecording(this.GetMetadata());
		this.EndListeningToGameplayEvents();
	}

	public void StartKamcordRecording()
	{
		KamcordAdaptor.SharedAdaptor.StartRecording();
	}

	public void PauseKamcordRecording()
	{
		KamcordAdaptor.SharedAdaptor.Pause();
	}

	public void ResumeKamcordRecording()
	{
		KamcordAdaptor.SharedAdaptor.Resume();
	}

	public void ShowKamcord()
	{
		// Listeners are attached before the view opens so its share and upload callbacks reach
		// this component; they are removed when the view disappears.
		this.BeginListeningToKamcordEvents();
		KamcordAdaptor.SharedAdaptor.ShowView();
	}

	public void StopKamcordRecording(RecorderMetadata metadata)
	{
		// Unlike start, pause and resume, stopping checks that the adaptor exists, so calls from
		// the disable and gameplay-end paths do nothing when no adaptor was created.
		if (!KamcordAdaptor.SharedAdaptorCreated)
		{
			return;
		}
		KamcordAdaptor.SharedAdaptor.StopRecording(metadata);
	}

	private void BeginListeningToKamcordEvents()
	{
		KamcordAdaptor.SharedAdaptor.VideoSharedTo += new Action<string, string, bool>(this.OnKamcordVideoSharedTo);
		KamcordAdaptor.SharedAdaptor.VideoFinishedUploading += new Action<string, bool>(this.OnKamcordVideoFinishedUploading);
		KamcordAdaptor.SharedAdaptor.KamcordViewDidDisappear += new Action(this.OnKamcordViewDisappeared);
	}

	public void OnKamcordVideoFinishedUploading(string kamcordVideoID, bool success)
	{
		DebugLog.ForceLog("M2 [RecorderCoordinator]: OnKamcordVideoFinishedUploading kamcordVideoID " + kamcordVideoID + " success " + success);
		// Failed uploads send nothing and leave the flag clear, so a later successful upload can
		// still report.
		if (!success)
		{
			return;
		}
		if (!this.replaySharedToNotified)
		{
			this.replaySharedToNotified = true;
			AnalyticsMinorSceneryEventSet evt = AnalyticsMinorSceneryEventSet.ResultsSuccessReplayShareNoSocial;
			if (this.missionFailed)
			{
				evt = AnalyticsMinorSceneryEventSet.ResultsFailedReplayShareNoSocial;
			}
			Controller.NotifyMissionAnalytics(evt);
			// Recorded as a first-time event with a value of 0.
			AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.FirstTimeEvent, AnalyticsMinorFirstTimeEventEventSet.ReplayShare, 0f);
		}
	}

	public void OnKamcordVideoSharedTo(string kamcordVideoID, string networkName, bool success)
	{
		DebugLog.ForceLog("M2 [RecorderCoordinator]: OnKamcordVideoSharedTo kamcordVideoID " + kamcordVideoID + " networkName " + networkName + " success " + success);
		// Only successful shares are reported; the success or failure variant follows the button
		// that opened the viewer.
		if (!success)
		{
			return;
		}
		if (this.missionFailed)
		{
			this.NotifyAnalyticsEventSetFromFail(networkName, kamcordVideoID);
		}
		else
		{
			this.NotifyAnalyticsEventSetFromSuccess(networkName, kamcordVideoID);
		}
	}

	private void NotifyAnalyticsEventSetFromFail(string networkName, string videoID)
	{
		AnalyticsMinorSceneryEventSet analyticsMinorSceneryEventSet = AnalyticsMinorSceneryEventSet.None;
		// Lowercasing makes the match case-insensitive, and substrings are checked in order with
		// the first match winning. "Facebook" gives the Facebook event, while a name matching
		// none, such as "sms", leaves None and nothing is sent.
		string text = networkName.ToLower();
		if (text.Contains("facebook"))
		{
			analyticsMinorSceneryEventSet = AnalyticsMinorSceneryEventSet.ResultsFailedReplayShareFacebook;
		}
		else if (text.Contains("twitter"))
		{
			analyticsMinorSceneryEventSet = AnalyticsMinorSceneryEventSet.ResultsFailedReplayShareTwitter;
		}
		else if (text.Contains("youtube"))
		{
			analyticsMinorSceneryEventSet = AnalyticsMinorSceneryEventSet.ResultsFailedReplayShareYoutube;
		}
		else if (text.Contains("email"))
		{
			analyticsMinorSceneryEventSet = AnalyticsMinorSceneryEventSet.ResultsFailedReplayShareEmail;
		}
		if (!analyticsMinorSceneryEventSet.Equals(AnalyticsMinorSceneryEventSet.None))
		{
			Controller.NotifyMissionAnalytics(analyticsMinorSceneryEventSet);
		}
	}

	private void NotifyAnalyticsEventSetFromSuccess(string networkName, string videoID)
	{
		AnalyticsMinorSceneryEventSet analyticsMinorSceneryEventSet = AnalyticsMinorSceneryEventSet.None;
		// Same mapping as the failure case, but to the Success events.
		string text = networkName.ToLower();
		if (text.Contains("facebook"))
		{
			analyticsMinorSceneryEventSet = AnalyticsMinorSceneryEventSet.ResultsSuccessReplayShareFacebook;
		}
		else if (text.Contains("twitter"))
		{
			analyticsMinorSceneryEventSet = AnalyticsMinorSceneryEventSet.ResultsSuccessReplayShareTwitter;
		}
		else if (text.Contains("youtube"))
		{
			analyticsMinorSceneryEventSet = AnalyticsMinorSceneryEventSet.ResultsSuccessReplayShareYoutube;
		}
		else if (text.Contains("email"))
		{
			analyticsMinorSceneryEventSet = AnalyticsMinorSceneryEventSet.ResultsSuccessReplayShareEmail;
		}
		if (!analyticsMinorSceneryEventSet.Equals(AnalyticsMinorSceneryEventSet.None))
		{
			Controller.NotifyMissionAnalytics(analyticsMinorSceneryEventSet);
		}
	}

	public void OnKamcordViewDisappeared()
	{
		DebugLog.ForceLog("M2 [RecorderCoordinator]: OnKamcordViewDisappeared");
		// Closing the viewer removes its listeners, so no share analytics are sent until a replay
		// button opens it again.
		this.EndListeningToKamcordEvents();
	}

	private void EndListeningToKamcordEvents()
	{
		if (!KamcordAdaptor.SharedAdaptorCreated)
		{
			return;
		}
		// Removing a newly created delegate works because delegates bound to the same instance and
		// method compare equal.
		KamcordAdaptor.SharedAdaptor.VideoSharedTo -= new Action<string, string, bool>(this.OnKamcordVideoSharedTo);
		KamcordAdaptor.SharedAdaptor.VideoFinishedUploading -= new Action<string, bool>(this.OnKamcordVideoFinishedUploading);
		KamcordAdaptor.SharedAdaptor.KamcordViewDidDisappear -= new Action(this.OnKamcordViewDisappeared);
	}

	private void BeginListeningToGameplayEvents()
	{
		// Subscribed at each gameplay start and removed at gameplay end.
		this.Controller.GameplayDidBegin += new Action<GameplayController>(this.OnGameplayPhaseStarted);
		this.Controller.EndGamePhaseDidBegin += new Action<GameplayController, bool, bool, GameplaySharedConfigs>(this.OnEndGamePhaseBegan);
	}

	public void OnGameplayPhaseStarted(GameplayController sender)
	{
		this.StartKamcordRecording();
		// Resets flight time so that time before the gameplay phase began is not counted.
		this.missionFligthTime = 0f;
	}

	public void OnEndGamePhaseBegan(GameplayController sender, bool completed, bool isReplay, GameplaySharedConfigs sharedConfigs)
	{
		// The end phase also halts accumulation in Update, so the value published here is final
		// for the mission.
		GameplayStatusController.MainController.FlightTime = this.missionFligthTime;
		this.StopKamcordRecording(this.GetMetadata());
		// Replay buttons appear only when the adaptor reports recording enabled. Labels take the
		// no-internet colour when offline, matching the button handlers that ignore clicks without
		// internet.
		this.Controller.EndGameUIController.ReplayButtonFail.gameObject.SetActive(KamcordAdaptor.SharedAdaptor.RecordingEnabled);
		this.Controller.EndGameUIController.ReplayButtonComplete.gameObject.SetActive(KamcordAdaptor.SharedAdaptor.RecordingEnabled);
		this.Controller.EndGameUIController.ReplayLabelFail.color = ((!this.IsInternetReachable) ? GameConstants.MainConstants.NoInternetLabelColor : Color.black);
		this.Controller.EndGameUIController.ReplayLabelComplete.color = ((!this.IsInternetReachable) ? GameConstants.MainConstants.NoInternetLabelColor : Color.black);
	}

	public void OnPauseKamcordButtonClicked()
	{
		this.PauseKamcordRecording();
	}

	public void OnResumeKamcordButtonClicked()
	{
		this.ResumeKamcordRecording();
	}

	public void OnMissionCompletedShowKamcordButtonClicked()
	{
		// Clicks do nothing offline, the same condition that colours the label.
		if (!this.IsInternetReachable)
		{
			return;
		}
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.Controller.UIAudioSource, false);
		// Clearing the flag lets the next successful upload report again for this opening of the
		// viewer.
		this.replaySharedToNotified = false;
		this.missionFailed = false;
		this.ShowKamcord();
		Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsSuccessReplay);
	}

	public void OnMissionFailedShowKamcordButtonClicked()
	{
		if (!this.IsInternetReachable)
		{
			return;
		}
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.Controller.UIAudioSource, false);
		this.replaySharedToNotified = false;
		this.missionFailed = true;
		this.ShowKamcord();
		Controller.NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet.ResultsFailedReplay);
	}

	private void EndListeningToGameplayEvents()
	{
		// Returns without action when there is no controller to detach from.
		if (this.Controller == null)
		{
			return;
		}
		this.Controller.GameplayDidBegin -= new Action<GameplayController>(this.OnGameplayPhaseStarted);
		this.Controller.EndGamePhaseDidBegin -= new Action<GameplayController, bool, bool, GameplaySharedConfigs>(this.OnEndGamePhaseBegan);
	}
}
