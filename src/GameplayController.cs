/*
 * Runs one landing-mission session and passes each stage on to the airplane, the airstrip, the
 * child GameplayComponents, the audio sources and any event listeners. StartGameplayBehaviour
 * starts everything and subscribes to ScoreCoordinator.ScoreCalculated, whose handler aligns and
 * lands the airplane once. StartGameOverBehaviour freezes the aircraft, copies the score into a
 * GameplaySharedConfigs kept on GameplayStatusController and raises EndGamePhaseDidBegin.
 * StopGameplayBehaviour undoes the start, and RestartGame stops the session, raises the retry
 * count and reloads the mission. The Pause property and the start, stop and game-over paths all
 * write the same screen autorotation flags, and the Notify methods send analytics under a category
 * chosen from the selected mission.
 */
using System;
using UnityEngine;

public class GameplayController : MonoBehaviour
{
	// CONTROLLER VARIABLES
	private ChildComponentList<GameplayComponent> gameplayComponents;

	// INTERNAL RESOURCES VARIABLES
	private AirplaneController airplaneController;
	/// <summary>
	/// These three references are not serialized, so they stay null until something outside assigns
	/// them through the public setters; StartGameplayBehaviour, StopGameplayBehaviour and
	/// StartGameOverBehaviour dereference airplaneController and airstripController directly.
	/// </summary>
	private AirstripController airstripController;
	private GlidepathController glidepathController;

#pragma warning disable 0649 // Strictly for the editor
	// EXTERNAL RESOURCES VARIABLES
	[ SerializeField ] private InGameUICoordinator inGameUICoordinator;
	/// <summary>
	/// The references from here to the end of the block are set in the inspector, and most are
	/// exposed below through getters only, so code outside cannot replace them at runtime.
	/// </summary>
	[ SerializeField ] private WeatherController weatherController;
	[ SerializeField ] private BriefingUIController briefingUIController;
	[ SerializeField ] private InGameCameraController inGameCameraController;
	[ SerializeField ] private InGameUIController inGameUIController;
	[ SerializeField ] private EndGameUIController endGameUIController;
	[ SerializeField ] private InputController inputController;
	[ SerializeField ] private InputCoordinator inputCoordinator;
	[ SerializeField ] private InputCalibrationUIController inputCalibrationController;
	[ SerializeField ] private GameOverCoordinator gameOverCoordinator;
	[ SerializeField ] private ScoreCoordinator scoreCoordinator;
	[ SerializeField ] private LandingCoordinator landingCoordinator;
	[ SerializeField ] private DebugUIController debugUIController;
	[ SerializeField ] private UITransformationController uiTransformationController;
	[ SerializeField ] private IngameTutorialController ingameTutorialController;
	[ SerializeField ] private RecorderCoordinator recorderCoordinator;
	[ SerializeField ] private AudioSource uiAudioSource;
	[ SerializeField ] private AudioSource inGameAmbientAudioSource;
	[ SerializeField ] private AudioSource inGameMessageAudioSource;
	[ SerializeField ] private AudioSource inGameLandingAudioSource;
	[ SerializeField ] private AudioSource inGameLandingLoopAudioSource;
	[ SerializeField ] private AudioSource inGameFailureAudioSource;
	[ SerializeField ] private AudioSource inGamePanicAudioSource;	
	[ SerializeField ] private AudioSource pauseAmbientAudioSource;
	[ SerializeField ] private AudioSource endGameFXAudioSource;
	[ SerializeField ] private AudioSource endGameAmbientAudioSource;
#pragma warning restore 0649


	// CONTROLLER PROPERTIES
	private ChildComponentList<GameplayComponent> GameplayComponents
	{
		// The list is built on first access and cached, so child GameplayComponents added after
		// that first use are never started or stopped by this controller.
		get 
		{ 
			if (gameplayComponents == null)
			{
				gameplayComponents = new ChildComponentList<GameplayComponent>(gameObject, false);
				// Each component is handed this controller once, when the list is built, so its
				// OnGameplayStarted and OnGameplayEnded callbacks can reach the shared resources
				// exposed here.
				foreach (GameplayComponent component in gameplayComponents) { component.Controller = this; }
			}
			return gameplayComponents; 
		}
	}

	// INTERNAL RESOURCES PROPERTIES
	public AirplaneController AirplaneController {
		// Getter and setter pass straight through to the field; no validation or event on
		// assignment.
		get { return airplaneController; }
		set { airplaneController = value; }
	}
	public AirstripController AirstripController {
		get { return airstripController; }
		set { airstripController = value; }
	}
	public GlidepathController GlidepathController {
		get { return glidepathController; }
		set { glidepathController = value; }
	}
	
	// EXTERNAL RESOURCES PROPERTIES
	public InGameUICoordinator InGameUICoordinator {
		get { return inGameUICoordinator; }
		set { inGameUICoordinator = value; }
	}
	public WeatherController WeatherController {
		get { return weatherController; }
	}
	public BriefingUIController BriefingUIController {
		get { return briefingUIController; }
	}
	public InGameCameraController InGameCameraController {
		get { return inGameCameraController; }
	}
	public InGameUIController InGameUIController {
		get { return inGameUIController; }
	}
	public EndGameUIController EndGameUIController {
		get { return endGameUIController; }
	}
	public InputController InputController {
		get { return inputController; }
	}
	public InputCoordinator InputCoordinator {
		get { return inputCoordinator; }
	}
	public InputCalibrationUIController InputCalibrationController {
		get { return inputCalibrationController; }
	}
	public GameOverCoordinator GameOverCoordinator {
		get { return gameOverCoordinator; }
	}
	public ScoreCoordinator ScoreCoordinator {
		get { return scoreCoordinator; }
	}
	public LandingCoordinator LandingCoordinator {
		get { return landingCoordinator; }
	}
	public DebugUIController DebugUIController {
		get { return debugUIController; }
	}
	public UITransformationController UITransformationController {
		get { return uiTransformationController; }
	}
	public IngameTutorialController IngameTutorialController {
		get { return ingameTutorialController; }
	}
	public RecorderCoordinator RecorderCoordinator {
		get { return recorderCoordinator; }
	}
	public AudioSource UIAudioSource {
		get { return uiAudioSource; }
	}
	public AudioSource InGameAmbientAudioSource {
		get { return inGameAmbientAudioSource; }
	}
	public AudioSource InGameMessageAudioSource {
		get { return inGameMessageAudioSource; }
	}
	public AudioSource InGameLandingAudioSource {
		get { return inGameLandingAudioSource; }
	}
	public AudioSource InGameLandingLoopAudioSource {
		get { return inGameLandingLoopAudioSource; }
	}
	public AudioSource InGameFailureAudioSource {
		get { return inGameFailureAudioSource; }
	}
	public AudioSource InGamePanicAudioSource {
		get { return inGamePanicAudioSource; }
	}
	public AudioSource PauseAmbientAudioSource {
		get { return pauseAmbientAudioSource; }
	}
	public AudioSource EndGameFXAudioSource {
		get { return endGameFXAudioSource; }
	}
	public AudioSource EndGameAmbientAudioSource {
		get { return endGameAmbientAudioSource; }
	}
	
	// GAMEPLAY PROPERTIES
	private bool pause;
    /// <summary>
    /// Setting this changes global state: Time.timeScale and the Screen autorotation flags, not
    /// just this field.
    /// </summary>
    public bool Pause
    {
		get { return pause; }
        set
		{
            pause = value;
			// Pausing slows time to one hundred-thousandth of normal (0.00001) rather than zero;
			// unpausing restores the normal rate of 1.
			Time.timeScale = (pause ? 0.00001f: 1f);          
			
			// Both landscape autorotations are first allowed; when unpausing, the call below then
			// locks out the opposite landscape again, so a paused game can rotate freely while a
			// running game cannot.
			EnableScreenAutorotation();
			
			if (!pause)
				DisableScreenAutorotation();
		}
    }
	private bool gameStarted;
	/// <summary>
	/// Read-only outside; only StartGameplayBehaviour sets it true, and OnEnable and
	/// StopGameplayBehaviour clear it.
	/// </summary>
	public bool GameStarted {
		get { return gameStarted; }
	}
	private bool isEndGamePhase;
	/// <summary>
	/// Becomes true only in StartGameOverBehaviour; OnEnable, StartGameplayBehaviour and
	/// StopGameplayBehaviour clear it.
	/// </summary>
	public bool IsEndGamePhase {
		get { return isEndGamePhase; }
	}

	// GAMEPLAY EVENTS
	public event Action<GameplayController> GameplayDidBegin;
	public event Action<GameplayController> GameplayDidEnd;
	/// <summary>
	/// Listeners receive this controller, whether the mission was completed, whether it was a
	/// replay, and the shared configs built for the end screen.
	/// </summary>
	public event Action<GameplayController, bool, bool, GameplaySharedConfigs> EndGamePhaseDidBegin;
	
	/// <summary>
	/// Runs each time the object is enabled, so a re-enabled controller starts with no session
	/// running, not paused and outside the end-game phase. It writes the pause field directly, so
	/// Time.timeScale and autorotation are left as they were.
	/// </summary>
	public void OnEnable()
	{
		// Initialization
		gameStarted = false;
		pause = false;
		isEndGamePhase = false;
	}

	/// <summary>
	/// The steps run in a set order: unpause, read the calibration, prepare the briefing UI, start
	/// the child components, start the airplane and then the airstrip, begin the UI fade, set the
	/// flags, raise GameplayDidBegin, start the ambient loop, subscribe to scoring and lock
	/// rotation.
	/// </summary>
	public void StartGameplayBehaviour()
	{
		// Make sure it is in normal time ?
		this.Pause = false;

		// Retrieve NeutralPitchAngle, as user's calibration preference
		float neutralPitchAngle = PlayerPrefsUtilities.GetFloat("NeutralPitchAngle", GameConstants.MainConstants.NeutralPitchAngleValue);
		
		// Initialize the InitialInstructions
		this.briefingUIController.SetupInGameUI();

		// Start components (tutorial)
		this.StartComponents();

		// Start Airplane & Airstrip behaviour
		this.airplaneController.StartAirplaneBehaviour(neutralPitchAngle, airstripController.TerrainType);
		// The airplane is started first, and the airstrip then receives the airplane's
		// CameraParentInternal.
		this.airstripController.StartGameBehaviour(this.airplaneController.CameraParentInternal);

		// Starts a delayed transition
		inGameUIController.PlayFadingTweener();
		
		// Notify that we are ready
		gameStarted = true;

		// Notify we are not in the endgame phase
		isEndGamePhase = false;

		// Notify of starting the in-game phase
		EventUtilities.NotifyAction(GameplayDidBegin, this);

		// The ambient mission loop is played with looping enabled at 0.40 volume, and its playback
		// position is set from Random.value (between 0 and 1 inclusive), so consecutive sessions
		// do not all begin at the same point of the loop.
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MissionAmbientLoop, inGameAmbientAudioSource, true);
		AudioController.MainController.SetAudioSourceVolume(inGameAmbientAudioSource, 0.40f);
		AudioController.MainController.SetAudioSourceTime(inGameAmbientAudioSource, UnityEngine.Random.value);

		// Start listening to the ScoreCalculated
		this.ScoreCoordinator.ScoreCalculated += this.ScoreWasCalculated;

		// Disable Autorotation
		DisableScreenAutorotation();
	}

	/// <summary>
	/// Handles ScoreCoordinator.ScoreCalculated. It unsubscribes first, so each subscription made
	/// in StartGameplayBehaviour handles exactly one score. Ground alignment is skipped when the
	/// score reports pitch or roll over the limits, but the landing behaviour is applied either
	/// way.
	/// </summary>
	private void ScoreWasCalculated(ScoreCoordinator scoreCoordinator, bool pitchOrRollTooHigh)
	{
		// Stop listening to the ScoreCalculated
		this.ScoreCoordinator.ScoreCalculated -= this.ScoreWasCalculated;

		// Align to ground if neither the pitch or the roll are above the thresholds
		if (!pitchOrRollTooHigh)
			this.AirplaneController.GroundAlign();

		// Apply the Landing behaviour
		this.AirplaneController.ApplyLandingBehaviour();
	}

	/// <summary>
	/// Locks only the landscape opposite to the current orientation. For example, held in
	/// LandscapeLeft, autorotateToLandscapeRight is turned off. In any other orientation, such as
	/// portrait, the flags are left untouched.
	/// </summary>
	private void DisableScreenAutorotation()
	{
		DebugLog.Log(name + ".DisableScreenAutorotation()");

		if (Screen.orientation == ScreenOrientation.LandscapeLeft) { Screen.autorotateToLandscapeRight = false; }
		if (Screen.orientation == ScreenOrientation.LandscapeRight) { Screen.autorotateToLandscapeLeft = false; }
	}

	/// <summary>
	/// Clears both flags before tearing down. The airstrip is stopped before the airplane is reset,
	/// then the child components are stopped, GameplayDidEnd is raised and both landscape rotations
	/// are allowed again.
	/// </summary>
	public void StopGameplayBehaviour()
	{
		// Set a variable to help prevent start from being done multiple times
		this.gameStarted = false; 

		// Notify we are not in the endgame phase
		isEndGamePhase = false;

		// Stop Airplane & Airstrip behaviour
		this.airstripController.StopGameBehaviour();
		this.airplaneController.ResetAirplane();

		// Stop components (tutorial)
		this.StopComponents();

		// Notify of stopping the in-game phase
		EventUtilities.NotifyAction(GameplayDidEnd, this);

		// Enable Autorotation
		EnableScreenAutorotation();
	}

	/// <summary>
	/// Allows both landscape rotations unconditionally; DisableScreenAutorotation is the only
	/// method here that turns one off again.
	/// </summary>
	private void EnableScreenAutorotation()
	{
		DebugLog.Log(name + ".EnableScreenAutorotation()");

		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
	}

	/// <summary>
	/// Unpausing first guarantees normal time during the end phase. The aircraft is then halted by
	/// clearing Started, switching off gravity and making its rigidbody kinematic, which stops
	/// physics from moving it any further.
	/// </summary>
	public void StartGameOverBehaviour(bool completed)
	{
		// Always resume time ?
		this.Pause = false;

		// Stop the airplane movement and make it straight
		this.airplaneController.Started = false;
		this.airplaneController.AircraftBody.useGravity = false;
		this.airplaneController.AircraftBody.isKinematic = true;

		// Check if it was a Recorded Replay
		bool isReplay = false;
		
		// With isReplay false, GetGameplaySharedConfigs takes its second path and builds fresh
		// configs from the current ScoreCoordinator values.
		bool isRecording = true;

		// Retrieve the mission configuration shared data
		GameplaySharedConfigs sharedData = GetGameplaySharedConfigs(isReplay, isRecording, completed);

		// Save it, so it is available later
		GameplayStatusController.MainController.SharingData = sharedData;

		// Update the Failed cause
		if (isReplay)
			this.EndGameUIController.FailedCause = GameplayStatusController.MainController.FailedCause;
		else
			GameplayStatusController.MainController.FailedCause = this.EndGameUIController.FailedCause;

		// Notify we are in the endgame phase
		this.isEndGamePhase = true;

		// Notify we have reached and ended that phase
		EnableScreenAutorotation();
		// Autorotation is released before listeners are told, so the end screen can be shown in
		// either landscape.
		EventUtilities.NotifyAction(EndGamePhaseDidBegin, this, completed, isReplay, sharedData);
	}

	/// <summary>
	/// Iterates the lazily built GameplayComponents list, which assigns each component's Controller
	/// the first time this runs.
	/// </summary>
	private void StartComponents()
	{
		foreach (GameplayComponent component in GameplayComponents)
		{
			component.OnGameplayStarted();
		}
	}

	private void StopComponents()
	{
		foreach (GameplayComponent component in GameplayComponents)
		{
			component.OnGameplayEnded();
		}
	}

	/// <summary>
	/// Two paths. When isReplay is true, the configs previously stored on GameplayStatusController
	/// are read back and written into ScoreCoordinator, and that same object is returned. Otherwise
	/// a new object is filled from ScoreCoordinator's current values and stamped with
	/// missionCompleted.
	/// </summary>
	private GameplaySharedConfigs GetGameplaySharedConfigs(bool isReplay, bool isRecording, bool missionCompleted)
	{
		GameplaySharedConfigs sharedData = null;
		if (isReplay)
		{
			// Recover the data
			sharedData = GameplayStatusController.MainController.SharingData;

			// Set it to ScoreCoordinator
			this.scoreCoordinator.SafePassengers = sharedData.safePassengers;
			// In the replay path, sharedData is dereferenced without a null check, so it requires
			// SharingData to have been stored earlier.
			this.scoreCoordinator.SafePoints = sharedData.safePassengersPoints;
			this.scoreCoordinator.InjuredPassengers = sharedData.hurtedPassengers;
			this.scoreCoordinator.InjuredPoints = sharedData.hurtedPassengersPoints;
			this.scoreCoordinator.DeadPassengers = sharedData.deadPassengersPoints;
			this.scoreCoordinator.DeadPoints = sharedData.deadPassengersPoints;
			this.scoreCoordinator.SpeedErrorPoints = sharedData.speedErrorPoints;
			this.scoreCoordinator.RollErrorPoints = sharedData.rollErrorPoints;
			this.scoreCoordinator.PitchErrorPoints = sharedData.pitchErrorPoints;
			this.scoreCoordinator.ScorePoints = sharedData.earnedPoints;
			this.scoreCoordinator.PitchAngleImpact = sharedData.pitchAngle;
			this.scoreCoordinator.RollAngleImpact = sharedData.rollAngle;
			this.scoreCoordinator.SpeedValueImpact = sharedData.speedValue;
			this.scoreCoordinator.PitchDelta = sharedData.pitchDelta;
			this.scoreCoordinator.RollDelta = sharedData.rollDelta;
			this.scoreCoordinator.SpeedDelta = sharedData.speedDelta;

			return sharedData;
		}
		
		// In the live path, stars and totalPassengers are copied from ScoreCoordinator, while the
		// replay path above does not write them back.
		sharedData = new GameplaySharedConfigs();
		
		sharedData.missionCompleted = missionCompleted;

		// Score
		sharedData.totalPassengers = this.scoreCoordinator.Passengers;
		
		sharedData.safePassengers = this.scoreCoordinator.SafePassengers;
		sharedData.safePassengersPoints = this.scoreCoordinator.SafePoints;
		
		sharedData.hurtedPassengers = this.scoreCoordinator.InjuredPassengers;
		sharedData.hurtedPassengersPoints = this.scoreCoordinator.InjuredPoints;
		
		sharedData.deadPassengers = this.scoreCoordinator.DeadPassengers;
		sharedData.deadPassengersPoints = this.scoreCoordinator.DeadPoints;

		sharedData.speedErrorPoints = this.scoreCoordinator.SpeedErrorPoints;
		sharedData.rollErrorPoints = this.scoreCoordinator.RollErrorPoints;
		sharedData.pitchErrorPoints = this.scoreCoordinator.PitchErrorPoints;
		
		sharedData.earnedPoints = this.scoreCoordinator.ScorePoints;
		sharedData.stars = this.scoreCoordinator.Stars;

		sharedData.pitchAngle = this.scoreCoordinator.PitchAngleImpact;
		sharedData.rollAngle = this.scoreCoordinator.RollAngleImpact;
		sharedData.speedValue = this.scoreCoordinator.SpeedValueImpact;

		sharedData.pitchDelta = this.scoreCoordinator.PitchDelta;
		sharedData.rollDelta = this.scoreCoordinator.RollDelta;
		sharedData.speedDelta = this.scoreCoordinator.SpeedDelta;

		return sharedData;
	}

	/// <summary>
	/// The retry count is read before ResetStatus and written back afterwards plus one. For
	/// example, a count of 2 is read, the status is reset, and the count is set to 3, so retries
	/// survive the reset.
	/// </summary>
	public void RestartGame()
	{
		// End the gameplay
		this.Pause = false;
		// StopGameplayBehaviour resets the airplane and airstrip and notifies listeners before the
		// mission is loaded again below.
		StopGameplayBehaviour();

		// Update the status
		int retryCount = GameplayStatusController.MainController.RetryCount;
		GameplayStatusController.MainController.ResetStatus();
		GameplayStatusController.MainController.RetryCount = retryCount + 1;

		// Play the sound
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, uiAudioSource, false);

		// Stop all InGame samples
		StopAllInGameSamples();
		// StopAllInGameSamples and StopAllEndGameSamples both include the pause ambient source, so
		// it is silenced by either call.
		StopAllEndGameSamples();

		// Load the mission
		GameplayLoader.MainLoader.LoadMission(MissionBuildingController.MainController.MissionSelected);
		
	}

	/// <summary>
	/// Covers this controller's in-game sources plus the wind source from the weather controller
	/// and the three airplane sources. The pause ambient and end-game sources are not paused.
	/// </summary>
	public void PauseAllInGameSamples()
	{
		AudioController.MainController.PauseAudioSource(this.inGameAmbientAudioSource);
		AudioController.MainController.PauseAudioSource(this.inGameMessageAudioSource);
		AudioController.MainController.PauseAudioSource(this.inGameLandingAudioSource);
		AudioController.MainController.PauseAudioSource(this.inGameLandingLoopAudioSource);
		AudioController.MainController.PauseAudioSource(this.inGameFailureAudioSource);
		AudioController.MainController.PauseAudioSource(this.inGamePanicAudioSource);
		AudioController.MainController.PauseAudioSource(this.weatherController.WindAudioSource);
		AudioController.MainController.PauseAudioSource(this.airplaneController.EngineAudioSource);
		AudioController.MainController.PauseAudioSource(this.airplaneController.EngineFailureAudioSource);
		AudioController.MainController.PauseAudioSource(this.airplaneController.GenericAudioSource);
	}

	/// <summary>
	/// Resumes exactly the ten sources that PauseAllInGameSamples pauses, in the same order.
	/// </summary>
	public void ResumeAllInGameSamples()
	{
		AudioController.MainController.ResumeAudioSource(this.inGameAmbientAudioSource);
		AudioController.MainController.ResumeAudioSource(this.inGameMessageAudioSource);
		AudioController.MainController.ResumeAudioSource(this.inGameLandingAudioSource);
		AudioController.MainController.ResumeAudioSource(this.inGameLandingLoopAudioSource);
		AudioController.MainController.ResumeAudioSource(this.inGameFailureAudioSource);
		AudioController.MainController.ResumeAudioSource(this.inGamePanicAudioSource);
		AudioController.MainController.ResumeAudioSource(this.weatherController.WindAudioSource);
		AudioController.MainController.ResumeAudioSource(this.airplaneController.EngineAudioSource);
		AudioController.MainController.ResumeAudioSource(this.airplaneController.EngineFailureAudioSource);
		AudioController.MainController.ResumeAudioSource(this.airplaneController.GenericAudioSource);
	}

	/// <summary>
	/// Stops the same ten sources as PauseAllInGameSamples, plus the pause ambient source.
	/// </summary>
	public void StopAllInGameSamples()
	{	
		AudioController.MainController.StopAudioSource(this.inGameAmbientAudioSource);
		AudioController.MainController.StopAudioSource(this.inGameMessageAudioSource);
		AudioController.MainController.StopAudioSource(this.inGameLandingAudioSource);
		AudioController.MainController.StopAudioSource(this.inGameLandingLoopAudioSource);
		AudioController.MainController.StopAudioSource(this.inGameFailureAudioSource);
		AudioController.MainController.StopAudioSource(this.inGamePanicAudioSource);
		AudioController.MainController.StopAudioSource(this.pauseAmbientAudioSource);
		AudioController.MainController.StopAudioSource(this.weatherController.WindAudioSource);
		AudioController.MainController.StopAudioSource(this.airplaneController.EngineAudioSource);
		AudioController.MainController.StopAudioSource(this.airplaneController.EngineFailureAudioSource);
		AudioController.MainController.StopAudioSource(this.airplaneController.GenericAudioSource);
	}

	/// <summary>
	/// Stops the two end-game sources and the pause ambient source.
	/// </summary>
	public void StopAllEndGameSamples()
	{	
		AudioController.MainController.StopAudioSource(this.endGameFXAudioSource);
		AudioController.MainController.StopAudioSource(this.endGameAmbientAudioSource);
		AudioController.MainController.StopAudioSource(this.pauseAmbientAudioSource);
	}

	/// <summary>
	/// License E missions report under the tutorial category without a mission pack. All other
	/// missions report under Scenery_ or SceneryBonus_, along with their pack. The same split is
	/// used by every Notify method below.
	/// </summary>
	public void NotifyViewAnalytics(InGameViewSet viewSet)
	{
		MissionConfigs missionSelected = MissionBuildingController.MainController.MissionSelected;
		bool isLicenseE = missionSelected.IsLicenseMission && missionSelected.LicenseSet.Equals(LicenseSet.LicenseE);
		if (isLicenseE)
		{
			AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Scenery_Tutorial, AnalyticsMinorSceneryEventSet.FlyCamera, viewSet, 0f);
		}
		else
		{
			AnalyticsController.MainController.NotifyAnalyticEvent(missionSelected.IsExtraMission ? AnalyticsMainEventSet.SceneryBonus_ : AnalyticsMainEventSet.Scenery_, missionSelected.MissionPackSet, AnalyticsMinorSceneryEventSet.FlyCamera, viewSet, 0f);
		}
	}

	public void NotifyMissionFailedCauseAnalytics(MissionFailedCauseSet missionFailedCauseSet)
	{
		MissionConfigs missionSelected = MissionBuildingController.MainController.MissionSelected;
		bool isLicenseE = missionSelected.IsLicenseMission && missionSelected.LicenseSet.Equals(LicenseSet.LicenseE);
		if (isLicenseE)
		{
			AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Scenery_Tutorial, AnalyticsMinorSceneryEventSet.ResultsFailedScore, missionSelected.DifficultyLevelSet, missionFailedCauseSet, 0f);
		}
		else
		{
			AnalyticsController.MainController.NotifyAnalyticEvent(missionSelected.IsExtraMission ? AnalyticsMainEventSet.SceneryBonus_ : AnalyticsMainEventSet.Scenery_, missionSelected.MissionPackSet, AnalyticsMinorSceneryEventSet.ResultsFailedScore, missionSelected.DifficultyLevelSet, missionFailedCauseSet, 0f);
		}
	}

	/// <summary>
	/// Unlike the other Notify methods, this one returns silently when the mission controller has
	/// not been created or no mission is selected.
	/// </summary>
	public void NotifyMissionAnalytics(AnalyticsMinorSceneryEventSet analyticsMinorSceneryEventSet)
	{
		MissionConfigs missionSelected = null;
		if (!MissionBuildingController.IsMainControllerCreated || ((missionSelected = MissionBuildingController.MainController.MissionSelected) == null))
		{
			return;
		}

		// The "FirstTimeEventSceneryNumber" preference is set to 1 only by a License E
		// ResultsSuccessContinue event. Until then it stays at its default of 0, and the other
		// branch never raises it.
		bool isLicenseE = missionSelected.IsLicenseMission && missionSelected.LicenseSet.Equals(LicenseSet.LicenseE);
		if (isLicenseE)
		{
			AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Scenery_Tutorial, analyticsMinorSceneryEventSet, 0f);

			// Close first time event tutorial
			if (analyticsMinorSceneryEventSet.Equals(AnalyticsMinorSceneryEventSet.ResultsSuccessContinue))
			{
				PlayerPrefsUtilities.SetInt("FirstTimeEventSceneryNumber", 1);
			}
		}
		else
		{
			AnalyticsController.MainController.NotifyAnalyticEvent(missionSelected.IsExtraMission ? AnalyticsMainEventSet.SceneryBonus_ : AnalyticsMainEventSet.Scenery_, missionSelected.MissionPackSet, analyticsMinorSceneryEventSet, 0f);
			// Once the value is above 0, each continue or pause-exit event adds one. For example,
			// a stored 1 becomes 2 after a ResultsFailedContinue.
			int firstTimeEventSceneryNumber = PlayerPrefsUtilities.GetInt("FirstTimeEventSceneryNumber", 0);
			if (firstTimeEventSceneryNumber > 0)
			{
				if (analyticsMinorSceneryEventSet.Equals(AnalyticsMinorSceneryEventSet.ResultsSuccessContinue) ||
					analyticsMinorSceneryEventSet.Equals(AnalyticsMinorSceneryEventSet.ResultsFailedContinue) ||
					analyticsMinorSceneryEventSet.Equals(AnalyticsMinorSceneryEventSet.FlyPauseExit))
				{
					// Determines a complete play once the results have passes or back from the pause after being a user who has seen the results
					PlayerPrefsUtilities.SetInt("FirstTimeEventSceneryNumber", firstTimeEventSceneryNumber + 1);
				}
			}
		}
	}

	/// <summary>
	/// Sends one event per passenger outcome, and only for outcomes with a count above zero. For
	/// example, 5 safe, 0 injured and 1 dead sends the safe and lost events only.
	/// </summary>
	public void NotifyMissionAnalyticsSuccessPassengers()
	{	
		// Select the proper category
		MissionConfigs missionSelected = MissionBuildingController.MainController.MissionSelected;
		bool isLicenseE = missionSelected.IsLicenseMission && missionSelected.LicenseSet.Equals(LicenseSet.LicenseE);
		
		// Notify the variables
		int safePassengers = this.scoreCoordinator.SafePassengers;
		int injuredPassengers = this.scoreCoordinator.InjuredPassengers;
		int deadPassengers = this.scoreCoordinator.DeadPassengers;

		if (isLicenseE)
		{
			if (safePassengers > 0)
				AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Scenery_Tutorial, AnalyticsMinorSceneryEventSet.ResultsSuccessPassengersSafe, safePassengers);

			if (injuredPassengers > 0)
				AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Scenery_Tutorial, AnalyticsMinorSceneryEventSet.ResultsSuccessPassengersInjured, injuredPassengers);

			if (deadPassengers > 0)
				AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Scenery_Tutorial, AnalyticsMinorSceneryEventSet.ResultsSuccessPassengersLost, deadPassengers);
		}
		else
		{
			if (safePassengers > 0)
				AnalyticsController.MainController.NotifyAnalyticEvent(missionSelected.IsExtraMission ? AnalyticsMainEventSet.SceneryBonus_ : AnalyticsMainEventSet.Scenery_, missionSelected.MissionPackSet, AnalyticsMinorSceneryEventSet.ResultsSuccessPassengersSafe, safePassengers);

			if (injuredPassengers > 0)
				AnalyticsController.MainController.NotifyAnalyticEvent(missionSelected.IsExtraMission ? AnalyticsMainEventSet.SceneryBonus_ : AnalyticsMainEventSet.Scenery_, missionSelected.MissionPackSet, AnalyticsMinorSceneryEventSet.ResultsSuccessPassengersInjured, injuredPassengers);

			if (deadPassengers > 0)
				AnalyticsController.MainController.NotifyAnalyticEvent(missionSelected.IsExtraMission ? AnalyticsMainEventSet.SceneryBonus_ : AnalyticsMainEventSet.Scenery_, missionSelected.MissionPackSet, AnalyticsMinorSceneryEventSet.ResultsSuccessPassengersLost, deadPassengers);
		}
	}

	/// <summary>
	/// Reports the in-flight injured and dead counts, again skipping any count of zero.
	/// </summary>
	public void NotifyMissionAnalyticsSuccessFlyPassengers()
	{	
		// Select the proper category
		MissionConfigs missionSelected = MissionBuildingController.MainController.MissionSelected;
		bool isLicenseE = missionSelected.IsLicenseMission && missionSelected.LicenseSet.Equals(LicenseSet.LicenseE);

		// Notify the variables
		int injuredPassengers = this.scoreCoordinator.FlyInjuredPassengers;
		int deadPassengers = this.scoreCoordinator.FlyDeadPassengers;

		if (isLicenseE)
		{
			if (injuredPassengers > 0)
				AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Scenery_Tutorial, AnalyticsMinorSceneryEventSet.ResultsSuccessInjuredFlightPassengersInjuredFly, injuredPassengers);

			if (deadPassengers > 0)
				AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Scenery_Tutorial, AnalyticsMinorSceneryEventSet.ResultsSuccessInjuredFlightPassengersLostFly, deadPassengers);
		}
		else
		{
			if (injuredPassengers > 0)
				AnalyticsController.MainController.NotifyAnalyticEvent(missionSelected.IsExtraMission ? AnalyticsMainEventSet.SceneryBonus_ : AnalyticsMainEventSet.Scenery_, missionSelected.MissionPackSet, AnalyticsMinorSceneryEventSet.ResultsSuccessInjuredFlightPassengersInjuredFly, injuredPassengers);

			if (deadPassengers > 0)
				AnalyticsController.MainController.NotifyAnalyticEvent(missionSelected.IsExtraMission ? AnalyticsMainEventSet.SceneryBonus_ : AnalyticsMainEventSet.Scenery_, missionSelected.MissionPackSet, AnalyticsMinorSceneryEventSet.ResultsSuccessInjuredFlightPassengersLostFly, deadPassengers);
		}
	}

	/// <summary>
	/// Reports the mission's configured passenger total rather than any ScoreCoordinator count, so
	/// the value is the same on every failure of a given mission.
	/// </summary>
	public void NotifyMissionAnalyticsFailPassengers()
	{
		MissionConfigs missionSelected = MissionBuildingController.MainController.MissionSelected;
		bool isLicenseE = missionSelected.IsLicenseMission && missionSelected.LicenseSet.Equals(LicenseSet.LicenseE);
		if (isLicenseE)
		{
			AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Scenery_Tutorial, AnalyticsMinorSceneryEventSet.ResultsFailedPassengersLost, missionSelected.Passengers);
		}
		else
		{
			AnalyticsController.MainController.NotifyAnalyticEvent(missionSelected.IsExtraMission ? AnalyticsMainEventSet.SceneryBonus_ : AnalyticsMainEventSet.Scenery_, missionSelected.MissionPackSet, AnalyticsMinorSceneryEventSet.ResultsFailedPassengersLost, missionSelected.Passengers);
		}
	}

	/// <summary>
	/// Any star count other than 1, 2 or 3, such as 0 or 4, is reported as the zero-star event.
	/// </summary>
	public void NotifyMissionSuccessStarsAnalytics()
	{
		// Select the proper category
		MissionConfigs missionSelected = MissionBuildingController.MainController.MissionSelected;
		bool isLicenseE = missionSelected.IsLicenseMission && missionSelected.LicenseSet.Equals(LicenseSet.LicenseE);

		// Set the variables
		AnalyticsMinorSceneryEventSet analyticsMinorSceneryEventSet = AnalyticsMinorSceneryEventSet.ResultsSuccessScore0Star;
		if (this.scoreCoordinator.Stars == 1)
			analyticsMinorSceneryEventSet = AnalyticsMinorSceneryEventSet.ResultsSuccessScore1Star;
		else if (this.scoreCoordinator.Stars == 2)
			analyticsMinorSceneryEventSet = AnalyticsMinorSceneryEventSet.ResultsSuccessScore2Star;
		else if (this.scoreCoordinator.Stars == 3)
			analyticsMinorSceneryEventSet = AnalyticsMinorSceneryEventSet.ResultsSuccessScore3Star;

		if (isLicenseE)
		{
			AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Scenery_Tutorial, analyticsMinorSceneryEventSet, 0f);
		}
		else
		{
			AnalyticsController.MainController.NotifyAnalyticEvent(missionSelected.IsExtraMission ? AnalyticsMainEventSet.SceneryBonus_ : AnalyticsMainEventSet.Scenery_, missionSelected.MissionPackSet, analyticsMinorSceneryEventSet, 0f);
		}
	}

	/// <summary>
	/// Only License E missions send a tutorial event, under the Tutorial category; for any other
	/// mission this method sends nothing.
	/// </summary>
	public void NotifyMissionTutorialAnalytics(AnalyticsMinorTutorialEventSet analyticsMinorTutorialEventSet)
	{
		MissionConfigs missionSelected = MissionBuildingController.MainController.MissionSelected;
		bool isLicenseE = missionSelected.IsLicenseMission && missionSelected.LicenseSet.Equals(LicenseSet.LicenseE);
		if (isLicenseE)
		{
			AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Tutorial, analyticsMinorTutorialEventSet, 0f);
		}
	}
}
