/*
 * Sets up the in-game camera from the saved view preference, keeps it following the airplane and
 * adds landing shake effects. The camera is updated in both FixedUpdate and LateUpdate, and
 * LateUpdate also advances the shake, bump and follow behaviours, but only for the internal
 * camera. Touching ground starts a primary shake sized by terrain, attitude and speed. Once that
 * shake has stopped, a secondary bump starts once per session, with its decay tracking speed
 * against landing speed. Camera button and ground events are subscribed at gameplay start and
 * removed at gameplay end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraCoordinator : GameplayComponent {

	#region Camera Shake Configuration

	/// <summary>
	/// Per-terrain base intensities for the touchdown shake, matched by terrainType.
	/// </summary>
	[SerializeField] List<TerrainShakeConfigs> terrainShakeConfigs;
	[SerializeField] float landingShakeFactorGearMax;
	[SerializeField] float landingShakeFactorGearMin;
	[SerializeField] float landingShakeFactorNoGearMax;
	[SerializeField] float landingShakeFactorNoGearMin;
	[SerializeField] float decayDampingFactorGear;
	[SerializeField] float decayDampingFactorNoGear;

	/// <summary>
	/// Set on each touchdown; together with secondaryShakeStarted it sequences the bump.
	/// </summary>
	bool shakeStarted = false;

	#endregion

	#region Bump Camera Configurations

	/// <summary>
	/// Per-terrain settings for the bump that follows the touchdown shake.
	/// </summary>
	[SerializeField] List<TerrainShakeConfigs> secondaryTerrainShakeConfigs;
	[SerializeField] float secondaryShakeGearFactor;
	[SerializeField] float secondaryShakeNoGearFactor;

	bool secondaryShakeStarted = false;

	#endregion

	#region Landing Splashes configs

	[SerializeField] string waterTag;

	#endregion

	#region Gameplay Management

	public override void OnGameplayStarted ()
	{
		base.OnGameplayStarted();

		// Reset so each gameplay session can run the landing sequence again.
		shakeStarted = false;
		secondaryShakeStarted = false;

		BeginListeningToInGameUIEvents();
		BeginListeningToAirplaneEvents();
		SetupComponents();
		
	}

	public void FixedUpdate() {
		if(!IsGameplayStarted || IsGameplayPaused || IsEndGamePhase)
			return;
		
		InGameCameraUpdate();
	}

	public void LateUpdate() {
		if(!IsGameplayStarted || IsGameplayPaused || IsEndGamePhase)
			return;

		UpdateInGameCameraBehaviour();
	}

	public override void OnGameplayEnded ()
	{
		EndListeningToInGameUIEvents();
		EndListeningToAirplaneEvents();

		base.OnGameplayEnded();
	}
	
	void SetupComponents() {
		// Enum.Parse throws if the saved string names no InGameViewSet value; the default stores
		// Full.
		var viewTypeString = PlayerPrefsUtilities.GetString("CameraView", InGameViewSet.Full.ToString());
		var viewType = (InGameViewSet)Enum.Parse(typeof(InGameViewSet), viewTypeString);

		// Only External shows the airplane model; every other view uses the internal camera.
		var playVehicleModelView = viewType.Equals(InGameViewSet.External);
		
		Controller.InGameCameraController.IsInternalCamera = !playVehicleModelView;
		
		SetupCameraType(Controller.InGameCameraController.IsInternalCamera);
		Controller.InGameUIController.SwitchCameraUI(Controller.AirplaneController, viewType, Controller.AirstripController);
		Controller.AirplaneController.EnableModelView(playVehicleModelView);
		// Clears leftover shake, bump and follow state before the immediate camera setup.
		Controller.InGameCameraController.CameraShake.ResetBehaviour();
		Controller.InGameCameraController.CameraBump.ResetBehaviour();
		Controller.InGameCameraController.CameraFollowMe.ResetBehaviour();
		Controller.InGameCameraController.SetupCameraImmediatly();
		Controller.NotifyViewAnalytics(viewType);
		
	}
	
	void SetupCameraType(bool isInternal) {
		// External defaults are set first and overridden for the internal camera.
		Controller.InGameCameraController.CameraParent = Controller.AirplaneController.CameraParentExternal;
		Controller.InGameCameraController.CameraTargetLookAt = Controller.AirplaneController.CameraLookAtExternal;
		Controller.InGameCameraController.LookAtDamping = 2.0f;
		
		if(isInternal) {
			Controller.InGameCameraController.CameraParent = Controller.AirplaneController.CameraParentInternal;
			Controller.InGameCameraController.CameraTargetLookAt = Controller.AirplaneController.CameraLookAtInternal;
			Controller.InGameCameraController.LookAtDamping = 5.0f;
		}
	}
	#endregion

	#region Behaviour
	
	void UpdateInGameCameraBehaviour() {
		InGameCameraUpdate();

		if(Controller.InGameCameraController.IsInternalCamera)
			Controller.InGameCameraController.CameraShake.UpdateShake();
		// Runs for both camera types, so the bump can begin even in external view.
		StartShakesIfNeeded();
		if(Controller.InGameCameraController.IsInternalCamera)
			Controller.InGameCameraController.CameraBump.UpdateShake();
		if(Controller.InGameCameraController.IsInternalCamera)
			Controller.InGameCameraController.CameraFollowMe.UpdateBehaviour();
	}
	
	void InGameCameraUpdate() {
		Controller.InGameCameraController.UpdateCamera( Controller.AirplaneController );
	}

	void StartShakesIfNeeded() {
		// The bump starts only after a touchdown shake has begun and then stopped; the flag makes
		// it start once.
		if(shakeStarted && !Controller.InGameCameraController.CameraShake.IsStarted && !secondaryShakeStarted)
			ApplySecondaryCameraShake();

		if(secondaryShakeStarted) {
			var speedKmh = Controller.AirplaneController.SpeedInKmH;
			var landingSpeedKmh = Controller.AirplaneController.LandingSpeed;
			// Example: landing speed 120 and speed 60 give a decay factor of 0.5.
			var relativeSpeed = Mathf.Clamp01(speedKmh / landingSpeedKmh);

			Controller.InGameCameraController.CameraBump.DecayFactor = relativeSpeed;
		}
	}
	void ApplyCameraShake(AirplaneController airplane) {
		var terrainConfig = GetTerrainConfigFromSet(Controller.AirstripController.TerrainType);
		var shakeIntensity 	= terrainConfig.shakeIntensity;

		// Roll and pitch go through GetAngleIn180 and Abs before being counted in tens of degrees.
		var airplaneRollDegreesRaw = airplane.transform.localRotation.eulerAngles.z;
		var airplaneRollDegrees = Mathf.Abs(FunctionUtilities.GetAngleIn180(airplaneRollDegreesRaw));

		var airplanePitchDegreesRaw = airplane.transform.localRotation.eulerAngles.x;
		var airplanePitchDegrees = Mathf.Abs(FunctionUtilities.GetAngleIn180(airplanePitchDegreesRaw));

		var landingSpeedDiff = airplane.LandingSpeed - airplane.SpeedInKmH;
		var landingSpeedT = Mathf.Abs(landingSpeedDiff) / 5.0f;

		float shakeIntensityMin;
		// Gear failure or water terrain selects the no-gear range and decay factor.
		if (airplane.GearFailure.enabled || Controller.AirstripController.TerrainType.Equals(TerrainTypeSet.Water) )
			shakeIntensityMin = landingShakeFactorNoGearMin;
		else
			shakeIntensityMin = landingShakeFactorGearMin;

		float shakeIntensityMax;
		if (airplane.GearFailure.enabled || Controller.AirstripController.TerrainType.Equals(TerrainTypeSet.Water))
			shakeIntensityMax = landingShakeFactorNoGearMax;
		else
			shakeIntensityMax = landingShakeFactorGearMax;

		// The int cast truncates and Lerp clamps, so each term is the minimum below 10 and the
		// maximum at 10 or more; example: roll 8 degrees gives min and 12 gives max. Speed counts
		// once it is at least 50 km/h off landing speed, and Max lets any single factor give the
		// full multiplier.
		var impactsIntensity = Mathf.Max(
			Mathf.Lerp(shakeIntensityMin, shakeIntensityMax, (int) (airplaneRollDegrees / 10.0f)),
			Mathf.Lerp(shakeIntensityMin, shakeIntensityMax, (int) (airplanePitchDegrees / 10.0f)),
			Mathf.Lerp(shakeIntensityMin, shakeIntensityMax, (int) (landingSpeedT / 10.0f)));

		// Intensity is the terrain base times ShakeFactor times the impact multiplier.
		var airSuspensionFactor = airplane.ShakeFactor;
		shakeIntensity *= airSuspensionFactor;

		shakeIntensity *= impactsIntensity;

		float decayDampingFactor;
		if( airplane.GearFailure.enabled || Controller.AirstripController.TerrainType.Equals(TerrainTypeSet.Water) ) {
			decayDampingFactor = decayDampingFactorNoGear;
		} else {
			decayDampingFactor = decayDampingFactorGear;
		}

		Controller.InGameCameraController.CameraShake.StartBehaviour(shakeIntensity,
			decayDampingFactor);

		shakeStarted = true;
	}

	void ApplySecondaryCameraShake() {
		var airplane = Controller.AirplaneController;
		var terrainConfig = GetSecondaryTerrainConfigFromSet(Controller.AirstripController.TerrainType);
		var shakeIntensity = terrainConfig.shakeIntensity;
		var shakeFrequency = terrainConfig.shakeFrequency;

		float secondaryShakeFactor;
		if ( Controller.AirplaneController.GearFailure.enabled || Controller.AirstripController.TerrainType.Equals(TerrainTypeSet.Water) ) {
			secondaryShakeFactor = secondaryShakeNoGearFactor;
		} else {
			secondaryShakeFactor = secondaryShakeGearFactor;
		}

		var airSuspensionFactor = airplane.ShakeFactor;
		shakeIntensity *= secondaryShakeFactor;
		shakeIntensity *= airSuspensionFactor;

		// The bump moves the internal look-at transform.
		Controller.InGameCameraController.CameraBump.ControlledTransform = Controller.AirplaneController.CameraLookAtInternal;
		Controller.InGameCameraController.CameraBump.StartBehaviour(shakeIntensity, shakeFrequency);

		secondaryShakeStarted = true;
	}

	TerrainShakeConfigs GetTerrainConfigFromSet(TerrainTypeSet terrainTypeSet) {
		// The first entry matching the terrain wins; null when none matches.
		foreach (var config in terrainShakeConfigs) {
			if( config.terrainType.Equals(terrainTypeSet) )
				return config;
		}
		return null;
	}

	TerrainShakeConfigs GetSecondaryTerrainConfigFromSet(TerrainTypeSet terrainTypeSet) {
		foreach (var config in secondaryTerrainShakeConfigs) {
			if( config.terrainType.Equals(terrainTypeSet) )
				return config;
		}
		return null;
	}
	#endregion

	#region Button Handlers

	void BeginListeningToInGameUIEvents() {
		Controller.InGameUIController.CameraButtonDidPress += ViewTypeButtonClicked;
	}

	void BeginListeningToAirplaneEvents() {
		Controller.AirplaneController.GroundDidReach += OnGroundReached;
	}

	public void ViewTypeButtonClicked(InGameUIController sender, InGameViewSet view) {
		// Any view but External uses the internal camera; unlike SetupComponents, behaviours are
		// not reset here.
		Controller.InGameCameraController.IsInternalCamera = !view.Equals(InGameViewSet.External);
		var playModelView = Controller.InGameCameraController.IsInternalCamera;
		
		SetupCameraType(playModelView);
		
		Controller.AirplaneController.EnableModelView(!playModelView);
		
		Controller.InGameCameraController.IsInternalCamera = playModelView;

		Controller.NotifyViewAnalytics(view);
	}

	void OnGroundReached(AirplaneController sender) {
		// Each ground-reached event starts a fresh touchdown shake.
		ApplyCameraShake(sender);
	}

	void EndListeningToInGameUIEvents() {
		Controller.InGameUIController.CameraButtonDidPress -= ViewTypeButtonClicked;
	}

	void EndListeningToAirplaneEvents() {
		Controller.AirplaneController.GroundDidReach -= OnGroundReached;
	}

	#endregion
}
