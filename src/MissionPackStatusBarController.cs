/*
 * Drives a mission pack's status bar, which shows how many landings are unlocked out of the
 * maximum and, while the unlock countdown runs, the time left or an offline notice. SetupStatusBar
 * binds the bar to a pack and caches its counts. UpdateActiveMissions can be called repeatedly; it
 * recomputes unlocked landings from the countdown, saves any change back to the pack statistics
 * and passes visibility decisions to EnableMissionUI. The background width is driven by a
 * TweenWidth through SetupMissionUI or UpdateMissionsUI, each scheduled 0.1 seconds later with
 * Invoke. Scheduling one cancels the other, so only the latest state takes effect.
 * isAllMissionsActive and lastMissionsEnabled carry state from one update to the next.
 */
using System;

using UnityEngine;

public class MissionPackStatusBarController : MonoBehaviour  
{
	[SerializeField]
	private UILabel remainedTimePerMissionLabel = null;		
	[SerializeField]
	private UILabel remainedTimePerMissionDescription = null;	
	[SerializeField]
	private UILabel offlineLabel = null;
	[SerializeField]
	private UISprite playedMissionsBackground = null;
	[SerializeField]
	private UILabel playedMissionsLabel = null;	

    /// <summary>
    /// The pack this bar reports on. While it is None, Statistics returns null and
    /// UpdateActiveMissions does nothing.
    /// </summary>
    private MissionPackSet missionPack = MissionPackSet.None;
    /// <summary>
    /// Landing count from the latest update. lastMissionsEnabled keeps the previous update's count
    /// so EnableMissionUI can tell when the count crosses the maximum.
    /// </summary>
    private int missionsEnabled = 0;
    private int lastMissionsEnabled = 0;
    /// <summary>
    /// True once every landing is unlocked or the countdown is off. It decides whether the
    /// countdown labels show and which width the background ends at.
    /// </summary>
    private bool isAllMissionsActive = false;

    #region Public Properties

    public UILabel OfflineLabel
    {
        get { return this.offlineLabel; }
    }

    public int MissionsEnabled
    {
        get { return this.missionsEnabled; }
    }

    /// <summary>
    /// Fetched from the statistics controller on every read instead of being cached; null while no
    /// pack is set.
    /// </summary>
    public MissionPackStatistics Statistics
    {
        get 
        {
            if (this.missionPack.Equals(MissionPackSet.None))
                return null;
            return MissionPackStatisticsController.MainController.GetMissionPackStatisticsFromSet(this.missionPack); 
        }        
    }

    #endregion    

    #region UnityMonoBehaviour

	public void Update()
	{

	}

	/// <summary>
	/// Drops any pending UpdateMissionsUI call when the bar is disabled.
	/// </summary>
	public void OnDisable()
	{
		this.CancelInvoke("UpdateMissionsUI");		
	}

	#endregion

    #region Public Methods

    /// <summary>
    /// Binds the bar to a pack, resets the cached counts, schedules a non-animated width reset and
    /// then runs a full update. The pack's statistics are dereferenced directly here, so
    /// missionPackSet must be a pack that has statistics.
    /// </summary>
    public void SetupStatusBar(MissionPackSet missionPackSet)
    {
        this.missionPack = missionPackSet;
        RemoteConfiguration remoteConfig = RemoteConfiguration.MainController;
        int missionsMax = remoteConfig.GetLandingsMax(this.Statistics);
        BusinessModelConfiguration businessModel = remoteConfig.CurrentConfig;
        bool missionTimerEnabled = ((businessModel != null) && (businessModel.MissionUnlockCountdownEnabled));

        this.missionsEnabled = this.Statistics.LandingsUnlocked;
        this.lastMissionsEnabled = this.missionsEnabled;
        // Without the countdown every landing counts as active, so the timer never shows.
        this.isAllMissionsActive = ((this.missionsEnabled >= missionsMax) || (!missionTimerEnabled));

        // Cancelling first keeps repeated calls from stacking resets. Cancelling UpdateMissionsUI
        // also stops an animation that was queued for the previous state.
        this.CancelInvoke("SetupMissionUI");
        this.Invoke("SetupMissionUI", 0.1f);

        this.CancelInvoke("UpdateMissionsUI");
        this.UpdateActiveMissions(); 
    }

    /// <summary>
    /// Recomputes the unlocked landing count, saves it if the countdown unlocked more, and
    /// refreshes the labels and visibility. Returns at once when no pack is set.
    /// </summary>
    public void UpdateActiveMissions()
    {
        MissionPackStatistics statistics = this.Statistics;
        if (statistics == null)
            return;      
      
        RemoteConfiguration remoteConfig = RemoteConfiguration.MainController;
        BusinessModelConfiguration businessModel = remoteConfig.CurrentConfig;      
        
        int missionsMax = remoteConfig.GetLandingsMax(statistics);
        int missions = statistics.LandingsUnlocked;
        this.missionsEnabled = missions;

        int timeRemaining = 0;
        int secondsPerMission = 0;
        // The countdown is evaluated only when a business model exists and the app start time is
        // known. Otherwise the stored LandingsUnlocked stands and the timer reads 0:00.
        if ((businessModel != null) && (TimeRef.SharedRef.IsAppStartTimeSet))
        {
            businessModel.GetLandingsAndRemainingTime(statistics.CountdownStartTime, statistics.LandingsUnlocked, statistics.CountdownDuration, missionsMax, out missions, out timeRemaining, out secondsPerMission);
            this.missionsEnabled = missions;

            // Persists the new count, passing secondsPerMission on to the business model's
            // UpdatePackStatistics.
            if (this.missionsEnabled != statistics.LandingsUnlocked)
                this.UpdateStatisticsWithUnlockedLandings(secondsPerMission, businessModel);     
        }      

		// Splits the remaining seconds into minutes and seconds. For example, 125 gives 2 and 5
		// and is shown as "2:05".
		int minutesPerMission = timeRemaining / 60;
		int secondsPerMissionLabel = timeRemaining - minutesPerMission * 60;
		this.remainedTimePerMissionLabel.text = string.Format("{0}:{1:00}", minutesPerMission, secondsPerMissionLabel);

        // Shows the larger of the configured maximum and the statistics' MaxLandingsUnlocked, so
        // the label's maximum is never below that recorded value.
        int missionsMaxLabel = Mathf.Max(missionsMax, statistics.MaxLandingsUnlocked);
        if (businessModel != null)
            this.playedMissionsLabel.text = string.Format(businessModel.MissionStatusFormat, missionsEnabled, missionsMaxLabel);

        bool missionTimerEnabled = ((businessModel != null) && (businessModel.MissionUnlockCountdownEnabled));
        bool isAllMissionsActivated = ((this.missionsEnabled >= missionsMax) || (!missionTimerEnabled));
        // The offline label takes the timer's place whenever the app start time is unknown.
        bool showOfflineLabel = (!TimeRef.SharedRef.IsAppStartTimeSet);
        bool enableUI = ((businessModel == null) || (businessModel.IsMissionUnlockCountdownVisible(statistics)));
        this.EnableMissionUI(isAllMissionsActivated, missionsMax, this.missionsEnabled, showOfflineLabel, !missionTimerEnabled, enableUI);
        // Stored only after EnableMissionUI, because that method compares against the previous
        // count.
        this.lastMissionsEnabled = this.missionsEnabled;
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Hides the timer and offline labels first, then either schedules a width change or shows the
    /// labels for the current state. forceUIUpdate is true when the countdown is off. In that case
    /// a change of the all-active state schedules SetupMissionUI, which resets the width without
    /// playing the tween.
    /// </summary>
    private void EnableMissionUI(bool isAllMissionsActivated, int totalMissions, int missions, bool showOfflineLabel, bool forceUIUpdate, bool enableUI)
    {
        this.playedMissionsBackground.gameObject.SetActive(enableUI);
        this.remainedTimePerMissionDescription.gameObject.SetActive(false);
        this.remainedTimePerMissionLabel.gameObject.SetActive(false);
        this.OfflineLabel.gameObject.SetActive(false);

        if ((forceUIUpdate) && (this.isAllMissionsActive != isAllMissionsActivated))
        {
            this.isAllMissionsActive = isAllMissionsActivated;
            this.CancelInvoke("SetupMissionUI");
            this.Invoke("SetupMissionUI", 0.1f);
            this.CancelInvoke("UpdateMissionsUI");
        }

        // True when the count crosses totalMissions in either direction. For example, last 4, now
        // 5 and total 5 rises across the maximum, while last 5, now 4 falls back below it.
        bool showMissionsUpdateAnimation = (((this.lastMissionsEnabled < totalMissions) && (missions >= totalMissions)) ||
                                             ((this.lastMissionsEnabled >= totalMissions) && (missions < totalMissions)));
        
        // On a crossing with the countdown on, the labels stay hidden for now. UpdateMissionsUI
        // reveals them after the 0.1-second delay, together with the width animation.
        if ((showMissionsUpdateAnimation) && (!forceUIUpdate))
        {
            this.isAllMissionsActive = isAllMissionsActivated;
            this.CancelInvoke("UpdateMissionsUI");
            this.Invoke("UpdateMissionsUI", 0.1f);
            this.CancelInvoke("SetupMissionUI");
        }
        else
        {
            // Timer and description show only while some landings are locked and the app start
            // time is known. When that time is unknown, the offline label shows in their place.
            this.remainedTimePerMissionDescription.gameObject.SetActive((!this.isAllMissionsActive) && (!showOfflineLabel));
            this.remainedTimePerMissionLabel.gameObject.SetActive((!this.isAllMissionsActive) && (!showOfflineLabel));
            this.OfflineLabel.gameObject.SetActive((!this.isAllMissionsActive) && (showOfflineLabel));
        }
    }

    /// <summary>
    /// Orders the tween's two widths into smaller and larger, then sets its start to the width that
    /// matches the current state: smaller when all landings are active, larger otherwise. It then
    /// resets to that start without playing.
    /// </summary>
    private void SetupMissionUI()
    {
        this.remainedTimePerMissionDescription.gameObject.SetActive(!this.isAllMissionsActive);
        this.remainedTimePerMissionLabel.gameObject.SetActive(!this.isAllMissionsActive);

        TweenWidth tweenWidth = this.playedMissionsBackground.gameObject.GetComponent<TweenWidth>();

        // Sorting the stored pair makes the result independent of which direction an earlier call
        // left from and to in.
        int switchTo = (tweenWidth.from >= tweenWidth.to) ? tweenWidth.from : tweenWidth.to;
        int switchFrom = (tweenWidth.from >= tweenWidth.to) ? tweenWidth.to : tweenWidth.from;
        
        int from = this.isAllMissionsActive ? switchFrom : switchTo;
        int to = this.isAllMissionsActive ? switchTo : switchFrom;

        tweenWidth.from = from;
        tweenWidth.to = to;
		tweenWidth.ResetToBeginning();
    }

    /// <summary>
    /// Uses the same ordering as SetupMissionUI but with the ends swapped, then plays forward. The
    /// background therefore animates into the current state's width, for example shrinking to the
    /// smaller width when every landing becomes active.
    /// </summary>
    private void UpdateMissionsUI()
    {
        this.remainedTimePerMissionDescription.gameObject.SetActive(!this.isAllMissionsActive);
        this.remainedTimePerMissionLabel.gameObject.SetActive(!this.isAllMissionsActive);

        TweenWidth tweenWidth = this.playedMissionsBackground.gameObject.GetComponent<TweenWidth>();

        int switchTo = (tweenWidth.from >= tweenWidth.to) ? tweenWidth.from : tweenWidth.to;
        int switchFrom = (tweenWidth.from >= tweenWidth.to) ? tweenWidth.to : tweenWidth.from;

        int from = this.isAllMissionsActive ? switchTo : switchFrom;
        int to = this.isAllMissionsActive ? switchFrom : switchTo;

        tweenWidth.from = from;
        tweenWidth.to = to;
        tweenWidth.ResetToBeginning();  
		tweenWidth.Play(true);
    }

    /// <summary>
    /// Writes the current unlocked count back through the business model and stores the pack
    /// statistics. Does nothing without a config or a pack.
    /// </summary>
    public void UpdateStatisticsWithUnlockedLandings(int extraSeconds, BusinessModelConfiguration config)
    {
        MissionPackStatistics statistics = this.Statistics;
        if ((config == null) || (statistics == null))
            return;

        config.UpdatePackStatistics(statistics, extraSeconds, this.missionsEnabled);
        MissionPackStatisticsController.MainController.UpdateStatisticsForMissionPack(statistics, this.missionPack);
    }

    #endregion
}
