/*
 * Drives the in-flight HUD and reacts to the player's in-flight controls for one gameplay session.
 * OnGameplayStarted subscribes to the UI, calibration, airplane and Android back-key events, then
 * resets per-session state from the selected mission. Each Update after that refreshes speed,
 * height, wind, pitch, roll, panic, sight and throttle readouts, and it switches on scheduled
 * instrument and engine failures as the airplane moves along the glide path. Flap and gear changes
 * run after a delay through Invoke, and every such call is cancelled on reset, at end-phase and on
 * gameplay end. After touchdown, GroundReached hands control to the brakes and reverse toggles,
 * which together set the landing slow-down factor.
 */
using UnityEngine;

/// <summary>
/// Class that holds code to constantly update the UI for specific 
/// components, such as speed, height, etc.
/// </summary>
public class InGameUICoordinator : GameplayComponent 
{	
	/// <summary>
	/// Once a failure flag is true, UpdateRuntimeUI stops refreshing that widget and UpdateFailures
	/// does not trigger that failure again. ResetInGameUI clears all five flags.
	/// </summary>
	private bool pitchFailureEnabled							= false;
	private bool rollFailureEnabled 							= false;
	private bool windFailureEnabled 							= false;
	private bool altitudeFailureEnabled							= false;
	private bool engineFailureEnabled							= false;
	/// <summary>
	/// Delays in seconds, read from the mission, that are passed to Invoke before the pitch or roll
	/// failure HUD appears.
	/// </summary>
	private float rollFailureDelay 								;
	private float pitchFailureDelay 							;
	/// <summary>
	/// Thresholds, read from the mission, that are compared against the glide path's
	/// traveled-distance factor. A failure fires on the first frame the factor goes above its
	/// threshold.
	/// </summary>
	private float windFailureDistance							;
	/// <summary>
	/// Starts at 1 so that the first grounded frame still reads the real speed. Once it has been 0
	/// while grounded, it stays 0 until the airplane is airborne again.
	/// </summary>
	private int airplaneSpeed 									= 1;
	private float altitudeFailureDistance						;
	private float engineFailureDistance							;
	/// <summary>
	/// Make the flaps and gear buttons act once per session. Later presses are ignored until
	/// ResetInGameUI clears these flags.
	/// </summary>
	private bool flapsButtonToggled								= false;
	private bool gearButtonToggled								= false;
	/// <summary>
	/// Set when the app goes to the background mid-flight. FixFocusProblem reads it on the next
	/// Update and then clears it.
	/// </summary>
	private bool wasBackground									= false;
	/// <summary>
	/// Blocks a second Android exit prompt while one is open. AndroidAlertButtonPressed clears it.
	/// </summary>
	private bool isShowingAlert									= false;
	/// <summary>
	/// Velocity from the previous Update. UpdateRuntimeUI subtracts it from the current velocity to
	/// estimate acceleration.
	/// </summary>
	private Vector3 velocityLast								= Vector3.zero;

	/// <summary>
	/// Subscriptions are made before the reset. ResetInGameUI needs the selected mission and the
	/// airplane body to already exist.
	/// </summary>
	public override void OnGameplayStarted ()
	{
		base.OnGameplayStarted ();

		BeginListeningToInGameUIEvents ();
		BeginListeningToAndroidNativeEvents ();
		ResetInGameUI ();
	}

    /// <summary>
    /// FixFocusProblem runs ahead of the started and paused checks so that it still acts while the
    /// game is paused after returning from the background.
    /// </summary>
    public void Update()
    {
		FixFocusProblem ();

        // Return if game not started or if game is paused
        if(!IsGameplayStarted || IsGameplayPaused)
            return;

        // End the Update method if the game is on the end phase
        if (IsEndGamePhase)
        {
            // During the end phase, every frame cancels pending flap, gear and failure calls by
            // their string method names and stops the failure alert audio. Renaming those methods
            // would silently break these calls and every Invoke below.
            CancelInvoke("ActivateFlaps");
            CancelInvoke("ActivateGear");
            CancelInvoke("ActivatePitchFailure");
            CancelInvoke("ActivateRollFailure");
            AudioController.MainController.StopAudioSource(Controller.InGameFailureAudioSource);
            return;
        }

        UpdateRuntimeUI();
	}

	/// <summary>
	/// Unsubscribes from all events and drops any pending delayed calls, so nothing fires into the
	/// next session.
	/// </summary>
	public override void OnGameplayEnded ()
	{
		base.OnGameplayEnded ();

		EndListeningToInGameUIEvents ();
		EndListeningToAndroidNativeEvents ();
		wasBackground = false;
		CancelInvoke ("ActivateFlaps");
		CancelInvoke ("ActivateGear");
		CancelInvoke ("ActivatePitchFailure");
		CancelInvoke ("ActivateRollFailure");
	}

	/// <summary>
	/// Only the Android back-key subscription is removed here. The UI event subscriptions are
	/// removed in OnGameplayEnded.
	/// </summary>
	public void OnDestroy()
	{
		EndListeningToAndroidNativeEvents ();
	}

	/// <summary>
	/// Ignored unless gameplay and the airplane have both started. Going to the background marks
	/// wasBackground and pauses the game if it was not already paused. Returning to the foreground
	/// changes nothing here.
	/// </summary>
	public void OnApplicationPause(bool pause)
	{
		if (!IsGameplayStarted || Controller.AirplaneController.Started == false) {
			return;
		}
		DebugLog.Log ("M2 [InGameUICoordinator]: OnApplicationPause " + pause);
		if (pause) {
			wasBackground = true;
			if (Controller.Pause == false) {
				PauseGame (true);
			}
		}
	}

	/// <summary>
	/// When the game is paused and was sent to the background, PauseAllInGameSamples is called once
	/// more on the first Update back, and the flag is then cleared.
	/// </summary>
	private void FixFocusProblem()
	{
		if (!IsGameplayStarted) {
			return;
		}
		if (Controller.Pause && wasBackground) {
			wasBackground = false;
			Controller.PauseAllInGameSamples();
		}
	}

	/// <summary>
	/// Failures are updated first, so a failure that activates this frame already suppresses its
	/// widget below.
	/// </summary>
	private void UpdateRuntimeUI()
	{
		InGameUIController uiController = Controller.InGameUIController;

		// Update UI based on Fail Chances (if fail is on)
		UpdateFailures ();

		// Update SPEED
		if (Controller.AirplaneController.IsGrounded && (airplaneSpeed <= 0)) {
			// Example: grounded with airplaneSpeed at 1 and a real speed of 0.3 km/h gives 0
			// through RoundToInt. On the next grounded frame the first branch then keeps the value
			// at 0.
			airplaneSpeed = 0;
		} else {
			airplaneSpeed = Mathf.RoundToInt (Controller.AirplaneController.SpeedInKmH);
		}
		uiController.UpdateSpeedLabel(airplaneSpeed);

		// Update HEIGHT
		if (!altitudeFailureEnabled) {
			// Height is camera-parent y minus airstrip y, rounded. Example: 12.6 − 2.0 = 10.6,
			// shown as 11. Negative values clamp to 0, and the result is forced to 0 while
			// grounded.
			int height = Mathf.RoundToInt (Controller.AirplaneController.CameraParentInternal.position.y - Controller.AirstripController.transform.position.y);
			height = Mathf.Clamp (height, 0, int.MaxValue);
			height = (Controller.AirplaneController.IsGrounded) ? 0 : height; // MS-420 : height value should be 0 when airplane (clone) is grounded
			uiController.UpdateHeightLabel (height);
		}

		// Update WIND SPEED AND ANGLE
		if (!windFailureEnabled) {
			// After a wind or altitude failure, these widgets are left frozen at their last value.
			uiController.UpdateWindIndicator (Controller.WeatherController, Controller.AirplaneController);
		}

		// Update PITCH WIDGET (if pitch failure not enabled)
		if (!pitchFailureEnabled) {
			uiController.UpdatePitchDisplay (Controller.AirplaneController);
		}

		// Update ROLL WIDGET (if roll failure not enabled)
		if (!rollFailureEnabled) {
			uiController.UpdateRollDisplay (Controller.AirplaneController);
		}

		// Update PANIC METER
		uiController.UpdatePanicDisplay (Controller.InGamePanicAudioSource, Controller.ScoreCoordinator.PanicLevel);

		// Show subtitle, if available
		uiController.ActivateOnScreenMessage();

		// Update alert on screen 
		uiController.ActivateOnScreenAlert();

		// Update AIM SIGHT
		Vector3 accelerationDir = Controller.AirplaneController.AircraftBody.velocity - velocityLast;
		// The velocity change is divided by the fixed physics step to get acceleration. On the
		// ground, acceleration is zeroed and the throttle slider is enabled just long enough to
		// set its value to 0, then disabled again.
		Vector3 acceleration = accelerationDir / Time.fixedDeltaTime;
		if (Controller.AirplaneController.IsGrounded) {
			uiController.ThrottleSlider.enabled = true;
			uiController.ThrottleSlider.value = 0.0f;
			uiController.ThrottleSlider.enabled = false;
			acceleration = Vector3.zero;
		}
		uiController.UpdateSight (Controller.AirplaneController, acceleration);
		// Stored after UpdateSight so that the next frame measures its change from this frame's
		// velocity.
		velocityLast = Controller.AirplaneController.AircraftBody.velocity;

		// Show text:percentage UI if "Full" view is showing and the UI animation is not animating
		bool viewIsFull = uiController.CurrentInGameView.Equals(InGameViewSet.Full);
		// The scale effect gets whether the Full view is showing and the rounded speed.
		Controller.UITransformationController.UpdateScaleEffect(viewIsFull, airplaneSpeed);
		float throttleValue = Mathf.Clamp01(uiController.ThrottleSlider.value);
		// The slider value is clamped to 0..1 and shown as a whole percent. Example: 0.456 becomes
		// 46.
		uiController.UpdateThrottleUI(Mathf.RoundToInt(throttleValue * 100));
	}

	/// <summary>
	/// Nothing happens without an airplane or a current glide-path point.
	/// </summary>
	private void UpdateFailures()
	{
		if ((Controller.AirplaneController == null) || 
			(Controller.AirplaneController.GlidepathNavigator.CurrentPathPoint == null)) {
			return;
		}

		// The damage settings come from the currently selected mission. The engine failure counts
		// as configured only when EngineTorqueAngleRangeMax is not approximately 0.
		GameObject nextPathPoint = Controller.AirplaneController.GlidepathNavigator.CurrentPathPoint;
		DamageConfigs damageConfigs = MissionBuildingController.MainController.MissionSelected.Damage;

		bool needNotDisabledEngine = !Mathf.Approximately(damageConfigs.EngineTorqueAngleRangeMax, 0.0f);
		if (damageConfigs.AltitudeIndicator || damageConfigs.WindIndicator || damageConfigs.PitchDisplay || damageConfigs.RollDisplay || needNotDisabledEngine) {
			// The distance factor is computed only when at least one failure is configured, and it
			// is shared by every check below.
			float failDistanceFactor = Controller.GlidepathController.GetLinearTraveledDistanceFactor (Controller.AirplaneController.CameraParentInternal.position, nextPathPoint);

			// Altitude failure
			if (!altitudeFailureEnabled && damageConfigs.AltitudeIndicator && (failDistanceFactor > altitudeFailureDistance)) {
				// Example: with altitudeFailureDistance 0.5, a factor of 0.6 triggers the failure.
				// ActivateAltitudeFailure sets the flag, so this branch runs only once.
				ActivateAltitudeFailure();
			}

			// Wind failure
			if (!windFailureEnabled && damageConfigs.WindIndicator && (failDistanceFactor > windFailureDistance)) {
				ActivateWindFailure ();
			}

			// Pitch failure
			if (!pitchFailureEnabled && damageConfigs.PitchDisplay && Controller.InGameUIController.RollNPitchEnabled) {
                // Pitch and roll do not depend on distance. They fire once RollNPitchEnabled is
                // true. The flag is set immediately, which freezes the widget now, while the HUD
                // and alert follow after the configured delay.
                pitchFailureEnabled = true;
                CancelInvoke("ActivatePitchFailure");
                Invoke("ActivatePitchFailure", pitchFailureDelay);
			}

			// Roll failure
			if (!rollFailureEnabled && damageConfigs.RollDisplay && Controller.InGameUIController.RollNPitchEnabled) {
                rollFailureEnabled = true;
                CancelInvoke("ActivateRollFailure");
                Invoke("ActivateRollFailure", rollFailureDelay);
			}

			// Engine failure
			if (!engineFailureEnabled && needNotDisabledEngine && failDistanceFactor > engineFailureDistance) {
				// This check uses the same distance rule as altitude and wind, but it is gated by
				// the non-zero torque range rather than a display flag.
				ActivateEngineFailure ();
			}
		}
	}

	/// <summary>
	/// Pending delayed calls are cancelled before the flags are cleared, so a call queued in a
	/// previous session cannot fire after the reset.
	/// </summary>
	private void ResetInGameUI()
	{
		// Reset component values
		CancelInvoke ("ActivateFlaps");
		CancelInvoke ("ActivateGear");
		CancelInvoke ("ActivatePitchFailure");
		CancelInvoke ("ActivateRollFailure");
		airplaneSpeed = 1;
		wasBackground = false;
		pitchFailureEnabled = false;
		rollFailureEnabled = false;
		altitudeFailureEnabled = false;
		windFailureEnabled = false;
		engineFailureEnabled = false;

		MissionConfigs missionConfigs = MissionBuildingController.MainController.MissionSelected;
		// The failure timings and distances are copied from the selected mission once per session.
		pitchFailureDelay = missionConfigs.PitchFailureDelay;
		rollFailureDelay = missionConfigs.RollFailureDelay;
		altitudeFailureDistance = missionConfigs.AltitudeFailureDistance;
		windFailureDistance = missionConfigs.WindFailureDistance;
		engineFailureDistance = missionConfigs.EngineFailureDistance;

		Controller.InGameUIController.ResetUI();
		flapsButtonToggled = false;
		gearButtonToggled = false;
		// velocityLast is seeded with the current velocity so the first acceleration sample does
		// not measure a jump from zero.
		velocityLast = Controller.AirplaneController.AircraftBody.velocity;

		// Disable InputCalibration UI object
		Controller.InGameUIController.InputCalibrationRoot.SetActive(false);
		// Calibration is closed at the start of every session.
		Controller.InputCalibrationController.StopBehaviour();
		// Reset Android vars
		isShowingAlert = false;
	}

    /// <summary>
    /// Called through Invoke after pitchFailureDelay. pitchFailureEnabled was already set by
    /// UpdateFailures.
    /// </summary>
    public void ActivatePitchFailure()
    {
        Controller.InGameUIController.ActivatePitchFailureHUD();
		Controller.InGameUIController.ShowAlert(InGameMessageSet.AlertPitchFailure);
        PlayShowAlertSample();
    }

    /// <summary>
    /// Called through Invoke after rollFailureDelay. rollFailureEnabled was already set by
    /// UpdateFailures.
    /// </summary>
    public void ActivateRollFailure()
    {
        Controller.InGameUIController.ActivateRollFailureHUD();
		Controller.InGameUIController.ShowAlert(InGameMessageSet.AlertRollFailure);
        PlayShowAlertSample();
    }

    public void ActivateWindFailure()
    {
		// The flag is set here rather than by the caller, so calling this directly also stops the
		// wind indicator from updating.
		windFailureEnabled = true;
        Controller.InGameUIController.ActivateWindFailureHUD();
		Controller.InGameUIController.ShowAlert(InGameMessageSet.AlertWindFailure);
        PlayShowAlertSample();
    }

    public void ActivateAltitudeFailure()
    {
		// The flag is set here, so height updates stop from this frame on.
		altitudeFailureEnabled = true;
        Controller.InGameUIController.ActivateAltitudeFailureHUD();
		Controller.InGameUIController.ShowAlert(InGameMessageSet.AlertAltitudeFailure);
        PlayShowAlertSample();
    }

    /// <summary>
    /// This sets no flag of its own. It shows the HUD, alert and sound each time it is called.
    /// </summary>
    public void ActivatePathFailure()
    {
        Controller.InGameUIController.ActivatePathFailureHUD();
        Controller.InGameUIController.ShowAlert(InGameMessageSet.AlertPathFailure);
        PlayShowAlertSample();
    }

    /// <summary>
    /// This method is called from the Atuopilot component, when the landing time has come
    /// and the GEAR needs to be dropped
    /// </summary>
    public void ActivateGearReady()
    {
        // The gear button and its tween are shown before the order message and the flashing start.
        Controller.InGameUIController.ToggleGearButton(true, true);
        Controller.InGameUIController.ToggleGearTweenPosition (true);

        // Show msg to the player. This means SHOW on the panel
        Controller.InGameUIController.ShowOrder(Controller.InGameMessageAudioSource, InGameMessageSet.OrderGearDown);

        // Make UI flash
        Controller.InGameUIController.GearFlash.StartBehaviour();
    }

    /// <summary>
    /// This method is called from the Atuopilot component, when the landing time has come
    /// and the FLAPS needs to be dropped
    /// </summary>
    public void ActivateFlapsReady()
    {
        // The flaps button and its tween are shown before the order message and the flashing
        // start.
        Controller.InGameUIController.ToggleFlapsButton(true, true);
        Controller.InGameUIController.ToggleFlapsTweenPosition(true);

        // Show msg to the player. This means SHOW on the panel
        Controller.InGameUIController.ShowOrder(Controller.InGameMessageAudioSource, InGameMessageSet.OrderFlapsOut);

        // Make UI flash
        Controller.InGameUIController.FlapsFlash.StartBehaviour();
    }

	/// <summary>
	/// The engine failure sound plays once without looping. Enabling the EngineFailure component is
	/// what applies the failure to the airplane.
	/// </summary>
	public void ActivateEngineFailure()
	{
		AudioController.MainController.PlayAudioSample (AudioSampleSet.EngineFailure, Controller.AirplaneController.EngineFailureAudioSource, false);
		engineFailureEnabled = true;
		Controller.AirplaneController.EngineFailure.enabled = true;
		Controller.InGameUIController.ActivateEngineFailureHUD ();
		Controller.InGameUIController.ShowAlert(InGameMessageSet.AlertEngineFailure);
        PlayShowAlertSample();
	}

    /// <summary>
    /// Activate the pause mode.
    /// </summary>
    /// <param name="paused">Enable|disable PAUSE game mode.</param>
    public void PauseGame(bool paused)
    {
		// Returns without any change if the controller, airplane, UI or main audio controller is
		// missing. Callers therefore cannot assume the pause state changed.
		if ((Controller == null) || (Controller.AirplaneController == null) || 
			(Controller.InGameUIController == null) || (!AudioController.IsMainControllerCreated)) {
			return;
		}

        // The pause state is set on the controller, the airplane and the pause UI, in that order,
        // before the audio is handled.
        Controller.Pause = paused;
        Controller.AirplaneController.IsPaused = paused;
		Controller.InGameUIController.EnablePauseUI(paused);

        if (paused)
        {
            // Pause game sounds (prop, voice over, wind)
            Controller.PauseAllInGameSamples();

            // Play pause ambient sound
			AudioController.MainController.PlayAudioSample (AudioSampleSet.MainThemeLoop2, Controller.PauseAmbientAudioSource, true);

        }
        else
        {
            // Stop pause ambient audio loop
			AudioController.MainController.StopAudioSource (Controller.PauseAmbientAudioSource);

            // On unpause, the looping pause ambience is stopped before the in-game samples resume.
            Controller.ResumeAllInGameSamples();

        }

    }

    /// <summary>
    /// Runs 3 seconds after FlapsToggled. The FlapsEnabled guard makes repeated calls do nothing.
    /// </summary>
    public void ActivateFlaps ()
	{
		if (Controller.AirplaneController.FlapsEnabled)
			return;

		Controller.AirplaneController.FlapsEnabled = true;

		// if fails are off OR if fails are on and fails are not active. FAILURE not enabled.
		if (!Controller.AirplaneController.FlapsFailure.enabled) {
			Controller.InGameUIController.ShowMessage (InGameMessageSet.MsgFlapsReady);
            Controller.AirplaneController.AnimateFlapsDown ();
			Controller.UITransformationController.StartScaleEffectBehaviour(Controller.LandingCoordinator.GetConfigFromUIScaleEventSet(UIScaleEventSet.FlapsOut));
		} else {
            Controller.InGameUIController.ActivateFlapsFailureHUD ();
			Controller.InGameUIController.ShowAlert(InGameMessageSet.AlertFlapsFailure);
            PlayShowAlertSample();
            Controller.AirplaneController.FlapsFailure.ApplyEffect ();
		}
	}

	/// <summary>
	/// Runs 3 seconds after GearToggled. The GearEnabled guard makes repeated calls do nothing.
	/// </summary>
	public void ActivateGear ()
	{
        
		if (Controller.AirplaneController.GearEnabled)
			return;

        Controller.AirplaneController.GearEnabled = true;

		// if fails are off OR if fails are on and fails are not active. FAILURE not enabled.
		if (Controller.AirplaneController.GearFailure.enabled) {
			Controller.InGameUIController.ActivateGearFailureHUD ();
			Controller.InGameUIController.ShowAlert(InGameMessageSet.AlertGearFailure);
            PlayShowAlertSample();
		} else {
			Controller.InGameUIController.ShowMessage (InGameMessageSet.MsgGearReady);
            Controller.AirplaneController.AnimateGearDown ();
		}

        // Make PITCH and ROLL UI objects to be replaced by UI:GroundReached
        Controller.InGameUIController.TogglePitchNRollGUI(true, true);
	}

    private void PlayShowAlertSample()
    {
        // This plays on the failure audio source with looping on, and the end phase stops that
        // source.
        AudioController.MainController.PlayAudioSample(AudioSampleSet.ShowFailureAlert, Controller.InGameFailureAudioSource, true);
    }
	
	/// <summary>
	/// Plays a one-shot touchdown sample and a looping brake sample, chosen by terrain and whether
	/// the gear is down. Water always uses the no-gear samples. Terrain types other than these
	/// three play nothing.
	/// </summary>
	private void PlayLandingSample(AirplaneController airplane)
	{
		TerrainTypeSet terrainSet = Controller.AirstripController.TerrainType;
		if (terrainSet.Equals (TerrainTypeSet.Asphalt)) {
			AudioSampleSet audioFirstSample = airplane.IsGearDown ? AudioSampleSet.LandingTouchDownWGear : AudioSampleSet.LandingTouchDownWOGear;
			AudioController.MainController.PlayAudioSample (audioFirstSample, Controller.InGameLandingAudioSource, false);
            AudioSampleSet audioLoopSample = airplane.IsGearDown ? AudioSampleSet.LandingTouchDownBrakeWGear : AudioSampleSet.LandingTouchDownBrakeWOGear;
			AudioController.MainController.PlayAudioSample (audioLoopSample, Controller.InGameLandingLoopAudioSource, true);
		}
		if (terrainSet.Equals (TerrainTypeSet.Water)) {
			AudioSampleSet audioFirstSample = AudioSampleSet.LandingWithoutGearOnWater;
			AudioController.MainController.PlayAudioSample (audioFirstSample, Controller.InGameLandingAudioSource, false);
			AudioSampleSet audioLoopSample = AudioSampleSet.LandingWithoutGearOnWaterLoop;
			AudioController.MainController.PlayAudioSample (audioLoopSample, Controller.InGameLandingLoopAudioSource, true);
		}
		if (terrainSet.Equals (TerrainTypeSet.Dirt)) {
			AudioSampleSet audioFirstSample = airplane.IsGearDown ? AudioSampleSet.LandingTouchDownWGearGravel : AudioSampleSet.LandingTouchDownWOGearGravel;
			AudioController.MainController.PlayAudioSample (audioFirstSample, Controller.InGameLandingAudioSource, false);
			AudioSampleSet audioLoopSample = airplane.IsGearDown ? AudioSampleSet.LandingTouchDownBrakeWGearGravel : AudioSampleSet.LandingTouchDownBrakeWOGearGravel;
			AudioController.MainController.PlayAudioSample (audioLoopSample, Controller.InGameLandingLoopAudioSource, true);
		}
	}

	#region Listening to InGameUIController events

	private void BeginListeningToInGameUIEvents()
	{
		// Handlers are added here and removed in EndListeningToInGameUIEvents. Removing with a new
		// delegate works because delegates compare equal by target and method.
		Controller.InGameUIController.ThrottleSliderDidUpdate += new System.Action<InGameUIController, float>(ThrottleValueChanged);
		Controller.InGameUIController.FlapsButtonDidToggle += new System.Action<InGameUIController>(FlapsToggled);
		Controller.InGameUIController.GearButtonDidToggle += new System.Action<InGameUIController>(GearToggled);
		Controller.InGameUIController.BrakesButtonDidPress += new System.Action<InGameUIController, bool>(BrakesPressed);
		Controller.InGameUIController.ReverseThrottleButtonDidPress += new System.Action<InGameUIController, bool>(ReverseThrottlePressed);
		Controller.InGameUIController.PauseButtonDidToggle += new System.Action<InGameUIController>(PauseButtonToggled);
		Controller.InGameUIController.CameraButtonDidPress += new System.Action<InGameUIController, InGameViewSet>(CameraButtonPressed);
        Controller.InGameUIController.RetryButtonDidPress += new System.Action<InGameUIController>(this.OnRetryButtonPressed);
        Controller.InGameUIController.ExitButtonDidPress += new System.Action<InGameUIController>(this.ExitButtonPressed);
		Controller.InGameUIController.CalibrationButtonDidPress += new System.Action<InGameUIController>(this.CalibrationButtonPressed);
		Controller.InputCalibrationController.InputCalibrationButtonDidClick += new System.Action<InputCalibrationUIController, float>(this.InputCalibrationUIButtonPressed);
		Controller.InputCalibrationController.BackButtonPressed += new System.Action<InputCalibrationUIController>(this.CalibrationBackButtonPressed);

		Controller.AirplaneController.GroundDidReach += new System.Action<AirplaneController>(GroundReached);
		Controller.AirplaneController.PreLandingBehaviourStarted += new System.Action<AirplaneController>(PreLandingBehaviourStarted);
	}

    /// <summary>
    /// The throttle is clamped to 0..1 and mapped linearly to engine pitch. Example: a throttle of
    /// 0.5 gives a pitch of 0.2 + 0.8 × 0.5 = 0.6.
    /// </summary>
    public void ThrottleValueChanged(InGameUIController sender, float sliderValue)
    {
        float throttle = Mathf.Clamp01(sliderValue);
        Controller.AirplaneController.ThrottleValue = throttle;

        // Set engine source pitch
	    float enginePitch = Mathf.Lerp(0.2f, 1.0f, throttle);
	    AudioController.MainController.SetAudioSourcePitch(Controller.AirplaneController.EngineAudioSource, enginePitch);
    }

	public void FlapsToggled(InGameUIController sender)
	{
		if (flapsButtonToggled) {
			return;
		}

		// Only the first press per session is accepted.
		flapsButtonToggled = true;

        // Stop regular flash canvas
        Controller.InGameUIController.FlapsFlash.StopBehaviour ();

        // Make special blinking on text
        Controller.InGameUIController.BlinkingFlapsSprite ();

		// if fails are off OR if fails are on and fails are not active. FAILURE not enabled.
        bool isInFailMode = Controller.AirplaneController.FlapsFailure.enabled;
        // A different voice sample plays depending on whether the flaps failure is enabled.
        AudioSampleSet audioSample = isInFailMode ? AudioSampleSet.AWaitingCountingSeconds : AudioSampleSet.APOFlapsOut;
        AudioController.MainController.PlayAudioSample(audioSample, Controller.AirplaneController.GenericAudioSource, false);

        // Cancel (if any) invoke to ActivateFlaps
        CancelInvoke("ActivateFlaps");
        // The flaps are actually applied 3 seconds later. Cancelling first keeps at most one
        // ActivateFlaps call pending.
        Invoke("ActivateFlaps", 3);
	}

	public void GearToggled(InGameUIController sender)
	{
		if (gearButtonToggled) {
			return;
		}

		gearButtonToggled = true;

        // Stop regular flash canvas
        Controller.InGameUIController.GearFlash.StopBehaviour ();

        // Make special blinking on text
        Controller.InGameUIController.BlinkingGearSprite ();

        // Toggle audio RESPONSES - not in fail mode: 2. In fail mode: 3
        bool isInFailMode = Controller.AirplaneController.GearFailure.enabled;
        // A different voice sample plays depending on whether the gear failure is enabled.
        AudioSampleSet audioSample = isInFailMode ? AudioSampleSet.GearAudioResponse2 : AudioSampleSet.GearAudioResponse1;
		AudioController.MainController.PlayAudioSample(audioSample, Controller.AirplaneController.GenericAudioSource, false);

        // Cancel (if any) invoke to ActivateGear
        CancelInvoke("ActivateGear");
        // The gear is actually applied 3 seconds later. Cancelling first keeps at most one
        // ActivateGear call pending.
        Invoke("ActivateGear", 3);
	}

    public void BrakesPressed(InGameUIController sender, bool isPressed)
    {
		// The pressed argument is ignored. Each accepted press flips the brakes state.
		if (Controller.InGameUIController.BrakesPressedEnabled) {
        	ToggleBrakes();
		}
    }

    public void ReverseThrottlePressed(InGameUIController sender, bool isPressed)
    {
		// The pressed argument is ignored. Each accepted press flips the reverse state.
		if (Controller.InGameUIController.ReversePressedEnabled) {
        	ToggleReverse();
		}
    }

	/// <summary>
	/// Handles touchdown: it updates the UI for ground roll, freezes pitch and roll, locks the
	/// throttle, applies any brakes or reverse already held, and plays the landing sound.
	/// </summary>
	public void GroundReached(AirplaneController airplane)
	{
        InGameUIController ui = Controller.InGameUIController;

        // Show airplane SPEED, HEIGHT, WIND SPEED cosmetic effect
		Controller.UITransformationController.StartScaleEffectBehaviour(Controller.LandingCoordinator.GetConfigFromUIScaleEventSet(UIScaleEventSet.GroundReached));
		if (Controller.AirplaneController.IsGearDown) {
			// The brakes and reverse UI is shown whenever the gear is down, but it is interactive
			// only without a gear failure and off water.
			bool brakesNReverseEnabled = !Controller.AirplaneController.GearFailure.enabled && !Controller.AirstripController.TerrainType.Equals(TerrainTypeSet.Water);
			// Show BRAKES button if gear was already dropped
			ui.ToggleBrakesNReverseUI(true, brakesNReverseEnabled);
		}
		if (!Controller.AirplaneController.FlapsEnabled) {
			// Hide FLAPS button if flaps weren't dropped
			ui.ToggleFlapsButton(false, true);
			ui.ToggleFlapsTweenPosition(false);
		}
        
		if (!Controller.AirplaneController.GearEnabled) {
			// Hide GEAR button if gear wasn't dropped
			ui.ToggleGearButton(false, true);
			ui.ToggleGearTweenPosition(false);
		}
		// One last pitch and roll refresh is made before both flags are forced true, so
		// UpdateRuntimeUI stops updating these widgets for the rest of the landing.
		if (!pitchFailureEnabled) {
			// Update PITCH WIDGET (if pitch failure not enabled)
			ui.UpdatePitchDisplay (Controller.AirplaneController);
		}
		if (!rollFailureEnabled) {
			// Update ROLL WIDGET (if roll failure not enabled)
			ui.UpdateRollDisplay (Controller.AirplaneController);
		}
		// Turn UI false, so they wont update
		rollFailureEnabled = true;
		pitchFailureEnabled = true;
        ui.TogglePitchNRollGUI(false, false);

        ui.DisableThrottleSlider(Controller.AirplaneController);
		// Play eventual ground audio sample
		bool isBrakesOrReverseOpened = Controller.AirplaneController.GearFailure.enabled || Controller.AirstripController.TerrainType.Equals(TerrainTypeSet.Water);
		if ((isBrakesOrReverseOpened && !ui.IsReverseButtonPressed) || 
			(!isBrakesOrReverseOpened && !ui.IsReverseButtonPressed && !ui.IsBrakesButtonPressed)) {
			InGameMessageSet audioSampleMessage = isBrakesOrReverseOpened ? InGameMessageSet.OrderBrakesPull : InGameMessageSet.OrderReverse;
			ui.ShowOrder(Controller.InGameMessageAudioSource, audioSampleMessage);
		}

        // Press the BRAKES button (OR NOT)
		if (!isBrakesOrReverseOpened && ui.IsBrakesButtonPressed && ui.BrakesPressedEnabled) {
			ToggleBrakes();
		}

        // Press the REVERSE button (OR NOT)
		if (ui.IsReverseButtonPressed && ui.ReversePressedEnabled) {
			ToggleReverse();
		}

		PlayLandingSample (airplane);
	}

	/// <summary>
	/// Clears the follow-path and return-to-path orders once the pre-landing phase starts.
	/// </summary>
	private void PreLandingBehaviourStarted(AirplaneController airplaneController)
	{
		Controller.InGameUIController.DespawnSpecificOrder (InGameMessageSet.OrderFollowFlightPath);
		Controller.InGameUIController.DespawnSpecificOrder (InGameMessageSet.OrderReturnToFlightPath);
	}

	/// <summary>
	/// Flips the brakes, updates the order message and flashing, then sets the landing slow factor.
	/// isOn is the state before the flip.
	/// </summary>
	private void ToggleBrakes()
	{
		// Toggle BRAKES button sprite
        Controller.InGameUIController.ToggleBrakesSprite();

		bool isOn = Controller.AirplaneController.BrakesEnabled;
		Controller.AirplaneController.BrakesEnabled = !isOn;

        bool isBrakesOrReverseOpened = Controller.AirplaneController.GearFailure.enabled || Controller.AirstripController.TerrainType.Equals(TerrainTypeSet.Water);
		InGameMessageSet audioSampleMessage = isBrakesOrReverseOpened ? InGameMessageSet.OrderBrakesPull : InGameMessageSet.OrderReverse;
		float thrusterFactor = 1.0f;
		// The brakes were just turned off. The order is shown again only in normal mode with
		// reverse off and the mission not yet completed.
		if (isOn) {
			// "Pull Brakes" or "Reverse" may be now displayed
			if (!isBrakesOrReverseOpened && !Controller.AirplaneController.ReverseThrottleEnabled && !Controller.GameOverCoordinator.IsMissionCompleted) {
				Controller.InGameUIController.ShowOrder(
					Controller.InGameMessageAudioSource,
					audioSampleMessage);
			}

            // Make UI flash
            Controller.InGameUIController.BrakesFlash.StartBehaviour();
		} else {
			// If reverse is on, airplane can't stop
            if (!isBrakesOrReverseOpened && Controller.AirplaneController.ReverseThrottleEnabled) {
                // Brakes were just turned on while reverse is on in normal mode. The order is
                // cleared and the factor is set to 0.8. Every other case resets it to 1.0.
                Controller.InGameUIController.DespawnSpecificOrder(audioSampleMessage);
                thrusterFactor = 0.8f;
            }

            // Stop UI flash
            Controller.InGameUIController.BrakesFlash.StopBehaviour();
		}
        Controller.AirplaneController.LandingSlowFactorBrakesNReverse = thrusterFactor;
    }

    /// <summary>
    /// This mirrors ToggleBrakes with reverse and brakes swapped. isOn is the reverse state before
    /// the flip.
    /// </summary>
    private void ToggleReverse()
	{
		// Toggle REVERSE button sprite
        Controller.InGameUIController.ToggleReverseSprite();

        bool isOn = Controller.AirplaneController.ReverseThrottleEnabled;
		Controller.AirplaneController.ReverseThrottleEnabled = !isOn; 

        bool isBrakesOrReverseOpened = Controller.AirplaneController.GearFailure.enabled || Controller.AirstripController.TerrainType.Equals(TerrainTypeSet.Water);
		InGameMessageSet audioSampleMessage = isBrakesOrReverseOpened ? InGameMessageSet.OrderBrakesPull : InGameMessageSet.OrderReverse;
		float thrusterFactor = 1.0f;
		if (isOn) {
			// if ((not fail mode and (brakes button not pressed) or (fail mode on)) 
			if (isBrakesOrReverseOpened || (!isBrakesOrReverseOpened && !Controller.AirplaneController.BrakesEnabled)) {
				// "Pull Brakes" or "Reverse" may be now displayed
				if (!Controller.GameOverCoordinator.IsMissionCompleted) {
					Controller.InGameUIController.ShowOrder (
						Controller.InGameMessageAudioSource,
						audioSampleMessage);
				}
			}

            // Make special flashing on text
            Controller.InGameUIController.ReverseFlash.StartBehaviour ();
		} else {
            // Reverse was just turned on. The order is removed in the alternate mode or when the
            // brakes are on in normal mode. The factor drops to 0.8 only when the brakes are on in
            // normal mode.
            bool pullBrakesDisplayed = (!isBrakesOrReverseOpened && Controller.AirplaneController.BrakesEnabled);
			if (isBrakesOrReverseOpened || pullBrakesDisplayed) {
				Controller.InGameUIController.DespawnSpecificOrder (audioSampleMessage);
			}
			// If brakes is on, airplane can't stop
            if (pullBrakesDisplayed) {
                thrusterFactor = 0.8f;
            }

            // Stop UI flash
            Controller.InGameUIController.ReverseFlash.StopBehaviour();
		}
        Controller.AirplaneController.LandingSlowFactorBrakesNReverse = thrusterFactor;
    }

	public void PauseButtonToggled(InGameUIController sender)
	{
		// The pause state is flipped from Controller.Pause. If PauseGame returns early, the sound
		// and analytics below still run.
		bool pauseState = !Controller.Pause;
		PauseGame (pauseState);

		// The handler is always removed before it may be re-added, so it is attached at most once
		// and only while the game is paused.
		Controller.InGameUIController.AutopilotToggle.ButtonToggled -= new System.Action<bool>(AutopilotButtonToggled);

		if (pauseState) {
			Controller.InGameUIController.AutopilotToggle.ButtonToggled += new System.Action<bool>(AutopilotButtonToggled);
			Controller.NotifyMissionAnalytics (AnalyticsMinorSceneryEventSet.FlyPauseView);
		}
        
        AudioSampleSet audioSample = pauseState ? AudioSampleSet.PauseSound : AudioSampleSet.UnpauseSound;
        AudioController.MainController.PlayAudioSample(audioSample, Controller.UIAudioSource, false);
	}

	void AutopilotButtonToggled(bool on)
	{
		AnalyticsMinorSceneryEventSet analyticsEvent = on ? AnalyticsMinorSceneryEventSet.FlyPauseAutopilot : AnalyticsMinorSceneryEventSet.FlyPauseManual;
		Controller.NotifyMissionAnalytics (analyticsEvent);
	}

    public void CameraButtonPressed(InGameUIController sender, InGameViewSet view)
    {
		// Passes the airplane, the chosen view and the airstrip to the UI's camera switch.
		Controller.InGameUIController.SwitchCameraUI(Controller.AirplaneController, view, Controller.AirstripController);
    }

    /// <summary>
    /// AdsDisabled is set before the restart so it takes effect on the reloaded scene.
    /// </summary>
    public void OnRetryButtonPressed(InGameUIController sender)
    {
        // Disable ads on scene loaded
        GameplayLoader.MainLoader.AdsDisabled = true;

		Controller.NotifyMissionAnalytics (AnalyticsMinorSceneryEventSet.FlyPauseRestart);

        Controller.RestartGame();
    }

	public void CalibrationButtonPressed(InGameUIController sender)
	{
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, Controller.UIAudioSource, false);

		// Enable calibration UI
		Controller.InGameUIController.InputCalibrationRoot.SetActive(true);

		// Showing the calibration root and starting the calibration behaviour go together. Both
		// calibration close paths undo them in the same order.
		InputCalibrationUIController inputController = Controller.InputCalibrationController;	
		inputController.StartBehaviour ();
	}

	/// <summary>
	/// Closes calibration the same way as the back button, but without playing a sound.
	/// </summary>
	public void InputCalibrationUIButtonPressed(InputCalibrationUIController sender, float accelerationYZero)
	{
		// Hide calibration UI
		Controller.InGameUIController.InputCalibrationRoot.SetActive(false);

		InputCalibrationUIController inputController = Controller.InputCalibrationController;	
		inputController.StopBehaviour ();
	}

	public void CalibrationBackButtonPressed(InputCalibrationUIController sender)
	{
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuBack, Controller.UIAudioSource, false);

		// Hide calibration UI
		Controller.InGameUIController.InputCalibrationRoot.SetActive(false);

		InputCalibrationUIController inputController = Controller.InputCalibrationController;	
		inputController.StopBehaviour ();
	}

    public void ExitButtonPressed(InGameUIController sender)
    {
        // Disable ads on scene loaded
        GameplayLoader.MainLoader.AdsDisabled = true;

        // Gameplay is stopped and unpaused first. The mission status is set back to None and audio
        // stopped before analytics are sent and the debriefing scene loads.
        Controller.StopGameplayBehaviour();
        Controller.Pause = false;

        // Revert the MISSION status to NONE. Because its state is ok
        MissionBuildingController.MainController.MissionSelected.Status = MissionStatusSet.None;

        Controller.StopAllInGameSamples();

		Controller.NotifyMissionAnalytics (AnalyticsMinorSceneryEventSet.FlyPauseExit);

		UnityEngine.SceneManagement.SceneManager.LoadScene(GameConstants.MainConstants.DebriefingSceneName);
    }

	private void EndListeningToInGameUIEvents()
	{
		Controller.InGameUIController.ThrottleSliderDidUpdate -= new System.Action<InGameUIController, float>(ThrottleValueChanged);
		Controller.InGameUIController.FlapsButtonDidToggle -= new System.Action<InGameUIController>(FlapsToggled);
		Controller.InGameUIController.GearButtonDidToggle -= new System.Action<InGameUIController>(GearToggled);
		Controller.InGameUIController.BrakesButtonDidPress -= new System.Action<InGameUIController, bool>(BrakesPressed);
		Controller.InGameUIController.ReverseThrottleButtonDidPress -= new System.Action<InGameUIController, bool>(ReverseThrottlePressed);
		Controller.InGameUIController.PauseButtonDidToggle -= new System.Action<InGameUIController>(PauseButtonToggled);
		Controller.InGameUIController.CameraButtonDidPress -= new System.Action<InGameUIController, InGameViewSet>(CameraButtonPressed);
        Controller.InGameUIController.RetryButtonDidPress -= new System.Action<InGameUIController>(this.OnRetryButtonPressed);
        Controller.InGameUIController.ExitButtonDidPress -= new System.Action<InGameUIController>(this.ExitButtonPressed);
		Controller.InGameUIController.CalibrationButtonDidPress -= new System.Action<InGameUIController>(this.CalibrationButtonPressed);
		Controller.InputCalibrationController.BackButtonPressed -= new System.Action<InputCalibrationUIController>(this.CalibrationBackButtonPressed);
		// The calibration handlers are removed in the opposite order from how they were added.
		// Order does not matter for removal.
		Controller.InputCalibrationController.InputCalibrationButtonDidClick -= new System.Action<InputCalibrationUIController, float>(this.InputCalibrationUIButtonPressed);

		Controller.AirplaneController.GroundDidReach -= new System.Action<AirplaneController>(GroundReached);
		Controller.AirplaneController.PreLandingBehaviourStarted -= new System.Action<AirplaneController>(PreLandingBehaviourStarted);
	}

	/// <summary>
	/// Only sends an analytics event.
	/// </summary>
	public void OnInGameCalibrateSaveButtonClicked()
	{
		Controller.NotifyMissionAnalytics (AnalyticsMinorSceneryEventSet.FlyPauseCalibrateSave);
		
	}

	public void OnInGameCalibrateExitButtonClicked()
	{
		Controller.NotifyMissionAnalytics (AnalyticsMinorSceneryEventSet.FlyPauseCalibrateExit);
		
	}

	#endregion

	#region Android events

	/// <summary>
	/// Paired with EndListeningToAndroidNativeEvents, which is called from both OnGameplayEnded and
	/// OnDestroy.
	/// </summary>
	private void BeginListeningToAndroidNativeEvents()
	{
		NativeToolkitManager.SharedManager.KeyBackPressed += new System.Action(AndroidKeyBackPressed);
	}

	/// <summary>
	/// A back press while the prompt is open is ignored. Otherwise the game is paused before the
	/// exit prompt appears.
	/// </summary>
	public void AndroidKeyBackPressed()
	{
		if (isShowingAlert) {
			return;
		}
		// Show pause GUI first
		if (Controller.Pause == false) {
			PauseGame (true);
		}
		isShowingAlert = true;
		PromptApplicationExit ();
	}

	private void PromptApplicationExit()
	{
		// The alert handler is attached just before the alert is shown, and
		// AndroidAlertButtonPressed detaches it again.
		NativeToolkitManager.SharedManager.AlertButtonClicked += new System.Action<string>(AndroidAlertButtonPressed);

		NativeToolkitManager.SharedManager.ShowQuestionAlertView(
			LocalizationUtilities.GetLocalizedString("MainMenuTitle1") + " - " + LocalizationUtilities.GetLocalizedString("MainMenuTitle2"),
			LocalizationUtilities.GetLocalizedString("AndroidQuitGame"),
			LocalizationUtilities.GetLocalizedString("AndroidYes"),
			LocalizationUtilities.GetLocalizedString("AndroidBack"));
	}

	private void AndroidAlertButtonPressed(string buttonIndex)
	{
		// The app quits only when the reported index is "1". Any other value just closes out the
		// prompt handling.
		if (buttonIndex == "1") {
			Application.Quit ();
		}
		NativeToolkitManager.SharedManager.AlertButtonClicked -= new System.Action<string>(AndroidAlertButtonPressed);
		isShowingAlert = false;
	}

	private void EndListeningToAndroidNativeEvents()
	{
		// Returns without touching SharedManager when the manager was never created.
		if (NativeToolkitManager.SharedManagerCreated == false) {
			return;
		}
		NativeToolkitManager.SharedManager.KeyBackPressed -= new System.Action(AndroidKeyBackPressed);
	}

	#endregion
}
