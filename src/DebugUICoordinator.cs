/*
 * Runs an in-game tuning panel that edits a copy of the selected mission and adjusts live
 * airplane, autopilot, camera and landing values. At gameplay start the panel and its entry
 * buttons are hidden and the button handlers are attached. Opening the panel with the debug button
 * attaches the slider handlers. It also copies the selected mission into customMissionConfigs and
 * gives the sliders ranges and starting values, read from the mission configs or from live
 * controllers. Mission-level handlers write into that copy, which reaches the game only when
 * Reload rerolls its random values, stores it as the selected mission and loads it. The other
 * handlers write straight into live components. Scenario, runway and glidepath sliders index lists
 * rebuilt here, so changing a higher one rebuilds the lists below it and resets their sliders to
 * position 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebugUICoordinator : GameplayComponent
{
    /// <summary>
    /// Reads MissionBuildingController's selected mission on every access instead of caching it.
    /// Once ReloadButtonPressed stores the edited copy as MissionSelected, later setups and the
    /// early-return checks in the slider handlers compare against that copy.
    /// </summary>
    private MissionConfigs missionConfigs { get { return MissionBuildingController.MainController.MissionSelected; } }
    /// <summary>
    /// Working copy that the mission-level slider handlers edit. SetupDebugUI replaces it with a
    /// fresh copy each time, the back button sets it to null, and ReloadButtonPressed makes it the
    /// selected mission.
    /// </summary>
    private MissionConfigs customMissionConfigs;
    /// <summary>
    /// Airstrips for the current scenario and license set, built by RefreshRunwayList. The runway
    /// slider's position is an index into this list, so the list order decides which airstrip each
    /// slider position picks.
    /// </summary>
    private List<AirstripConfigs> airstripConfigs;
    /// <summary>
    /// Glidepaths for the current scenario and airstrip, built by RefreshGlidepathList. The
    /// glidepath slider's position is an index into this list.
    /// </summary>
    private List<GlidepathConfigs> glidepathConfigs;

    /// <summary>
    /// Hides the panel and both entry buttons when gameplay starts. The button handlers stay
    /// attached for the whole gameplay session, while the slider handlers are attached later, only
    /// when the panel opens.
    /// </summary>
    public override void OnGameplayStarted()
    {
        base.OnGameplayStarted();

        // disable on start
        Controller.DebugUIController.DebugRoot.SetActive ( false );
        // Both entry buttons take their visibility from this one flag.
        bool enabled = false;
        Controller.DebugUIController.DebugButton.gameObject.SetActive(enabled);
        Controller.DebugUIController.CheatButton.gameObject.SetActive(enabled);

        BeginListeningToDebugUIEvents ();
    }

    /// <summary>
    /// Detaches both handler groups before the base class ends gameplay. Removing a delegate that
    /// was never added does nothing in C#, so this works whether or not the panel was ever opened.
    /// </summary>
    public override void OnGameplayEnded()
    {
        EndListeningToDebugUIEvents ();
        EndListeningToDebugUISliderEvents ();
        
        base.OnGameplayEnded ();
    }

    /// <summary>
    /// Fills the whole panel from the selected mission and the live controllers. The working copy
    /// is taken first, so any slider handler triggered by the SetSliderValue calls below already
    /// has a copy to write into. DebugUIController.SetupUI runs last, once every range and value
    /// set here is in place.
    /// </summary>
    private void SetupDebugUI()
    {
        customMissionConfigs = MissionBuildingController.MainController.GetCopyOfMission ( missionConfigs );

        // The variable named min is used as the upper bound. The aircraft slider spans 1 to the
        // number of active licenses, so four active licenses give a range of 1 to 4.
        float min = GameConstants.MainConstants.ActiveLicenses.Count;
        // The slider position is the LicenseSet enum's integer value, which aircraftValueChanged
        // casts straight back to LicenseSet.
        float current = (int)missionConfigs.LicenseSet;
        SetAircraftRange ( 1, min, current );

        // Scenery is set up before the other sections because it fills airstripConfigs and
        // glidepathConfigs, which the runway and glidepath handlers index into.
        SetupSceneryDebugUI ();
        SetupLandingDebugUI ();
        SetupWeatherDebugUI ();
        SetupPanicSystemDebugUI ();

        // Camera offsets are shown as labels, and only the smoothing times get sliders.
        SetupCameraDebugUI ();

        // The autopilot and airplane sections read live components and return without touching
        // their sliders when the component is not found.
        SetupAutopilotDebugUI ();
        SetupAirplaneDebugUI ();


        // Called only after all ranges and current values above have been assigned.
        Controller.DebugUIController.SetupUI ();
    }

    /// <summary>
    /// Rebuilds the runway and glidepath lists for the selected mission. It then finds the slider
    /// position of the current scenario, airstrip and glidepath in those lists. A position stays 0
    /// when nothing matches, so an unmatched name puts the slider on the first entry.
    /// </summary>
    private void SetupSceneryDebugUI ()
    {
        airstripConfigs = RefreshRunwayList ( missionConfigs.Scenario.Name, missionConfigs.LicenseSet );
        glidepathConfigs = RefreshGlidepathList ( missionConfigs.Scenario.Name, missionConfigs.Scenario.AirstripName );

        int scenarioValue = 0;
        int airstripValue = 0;
        int glidepathValue = 0;

        // A scenario is matched by comparing each MissionPackSet value's text with the scenario
        // name. Its index in ActiveMissionPacks becomes the slider position, which
        // scenarioValueChanged indexes back into.
        List<MissionPackSet> mSets = GameConstants.MainConstants.ActiveMissionPacks;
        for ( int i = 0; i < mSets.Count; i++ )
        {
            if ( mSets [ i ].ToString ().Equals ( missionConfigs.Scenario.Name ) )
            {
                scenarioValue = i;
                break;
            }
        }
        for ( int i = 0; i < airstripConfigs.Count; i++ )
        {
            // Matches on both scenario name and airstrip name. The break keeps the first match
            // when names repeat.
            if ( airstripConfigs[i].ScenarioName.Equals (missionConfigs.Scenario.Name) && airstripConfigs[i].Name.Equals ( missionConfigs.Scenario.AirstripName ) )
            {
                airstripValue = i;
                break;
            }
        }
        for ( int i = 0; i < glidepathConfigs.Count; i++ )
        {
            // All three names must match, and the first matching glidepath wins.
            if ( 
                glidepathConfigs[i].ScenarioName.Equals (missionConfigs.Scenario.Name) && 
                glidepathConfigs[i].AirstripName.Equals ( missionConfigs.Scenario.AirstripName ) &&
                glidepathConfigs[i].Name.Equals ( missionConfigs.Scenario.GlidepathName )
            )
            {
                glidepathValue = i;
                break;
            }
        }


        // Each max is Count - 1 so that slider positions map onto valid list indices. For example,
        // three airstrips give positions 0 to 2. An empty list gives a max of -1.
        SetScenarioRange ( 0, mSets.Count - 1, scenarioValue );
        SetRunwayRange ( 0, airstripConfigs.Count - 1, airstripValue );
        SetGlidepathRange ( 0, glidepathConfigs.Count - 1, glidepathValue );
    }

    /// <summary>
    /// Fills the damage sliders. Boolean failures are shown as 0/1 sliders, and the toggle handlers
    /// read them back as false for 0 and true for any other value.
    /// </summary>
    private void SetupLandingDebugUI ()
    {
        // The cooldown slider starts at 0 instead of a value read from the mission or a live
        // controller. Its bounds still come from the mission's damage configs.
        SetEngineCooldownRange ( missionConfigs.Damage.EngineTorqueCooldownRangeMin, missionConfigs.Damage.EngineTorqueCooldownRangeMax, 0f );
        // The angle slider starts from the live engine failure's torque angle, within the
        // mission's configured angle bounds.
        SetEngineAngleRange ( missionConfigs.Damage.EngineTorqueAngleRangeMin, missionConfigs.Damage.EngineTorqueAngleRangeMax, Controller.AirplaneController.EngineFailure.TorqueAngle );
        SetFlapsFailureRange ( 0f, 1f, missionConfigs.Damage.Flaps ? 1f : 0f );
        SetPitchFailureRange ( 0f, 1f, missionConfigs.Damage.PitchDisplay ? 1f : 0f );
        SetRollFailureRange ( 0f, 1f, missionConfigs.Damage.RollDisplay ? 1f : 0f );
        SetAltitudeFailureRange ( 0f, 1f, missionConfigs.Damage.AltitudeIndicator ? 1f : 0f );
        SetWindFailureRange ( 0f, 1f, missionConfigs.Damage.WindIndicator ? 1f : 0f );

        float pathMin = missionConfigs.Damage.PathDurationRangeMin;
        float pathMax = missionConfigs.Damage.PathDurationRangeMax;
        // Starts at a uniformly random point in the configured duration range. For example, min 2,
        // max 6 and a Random.value of 0.25 give 2 + 0.25 × 4 = 3.
        float pathCur = UnityEngine.Random.value * ( pathMax - pathMin ) + pathMin;
        SetPathFailureDurationRange ( pathMin, pathMax, pathCur );

        float min = missionConfigs.Damage.PathTriggerRangeMin;
        float max = missionConfigs.Damage.PathTriggerRangeMax;
        // When both bounds are ints, Random.Range's int overload excludes its upper bound, so the
        // + 1 lets the max itself be drawn. For example, bounds 2 to 4 yield 2, 3 or 4.
        float cur = UnityEngine.Random.Range ( missionConfigs.Damage.PathTriggerRangeMin, missionConfigs.Damage.PathTriggerRangeMax + 1 );
        SetPathFailureTriggerRange ( min, max, cur );
    }

    /// <summary>
    /// Fills the weather sliders. Ranges come from the mission's weather configs. Current values
    /// are read from RenderSettings and WeatherController as they stand now, so they reflect the
    /// running scene rather than the mission file.
    /// </summary>
    private void SetupWeatherDebugUI()
    {
        // The density slider's lower bound is a tiny positive number rather than zero, and its
        // upper bound is 1.
        SetFogDensityRange ( 0.0000001f, 1f, RenderSettings.fogDensity );
        SetFogStartDistanceRange ( missionConfigs.Weather.FogStartDistanceRangeMin, missionConfigs.Weather.FogStartDistanceRangeMax, RenderSettings.fogStartDistance );
        SetFogEndDistanceRange ( missionConfigs.Weather.FogEndDistanceRangeMin, missionConfigs.Weather.FogEndDistanceRangeMax, RenderSettings.fogEndDistance );


        // Color stores fog channels as 0 to 1, but the sliders show them on a 0 to 255 scale. The
        // colour handlers divide by the slider's MaxValue to undo this, so an r of 0.5 shows as
        // 127.5.
        SetFogColorRRange ( 0f, 255f, missionConfigs.Weather.FogColor.r * 255f );
        SetFogColorGRange ( 0f, 255f, missionConfigs.Weather.FogColor.g * 255f );
        SetFogColorBRange ( 0f, 255f, missionConfigs.Weather.FogColor.b * 255f );

        
        float skyDomeMax = 9f;
        // The SkySet enum's integer value is the slider position, on a fixed 1 to 9 range, and
        // skyDomeValueChanged casts it back.
        float skyDomeCur = ( int )missionConfigs.Weather.SkySet;
        SetSkyDomeRange ( 1, skyDomeMax, skyDomeCur);
        

        // The rain slider starts at the live particle effect's maxParticles, converted to float.
        // Its range comes from the mission's rain intensity bounds.
        SetRainDensityRange ( missionConfigs.Weather.RainIntensityRangeMin, missionConfigs.Weather.RainIntensityRangeMax, Convert.ToSingle (Controller.WeatherController.RainParticleController.ParticleEffect.maxParticles ));

        // The gear failure toggle is filled in the weather section but uses the same 0/1 encoding
        // as the other failure toggles.
        SetGearFailureRange ( 0f, 1f, missionConfigs.Damage.Gear ? 1f : 0f );

        SetTurbulenceDelayRange ( missionConfigs.Weather.TurbulenceDelayRangeMin, missionConfigs.Weather.TurbulenceDelayRangeMax, Controller.WeatherController.TurbulenceDelay );
        // Both turbulence intensity sliders share a fixed 0 to 35 range. Each starts at its own
        // end of the mission's configured intensity range.
        SetTurbulenceMinimumIntensityRange ( 0 , 35, missionConfigs.Weather.TurbulenceIntensityRangeMin );
        SetTurbulenceMaximumIntensityRange ( 0 , 35, missionConfigs.Weather.TurbulenceIntensityRangeMax );
        SetTurbulenceDurationRange ( missionConfigs.Weather.TurbulenceDurationRangeMin, missionConfigs.Weather.TurbulenceDurationRangeMax, Controller.WeatherController.TurbulenceDuration );
        // The wind slider starts from WeatherController's current maximum wind magnitude, within
        // the mission's wind intensity bounds.
        SetWindIntensityRange ( missionConfigs.Weather.WindIntensityRangeMin, missionConfigs.Weather.WindIntensityRangeMax , Controller.WeatherController.WindMagnitudeMax );
        SetWindZoneBottomRange ( missionConfigs.Weather.WindZoneBottomRangeMin, missionConfigs.Weather.WindZoneBottomRangeMax, Controller.WeatherController.BadWeatherZoneRangeBottom );
        SetWindZoneTopRange ( missionConfigs.Weather.WindZoneTopRangeMin, missionConfigs.Weather.WindZoneTopRangeMax, Controller.WeatherController.BadWeatherZoneRangeTop );
    }

    /// <summary>
    /// The panic sliders use fixed ranges and start from the AirplaneController's live values.
    /// Their handlers write back to the airplane and also record the value per license set.
    /// </summary>
    private void SetupPanicSystemDebugUI()
    {
        SetJerkFactorRange ( 0f, 2f, Controller.AirplaneController.AccelerationJerkFactor );
        SetTimeToIncreaseRange ( 0, 10, Controller.AirplaneController.TimeToIncreasePanic );
        SetTimeToCalmDownRange ( 0, 20, Controller.AirplaneController.TimeToCalmDown );
        SetUpDownRange ( 0, 2, Controller.AirplaneController.PanicLevelUpDownFactor );
        SetLeftRightRange ( 0, 2, Controller.AirplaneController.PanicLevelLeftRightFactor );
    }

    /// <summary>
    /// The camera position and look-at values are shown only as labels, and the step buttons change
    /// them. The three rotation smoothing times get sliders from 0 to 3.
    /// </summary>
    private void SetupCameraDebugUI ()
    {
        Controller.DebugUIController.CameraPositionLabelX.text = "Camera Position X: " + Controller.AirplaneController.CameraExternalOffsetX ;
        Controller.DebugUIController.CameraPositionLabelY.text = "Camera Position Y: " + Controller.AirplaneController.CameraExternalOffsetY;
        Controller.DebugUIController.CameraPositionLabelZ.text = "Camera Position Z: " + Controller.AirplaneController.CameraExternalOffsetZ;

        Controller.DebugUIController.CameraLookatLabelX.text = "Camera Target LookAt X: " + Controller.InGameCameraController.CameraTargetLookAt.localPosition.x ;
        Controller.DebugUIController.CameraLookatLabelY.text = "Camera Target LookAt Y: " + Controller.InGameCameraController.CameraTargetLookAt.localPosition.y ;
        Controller.DebugUIController.CameraLookatLabelZ.text = "Camera Target LookAt Z: " + Controller.InGameCameraController.CameraTargetLookAt.localPosition.z ;

        SetCameraRotationXSmoothTimeRange ( 0f, 3f, Controller.InGameCameraController.RotationXSmoothTime );
        SetCameraRotationYSmoothTimeRange ( 0f, 3f, Controller.InGameCameraController.RotationYSmoothTime );
        SetCameraRotationZSmoothTimeRange ( 0f, 3f, Controller.InGameCameraController.RotationZSmoothTime );
    }

    private AirplaneAutopilotController autopilot;
    /// <summary>
    /// Looks up the autopilot among the controller's children on first use and caches it. The
    /// lookup runs again on each access while the field still holds a null reference, for example
    /// when no autopilot child exists.
    /// </summary>
    private AirplaneAutopilotController Autopilot { get { return autopilot ?? ( autopilot = Controller.GetComponentInChildren<AirplaneAutopilotController> () ); } }

    private void SetupAutopilotDebugUI()
    {
        // With no autopilot found, the autopilot sliders keep whatever values they already had.
        if ( Autopilot == null )
        {
            return;
        }

        DebugUIController controller = Controller.DebugUIController;

        // The Autopilot property call above filled the autopilot field, so the field is used
        // directly from here on.
        controller.DistanceTakeoffController.SetSliderValue ( autopilot.ValidityDistanceTakeoff );
        controller.DistanceLandingController.SetSliderValue ( autopilot.ValidityDistanceLanding );
        controller.DistanceMaxController.SetSliderValue ( autopilot.ValidityDistanceMax );
        controller.DistanceManualController.SetSliderValue ( autopilot.InvalidityDistanceBase );
        controller.DistanceManualMaxController.SetSliderValue ( autopilot.InvalidityDistanceMax );
        // The level modifier is shown as a percentage. DistanceIncrementValueDidChange multiplies
        // by 0.01 to convert it back, so 0.05 shows as 5 and returns as 0.05.
        controller.DistanceIncrementController.SetSliderValue ( autopilot.ValidityDistanceLevelModifier * 100 );

        controller.RotationManualController.SetSliderValue ( autopilot.InvalidityRotationThreshold );


        controller.AccelerometerScaleXController.SetSliderValue ( autopilot.InputAccelerationScale.x );
        controller.AccelerometerScaleYController.SetSliderValue ( autopilot.InputAccelerationScale.y );

        controller.LookAheadVerticalMinController.SetSliderValue ( autopilot.InputAccelerationLookAheadVerticalMin );
        controller.LookAheadHorizontalMinController.SetSliderValue ( autopilot.InputAccelerationLookAheadHorizontalMin );
        controller.LookAheadVerticalMaxController.SetSliderValue ( autopilot.InputAccelerationLookAheadVerticalMax );
        controller.LookAheadHorizontalMaxController.SetSliderValue ( autopilot.InputAccelerationLookAheadHorizontalMax );
    }

    private AirplaneController airplane;
    /// <summary>
    /// Finds the airplane with a scene-wide FindObjectOfType search on first use and caches it. The
    /// search runs again on each access while none has been found.
    /// </summary>
    private AirplaneController Airplane { get { return airplane?? ( airplane = FindObjectOfType<AirplaneController>() ); } }

    /// <summary>
    /// Fills the airplane tuning sliders from the live airplane, its Aircraft data and the landing
    /// coordinator. Only the values are set here; the ranges stay as DebugUIController has them.
    /// </summary>
    private void SetupAirplaneDebugUI()
    {
        if ( Airplane == null )
        {
            return;
        }

        DebugUIController controller = Controller.DebugUIController;

        controller.MassController.SetSliderValue ( Airplane.InitialMass );
        controller.EngineForceController.SetSliderValue ( Airplane.Aircraft.EngineForceModule );
        controller.BrakesController.SetSliderValue ( Airplane.MaxBrakesValue );
        controller.MaxReverseController.SetSliderValue ( Airplane.ReverseThrottleValueMax );
        controller.ReverseIncrementController.SetSliderValue ( Airplane.ReverseThrottleIncrementScale );
        controller.SpeedMassMultiplierController.SetSliderValue ( Airplane.MaxSpeedMassMultiplier );
        controller.PreLandingTimeController.SetSliderValue ( Airplane.PreLandingTimeDuration );
        controller.PreLandingMassMultiplierController.SetSliderValue ( Airplane.MaxPreLandingMassMultiplier );

        // The flaps failure mass multiplier lives on a separate FlapsFailure component on the
        // airplane's object.
        float fmm = Airplane.GetComponent<FlapsFailure> ().MassMultiplier;
        controller.FlapsFailureMassMultiplierController.SetSliderValue ( fmm );

        controller.StallMassThresholdController.SetSliderValue ( Airplane.StallMassThreshold );
        // The speed-mass thresholds come from the LandingCoordinator rather than the airplane, and
        // their handlers write back there.
        controller.SpeedMassMinThresholdController.SetSliderValue ( Controller.LandingCoordinator.MassSpeedMinOffset );
        controller.SpeedMassMaxThresholdController.SetSliderValue ( Controller.LandingCoordinator.MassSpeedMaxOffset );
        

        controller.LiftFactorController.SetSliderValue ( Airplane.Aircraft.LiftFactor );
        controller.EngineSteerFactorController.SetSliderValue ( Airplane.Aircraft.EngineSteerFactor );
    }

    /// <summary>
    /// Builds new AirstripConfigs copies of each known airstrip whose scenario name and license set
    /// both match. Each copy carries name, scenario, license set and rating, and the copies keep
    /// MissionBuildingController's order. With no match it returns an empty list. Callers replace
    /// their list with the result rather than editing the old one.
    /// </summary>
    private List<AirstripConfigs> RefreshRunwayList ( string selectedScenarioName, LicenseSet licenseSet )
    {
        List<AirstripConfigs > newRunays = new List<AirstripConfigs> ();
        for ( int i = 0; i < MissionBuildingController.MainController.Airstrips.Count; i++ )
        {
            if ( MissionBuildingController.MainController.Airstrips [ i ].ScenarioName.Equals ( selectedScenarioName ) )
            {
                // LicenseSet is compared with Equals, so only airstrips for exactly this set are
                // kept.
                if ( MissionBuildingController.MainController.Airstrips [ i ].LicenseSet.Equals ( licenseSet ) )
                {
                    AirstripConfigs newRunway = new AirstripConfigs ();
                    newRunway.Name = MissionBuildingController.MainController.Airstrips [ i ].Name;
                    newRunway.ScenarioName = MissionBuildingController.MainController.Airstrips [ i ].ScenarioName;
                    newRunway.LicenseSet = MissionBuildingController.MainController.Airstrips [ i ].LicenseSet;
                    newRunway.Rating = MissionBuildingController.MainController.Airstrips [ i ].Rating;
                    newRunays.Add ( newRunway );
                }
            }
        }
        return newRunays;
    }

    /// <summary>
    /// Builds new GlidepathConfigs copies of each known glidepath whose scenario name and airstrip
    /// name both match. Each copy carries name, scenario, airstrip name and rating, in
    /// MissionBuildingController's order. With no match it returns an empty list.
    /// </summary>
    private List<GlidepathConfigs> RefreshGlidepathList ( string selectedScenarioName, string selectedRunwayName )
    {
        List<GlidepathConfigs> newGlidepaths = new List<GlidepathConfigs> ();
        for ( int i = 0; i < MissionBuildingController.MainController.Glidepaths.Count; i++ )
        {
            if ( MissionBuildingController.MainController.Glidepaths[i].ScenarioName.Equals (selectedScenarioName ) )
            {
                if ( MissionBuildingController.MainController.Glidepaths[i].AirstripName.Equals ( selectedRunwayName ) )
                {
                    GlidepathConfigs newGlidepath = new GlidepathConfigs ();
                    newGlidepath.Name = MissionBuildingController.MainController.Glidepaths [ i ].Name;
                    newGlidepath.ScenarioName = MissionBuildingController.MainController.Glidepaths [ i ].ScenarioName;
                    newGlidepath.AirstripName = MissionBuildingController.MainController.Glidepaths [ i ].AirstripName;
                    newGlidepath.Rating = MissionBuildingController.MainController.Glidepaths [ i ].Rating;
                    newGlidepaths.Add ( newGlidepath );
                }
            }
        }
        return newGlidepaths;
    }

    /// <summary>
    /// Rerolls the working copy's per-mission random values just before reload, so values drawn
    /// from ranges fall within the ranges as edited. Because the handlers pin both ends of a range
    /// to one value, a pinned wind range gives a WindMagnitudeMax equal to that value.
    /// </summary>
    private void RefreshCustomMissionConfigs ()
    {
        // Passenger bounds come from the license configs of the copy's license set, which is the
        // set last chosen on the aircraft slider.
        LicenseConfigs licenseConfigs = PlayerStatisticsController.MainController.GetLicenseConfigsFromSet ( customMissionConfigs.LicenseSet );

        // If the bounds are ints, the + 1 makes passengersMax reachable, because Random.Range's
        // int overload excludes its upper bound.
        customMissionConfigs.Passengers = UnityEngine.Random.Range ( licenseConfigs.passengersMin, licenseConfigs.passengersMax + 1 );
        customMissionConfigs.TriggerTimes = UnityEngine.Random.Range ( customMissionConfigs.Damage.PathTriggerRangeMin, customMissionConfigs.Damage.PathTriggerRangeMax + 1 );
        // Wind direction is drawn uniformly from 0 up to 360.
        customMissionConfigs.WindDirection = UnityEngine.Random.value * 360;
        // Engine torque direction is +1 or -1, with about even odds.
        customMissionConfigs.EngineTorqueDirection = UnityEngine.Random.value <= 0.5f ? 1f : -1f;
        // A linear draw between the wind bounds. For example, min 4, max 10 and a Random.value of
        // 0.5 give 4 + 0.5 × 6 = 7.
        customMissionConfigs.WindMagnitudeMax = customMissionConfigs.Weather.WindIntensityRangeMin + UnityEngine.Random.value * ( customMissionConfigs.Weather.WindIntensityRangeMax - customMissionConfigs.Weather.WindIntensityRangeMin );
        // Turbulence uses the same interpolation, so two pinned ends give exactly the pinned
        // value.
        customMissionConfigs.TurbulenceMagnitudeMax = customMissionConfigs.Weather.TurbulenceIntensityRangeMin + UnityEngine.Random.value * ( customMissionConfigs.Weather.TurbulenceIntensityRangeMax - customMissionConfigs.Weather.TurbulenceIntensityRangeMin );
    }

    /// <summary>
    /// The range setters share one pattern: set the controller's bounds, then place the handle last
    /// with SetSliderValue so the value is set against the new bounds. This group also sets
    /// MinSliderValue and MaxSliderValue; most setters further down leave those untouched.
    /// </summary>
    public void SetAircraftRange ( float min, float max, float current )
    {
        Controller.DebugUIController.AircraftController.MinValue = min;
        Controller.DebugUIController.AircraftController.MaxValue = max;
        Controller.DebugUIController.AircraftController.MinSliderValue = min;
        Controller.DebugUIController.AircraftController.MaxSliderValue = max;
        // Receives the LicenseSet integer value from SetupDebugUI.
        Controller.DebugUIController.AircraftController.SetSliderValue ( current );
    }

    /// <summary>
    /// Scenario positions are indices into ActiveMissionPacks, and callers pass 0 to Count - 1.
    /// </summary>
    public void SetScenarioRange ( float min, float max, float current )
    {
        Controller.DebugUIController.ScenarioController.MinValue = min;
        Controller.DebugUIController.ScenarioController.MaxValue = max;
        Controller.DebugUIController.ScenarioController.MinSliderValue = min;
        Controller.DebugUIController.ScenarioController.MaxSliderValue = max;
        Controller.DebugUIController.ScenarioController.SetSliderValue ( current );
    }

    /// <summary>
    /// Runway positions are indices into airstripConfigs. Callers pass 0 to Count - 1 and reset the
    /// current value to 0 whenever the list is rebuilt.
    /// </summary>
    public void SetRunwayRange ( float min, float max, float current )
    {
        Controller.DebugUIController.RunwayController.MinValue = min;
        Controller.DebugUIController.RunwayController.MaxValue = max;
        Controller.DebugUIController.RunwayController.MinSliderValue = min;
        Controller.DebugUIController.RunwayController.MaxSliderValue = max;
        Controller.DebugUIController.RunwayController.SetSliderValue ( current );
    }

    /// <summary>
    /// Glidepath positions are indices into glidepathConfigs, and the current value is reset to 0
    /// whenever the list is rebuilt.
    /// </summary>
    public void SetGlidepathRange ( float min, float max, float current )
    {
        Controller.DebugUIController.GlidepathController.MinValue = min;
        Controller.DebugUIController.GlidepathController.MaxValue = max;
        Controller.DebugUIController.GlidepathController.MinSliderValue = min;
        Controller.DebugUIController.GlidepathController.MaxSliderValue = max;
        Controller.DebugUIController.GlidepathController.SetSliderValue ( current );
    }

    /// <summary>
    /// Positions are SkySet integer values, from 1 to 9 as SetupWeatherDebugUI passes them.
    /// </summary>
    public void SetSkyDomeRange ( float min, float max, float current )
    {
        Controller.DebugUIController.SkyDomeController.MinValue = min;
        Controller.DebugUIController.SkyDomeController.MaxValue = max;
        Controller.DebugUIController.SkyDomeController.MinSliderValue = min;
        Controller.DebugUIController.SkyDomeController.MaxSliderValue = max;
        Controller.DebugUIController.SkyDomeController.SetSliderValue ( current );
    }

    /// <summary>
    /// Sets only MinValue and MaxValue, leaving this controller's MinSliderValue and MaxSliderValue
    /// as they were.
    /// </summary>
    public void SetEngineCooldownRange ( float min, float max, float current )
    {
        Controller.DebugUIController.EngineCooldownController.MinValue = min;
        Controller.DebugUIController.EngineCooldownController.MaxValue = max;
        Controller.DebugUIController.EngineCooldownController.SetSliderValue ( current );
    }

    /// <summary>
    /// Bounds come from the mission's torque angle range, and the value from the live engine
    /// failure.
    /// </summary>
    public void SetEngineAngleRange ( float min, float max, float current )
    {
        Controller.DebugUIController.EngineAngleController.MinValue = min;
        Controller.DebugUIController.EngineAngleController.MaxValue = max;
        Controller.DebugUIController.EngineAngleController.SetSliderValue ( current );
    }

    /// <summary>
    /// The failure toggle setters take a 0 to 1 range with a current value of exactly 0 or 1.
    /// </summary>
    public void SetFlapsFailureRange ( float min, float max, float current )
    {
        Controller.DebugUIController.FlapsFailureController.MinValue = min;
        Controller.DebugUIController.FlapsFailureController.MaxValue = max;
        Controller.DebugUIController.FlapsFailureController.MinSliderValue = min;
        Controller.DebugUIController.FlapsFailureController.MaxSliderValue = max;
        Controller.DebugUIController.FlapsFailureController.SetSliderValue ( current );
    }

    public void SetPitchFailureRange ( float min, float max, float current )
    {
        Controller.DebugUIController.PitchFailureController.MinValue = min;
        Controller.DebugUIController.PitchFailureController.MaxValue = max;
        Controller.DebugUIController.PitchFailureController.MinSliderValue = min;
        Controller.DebugUIController.PitchFailureController.MaxSliderValue = max;
        Controller.DebugUIController.PitchFailureController.SetSliderValue ( current );
    }

    public void SetRollFailureRange ( float min, float max, float current )
    {
        Controller.DebugUIController.RollFailureController.MinValue = min;
        Controller.DebugUIController.RollFailureController.MaxValue = max;
        Controller.DebugUIController.RollFailureController.MinSliderValue = min;
        Controller.DebugUIController.RollFailureController.MaxSliderValue = max;
        Controller.DebugUIController.RollFailureController.SetSliderValue ( current );
    }

    public void SetAltitudeFailureRange ( float min, float max, float current )
    {
        Controller.DebugUIController.AltitudeFailureController.MinValue = min;
        Controller.DebugUIController.AltitudeFailureController.MaxValue = max;
        Controller.DebugUIController.AltitudeFailureController.MinSliderValue = min;
        Controller.DebugUIController.AltitudeFailureController.MaxSliderValue = max;
        Controller.DebugUIController.AltitudeFailureController.SetSliderValue ( current );
    }

    public void SetWindFailureRange ( float min, float max, float current )
    {
        Controller.DebugUIController.WindFailureController.MinValue = min;
        Controller.DebugUIController.WindFailureController.MaxValue = max;
        Controller.DebugUIController.WindFailureController.MinSliderValue = min;
        Controller.DebugUIController.WindFailureController.MaxSliderValue = max;
        Controller.DebugUIController.WindFailureController.SetSliderValue ( current );
    }

    /// <summary>
    /// Sets only the bounds and the value. The duration handler pins both ends of the mission's
    /// duration range to the chosen value.
    /// </summary>
    public void SetPathFailureDurationRange ( float min, float max, float current )
    {
        Controller.DebugUIController.PathFailureDurationController.MinValue = min;
        Controller.DebugUIController.PathFailureDurationController.MaxValue = max;
        Controller.DebugUIController.PathFailureDurationController.SetSliderValue ( current );
    }

    /// <summary>
    /// pathFailureTriggerValueChanged floors the trigger value to a whole number before storing it.
    /// </summary>
    public void SetPathFailureTriggerRange ( float min, float max, float current )
    {
        Controller.DebugUIController.PathFailureTriggerController.MinValue = min;
        Controller.DebugUIController.PathFailureTriggerController.MaxValue = max;
        Controller.DebugUIController.PathFailureTriggerController.SetSliderValue ( current );
    }

    /// <summary>
    /// SetupWeatherDebugUI passes the live RenderSettings density as the starting value.
    /// </summary>
    public void SetFogDensityRange ( float min, float max, float current )
    {
        Controller.DebugUIController.FogDensityController.MinValue = min;
        Controller.DebugUIController.FogDensityController.MaxValue = max;
        Controller.DebugUIController.FogDensityController.SetSliderValue ( current );
    }

    /// <summary>
    /// Bounds come from the mission and the value from RenderSettings, so a live value outside the
    /// bounds is passed through as given.
    /// </summary>
    public void SetFogStartDistanceRange ( float min, float max, float current )
    {
        Controller.DebugUIController.FogStartDistanceController.MinValue = min;
        Controller.DebugUIController.FogStartDistanceController.MaxValue = max;
        Controller.DebugUIController.FogStartDistanceController.SetSliderValue ( current );
    }

    public void SetFogEndDistanceRange ( float min, float max, float current )
    {
        Controller.DebugUIController.FogEndDistanceController.MinValue = min;
        Controller.DebugUIController.FogEndDistanceController.MaxValue = max;
        Controller.DebugUIController.FogEndDistanceController.SetSliderValue ( current );
    }

    /// <summary>
    /// The colour channel setters receive a 0 to 255 range. The MaxValue set here is the divisor
    /// fogColorRValueChanged uses to get back to 0 to 1.
    /// </summary>
    public void SetFogColorRRange ( float min, float max, float current )
    {
        Controller.DebugUIController.FogColorRController.MinValue = min;
        Controller.DebugUIController.FogColorRController.MaxValue = max;
        Controller.DebugUIController.FogColorRController.MinSliderValue = min;
        Controller.DebugUIController.FogColorRController.MaxSliderValue = max;
        Controller.DebugUIController.FogColorRController.SetSliderValue ( current );
    }

    /// <summary>
    /// Same 0 to 255 scale; fogColorGValueChanged divides by this MaxValue.
    /// </summary>
    public void SetFogColorGRange ( float min, float max, float current )
    {
        Controller.DebugUIController.FogColorGController.MinValue = min;
        Controller.DebugUIController.FogColorGController.MaxValue = max;
        Controller.DebugUIController.FogColorGController.MinSliderValue = min;
        Controller.DebugUIController.FogColorGController.MaxSliderValue = max;
        Controller.DebugUIController.FogColorGController.SetSliderValue ( current );
    }

    /// <summary>
    /// Same 0 to 255 scale; fogColorBValueChanged divides by this MaxValue.
    /// </summary>
    public void SetFogColorBRange ( float min, float max, float current )
    {
        Controller.DebugUIController.FogColorBController.MinValue = min;
        Controller.DebugUIController.FogColorBController.MaxValue = max;
        Controller.DebugUIController.FogColorBController.MinSliderValue = min;
        Controller.DebugUIController.FogColorBController.MaxSliderValue = max;
        Controller.DebugUIController.FogColorBController.SetSliderValue ( current );
    }

    /// <summary>
    /// The starting value is the live particle count, checked against the mission's rain intensity
    /// bounds.
    /// </summary>
    public void SetRainDensityRange ( float min, float max, float current )
    {
        Controller.DebugUIController.RainDensityController.MinValue = min;
        Controller.DebugUIController.RainDensityController.MaxValue = max;
        Controller.DebugUIController.RainDensityController.SetSliderValue ( current );
    }

    /// <summary>
    /// Uses the 0/1 toggle encoding but, unlike the other toggles, sets only MinValue and MaxValue.
    /// </summary>
    public void SetGearFailureRange ( float min, float max, float current )
    {
        Controller.DebugUIController.GearFailureController.MinValue = min;
        Controller.DebugUIController.GearFailureController.MaxValue = max;
        Controller.DebugUIController.GearFailureController.SetSliderValue ( current );
    }

    /// <summary>
    /// The starting value is WeatherController's current turbulence delay.
    /// </summary>
    public void SetTurbulenceDelayRange ( float min, float max, float current )
    {
        Controller.DebugUIController.TurbulenceDelayController.MinValue = min;
        Controller.DebugUIController.TurbulenceDelayController.MaxValue = max;
        Controller.DebugUIController.TurbulenceDelayController.SetSliderValue ( current );
    }

    /// <summary>
    /// The minimum and maximum intensity sliders are separate controls, and each handler writes
    /// only its own end of the intensity range.
    /// </summary>
    public void SetTurbulenceMinimumIntensityRange ( float min, float max, float current )
    {
        Controller.DebugUIController.TurbulenceMinimumIntensityController.MinValue = min;
        Controller.DebugUIController.TurbulenceMinimumIntensityController.MaxValue = max;
        Controller.DebugUIController.TurbulenceMinimumIntensityController.SetSliderValue ( current );
    }

    public void SetTurbulenceMaximumIntensityRange ( float min, float max, float current )
    {
        Controller.DebugUIController.TurbulenceMaximumIntensityController.MinValue = min;
        Controller.DebugUIController.TurbulenceMaximumIntensityController.MaxValue = max;
        Controller.DebugUIController.TurbulenceMaximumIntensityController.SetSliderValue ( current );
    }

    /// <summary>
    /// The starting value is WeatherController's current turbulence duration.
    /// </summary>
    public void SetTurbulenceDurationRange ( float min, float max, float current )
    {
        Controller.DebugUIController.TurbulenceDurationController.MinValue = min;
        Controller.DebugUIController.TurbulenceDurationController.MaxValue = max;
        Controller.DebugUIController.TurbulenceDurationController.SetSliderValue ( current );
    }

    public void SetWindIntensityRange ( float min, float max, float current )
    {
        Controller.DebugUIController.WindIntensityController.MinValue = min;
        Controller.DebugUIController.WindIntensityController.MaxValue = max;
        Controller.DebugUIController.WindIntensityController.SetSliderValue ( current );
    }

    /// <summary>
    /// Bounds come from the mission's wind zone bottom range; the value is the live bad-weather
    /// zone bottom.
    /// </summary>
    public void SetWindZoneBottomRange ( float min, float max, float current )
    {
        Controller.DebugUIController.WindZoneBottomController.MinValue = min;
        Controller.DebugUIController.WindZoneBottomController.MaxValue = max;
        Controller.DebugUIController.WindZoneBottomController.SetSliderValue ( current );
    }

    /// <summary>
    /// Bounds come from the mission's wind zone top range; the value is the live bad-weather zone
    /// top.
    /// </summary>
    public void SetWindZoneTopRange ( float min, float max, float current )
    {
        Controller.DebugUIController.WindZoneTopController.MinValue = min;
        Controller.DebugUIController.WindZoneTopController.MaxValue = max;
        Controller.DebugUIController.WindZoneTopController.SetSliderValue ( current );
    }

    /// <summary>
    /// Takes the fixed 0 to 2 range passed in by SetupPanicSystemDebugUI.
    /// </summary>
    public void SetJerkFactorRange ( float min, float max, float current )
    {
        Controller.DebugUIController.JerkFactorController.MinValue = min;
        Controller.DebugUIController.JerkFactorController.MaxValue = max;
        Controller.DebugUIController.JerkFactorController.SetSliderValue ( current );
    }

    public void SetTimeToIncreaseRange ( float min, float max, float current )
    {
        Controller.DebugUIController.TimeToIncreaseController.MinValue = min;
        Controller.DebugUIController.TimeToIncreaseController.MaxValue = max;
        Controller.DebugUIController.TimeToIncreaseController.SetSliderValue ( current );
    }

    public void SetTimeToCalmDownRange ( float min, float max, float current )
    {
        Controller.DebugUIController.TimeToCalmDownController.MinValue = min;
        Controller.DebugUIController.TimeToCalmDownController.MaxValue = max;
        Controller.DebugUIController.TimeToCalmDownController.SetSliderValue ( current );
    }

    /// <summary>
    /// The up-down and left-right panic factors both use fixed 0 to 2 ranges.
    /// </summary>
    public void SetUpDownRange ( float min, float max, float current )
    {
        Controller.DebugUIController.UpDownController.MinValue = min;
        Controller.DebugUIController.UpDownController.MaxValue = max;
        Controller.DebugUIController.UpDownController.SetSliderValue ( current );
    }

    public void SetLeftRightRange ( float min, float max, float current )
    {
        Controller.DebugUIController.LeftRightController.MinValue = min;
        Controller.DebugUIController.LeftRightController.MaxValue = max;
        Controller.DebugUIController.LeftRightController.SetSliderValue ( current );
    }

    /// <summary>
    /// The three smoothing time setters all take 0 to 3 from SetupCameraDebugUI, and their handlers
    /// apply values only to the live camera controller.
    /// </summary>
    public void SetCameraRotationXSmoothTimeRange ( float min, float max, float current )
    {
        Controller.DebugUIController.RotationXSmoothTimeController.MinValue = min;
        Controller.DebugUIController.RotationXSmoothTimeController.MaxValue = max;
        Controller.DebugUIController.RotationXSmoothTimeController.SetSliderValue ( current );
    }

    public void SetCameraRotationYSmoothTimeRange ( float min, float max, float current )
    {
        Controller.DebugUIController.RotationYSmoothTimeController.MinValue = min;
        Controller.DebugUIController.RotationYSmoothTimeController.MaxValue = max;
        Controller.DebugUIController.RotationYSmoothTimeController.SetSliderValue ( current );
    }

    public void SetCameraRotationZSmoothTimeRange ( float min, float max, float current )
    {
        Controller.DebugUIController.RotationZSmoothTimeController.MinValue = min;
        Controller.DebugUIController.RotationZSmoothTimeController.MaxValue = max;
        Controller.DebugUIController.RotationZSmoothTimeController.SetSliderValue ( current );
    }

    /// <summary>
    /// Button handlers stay attached from OnGameplayStarted to OnGameplayEnded. This list must
    /// match EndListeningToDebugUIEvents one for one, because adding a handler twice makes it run
    /// twice per press.
    /// </summary>
    private void BeginListeningToDebugUIEvents()
    {
        Controller.DebugUIController.DebugButtonDidPress          += DebugButtonPressed;
        Controller.DebugUIController.BackButtonDidPress           += BackButtonPressed;
        Controller.DebugUIController.ReloadButtonDidPress         += ReloadButtonPressed;

        // The camera position buttons change the airplane's external camera offset in steps of 1.
        Controller.DebugUIController.CameraPositionLeftButtonDidPress       += CameraPositionLeftButtonPressed;
        Controller.DebugUIController.CameraPositionRightButtonDidPress      += CameraPositionRightButtonPressed;
        Controller.DebugUIController.CameraPositionUpButtonDidPress         += CameraPositionUpButtonPressed;
        Controller.DebugUIController.CameraPositionDownButtonDidPress       += CameraPositionDownButtonPressed;
        Controller.DebugUIController.CameraPositionForwardButtonDidPress    += CameraPositionForwardButtonPressed;
        Controller.DebugUIController.CameraPositionBackwardButtonDidPress   += CameraPositionBackwardButtonPressed;

        // The look-at buttons move the camera's look-at target in steps of 0.5.
        Controller.DebugUIController.CameraLookatLeftButtonDidPress       += CameraLookatLeftButtonPressed;
        Controller.DebugUIController.CameraLookatRightButtonDidPress      += CameraLookatRightButtonPressed;
        Controller.DebugUIController.CameraLookatUpButtonDidPress         += CameraLookatUpButtonPressed;
        Controller.DebugUIController.CameraLookatDownButtonDidPress       += CameraLookatDownButtonPressed;
        Controller.DebugUIController.CameraLookatForwardButtonDidPress    += CameraLookatForwardButtonPressed;
        Controller.DebugUIController.CameraLookatBackwardButtonDidPress   += CameraLookatBackwardButtonPressed;
    }

    /// <summary>
    /// Undoes each subscription made in BeginListeningToDebugUIEvents, so no button handler
    /// outlives the gameplay session.
    /// </summary>
    private void EndListeningToDebugUIEvents()
    {
        Controller.DebugUIController.DebugButtonDidPress          -= DebugButtonPressed;
        Controller.DebugUIController.BackButtonDidPress           -= BackButtonPressed;
        Controller.DebugUIController.ReloadButtonDidPress         -= ReloadButtonPressed;

        Controller.DebugUIController.CameraPositionLeftButtonDidPress       -= CameraPositionLeftButtonPressed;
        Controller.DebugUIController.CameraPositionRightButtonDidPress      -= CameraPositionRightButtonPressed;
        Controller.DebugUIController.CameraPositionUpButtonDidPress         -= CameraPositionUpButtonPressed;
        Controller.DebugUIController.CameraPositionDownButtonDidPress       -= CameraPositionDownButtonPressed;
        Controller.DebugUIController.CameraPositionForwardButtonDidPress    -= CameraPositionForwardButtonPressed;
        Controller.DebugUIController.CameraPositionBackwardButtonDidPress   -= CameraPositionBackwardButtonPressed;

        Controller.DebugUIController.CameraLookatLeftButtonDidPress       -= CameraLookatLeftButtonPressed;
        Controller.DebugUIController.CameraLookatRightButtonDidPress      -= CameraLookatRightButtonPressed;
        Controller.DebugUIController.CameraLookatUpButtonDidPress         -= CameraLookatUpButtonPressed;
        Controller.DebugUIController.CameraLookatDownButtonDidPress       -= CameraLookatDownButtonPressed;
        Controller.DebugUIController.CameraLookatForwardButtonDidPress    -= CameraLookatForwardButtonPressed;
        Controller.DebugUIController.CameraLookatBackwardButtonDidPress   -= CameraLookatBackwardButtonPressed;
    }

    /// <summary>
    /// Attaches one handler per slider. Callers detach first: C# event += does not check for an
    /// existing subscription, so a second attach would run each handler twice per change.
    /// </summary>
    private void BeginListeningToDebugUISliderEvents ()
    {
        DebugUIController controller = Controller.DebugUIController;

        // The first four sliders select aircraft, scenario, runway and glidepath. Their handlers
        // rebuild dependent lists and call DebugUIController.SetupUI.
        controller.AircraftController.SliderValueDidChange                  += aircraftValueChanged;
        controller.ScenarioController.SliderValueDidChange                  += scenarioValueChanged;
        controller.RunwayController.SliderValueDidChange                    += runwayValueChanged;
        controller.GlidepathController.SliderValueDidChange                 += glidepathValueChanged;
        controller.EngineCooldownController.SliderValueDidChange            += engineCooldownValueChanged;
        controller.EngineAngleController.SliderValueDidChange               += engineAngleValueChanged;
        controller.FlapsFailureController.SliderValueDidChange              += flapsFailureValueChanged;
        controller.PitchFailureController.SliderValueDidChange              += pitchFailureValueChanged;
        controller.RollFailureController.SliderValueDidChange              += rollFailureValueChanged;
        controller.AltitudeFailureController.SliderValueDidChange           += altitudeFailureValueChanged;
        controller.WindFailureController.SliderValueDidChange               += windFailureValueChanged;
        controller.PathFailureDurationController.SliderValueDidChange       += pathFailureDurationValueChanged;
        controller.PathFailureTriggerController.SliderValueDidChange        += pathFailureTriggerValueChanged;
        controller.FogDensityController.SliderValueDidChange                += fogDensityValueChanged;
        controller.FogStartDistanceController.SliderValueDidChange          += fogStartDistanceValueChanged;
        controller.FogEndDistanceController.SliderValueDidChange            += fogEndDistanceValueChanged;
        controller.FogColorRController.SliderValueDidChange                 += fogColorRValueChanged;
        controller.FogColorGController.SliderValueDidChange                 += fogColorGValueChanged;
        controller.FogColorBController.SliderValueDidChange                 += fogColorBValueChanged;
        controller.SkyDomeController.SliderValueDidChange                   += skyDomeValueChanged;
        controller.RainDensityController.SliderValueDidChange               += rainDensityValueChanged;
        controller.GearFailureController.SliderValueDidChange               += gearFailureValueChanged;
        controller.TurbulenceDelayController.SliderValueDidChange           += turbulenceDelayValueChanged;
        controller.TurbulenceDurationController.SliderValueDidChange        += turbulenceDurationValueChanged;
        controller.TurbulenceMinimumIntensityController.SliderValueDidChange+= turbulenceIntensityMinValueChanged;
        controller.TurbulenceMaximumIntensityController.SliderValueDidChange+= turbulenceIntensityMaxValueChanged;
        controller.WindIntensityController.SliderValueDidChange             += windIntensityValueChanged;
        controller.WindZoneTopController.SliderValueDidChange               += windZoneTopValueChanged;
        controller.WindZoneBottomController.SliderValueDidChange            += windZoneBottomValueChanged;
        controller.JerkFactorController.SliderValueDidChange                += jerkFactorValueChanged;
        controller.TimeToIncreaseController.SliderValueDidChange            += timeToIncreaseValueChanged;
        controller.TimeToCalmDownController.SliderValueDidChange            += timeToCalmDownValueChanged;
        controller.UpDownController.SliderValueDidChange                    += upDownValueChanged;
        controller.LeftRightController.SliderValueDidChange                 += leftRightValueChanged;
        controller.RotationXSmoothTimeController.SliderValueDidChange       += rotationXSmoothTimeValueChanged;
        controller.RotationYSmoothTimeController.SliderValueDidChange       += rotationYSmoothTimeValueChanged;
        controller.RotationZSmoothTimeController.SliderValueDidChange       += rotationZSmoothTimeValueChanged;

        // The autopilot and airplane sliders write straight into live components. Their handlers
        // check that the component exists first.
        controller.DistanceTakeoffController.SliderValueDidChange += DistanceTakeoffValueChanged;
        controller.DistanceLandingController.SliderValueDidChange += DistanceLandingValueChanged;
        controller.DistanceMaxController.SliderValueDidChange += DistanceMaxValueDidChange;
        controller.DistanceManualController.SliderValueDidChange += DistanceManualValueChanged;
        controller.DistanceManualMaxController.SliderValueDidChange += DistanceManualMaxValueDidChange;
        controller.DistanceIncrementController.SliderValueDidChange += DistanceIncrementValueDidChange;
        controller.RotationManualController.SliderValueDidChange += RotationManualValueChanged;
        controller.AccelerometerScaleXController.SliderValueDidChange += AccelerometerScaleXValueChanged;
        controller.AccelerometerScaleYController.SliderValueDidChange += AccelerometerScaleYValueChanged;
        controller.LookAheadVerticalMinController.SliderValueDidChange += LookAheadVerticalMinValueChanged;
        controller.LookAheadHorizontalMinController.SliderValueDidChange += LookAheadHorizontalMinValueChanged;
        controller.LookAheadVerticalMaxController.SliderValueDidChange += LookAheadVerticalMaxValueChanged;
        controller.LookAheadHorizontalMaxController.SliderValueDidChange += LookAheadHorizontalMaxValueChanged;
        controller.MassController.SliderValueDidChange += MassValueChanged;
        controller.EngineForceController.SliderValueDidChange += EngineForceValueChanged;
        controller.BrakesController.SliderValueDidChange += BrakesValueChanged;
        controller.MaxReverseController.SliderValueDidChange += MaxReverseValueChanged;
        controller.ReverseIncrementController.SliderValueDidChange += ReverseIncrementValueChanged;
        controller.SpeedMassMultiplierController.SliderValueDidChange += SpeedMassMultiplierValueChanged;
        controller.PreLandingTimeController.SliderValueDidChange += PreLandingTimeValueChanged;
        controller.PreLandingMassMultiplierController.SliderValueDidChange += PreLandingMassMultiplierValueChanged;
        controller.FlapsFailureMassMultiplierController.SliderValueDidChange += FlapsFailureMassMultiplierValueChanged;
        controller.StallMassThresholdController.SliderValueDidChange += StallMassThresholdValueChanged;
        controller.SpeedMassMinThresholdController.SliderValueDidChange += SpeedMassMinThresholdValueChanged;
        controller.SpeedMassMaxThresholdController.SliderValueDidChange += SpeedMassMaxThresholdValueChanged;
        controller.LiftFactorController.SliderValueDidChange += LiftFactorValueChanged;
        controller.EngineSteerFactorController.SliderValueDidChange += EngineSteerFactorValueChanged;
    }

    /// <summary>
    /// Detaches the same handlers that BeginListeningToDebugUISliderEvents attaches. The order
    /// differs, which does not matter for removal.
    /// </summary>
    private void EndListeningToDebugUISliderEvents()
    {
        DebugUIController controller = Controller.DebugUIController;

        controller.AircraftController.SliderValueDidChange                  -= aircraftValueChanged;
        controller.ScenarioController.SliderValueDidChange                  -= scenarioValueChanged;
        controller.RunwayController.SliderValueDidChange                    -= runwayValueChanged;
        controller.GlidepathController.SliderValueDidChange                 -= glidepathValueChanged;
        controller.FogStartDistanceController.SliderValueDidChange          -= fogStartDistanceValueChanged;
        controller.FogEndDistanceController.SliderValueDidChange            -= fogEndDistanceValueChanged;
        controller.FogColorRController.SliderValueDidChange                 -= fogColorRValueChanged;
        controller.FogColorGController.SliderValueDidChange                 -= fogColorGValueChanged;
        controller.FogColorBController.SliderValueDidChange                 -= fogColorBValueChanged;
        controller.SkyDomeController.SliderValueDidChange                   -= skyDomeValueChanged;
        controller.EngineCooldownController.SliderValueDidChange            -= engineCooldownValueChanged;
        controller.EngineAngleController.SliderValueDidChange               -= engineAngleValueChanged;
        controller.FlapsFailureController.SliderValueDidChange              -= flapsFailureValueChanged;
        controller.PitchFailureController.SliderValueDidChange              -= pitchFailureValueChanged;
        controller.RollFailureController.SliderValueDidChange               -= rollFailureValueChanged;
        controller.AltitudeFailureController.SliderValueDidChange           -= altitudeFailureValueChanged;
        controller.WindFailureController.SliderValueDidChange               -= windFailureValueChanged;
        controller.PathFailureTriggerController.SliderValueDidChange        -= pathFailureTriggerValueChanged;
        controller.PathFailureDurationController.SliderValueDidChange       -= pathFailureDurationValueChanged;
        controller.FogDensityController.SliderValueDidChange                -= fogDensityValueChanged;
        controller.RainDensityController.SliderValueDidChange               -= rainDensityValueChanged;
        controller.GearFailureController.SliderValueDidChange               -= gearFailureValueChanged;
        controller.TurbulenceDelayController.SliderValueDidChange           -= turbulenceDelayValueChanged;
        controller.TurbulenceDurationController.SliderValueDidChange        -= turbulenceDurationValueChanged;
        controller.TurbulenceMinimumIntensityController.SliderValueDidChange-= turbulenceIntensityMinValueChanged;
        controller.TurbulenceMaximumIntensityController.SliderValueDidChange-= turbulenceIntensityMaxValueChanged;

        controller.WindIntensityController.SliderValueDidChange             -= windIntensityValueChanged;
        controller.WindZoneTopController.SliderValueDidChange               -= windZoneTopValueChanged;
        controller.WindZoneBottomController.SliderValueDidChange            -= windZoneBottomValueChanged;
        controller.JerkFactorController.SliderValueDidChange                -= jerkFactorValueChanged;
        controller.TimeToIncreaseController.SliderValueDidChange            -= timeToIncreaseValueChanged;
        controller.TimeToCalmDownController.SliderValueDidChange            -= timeToCalmDownValueChanged;
        controller.UpDownController.SliderValueDidChange                    -= upDownValueChanged;
        controller.LeftRightController.SliderValueDidChange                 -= leftRightValueChanged;
        controller.RotationXSmoothTimeController.SliderValueDidChange       -= rotationXSmoothTimeValueChanged;
        controller.RotationYSmoothTimeController.SliderValueDidChange       -= rotationYSmoothTimeValueChanged;
        controller.RotationZSmoothTimeController.SliderValueDidChange       -= rotationZSmoothTimeValueChanged;

        controller.DistanceTakeoffController.SliderValueDidChange -= DistanceTakeoffValueChanged;
        controller.DistanceLandingController.SliderValueDidChange -= DistanceLandingValueChanged;
        controller.DistanceMaxController.SliderValueDidChange -= DistanceMaxValueDidChange;
        controller.DistanceManualController.SliderValueDidChange -= DistanceManualValueChanged;
        controller.DistanceManualMaxController.SliderValueDidChange -= DistanceManualMaxValueDidChange;
        controller.DistanceIncrementController.SliderValueDidChange -= DistanceIncrementValueDidChange;
        controller.RotationManualController.SliderValueDidChange -= RotationManualValueChanged;
        controller.AccelerometerScaleXController.SliderValueDidChange -= AccelerometerScaleXValueChanged;
        controller.AccelerometerScaleYController.SliderValueDidChange -= AccelerometerScaleYValueChanged;
        controller.LookAheadVerticalMinController.SliderValueDidChange -= LookAheadVerticalMinValueChanged;
        controller.LookAheadHorizontalMinController.SliderValueDidChange -= LookAheadHorizontalMinValueChanged;
        controller.LookAheadVerticalMaxController.SliderValueDidChange -= LookAheadVerticalMaxValueChanged;
        controller.LookAheadHorizontalMaxController.SliderValueDidChange -= LookAheadHorizontalMaxValueChanged;
        controller.MassController.SliderValueDidChange -= MassValueChanged;
        controller.EngineForceController.SliderValueDidChange -= EngineForceValueChanged;
        controller.BrakesController.SliderValueDidChange -= BrakesValueChanged;
        controller.MaxReverseController.SliderValueDidChange -= MaxReverseValueChanged;
        controller.ReverseIncrementController.SliderValueDidChange -= ReverseIncrementValueChanged;
        controller.SpeedMassMultiplierController.SliderValueDidChange -= SpeedMassMultiplierValueChanged;
        controller.PreLandingTimeController.SliderValueDidChange -= PreLandingTimeValueChanged;
        controller.PreLandingMassMultiplierController.SliderValueDidChange -= PreLandingMassMultiplierValueChanged;
        controller.FlapsFailureMassMultiplierController.SliderValueDidChange -= FlapsFailureMassMultiplierValueChanged;
        controller.StallMassThresholdController.SliderValueDidChange -= StallMassThresholdValueChanged;
        controller.SpeedMassMinThresholdController.SliderValueDidChange -= SpeedMassMinThresholdValueChanged;
        controller.SpeedMassMaxThresholdController.SliderValueDidChange -= SpeedMassMaxThresholdValueChanged;
        controller.LiftFactorController.SliderValueDidChange -= LiftFactorValueChanged;
        controller.EngineSteerFactorController.SliderValueDidChange -= EngineSteerFactorValueChanged;
    }

    /// <summary>
    /// Toggles the panel. The slider handlers are always detached first, so reopening never doubles
    /// them. On opening they are reattached, the working copy and sliders are rebuilt, and the
    /// aircraft view is hidden. On closing they stay detached.
    /// </summary>
    private void DebugButtonPressed ( DebugUIController sender )
    {
        EndListeningToDebugUISliderEvents ();

        // activeSelf reads the root's own active flag, so a hidden root means this press opens the
        // panel.
        bool show = !Controller.DebugUIController.DebugRoot.activeSelf;

        if ( show )
        {
            // The handlers are attached before SetupDebugUI, so any slider events raised while it
            // fills the sliders reach the handlers. SetupDebugUI takes the new working copy as its
            // first step.
            BeginListeningToDebugUISliderEvents ();
            SetupDebugUI ();
            Controller.DebugUIController.AircraftRoot.gameObject.SetActive ( false );
        }

        Controller.DebugUIController.DebugRoot.SetActive ( show );
    }

    private void BackButtonPressed ( DebugUIController sender )
    {
        // Discards the edits. The next open takes a new copy of the selected mission in
        // SetupDebugUI.
        customMissionConfigs = null;
        Controller.DebugUIController.DebugRoot.SetActive ( false );
        Controller.DebugUIController.AircraftRoot.gameObject.SetActive ( true );
    }

    /// <summary>
    /// Applies the edits: unpauses, stops the running gameplay, and rerolls the copy's random
    /// values. It then puts the copy in place of the selected mission in the mission list, sets it
    /// as MissionSelected, and loads it.
    /// </summary>
    private void ReloadButtonPressed ( DebugUIController sender )
    {
        Controller.Pause = false;
        Controller.StopGameplayBehaviour ();

        // The reroll happens before the copy is stored and loaded, so the loaded mission carries
        // values drawn from the edited ranges.
        RefreshCustomMissionConfigs ();

        // Finds the selected mission with Equals and swaps in the copy at that index. Only the
        // first match is replaced. If nothing matches, the list stays unchanged, while
        // MissionSelected is still set below.
        for ( int i = 0; i < MissionBuildingController.MainController.Missions.Count; i++ )
        {
            MissionConfigs m = MissionBuildingController.MainController.Missions[i];
            if ( m.Equals ( MissionBuildingController.MainController.MissionSelected ) )
            {
                 MissionBuildingController.MainController.Missions[i] = customMissionConfigs;
                 break;
            }
        }

        // Because missionConfigs reads MissionSelected, the loaded copy becomes the baseline for
        // the next SetupDebugUI and for the handlers' early-return checks.
        MissionBuildingController.MainController.MissionSelected = customMissionConfigs;
        GameplayLoader.MainLoader.LoadMission ( customMissionConfigs );
    }

    private void CameraPositionLeftButtonPressed ( DebugUIController sender )
    {
        // Left and right change the X offset by 1. The camera is moved at once and the label is
        // rewritten with the new value.
        Controller.AirplaneController.CameraExternalOffsetX--;
        Controller.InGameCameraController.UpdateCameraImmediatly ( Controller.AirplaneController );
        sender.CameraPositionLabelX.text = "Camera Position X: " + Controller.AirplaneController.CameraExternalOffsetX;
    }

    private void CameraPositionRightButtonPressed ( DebugUIController sender )
    {
        Controller.AirplaneController.CameraExternalOffsetX++;
        Controller.InGameCameraController.UpdateCameraImmediatly ( Controller.AirplaneController );
        sender.CameraPositionLabelX.text = "Camera Position X: " + Controller.AirplaneController.CameraExternalOffsetX;
    }

    private void CameraPositionUpButtonPressed ( DebugUIController sender )
    {
        // Up and down change the Y offset by 1, then move the camera immediately.
        Controller.AirplaneController.CameraExternalOffsetY++;
        Controller.InGameCameraController.UpdateCameraImmediatly ( Controller.AirplaneController );
        sender.CameraPositionLabelY.text = "Camera Position Y: " + Controller.AirplaneController.CameraExternalOffsetY;
    }

    private void CameraPositionDownButtonPressed ( DebugUIController sender )
    {
        Controller.AirplaneController.CameraExternalOffsetY--;
        Controller.InGameCameraController.UpdateCameraImmediatly ( Controller.AirplaneController );
        sender.CameraPositionLabelY.text = "Camera Position Y: " + Controller.AirplaneController.CameraExternalOffsetY;
    }

    private void CameraPositionForwardButtonPressed ( DebugUIController sender )
    {
        // Forward lowers the Z offset and backward raises it. The look-at buttons do the opposite,
        // raising local z for forward.
        Controller.AirplaneController.CameraExternalOffsetZ--;
        Controller.InGameCameraController.UpdateCameraImmediatly ( Controller.AirplaneController );
        sender.CameraPositionLabelZ.text = "Camera Position Z: " + Controller.AirplaneController.CameraExternalOffsetZ;
    }

    private void CameraPositionBackwardButtonPressed ( DebugUIController sender )
    {
        Controller.AirplaneController.CameraExternalOffsetZ++;
        Controller.InGameCameraController.UpdateCameraImmediatly ( Controller.AirplaneController );
        sender.CameraPositionLabelZ.text = "Camera Position Z: " + Controller.AirplaneController.CameraExternalOffsetZ;
    }


    private void CameraLookatUpButtonPressed ( DebugUIController sender )
    {
        // localPosition returns a Vector3 copy, so the vector is rebuilt and assigned back. Here
        // only y rises, by 0.5.
        Transform t = Controller.InGameCameraController.CameraTargetLookAt;
        t.localPosition = new Vector3 ( t.localPosition.x, t.localPosition.y + 0.5f, t.localPosition.z );
        Controller.InGameCameraController.UpdateCameraImmediatly ( Controller.AirplaneController );
        sender.CameraLookatLabelY.text = "Camera Target LookAt Y: " + t.localPosition.y ;
    }

    private void CameraLookatDownButtonPressed ( DebugUIController sender )
    {
        Transform t = Controller.InGameCameraController.CameraTargetLookAt;
        // Lowers the look-at target's local y by 0.5, leaving x and z as they were.
        t.localPosition = new Vector3 ( t.localPosition.x, t.localPosition.y - 0.5f, t.localPosition.z );
        Controller.InGameCameraController.UpdateCameraImmediatly ( Controller.AirplaneController );
        sender.CameraLookatLabelY.text = "Camera Target LookAt Y: " + t.localPosition.y ;
    }

    private void CameraLookatLeftButtonPressed ( DebugUIController sender )
    {
        Transform t = Controller.InGameCameraController.CameraTargetLookAt;
        // Lowers local x by 0.5. The right button raises it by the same step.
        t.localPosition = new Vector3 ( t.localPosition.x - 0.5f, t.localPosition.y, t.localPosition.z );
        Controller.InGameCameraController.UpdateCameraImmediatly ( Controller.AirplaneController);
        sender.CameraLookatLabelX.text = "Camera Target LookAt X: " + t.localPosition.x ;
    }

    private void CameraLookatRightButtonPressed ( DebugUIController sender )
    {
        Transform t = Controller.InGameCameraController.CameraTargetLookAt;
        t.localPosition = new Vector3 ( t.localPosition.x + 0.5f, t.localPosition.y, t.localPosition.z );
        Controller.InGameCameraController.UpdateCameraImmediatly ( Controller.AirplaneController );
        sender.CameraLookatLabelX.text = "Camera Target LookAt X: " + t.localPosition.x ;
    }

    private void CameraLookatForwardButtonPressed ( DebugUIController sender )
    {
        Transform t = Controller.InGameCameraController.CameraTargetLookAt;
        // Raises local z by 0.5. The backward button lowers it by the same step.
        t.localPosition = new Vector3 ( t.localPosition.x, t.localPosition.y, t.localPosition.z + 0.5f );
        Controller.InGameCameraController.UpdateCameraImmediatly ( Controller.AirplaneController );
        sender.CameraLookatLabelZ.text = "Camera Target LookAt Z: " + t.localPosition.z ;
    }

    private void CameraLookatBackwardButtonPressed ( DebugUIController sender )
    {
        Transform t = Controller.InGameCameraController.CameraTargetLookAt;
        t.localPosition = new Vector3 ( t.localPosition.x, t.localPosition.y, t.localPosition.z - 0.5f );
        Controller.InGameCameraController.UpdateCameraImmediatly ( Controller.AirplaneController );
        sender.CameraLookatLabelZ.text = "Camera Target LookAt Z: " + t.localPosition.z ;
    }

    /// <summary>
    /// Casts the slider position back to a LicenseSet, so position 2 gives the enum member whose
    /// value is 2. The title shows the aircraft name and the set, and it is updated even when
    /// nothing else changes.
    /// </summary>
    private void aircraftValueChanged ( DebugUISliderController sender )
    {
        LicenseSet licenseSet = ( LicenseSet )( int )sender.CurrentValue;
        string title = PlayerStatisticsController.MainController.GetAircraftNameFromLicense ( licenseSet );
        Controller.DebugUIController.AircraftController.Title = title + " " + licenseSet;

        // Returns early only when the position matches both the selected mission and the copy, for
        // example when the slider is back at its starting value before any aircraft edit.
        if ( licenseSet.Equals ( missionConfigs.LicenseSet ) && licenseSet.Equals ( customMissionConfigs.LicenseSet ) )
        {
            return;
        }
        customMissionConfigs.LicenseSet = licenseSet;

        // SetupUI runs with the slider handlers detached, so slider changes it makes do not
        // re-enter these handlers. They are reattached right after.
        EndListeningToDebugUISliderEvents ();
        Controller.DebugUIController.SetupUI ();
        BeginListeningToDebugUISliderEvents ();
    }

    private void scenarioValueChanged ( DebugUISliderController sender )
    {
        // The slider position indexes ActiveMissionPacks, the same list SetupSceneryDebugUI used
        // to find the starting position.
        MissionPackSet mSet = GameConstants.MainConstants.ActiveMissionPacks [ ( int )sender.CurrentValue ];
        string title = mSet.ToString ();
        Controller.DebugUIController.ScenarioController.Title = title;
        if ( title.Equals ( missionConfigs.Scenario.Name ) && title.Equals ( customMissionConfigs.Scenario.Name ) )
        {
            return;
        }
        // Changing the scenario rebuilds the runway list for the copy's license set and the
        // glidepath list for the first runway. It then resets both sliders to position 0.
        customMissionConfigs.Scenario.Name = title;

        airstripConfigs = RefreshRunwayList ( title, customMissionConfigs.LicenseSet );
        // Needs at least one airstrip for the new scenario and license set, because
        // airstripConfigs[0] throws on an empty list.
        glidepathConfigs = RefreshGlidepathList ( title, airstripConfigs [ 0 ].Name );

        SetRunwayRange ( 0, airstripConfigs.Count-1, 0 );
        SetGlidepathRange ( 0, glidepathConfigs.Count-1, 0 );

        EndListeningToDebugUISliderEvents ();
        Controller.DebugUIController.SetupUI ();
        BeginListeningToDebugUISliderEvents ();
    }

    private void runwayValueChanged ( DebugUISliderController sender )
    {
        // Convert.ToInt32 rounds to the nearest integer, with ties to even, while the (int) casts
        // elsewhere truncate. For example, 1.6 picks index 2 here but index 1 with a cast.
        AirstripConfigs ac = airstripConfigs [ Convert.ToInt32 ( sender.CurrentValue ) ];
        Controller.DebugUIController.RunwayController.Title = ac.Name;
        customMissionConfigs.Scenario.AirstripName = ac.Name;

        // The chosen runway's names rebuild the glidepath list, and the glidepath slider goes back
        // to the first entry.
        glidepathConfigs = RefreshGlidepathList ( ac.ScenarioName, ac.Name );
        SetGlidepathRange ( 0, glidepathConfigs.Count-1, 0 );

        EndListeningToDebugUISliderEvents ();
        Controller.DebugUIController.SetupUI ();
        BeginListeningToDebugUISliderEvents ();
    }

    private void glidepathValueChanged ( DebugUISliderController sender )
    {
        // A truncating cast; the position is an index into glidepathConfigs.
        GlidepathConfigs gc = glidepathConfigs [ ( int )sender.CurrentValue ];
        Controller.DebugUIController.GlidepathController.Title = gc.Name;
        customMissionConfigs.Scenario.GlidepathName = gc.Name;

        EndListeningToDebugUISliderEvents ();
        Controller.DebugUIController.SetupUI ();
        BeginListeningToDebugUISliderEvents ();
    }

    /// <summary>
    /// Pins the cooldown range to one value by setting both ends to it, so any value between the
    /// ends is that value.
    /// </summary>
    private void engineCooldownValueChanged ( DebugUISliderController sender )
    {
        customMissionConfigs.Damage.EngineTorqueCooldownRangeMin = sender.CurrentValue;
        customMissionConfigs.Damage.EngineTorqueCooldownRangeMax = sender.CurrentValue;
    }

    private void engineAngleValueChanged ( DebugUISliderController sender )
    {
        // Pins both ends of the torque angle range to the chosen value.
        customMissionConfigs.Damage.EngineTorqueAngleRangeMin = sender.CurrentValue;
        customMissionConfigs.Damage.EngineTorqueAngleRangeMax = sender.CurrentValue;
    }

    private void flapsFailureValueChanged ( DebugUISliderController sender )
    {
        // Any nonzero position turns the failure on. The title shows True or False from bool's
        // ToString.
        customMissionConfigs.Damage.Flaps = !( sender.CurrentValue == 0f );
        Controller.DebugUIController.FlapsFailureController.Title = "Flaps failure : [" + (customMissionConfigs.Damage.Flaps) + "]";
    }

    private void pitchFailureValueChanged ( DebugUISliderController sender )
    {
        // Same toggle rule for the pitch display: 0 is off, any other value is on.
        customMissionConfigs.Damage.PitchDisplay = !( sender.CurrentValue == 0f );
        Controller.DebugUIController.PitchFailureController.Title = "Pitch Display failure : [" + (customMissionConfigs.Damage.PitchDisplay) + "]";
    }

    private void rollFailureValueChanged ( DebugUISliderController sender )
    {
        customMissionConfigs.Damage.RollDisplay = !( sender.CurrentValue == 0f );
        Controller.DebugUIController.RollFailureController.Title = "Roll Display failure : [" + (customMissionConfigs.Damage.RollDisplay) + "]";
    }

    private void altitudeFailureValueChanged ( DebugUISliderController sender )
    {
        customMissionConfigs.Damage.AltitudeIndicator = !( sender.CurrentValue == 0f );
        Controller.DebugUIController.AltitudeFailureController.Title = "Altitude Indicator failure : [" + (customMissionConfigs.Damage.AltitudeIndicator) + "]";
    }

    private void windFailureValueChanged ( DebugUISliderController sender )
    {
        customMissionConfigs.Damage.WindIndicator = !( sender.CurrentValue == 0f );
        Controller.DebugUIController.WindFailureController.Title = "Wind Indicator failure : [" + (customMissionConfigs.Damage.WindIndicator) + "]";
    }

    private void pathFailureDurationValueChanged ( DebugUISliderController sender )
    {
        // Pins both ends of the path failure duration range to the chosen value.
        customMissionConfigs.Damage.PathDurationRangeMin = sender.CurrentValue;
        customMissionConfigs.Damage.PathDurationRangeMax = sender.CurrentValue;
    }

    private void pathFailureTriggerValueChanged ( DebugUISliderController sender )
    {
        // The trigger value is floored, so 3.7 becomes 3, and both ends of the trigger range are
        // pinned to it.
        customMissionConfigs.Damage.PathTriggerRangeMin = Mathf.FloorToInt ( sender.CurrentValue );
        customMissionConfigs.Damage.PathTriggerRangeMax = Mathf.FloorToInt ( sender.CurrentValue );
    }

    private void fogDensityValueChanged ( DebugUISliderController sender )
    {
        // Pins the fog density range. The slider itself started from the live RenderSettings
        // density.
        customMissionConfigs.Weather.FogDensityRangeMin = sender.CurrentValue;
        customMissionConfigs.Weather.FogDensityRangeMax = sender.CurrentValue;
    }

    private void rainDensityValueChanged ( DebugUISliderController sender )
    {
        // Pins both ends of the rain intensity range to the chosen value.
        customMissionConfigs.Weather.RainIntensityRangeMin = sender.CurrentValue;
        customMissionConfigs.Weather.RainIntensityRangeMax = sender.CurrentValue;
    }

    private void fogStartDistanceValueChanged ( DebugUISliderController sender )
    {
        // Pins both ends of the fog start distance range.
        customMissionConfigs.Weather.FogStartDistanceRangeMin = sender.CurrentValue;
        customMissionConfigs.Weather.FogStartDistanceRangeMax = sender.CurrentValue;
    }

    private void fogEndDistanceValueChanged ( DebugUISliderController sender )
    {
        customMissionConfigs.Weather.FogEndDistanceRangeMin = sender.CurrentValue;
        customMissionConfigs.Weather.FogEndDistanceRangeMax = sender.CurrentValue;
    }

    private void gearFailureValueChanged ( DebugUISliderController sender )
    {
        // Same toggle rule for the gear: 0 is off, any other value is on.
        customMissionConfigs.Damage.Gear = !( sender.CurrentValue == 0f );
        Controller.DebugUIController.GearFailureController.Title = "Gear failure : [" + (customMissionConfigs.Damage.Gear) + "]";
    }

    private void turbulenceDelayValueChanged ( DebugUISliderController sender )
    {
        // Pins both ends of the turbulence delay range to the chosen value.
        customMissionConfigs.Weather.TurbulenceDelayRangeMin = sender.CurrentValue;
        customMissionConfigs.Weather.TurbulenceDelayRangeMax = sender.CurrentValue;
    }

    private void turbulenceDurationValueChanged ( DebugUISliderController sender )
    {
        customMissionConfigs.Weather.TurbulenceDurationRangeMin = sender.CurrentValue;
        customMissionConfigs.Weather.TurbulenceDurationRangeMax = sender.CurrentValue;
    }

    private void turbulenceIntensityMinValueChanged ( DebugUISliderController sender )
    {
        // Sets only the lower end of the intensity range; the maximum slider writes the upper end
        // separately.
        customMissionConfigs.Weather.TurbulenceIntensityRangeMin = sender.CurrentValue;
    }

    private void turbulenceIntensityMaxValueChanged ( DebugUISliderController sender )
    {
        // Sets only the upper end of the intensity range; the minimum slider writes the lower end.
        customMissionConfigs.Weather.TurbulenceIntensityRangeMax = sender.CurrentValue;
    }

    private void windIntensityValueChanged ( DebugUISliderController sender )
    {
        // Pinning both ends makes RefreshCustomMissionConfigs draw exactly this value as
        // WindMagnitudeMax.
        customMissionConfigs.Weather.WindIntensityRangeMin = sender.CurrentValue;
        customMissionConfigs.Weather.WindIntensityRangeMax = sender.CurrentValue;
    }

    private void windZoneBottomValueChanged ( DebugUISliderController sender )
    {
        // Pins both ends of the wind zone bottom range.
        customMissionConfigs.Weather.WindZoneBottomRangeMin = sender.CurrentValue;
        customMissionConfigs.Weather.WindZoneBottomRangeMax = sender.CurrentValue;
    }

    private void windZoneTopValueChanged ( DebugUISliderController sender )
    {
        // Pins both ends of the wind zone top range.
        customMissionConfigs.Weather.WindZoneTopRangeMin = sender.CurrentValue;
        customMissionConfigs.Weather.WindZoneTopRangeMax = sender.CurrentValue;
    }

    private void fogColorRValueChanged ( DebugUISliderController sender )
    {
        // Rebuilds the colour, keeping g, b and alpha and taking red as position over MaxValue, so
        // 51 gives 51 / 255 = 0.2. The fog colour title is tinted with the result as a preview.
        Color c = new Color ( sender.CurrentValue / sender.MaxValue, customMissionConfigs.Weather.FogColor.g, customMissionConfigs.Weather.FogColor.b, customMissionConfigs.Weather.FogColor.a );
        customMissionConfigs.Weather.FogColor = c;
        Controller.DebugUIController.FogColorTitle.color = c;
    }

    private void fogColorGValueChanged ( DebugUISliderController sender )
    {
        // Same as the red handler, but replaces only the green channel.
        Color c = new Color ( customMissionConfigs.Weather.FogColor.r, sender.CurrentValue / sender.MaxValue, customMissionConfigs.Weather.FogColor.b, customMissionConfigs.Weather.FogColor.a );
        customMissionConfigs.Weather.FogColor = c;
        Controller.DebugUIController.FogColorTitle.color = c;
    }

    private void fogColorBValueChanged ( DebugUISliderController sender )
    {
        // Same as the red handler, but replaces only the blue channel.
        Color c = new Color ( customMissionConfigs.Weather.FogColor.r, customMissionConfigs.Weather.FogColor.g, sender.CurrentValue / sender.MaxValue, customMissionConfigs.Weather.FogColor.a );
        customMissionConfigs.Weather.FogColor = c;
        Controller.DebugUIController.FogColorTitle.color = c;
    }

    private void skyDomeValueChanged ( DebugUISliderController sender )
    {
        // Casts the position back to SkySet, the reverse of the integer value used in
        // SetupWeatherDebugUI.
        SkySet skySet = ( SkySet ) ( int )sender.CurrentValue;
        Controller.DebugUIController.SkyDomeController.Title = "Skydome [" + skySet +"]";

        // Returns early only when the choice matches both the selected mission and the copy, as
        // aircraftValueChanged does.
        if ( skySet.Equals ( missionConfigs.Weather.SkySet ) && skySet.Equals ( customMissionConfigs.Weather.SkySet) )
        {
            return;
        }
        customMissionConfigs.Weather.SkySet = skySet;

        EndListeningToDebugUISliderEvents ();
        Controller.DebugUIController.SetupUI ();
        BeginListeningToDebugUISliderEvents ();
    }

    private void jerkFactorValueChanged ( DebugUISliderController sender )
    {
        // Applies the jerk factor to the live airplane at once, then records it with BuildInfo
        // under the copy's license set. That set is whichever one the aircraft slider last chose.
        Controller.AirplaneController.AccelerationJerkFactor = sender.CurrentValue;
        BuildInfo.MainController.SetDebugLicenseParameterValue ( customMissionConfigs.LicenseSet, DebugParameterSet.JerkFactor, sender.CurrentValue ) ;
    }

    private void timeToIncreaseValueChanged ( DebugUISliderController sender )
    {
        // Same live-plus-recorded pattern for the panic increase time.
        Controller.AirplaneController.TimeToIncreasePanic = sender.CurrentValue;
        BuildInfo.MainController.SetDebugLicenseParameterValue ( customMissionConfigs.LicenseSet, DebugParameterSet.TimeToIncrease, sender.CurrentValue );
    }

    private void timeToCalmDownValueChanged ( DebugUISliderController sender )
    {
        Controller.AirplaneController.TimeToCalmDown = sender.CurrentValue;
        BuildInfo.MainController.SetDebugLicenseParameterValue ( customMissionConfigs.LicenseSet, DebugParameterSet.TimeToCalmDown, sender.CurrentValue );
    }

    private void upDownValueChanged ( DebugUISliderController sender )
    {
        Controller.AirplaneController.PanicLevelUpDownFactor = sender.CurrentValue;
        // Records under the copy's license set, so choosing another aircraft first stores the
        // value for that set.
        BuildInfo.MainController.SetDebugLicenseParameterValue ( customMissionConfigs.LicenseSet, DebugParameterSet.UpDown, sender.CurrentValue );

    }

    private void leftRightValueChanged ( DebugUISliderController sender )
    {
        Controller.AirplaneController.PanicLevelLeftRightFactor = sender.CurrentValue;
        BuildInfo.MainController.SetDebugLicenseParameterValue ( customMissionConfigs.LicenseSet, DebugParameterSet.LeftRight, sender.CurrentValue );
    }

    private void rotationXSmoothTimeValueChanged ( DebugUISliderController sender )
    {
        // The camera smoothing times change only the live camera controller and are not stored in
        // the working copy.
        Controller.InGameCameraController.RotationXSmoothTime = sender.CurrentValue;
    }

    private void rotationYSmoothTimeValueChanged ( DebugUISliderController sender )
    {
        Controller.InGameCameraController.RotationYSmoothTime = sender.CurrentValue;
    }

    private void rotationZSmoothTimeValueChanged ( DebugUISliderController sender )
    {
        Controller.InGameCameraController.RotationZSmoothTime = sender.CurrentValue;
    }

    private void DistanceTakeoffValueChanged ( DebugUISliderController sender )
    {
        // Every autopilot handler returns without effect when no autopilot child is found.
        if ( Autopilot == null )
        {
            return;
        }

        Autopilot.ValidityDistanceTakeoff = sender.CurrentValue;
    }

    private void DistanceLandingValueChanged ( DebugUISliderController sender )
    {
        if ( Autopilot == null )
        {
            return;
        }

        Autopilot.ValidityDistanceLanding = sender.CurrentValue;
    }

    private void DistanceMaxValueDidChange ( DebugUISliderController sender )
    {
        if ( Autopilot == null )
        {
            return;
        }

        Autopilot.ValidityDistanceMax = sender.CurrentValue;
    }

    private void DistanceManualValueChanged ( DebugUISliderController sender )
    {
        if ( Autopilot == null )
        {
            return;
        }

        Autopilot.InvalidityDistanceBase = sender.CurrentValue;
    }

    private void DistanceManualMaxValueDidChange ( DebugUISliderController sender )
    {
        if ( Autopilot == null )
        {
            return;
        }

        Autopilot.InvalidityDistanceMax = sender.CurrentValue;
    }

    private void DistanceIncrementValueDidChange ( DebugUISliderController sender )
    {
        if ( Autopilot == null )
        {
            return;
        }

        // Converts the percentage shown on the slider back to a fraction, so 5 becomes 0.05.
        Autopilot.ValidityDistanceLevelModifier = sender.CurrentValue * 0.01f;
    }

    private void RotationManualValueChanged ( DebugUISliderController sender )
    {
        if ( Autopilot == null )
        {
            return;
        }

        // The threshold is always written. RotationThresholdInactive becomes true exactly when the
        // slider sits at its MaxValue: with a MaxValue of 90, a value of 90 sets it true and 89
        // sets it false.
        Autopilot.InvalidityRotationThreshold = sender.CurrentValue;
        Autopilot.RotationThresholdInactive = sender.CurrentValue == sender.MaxValue;
    }

    private void AccelerometerScaleXValueChanged ( DebugUISliderController sender )
    {
        if ( Autopilot == null )
        {
            return;
        }

        // InputAccelerationScale is a Vector3 value, so a new vector is built that keeps y and z
        // and replaces x.
        Autopilot.InputAccelerationScale = new Vector3 ( sender.CurrentValue, Autopilot.InputAccelerationScale.y, Autopilot.InputAccelerationScale.z );
    }

    private void AccelerometerScaleYValueChanged ( DebugUISliderController sender )
    {
        if ( Autopilot == null )
        {
            return;
        }

        // Builds a new vector that keeps x and z and replaces y.
        Autopilot.InputAccelerationScale = new Vector3 ( Autopilot.InputAccelerationScale.x, sender.CurrentValue, Autopilot.InputAccelerationScale.z );

    }

    private void LookAheadVerticalMinValueChanged ( DebugUISliderController sender )
    {
        if ( Autopilot == null )
        {
            return;
        }

        // Keeps min at or below max by pushing the max slider up, so min 5 with max 3 moves the
        // max to 5. If SetSliderValue raises that slider's event, its handler also writes the new
        // max into the autopilot.
        Autopilot.InputAccelerationLookAheadVerticalMin = sender.CurrentValue;
        if ( Controller.DebugUIController.LookAheadVerticalMaxController.CurrentValue < sender.CurrentValue )
        {
            Controller.DebugUIController.LookAheadVerticalMaxController.SetSliderValue ( sender.CurrentValue );
        }
    }

    private void LookAheadHorizontalMinValueChanged ( DebugUISliderController sender )
    {
        if ( Autopilot == null )
        {
            return;
        }

        // Same rule for the horizontal look-ahead: the max slider is raised when it falls below
        // the new min.
        Autopilot.InputAccelerationLookAheadHorizontalMin = sender.CurrentValue;
        if ( Controller.DebugUIController.LookAheadHorizontalMaxController.CurrentValue < sender.CurrentValue )
        {
            Controller.DebugUIController.LookAheadHorizontalMaxController.SetSliderValue ( sender.CurrentValue );
        }
    }

    private void LookAheadVerticalMaxValueChanged ( DebugUISliderController sender )
    {
        if ( Autopilot == null )
        {
            return;
        }

        // Keeps max at or above min by pulling the min slider down, so max 2 with min 4 moves the
        // min to 2.
        Autopilot.InputAccelerationLookAheadVerticalMax = sender.CurrentValue;
        if ( Controller.DebugUIController.LookAheadVerticalMinController.CurrentValue > sender.CurrentValue )
        {
            Controller.DebugUIController.LookAheadVerticalMinController.SetSliderValue ( sender.CurrentValue );
        }
    }

    private void LookAheadHorizontalMaxValueChanged ( DebugUISliderController sender )
    {
        if ( Autopilot == null )
        {
            return;
        }

        // Same rule for the horizontal look-ahead: the min slider is lowered when it rises above
        // the new max.
        Autopilot.InputAccelerationLookAheadHorizontalMax = sender.CurrentValue;
        if ( Controller.DebugUIController.LookAheadHorizontalMinController.CurrentValue > sender.CurrentValue )
        {
            Controller.DebugUIController.LookAheadHorizontalMinController.SetSliderValue ( sender.CurrentValue );
        }
    }

    private void MassValueChanged ( DebugUISliderController sender )
    {
        // Every airplane handler returns without effect while no AirplaneController is found in
        // the scene.
        if ( Airplane == null )
        {
            return;
        }

        // Writes the mass to both the airplane's InitialMass and its Aircraft data, which
        // SetupAirplaneDebugUI read from InitialMass.
        Airplane.InitialMass = sender.CurrentValue;
        Airplane.Aircraft.AirplaneInitialMass = sender.CurrentValue;
    }

    private void EngineForceValueChanged ( DebugUISliderController sender )
    {
        if ( Airplane == null )
        {
            return;
        }

        // The engine force goes into the airplane's Aircraft data, the same field the slider was
        // filled from.
        Airplane.Aircraft.EngineForceModule = sender.CurrentValue;
    }

    private void BrakesValueChanged ( DebugUISliderController sender )
    {
        if ( Airplane == null )
        {

            return;
        }

        // Writes the live maximum brakes value.
        Airplane.MaxBrakesValue = sender.CurrentValue;
    }

    private void MaxReverseValueChanged ( DebugUISliderController sender )
    {
        if ( Airplane == null )
        {

            return;
        }

        // The maximum reverse throttle and its increment scale are written to the live airplane.
        Airplane.ReverseThrottleValueMax = sender.CurrentValue;
    }

    private void ReverseIncrementValueChanged ( DebugUISliderController sender )
    {
        if ( Airplane == null )
        {

            return;
        }

        Airplane.ReverseThrottleIncrementScale = sender.CurrentValue;
    }

    private void SpeedMassMultiplierValueChanged ( DebugUISliderController sender )
    {
        if ( Airplane == null )
        {

            return;
        }

        // Writes the live speed mass multiplier; the pre-landing pair below follows the same
        // pattern.
        Airplane.MaxSpeedMassMultiplier = sender.CurrentValue;
    }

    private void PreLandingTimeValueChanged ( DebugUISliderController sender )
    {
        if ( Airplane == null )
        {

            return;
        }

        Airplane.PreLandingTimeDuration = sender.CurrentValue;
    }

    private void PreLandingMassMultiplierValueChanged ( DebugUISliderController sender )
    {
        if ( Airplane == null )
        {

            return;
        }

        Airplane.MaxPreLandingMassMultiplier = sender.CurrentValue;
    }

    private void FlapsFailureMassMultiplierValueChanged ( DebugUISliderController sender )
    {
        if ( Airplane == null )
        {

            return;
        }

        // Looks up FlapsFailure on the airplane on every change rather than caching it.
        FlapsFailure f = Airplane.GetComponent<FlapsFailure> ();
        f.MassMultiplier = sender.CurrentValue;
    }

    private void StallMassThresholdValueChanged ( DebugUISliderController sender )
    {
        if ( Controller.LandingCoordinator == null )
        {

            return;
        }

        // Written to the airplane, the same field SetupAirplaneDebugUI read the starting value
        // from.
        Airplane.StallMassThreshold = sender.CurrentValue;
    }

    private void SpeedMassMinThresholdValueChanged ( DebugUISliderController sender )
    {
        if ( Controller.LandingCoordinator == null )
        {

            return;
        }

        // Writes to the landing coordinator, the same place the slider's starting value came from.
        Controller.LandingCoordinator.MassSpeedMinOffset = sender.CurrentValue;
    }

    private void SpeedMassMaxThresholdValueChanged ( DebugUISliderController sender )
    {
        if ( Controller.LandingCoordinator == null )
        {
            return;
        }

        // The max offset is written to the landing coordinator, like the min offset.
        Controller.LandingCoordinator.MassSpeedMaxOffset = sender.CurrentValue;
    }

    private void LiftFactorValueChanged ( DebugUISliderController sender )
    {
        if ( Airplane == null )
        {

            return;
        }

        // The lift factor is stored in the airplane's Aircraft data.
        Airplane.Aircraft.LiftFactor = sender.CurrentValue;
    }

    private void EngineSteerFactorValueChanged ( DebugUISliderController sender )
    {
        if ( Airplane == null )
        {

            return;
        }

        // The engine steer factor is stored in the airplane's Aircraft data, where
        // SetupAirplaneDebugUI read it.
        Airplane.Aircraft.EngineSteerFactor = sender.CurrentValue;
    }
}
