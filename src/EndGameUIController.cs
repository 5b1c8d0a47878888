/*
 * Runs the end-of-mission screen: it resets and shows either the fail panel or the complete panel,
 * and plays a jingle before the looping theme. On a completed mission it shows three stages in
 * turn: a passenger report, then a score table, then the star reveal and an optional perfect
 * animation. Passenger and score counts come in through events from child report components, which
 * ResetUI subscribes to and StopIU unsubscribes from. Delayed steps use Unity's string-based
 * Invoke, so each one is cancelled by name before it is scheduled again or when the UI stops.
 * Button clicks are passed on to listeners through four events.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EndGameUIController : MonoBehaviour
{
    #region Inspector Variables

    [SerializeField]
    GameObject failControlRoot;

    /// <summary>
    /// Root object of the completed-mission panel. It holds the two sub-panels below, and only one
    /// of them is active at a time.
    /// </summary>
    [SerializeField]
    GameObject completeControlRoot;

    [SerializeField]
    GameObject completeControlPassengersReport;
    
    [SerializeField]
    GameObject completeControlScoreReport;
    
    [SerializeField]
    UILabel safePassengersLabel;
    
    [SerializeField]
    UILabel hurtedPassengersLabel;
    
    [SerializeField]
    UILabel deadPassengersLabel;

    [SerializeField]
    UILabel scoreDescriptionLabel;
    
    [SerializeField]
    UILabel scorePointsLabel;
    
    /// <summary>
    /// The three report lists are each wired to their own handler, so a report in safeReports only
    /// ever adds to the safe total.
    /// </summary>
    [SerializeField]
    List<PassengerUIReport> safeReports = null;
    
    [SerializeField]
    List<PassengerUIReport> hurtedReports = null;
    
    [SerializeField]
    List<PassengerUIReport> deadReports = null;
    
    /// <summary>
    /// Indexed from 0 up to StarsCount, so it needs at least StarsCount entries or the star methods
    /// throw ArgumentOutOfRangeException.
    /// </summary>
    [SerializeField]
    List<StarUIReport> starUIs = null;

    [SerializeField]
    ScorePointUITable scorePointUITable = null;

    [SerializeField]
    UILabel failedHintLabel;

    [SerializeField]
    UILabel failedCauseLabel;

    /// <summary>
    /// May be left empty; every use checks it for null first.
    /// </summary>
    [SerializeField]
    EndGamePerfectUIController perfectUIController;

    #endregion

    #region Variables

    /// <summary>
    /// Must be set through FailedCause before SetupMissionFailedUI is called, because that method
    /// uses it to pick the title and hint texts. ResetUI sets it back to None.
    /// </summary>
    private MissionFailedCauseSet failedCause;

    /// <summary>
    /// Set true by OnScoreReportsCommitted and cleared by ResetUI; it is exposed so outside code
    /// can see how far the report has got.
    /// </summary>
    private bool isScoreReportCompleted;

    private bool isPassengerReportCompleted;

    private bool isPerfectGame;

    #endregion

    #region Inspector Variables

    /// <summary>
    /// The source used to play the in game music.
    /// </summary>
    [SerializeField]
    private AudioSource ambientAudioSource;

    /// <summary>
    /// Specify the label shown in button when the mission is failed.
    /// </summary>
    [SerializeField]
    UILabel replayLabelFail;

    /// <summary>
    /// Specify the label shown in button when the mission is completed.
    /// Notes: in this version, label shown in button as the same as where the mission is failed.
    /// </summary>
    [SerializeField]
    UILabel replayLabelComplete;

    /// <summary>
    /// Use to show the button when the mission is failed.
    /// </summary>
    [SerializeField]
    UIButton replayButtonFail;

    /// <summary>
    /// Use to show the button when the mission is completed.
    /// Notes: in this version, label shown in button as the same as where the mission is failed.
    /// </summary>
    [SerializeField]
    UIButton replayButtonComplete;

    /// <summary>
    /// Specify the label "Retry" shown in button when the mission is failed.
    /// </summary>
    [SerializeField]
    UILabel retryLabelFail;

    /// <summary>
    /// Specify the label "Retry" shown in button when the mission is completed.
    /// Notes: in this version, label shown in button as the same as where the mission is failed.
    /// </summary>
    [SerializeField]
    UILabel retryLabelComplete;

    /// <summary>
    /// Specify the label "Watch" shown in button when the mission is failed and watch video.
    /// </summary>
    [SerializeField]
    UILabel watchLabelFail;

    /// <summary>
    /// Specify the label "Watch" shown in button when the mission is completed and watch video.
    /// Notes: in this version, label shown in button as the same as where the mission is failed.
    /// </summary>
    [SerializeField]
    UILabel watchLabelComplete;

    /// <summary>
    /// the normal position of the object which shows label "Retry".
    /// </summary>
    [SerializeField]
    Transform retryLabelNormalPosition;

    /// <summary>
    /// the watch video position of the object which shows label "Retry".
    /// </summary>
    [SerializeField]
    Transform retryLabelWatchPosition;

    #endregion

    // Public Properties

    public UILabel SafePassengersLabel { get => safePassengersLabel; }
    public UILabel HurtedPassengersLabel { get => hurtedPassengersLabel; }
    public UILabel DeadPassengersLabel { get => deadPassengersLabel; }
    public UILabel ScoreDescriptionLabel { get => scoreDescriptionLabel; }
    public UILabel ScorePointsLabel { get => scorePointsLabel; }

    public List<PassengerUIReport> SafeReports { get => safeReports; }
    public List<PassengerUIReport> HurtedReports { get => hurtedReports; }
    public List<PassengerUIReport> DeadReports { get => deadReports; }

    public ScorePointUITable ScorePointUITable { get => scorePointUITable; }

    /// <summary>
    /// Number of stars to reveal, set from outside before StartStarsReportBehaviour or
    /// SetupFinalCompletedViewImmediately runs.
    /// </summary>
    public int StarsCount { get; set; }

    public MissionFailedCauseSet FailedCause { 
        get => failedCause; 
        set => failedCause = value;
    }

    public bool IsScoreReportCompleted { 
        get => isScoreReportCompleted; 
        set => isScoreReportCompleted = value;
    }

    public bool IsPassengerReportCompleted { 
        get => isPassengerReportCompleted; 
        set => isPassengerReportCompleted = value;
    }

    public bool IsPerfectGame{
        get => isPerfectGame; 
        set => isPerfectGame = value;
    }

    // Public Properties

    public UILabel ReplayLabelFail { get => replayLabelFail; }
    public UILabel ReplayLabelComplete { get => replayLabelComplete; }
    public UIButton ReplayButtonFail { get => replayButtonFail; }
    public UIButton ReplayButtonComplete { get => replayButtonComplete; }
    public UILabel RetryLabelFail { get => retryLabelFail; }
    public UILabel RetryLabelComplete { get => retryLabelComplete; }
    public UILabel WatchLabelFail { get => watchLabelFail; }
    public UILabel WatchLabelComplete { get => watchLabelComplete; }
    public Transform RetryLabelNormalPosition { get => retryLabelNormalPosition; }
    public Transform RetryLabelWatchPosition { get => retryLabelWatchPosition; }

    #region Public Callbacks Actions

    /// <summary>
    /// Raised through EventUtilities.NotifyAction by the button handlers near the end of the class,
    /// with this controller as the argument.
    /// </summary>
    public event Action<EndGameUIController> MissionFailedContinueDidCall;

    public event Action<EndGameUIController> MissionCompletedContinueDidCall;

    public event Action<EndGameUIController> MissionFailedRetryDidCall;

    public event Action<EndGameUIController> MissionCompletedRetryDidCall;
    #endregion

    #region Public Methods
    /// <summary>
    /// Stops a pending theme loop from starting after the screen is disabled.
    /// </summary>
    public void OnDisable()
    {
        CancelInvoke("PlayEndGameLoop");
    }

    /// <summary>
    /// Call before showing the screen. It subscribes to the report events, so calling it twice
    /// without StopIU in between adds the handlers twice and every reported amount is then counted
    /// twice.
    /// </summary>
    public void ResetUI()
    {
        BeginListeningToScoreTableEvents();

        BeginListeningToPassengerReportEvents();

        isScoreReportCompleted = false;

        isPassengerReportCompleted = false;

        failControlRoot.SetActive(false);
        completeControlRoot.SetActive(false);

        completeControlPassengersReport.SetActive(false);
        completeControlScoreReport.SetActive(false);

        // These labels hold the running totals that the Reported handlers parse and add to, so
        // clearing them starts each count again.
        safePassengersLabel.text = string.Empty;
        hurtedPassengersLabel.text = string.Empty;
        deadPassengersLabel.text = string.Empty;

        scorePointsLabel.text = string.Empty;

        isPerfectGame = false;

        failedCause = MissionFailedCauseSet.None;

        foreach (PassengerUIReport report in safeReports)
        {
            report.ResetBehaviour();
        }

        foreach (PassengerUIReport report in hurtedReports)
        {
            report.ResetBehaviour();
        }

        foreach (PassengerUIReport report in deadReports)
        {
            report.ResetBehaviour();
        }

        scorePointUITable.ResetReports();

        for (int i = 0; i < starUIs.Count; i++)
        {
            starUIs[i].ResetBehaviour();
        }
        // Cancels animation and music steps still waiting from an earlier showing.
        CancelInvoke("StartPerfectAnimation");
        CancelInvoke ("PlayEndGameLoop");

        if(perfectUIController != null){
            perfectUIController.ResetBehavior();
        }
    }

    /// <summary>
    /// Counterpart of ResetUI: it cancels pending invokes and removes the handlers that ResetUI
    /// added.
    /// </summary>
    public void StopIU()
    {
        CancelInvoke("StartPerfectAnimation");
        CancelInvoke("PlayEndGameLoop");
        EndListeningToScoreTableEvents();
        EndListeningToPassengerReportEvents();
    }

    /// <summary>
    /// Activates only the root panel; SetupMissionCompletedPassengersReportUI must be called
    /// afterwards to show the first sub-panel.
    /// </summary>
    public void SetupMissionCompletedUI(bool playJingle, AudioSource endGameAmbient)
    {
        completeControlRoot.SetActive(true);

        ShowRetryWatchLabelIfNeeded();

        if(playJingle)
        {
            AudioController audioController = AudioController.MainController;

            audioController.PlayAudioSample(AudioSampleSet.JingleMissionCompleted, endGameAmbient);

            float duration = audioController.GetAudioSampleDuration(AudioSampleSet.JingleMissionCompleted);
            
            // When the jingle has a duration, the looping theme is scheduled to start as it ends;
            // any loop still pending is cancelled first so only one start happens. A duration of
            // zero or less means no loop is scheduled here.
            if(duration > 0)
            {
                CancelInvoke("PlayEndGameLoop");
                Invoke("PlayEndGameLoop", duration);
            }
        }
    }

    /// <summary>
    /// Moves both Retry labels to the watch position and shows the Watch labels only when remote
    /// config allows the label, ads are enabled and the retry video ad is loaded; otherwise it puts
    /// them back in the normal position. Both fail and complete buttons are updated together
    /// whichever panel is showing.
    /// </summary>
    private void ShowRetryWatchLabelIfNeeded()
    {
        RemoteConfiguration remoteConfiguration = RemoteConfiguration.MainController;
        bool isWatchLabelDisplayed =
            remoteConfiguration.ShouldDisplayRetryWatchVideoLabel &&
            remoteConfiguration.CurrentConfig.ShouldDisplayAds() &&
            AdvertisementController.MainController.IsAdLoaded(AdGameZoneSet.LoadingRetry, AdZoneSet.VideoRetry);

        if(isWatchLabelDisplayed)
        {
            retryLabelComplete.transform.position = RetryLabelWatchPosition.position;
            watchLabelComplete.gameObject.SetActive(true);
            
            retryLabelFail.transform.position = RetryLabelWatchPosition.position;
            watchLabelFail.gameObject.SetActive(true);
        }
        else
        {
            retryLabelComplete.transform.position = RetryLabelNormalPosition.position;
            watchLabelComplete.gameObject.SetActive(false);
            
            retryLabelFail.transform.position = RetryLabelNormalPosition.position;
            watchLabelFail.gameObject.SetActive(false);            
        }

        // Keeps re-running itself every 0.1 seconds so the labels follow changes in ad
        // availability. None of the CancelInvoke calls in this class name this method.
        Invoke("ShowRetryWatchLabelIfNeeded", 0.1f);
    }

    public void SetupMissionCompletedPassengersReportUI()
    {
        completeControlScoreReport.SetActive(false);
        completeControlPassengersReport.SetActive(true);
    }

    /// <summary>
    /// Called from OnPassengerReportEnded, which swaps the passenger panel for the score panel.
    /// </summary>
    private void SetupMissionCompletedScorePointsReportUI()
    {
        completeControlPassengersReport.SetActive(false);
        completeControlScoreReport.SetActive(true);
    }

    /// <summary>
    /// Starts the score table's report. When the table raises CommitDidComplete,
    /// OnScoreReportsCommitted runs and begins the star reveal.
    /// </summary>
    public void StartScorePointsReportBehaviour()
    {
        scorePointUITable.CommitReports();
    }

    /// <summary>
    /// Star i starts after a delay that grows by 0.8 plus 0.2×i each step. For 3 stars the delays
    /// are 0.8, 1.8 and 3.0 s, and the running total is 0.8 + 1.8 + 3.0 = 5.6.
    /// </summary>
    public void StartStarsReportBehaviour()
    {
        float totalAnimationDelay = 0;

        float wait = 0.2f;

        float easeInsOutCubicDuration = 0.8f;

        float starAnimationDelay = 0;

        for(int i = 0; i < this.StarsCount; i++)
        {
            starAnimationDelay += wait * i + easeInsOutCubicDuration;

            starUIs[i].StartReportBehaviour(starAnimationDelay);

            totalAnimationDelay += starAnimationDelay;
        }

        // The perfect animation starts at the total minus 0.8 and 0.2. For 3 stars that is 5.6 −
        // 1.0 = 4.6 s.
        totalAnimationDelay = totalAnimationDelay - easeInsOutCubicDuration - wait;

        if(isPerfectGame)
        {
            CancelInvoke("StartPerfectAnimation");
            Invoke("StartPerfectAnimation", totalAnimationDelay);
        }
    }

    private void StartPerfectAnimation()
    {
        if(perfectUIController != null)
        {
            perfectUIController.StartBehavoir();
        }
    }

    /// <summary>
    /// Looks for the first config whose cause matches failedCause and localizes the title and hint
    /// from it. If there is no match, both labels keep their earlier text. After that it shows the
    /// panel and handles the jingle in the same way as the completed case.
    /// </summary>
    public void SetupMissionFailedUI(List<MissionFailedCauseConfigsSet> keys, bool playJingle, AudioSource endGameAmbient)
    {
        MissionFailedCauseConfigsSet cause = null;

        foreach(MissionFailedCauseConfigsSet key in keys)
        {
            if(key.missionFailedCauseSet.Equals(failedCause))
            {
                cause = key;
                break;
            }
        }

        if(cause != null)
        {
            LocalizationUtilities.LocalizeLabel(failedCauseLabel, cause.titleKey);
            LocalizationUtilities.LocalizeLabel(failedHintLabel, cause.hintKey);
        }

        failControlRoot.SetActive(true);

        ShowRetryWatchLabelIfNeeded();

        if(playJingle)
        {
            AudioController audioController = AudioController.MainController;

            audioController.PlayAudioSample(AudioSampleSet.JingleMissionFailed, endGameAmbient);

            float duration = audioController.GetAudioSampleDuration(AudioSampleSet.JingleMissionFailed);

            if(duration > 0)
            {
                CancelInvoke("PlayEndGameLoop");
                Invoke("PlayEndGameLoop", duration);
            }


        }
    }

    /// <summary>
    /// Skips the animations: the table jumps to its final state and the first StarsCount stars are
    /// given their final alpha at once.
    /// </summary>
    public void SetupFinalCompletedViewImmediately()
    {
        SetupFinalCompletedScoreTableImmediately();
        for(int i = 0; i < this.StarsCount; i++)
        {
            starUIs[i].SetupFinalAlphaImmediatly();
        }
    }

    public void SetupFinalCompletedScoreTableImmediately()
    {
        scorePointUITable.SetupFinalViewImmediatly();
    }

    public void StopScoreReport()
    {
        scorePointUITable.StopBehaviour();
    }

    /// <summary>
    /// Public entry point for the end of the passenger stage. It marks that stage as done and
    /// switches to the score panel.
    /// </summary>
    public void OnPassengerReportEnded()
    {
        isPassengerReportCompleted = true;

        SetupMissionCompletedScorePointsReportUI();
    }

    /// <summary>
    /// Plays on the inspector's ambientAudioSource, not on the source passed to the Setup methods,
    /// and does nothing if that field is empty.
    /// </summary>
    public void PlayEndGameLoop()
    {
        if(ambientAudioSource != null)
        {
            AudioController.MainController.PlayAudioSampleWithFade(AudioSampleSet.MainThemeLoop, ambientAudioSource);
        }
    }

    private void BeginListeningToScoreTableEvents()
    {
        scorePointUITable.CommitDidComplete += OnScoreReportsCommitted;
        scorePointUITable.ScorePointsDidReported += OnScorePointsReported;
    }

    private void BeginListeningToPassengerReportEvents()
    {
        foreach(PassengerUIReport report in safeReports){
            report.PassengersAmountDidReport += OnSafePassengerAmountReported;
        }

        foreach(PassengerUIReport report in hurtedReports){
            report.PassengersAmountDidReport += OnHurtedPassengerAmountReported;
        }

        foreach(PassengerUIReport report in deadReports){
            report.PassengersAmountDidReport += OnDeadPassengerAmountReported;
        }
    }

    /// <summary>
    /// Scrolling and dragging of the table are only turned on here, once all reports have been
    /// committed, and then the star reveal begins.
    /// </summary>
    public void OnScoreReportsCommitted(ScorePointUITable sender)
    {
        isScoreReportCompleted = true;
        scorePointUITable.TableDraggable.enabled = true;
        scorePointUITable.TableCollider.enabled = true;
        scorePointUITable.ScrollContainer.enabled = true;
        StartStarsReportBehaviour();
    }

    /// <summary>
    /// The label text is the running total. It is parsed, the reported value is added and the
    /// result is written back, so "12" plus 3 becomes "15". The label then flashes if it has a
    /// flash component.
    /// </summary>
    public void OnSafePassengerAmountReported(PassengerUIReport sender, int value)
    {
        int current = Convert.ToInt32(safePassengersLabel.text);
        safePassengersLabel.text = (current + value).ToString();
        UILabelFlashTextBehavior flashBehavior = safePassengersLabel.GetComponent<UILabelFlashTextBehavior>();
        if(flashBehavior)
        {
            flashBehavior.DoAnimation();
        }
    }

    public void OnHurtedPassengerAmountReported(PassengerUIReport sender, int value)
    {
        int current = Convert.ToInt32(hurtedPassengersLabel.text);
        hurtedPassengersLabel.text = (current + value).ToString();
        UILabelFlashTextBehavior flashBehavior = hurtedPassengersLabel.GetComponent<UILabelFlashTextBehavior>();
        if(flashBehavior)
        {
            flashBehavior.DoAnimation();
        }
    }

    public void OnDeadPassengerAmountReported(PassengerUIReport sender, int value)
    {
        int current = Convert.ToInt32(deadPassengersLabel.text);
        deadPassengersLabel.text = (current + value).ToString();
        UILabelFlashTextBehavior flashBehavior = deadPassengersLabel.GetComponent<UILabelFlashTextBehavior>();
        if(flashBehavior)
        {
            flashBehavior.DoAnimation();
        }
    }

    /// <summary>
    /// Adds to the score label in the same way but without a flash.
    /// </summary>
    public void OnScorePointsReported(ScorePointUITable sender, int points)
    {
        int current = Convert.ToInt32(scorePointsLabel.text);
        scorePointsLabel.text = (current + points).ToString();
    }

    public void OnMissionFailedContinueButtonClicked()
    {
        EventUtilities.NotifyAction(MissionFailedContinueDidCall, this);
    }

    public void OnMissionCompletedContinueButtonClicked()
    {
        EventUtilities.NotifyAction(MissionCompletedContinueDidCall, this);
    }

    public void OnMissionFailedRetryButtonClicked(){
        EventUtilities.NotifyAction(MissionFailedRetryDidCall, this);
    }

    public void OnMissionCompletedRetryButtonClicked(){
        EventUtilities.NotifyAction(MissionCompletedRetryDidCall, this);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Uses -= with the same method groups that were added, so each call removes one subscription
    /// made by ResetUI.
    /// </summary>
    private void EndListeningToScoreTableEvents()
    {
        scorePointUITable.CommitDidComplete -= OnScoreReportsCommitted;
        scorePointUITable.ScorePointsDidReported -= OnScorePointsReported;
    }

    private void EndListeningToPassengerReportEvents()
    {
        foreach(PassengerUIReport report in safeReports){
            report.PassengersAmountDidReport -= OnSafePassengerAmountReported;
        }

        foreach(PassengerUIReport report in hurtedReports){
            report.PassengersAmountDidReport -= OnHurtedPassengerAmountReported;
        }

        foreach(PassengerUIReport report in deadReports){
            report.PassengersAmountDidReport -= OnDeadPassengerAmountReported;
        }
    }

    #endregion
}
