/*
 * Loads a mission through one coroutine that runs a fixed sequence of async scene loads. The
 * briefing scene replaces whatever is loaded, then the gameplay, scenario and aircraft scenes are
 * added on top of it. Between loads the loader builds the scenario's airstrip and glidepath,
 * places the aircraft at the first checkpoint and wires glidepath, airstrip, aircraft and weather
 * into the GameplayController. An interstitial ad may be shown once the briefing is up; the
 * coroutine later waits for it to end or time out, cancels it and tells the briefing the mission
 * is loaded. EnableInGamePhase starts play and destroys the briefing UI root.
 */
#region Namespaces

using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

#endregion

public class GameplayLoader : MonoBehaviour {

	#region Tags & Names

	/// <summary>
	/// Tag of the briefing UI root that EnableInGamePhase looks up, deactivates and destroys.
	/// </summary>
	[SerializeField]
	private string uiRootBriefingTag;

	/// <summary>
	/// Tag used to find the aircraft after its scene loads; that object must carry an
	/// AirplaneController.
	/// </summary>
	[SerializeField]
	private string aircraftTag;
	#endregion

	#region Inspector exposed fields

	/// <summary>
	/// The three glidepath prefabs are handed to the GlidepathController before CreatePath, and the
	/// light prefab goes to AirstripController.SetupLights.
	/// </summary>
	[SerializeField]
	private GameObject glidepathTriangleHintPrefab = null;
	[SerializeField]
	private GameObject glidepathCircleHintPrefab = null;
	[SerializeField]
	private GameObject glidepathCheckPointPrefab = null;
	[SerializeField]
	private GameObject airstripLightPrefab = null;


	[SerializeField]
	private List<AirstripTypeConfigsSet> airstripTypeConfigsSets = null;

	#endregion

	private static GameplayLoader mainLoader = null;

	#region Public Properties

	/// <summary>
	/// Resolved on first access through SingletonUtilities.GetInstance with a prefab folder and
	/// name, then cached; a destroyed Unity object compares equal to null, so it is fetched again.
	/// </summary>
	public static GameplayLoader MainLoader {
		get {
			if (mainLoader == null) {
				mainLoader = SingletonUtilities.GetInstance<GameplayLoader> ("Prefabs/", "GameplayLoader");
			}

			return mainLoader;
		}
	}

	public List<AirstripTypeConfigsSet> AirstripTypeConfigsSets {
		get {
			return airstripTypeConfigsSets;
		}
	}

	public bool IsInitialized
	{
		get
		{
			return isInitialized;
		}
	}

	/// <summary>
	/// This zone pair selects which ad is loaded, shown and cancelled; LoadingRetry also bypasses
	/// the remote placement check.
	/// </summary>
	public AdGameZoneSet AdGameZoneSet
	{
		get
		{
			return adGameZoneSet;
		}
		set
		{
			adGameZoneSet = value;
		}
	}

	public AdZoneSet AdZoneSet
	{
		get
		{
			return adZoneSet;
		}
		set
		{
			adZoneSet = value;
		}
	}

	/// <summary>
	/// Blocks both loading and showing ads; LoadScenario sets it back to false when it finishes, so
	/// a disable lasts for one mission load.
	/// </summary>
	public bool AdsDisabled {
		get {
			return adsDisabled;
		}
		set {
			adsDisabled = value;
		}
	}

	#endregion

	#region Private Class Fields

	/// <summary>
	/// Set by LoadMission and cleared at the end of LoadScenario; while it is true, further load
	/// requests are ignored.
	/// </summary>
	private bool missionLoading = false;
	private bool isInitialized = false;
	private bool adsDisabled = false;

	private AdGameZoneSet adGameZoneSet = AdGameZoneSet.LoadingFront;
	private AdZoneSet adZoneSet = AdZoneSet.InterstitialFront;

	/// <summary>
	/// Seconds of unscaled time to wait for a showing ad, counted from just after the gameplay
	/// scene loads.
	/// </summary>
	private float adsTimeoutDuration = 30f;

	#endregion

	#region GameplayLoader Public Methods

	public void Initialize() {
		if (isInitialized) {
			return;
		}

		isInitialized = true;
	}

	public void LoadMission(MissionConfigs missionConfigs)
	{
		// Equals(missionLoading, false) is the same test as !missionLoading; a null config is
		// ignored as well.
		if (Equals (missionLoading, false) && missionConfigs != null) {
			missionLoading = true;

			StartCoroutine (LoadScenario (missionConfigs));
		}
	}

	#endregion

	#region Private Low Level Methods

	private IEnumerator LoadScenario(MissionConfigs missionConfigs) {

		//Briefing Scene Async Load
		var asyncBriefing = SceneManager.LoadSceneAsync (GameConstants.MainConstants.BriefingSceneName);
		while (!asyncBriefing.isDone) {
			// Yielding 0 resumes on the next frame, so this polls isDone once per frame.
			yield return 0;
		}

		yield return new WaitForSeconds (0.5f);

		// The ad starts while the briefing is on screen, and the remaining scenes keep loading
		// behind it.
		if (ShouldDisplayAds()) {
			DisplayAd ();
		}

		//Gameplay Scene Async Load
		var asyncGameplay = SceneManager.LoadSceneAsync (
			GameConstants.MainConstants.GameplaySceneName, LoadSceneMode.Additive);
		while (!asyncGameplay.isDone) {
			yield return 0;
		}

		yield return new WaitForSeconds (0.1f);

		// Unscaled time keeps advancing even when Time.timeScale is zero, so the timeout still
		// expires during a paused ad.
		var adsTimeoutTimestap = Time.unscaledTime + adsTimeoutDuration;

		//Scenario Scene Async Load
		string scenarioName = missionConfigs.Scenario.Name;
		var asyncScenario = SceneManager.LoadSceneAsync (scenarioName, LoadSceneMode.Additive);

		while (!asyncScenario.isDone) {
			yield return 0;
		}

		// Can be null if the scenario scene has no ScenarioController; the build step and the
		// skydome setup below then skip.
		var scenario = GameObject.FindObjectOfType<ScenarioController>();

		//Build Scenario GameObjects
		BuildScenarioComponents(missionConfigs, scenario);

		yield return new WaitForSeconds (0.1f);

		//Aircraft Scene Async Load
		string aircraftSceneName = GetAircraftSceneName(missionConfigs.LicenseSet);

		var asyncAircraft = SceneManager.LoadSceneAsync (aircraftSceneName, LoadSceneMode.Additive);

		while (!asyncAircraft.isDone) {
			yield return 0;
		}

		//Build Flyght GameObjects
		BuildFlyghtComponents(missionConfigs);

		// The skydome is looked up only after every scene is loaded; the scenario controller then
		// positions it.
		var skydome = FindObjectOfType<SkydomeController> ();
		if (scenario != null) {
			scenario.SetupSkydome (skydome.transform);
		}

		yield return new WaitForSeconds (0.1f);

		// Polls once per frame and stops when there is no network config, the ad is not showing,
		// or the timeout passed; for example, gameplay loaded at t=10 gives a deadline of 40, so
		// an ad still showing at 40 ends the wait.
		while (true)
		{
			var networkConfigs = AdvertisementController.MainController.GetAdNetworkConfiguration (AdGameZoneSet, AdZoneSet);
			DebugLog.Log ("GameplayLoader Coroutine networkConfigs.adShown " + 
				(networkConfigs == null ? "false " : networkConfigs.adShown.ToString ()));

			bool isTimeout = Time.unscaledTime >= adsTimeoutTimestap;
			if (networkConfigs == null || !networkConfigs.adShown || isTimeout) {
				break;
			}

			yield return 0;
		}

		yield return new WaitForSeconds (0.1f);

		// Cancels both a pending load and a show and restores audio, whether or not an ad
		// appeared.
		CancelAd ();

		var willReplay = false;

		var gameplay = GameObject.FindObjectOfType<GameplayController> ();
		if (willReplay) {
			gameplay.StopGameplayBehaviour ();

			gameplay.InGameCameraController.CameraParent = gameplay.AirplaneController.CameraParentInternal;
			gameplay.InGameCameraController.CameraTargetLookAt = gameplay.AirplaneController.CameraLookAtInternal;
			gameplay.InGameCameraController.SetupCameraImmediatly ();

			EnableInGamePhase ();
		} else {
			// Gameplay is stopped and the camera snapped to the aircraft's internal parent and
			// look-at target; play begins only through EnableInGamePhase.
			gameplay.StopGameplayBehaviour ();

			gameplay.InGameCameraController.CameraParent = gameplay.AirplaneController.CameraParentInternal;
			gameplay.InGameCameraController.CameraTargetLookAt = gameplay.AirplaneController.CameraLookAtInternal;
			gameplay.InGameCameraController.SetupCameraImmediatly ();

			var briefing = GameObject.FindObjectOfType<BriefingController> ();
			briefing.MissionLoaded ();
		}

		Shader.WarmupAllShaders ();

		// Both flags are reset last, so a new LoadMission is accepted only after the whole
		// sequence has run.
		AdsDisabled = false;
		missionLoading = false;
	}

	/// <summary>
	/// Without a ScenarioController nothing is built; otherwise the airstrip and glidepath named in
	/// the scenario config are decoded from file under the scenario object.
	/// </summary>
	private void BuildScenarioComponents(MissionConfigs missionConfigs, ScenarioController scenario) {
		if (scenario == null)
		{
			return;
		}

		var scenarioBuildingJSONHandler = new ScenarioBuildingJSONHandler ();
		scenarioBuildingJSONHandler.DecodeAirstripGlidepathFromFile (
			missionConfigs.Scenario.Name,
			missionConfigs.Scenario.AirstripName,
			missionConfigs.Scenario.GlidepathName,
			scenario.gameObject);
	}

	private void BuildFlyghtComponents(MissionConfigs missionConfigs) {
		var glidepath = GameObject.FindObjectOfType<GlidepathController> ();
		glidepath.TriangleHintPrefab = glidepathTriangleHintPrefab;
		glidepath.CircleHintPrefab = glidepathCircleHintPrefab;
		glidepath.CheckPointPrefab = glidepathCheckPointPrefab;
		// CreatePath must run after the prefabs are set and before CheckPoints[0] is read below,
		// which needs at least one checkpoint.
		glidepath.CreatePath ();

		var airstrip = GameObject.FindObjectOfType<AirstripController> ();
		airstrip.SetupLights (airstripLightPrefab);
		airstrip.SetupRunway ();

		var aircraft = GameObject.FindGameObjectWithTag (aircraftTag);
		var airplane = aircraft.GetComponent<AirplaneController> ();

		var firstCheckPoint = glidepath.CheckPoints [0];
		// The offset puts the camera parent on the checkpoint: plane at (0,0,0) with camera parent
		// at (0,1,-5) gives (0,-1,5), so checkpoint (100,50,0) moves the plane to (100,49,5).
		var cameraDistanceToPlane = 
			airplane.transform.position - airplane.CameraParentInternal.position;
		var planeNewPosition = firstCheckPoint.transform.position + cameraDistanceToPlane;
		var planeNewRotation = Quaternion.LookRotation (firstCheckPoint.transform.forward);

		aircraft.transform.position = planeNewPosition;
		aircraft.transform.rotation = planeNewRotation;

		airplane.SetupAirplane (missionConfigs);

		var gameplay = GameObject.FindObjectOfType<GameplayController> ();
		BuildGameplayComponents (missionConfigs, airplane, glidepath, airstrip, gameplay);

		// Position and rotation are applied again, overwriting any transform change made by
		// SetupAirplane or BuildGameplayComponents.
		aircraft.transform.position = planeNewPosition;
		aircraft.transform.rotation = planeNewRotation;
	}

	/// <summary>
	/// Weather is set up first, then the three controllers are assigned, and the aircraft's
	/// navigator starts at the same first checkpoint the aircraft was placed on.
	/// </summary>
	private void BuildGameplayComponents(
		MissionConfigs missionConfigs, 
		AirplaneController airplane, 
		GlidepathController glidepath, 
		AirstripController airstrip,
		GameplayController gameplay) {

		var weatherController = gameplay.WeatherController;
		weatherController.SetupWeatherCondition (missionConfigs, airstrip);

		gameplay.GlidepathController = glidepath;
		gameplay.AirstripController = airstrip;
		gameplay.AirplaneController = airplane;
		gameplay.AirplaneController.GlidepathNavigator.CurrentPathPoint = glidepath.CheckPoints [0];
	}

	#endregion

	/// <summary>
	/// Linear search in which the first matching license set wins; returns null when none matches.
	/// </summary>
	private string GetAircraftSceneName(LicenseSet licenseSet) {
		foreach (LicenseConfigsSet licenseConfigsSet in GameConstants.MainConstants.LicenseConfigsSets) {
			if (licenseConfigsSet.licenseSet.Equals (licenseSet)) {
				return licenseConfigsSet.licenseConfigs.aircraftSceneName;
			}
		}

		return null;
	}

	/// <summary>
	/// Turns on the 3D camera's AudioListener, starts gameplay, loops the throttle sample on the
	/// engine source, then deactivates the UI root and destroys it at once rather than at frame
	/// end.
	/// </summary>
	public void EnableInGamePhase() {
		var uiRoot = GameObject.FindGameObjectWithTag (uiRootBriefingTag);

		//Enable AudioListener
		var gameplay = GameObject.FindObjectOfType<GameplayController> ();
		var cameraController = gameplay.InGameCameraController;
		var camera = cameraController.Camera3D;
		var audioListener = camera.GetComponent<AudioListener> ();
		audioListener.enabled = true;

		gameplay.StartGameplayBehaviour ();

		AudioController.MainController.PlayAudioSample (AudioSampleSet.ThrottleLoop, gameplay.AirplaneController.EngineAudioSource, true);

		uiRoot.SetActive(false);
		DestroyImmediate(uiRoot);
	}

	#region Advertisement (Ads)

	public void LoadAds()
	{
		var adController = AdvertisementController.MainController;

		// Requests a load only if ads are allowed by the flag, the placement and the remote
		// config, and none is already loaded for this zone pair.
		if (AdsDisabled == false && IsAdPlacementEffective () &&
		    RemoteConfiguration.MainController.CurrentConfig.ShouldDisplayAds () &&
		    adController.IsAdLoaded (AdGameZoneSet, AdZoneSet) == false) {

			adController.LoadAd (AdGameZoneSet, AdZoneSet);
		}
	}

	/// <summary>
	/// Uses the same checks as LoadAds but requires the ad to be loaded already.
	/// </summary>
	private bool ShouldDisplayAds()
	{
		return AdsDisabled == false && IsAdPlacementEffective () &&
		AdvertisementController.MainController.IsAdLoaded (AdGameZoneSet, AdZoneSet) &&
		RemoteConfiguration.MainController.CurrentConfig.ShouldDisplayAds ();
	}

	private bool IsAdPlacementEffective()
	{
		// LoadingRetry counts as effective whatever the remote placement is.
		if (AdGameZoneSet == AdGameZoneSet.LoadingRetry)
		{
			return true;
		}

		var configs = RemoteConfiguration.MainController;
		var placement = configs.InterstitialPlacement;

		// Otherwise placement must be front or both and the front frequency above zero; both with
		// frequency 0 gives false.
		return (placement.Equals (InterstitialPlacementSet.front) || placement.Equals (InterstitialPlacementSet.both)) &&
		configs.InterstitialFrequencyFront > 0;
	}

	private void DisplayAd() {
		AdvertisementController.MainController.ShowAd (AdGameZoneSet, AdZoneSet);
	}

	private void CancelAd()
	{
		var adController = AdvertisementController.MainController;
		adController.CancelAdLoad (AdGameZoneSet, AdZoneSet);
		adController.CancelAdShow (AdGameZoneSet, AdZoneSet);
		adController.RestoreAudio ();
	}

	#endregion
}
