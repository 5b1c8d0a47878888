/*
 * Watches the airplane's approach during gameplay and drives landing feedback: height and speed
 * hints, flaps and gear readiness, a scheduled path failure, altitude call-outs and stall
 * warnings. OnGameplayStarted resets per-mission state from the selected mission, sets up the
 * glidepath, subscribes to events and schedules StartControl one second later. Only after that
 * does Update run UpdateControl each frame. UpdateControl measures progress along the glidepath as
 * a distance factor and gets the ideal speed, then passes them to the landing, flaps, gear,
 * path-failure and stall checks in turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LandingCoordinator : GameplayComponent
{
    [SerializeField]
    private int idealHeightOffset;

    [SerializeField]
    private int idealSpeedOffset;

    private bool flapsActivated;

    /// <summary>
    /// Threshold on the distance factor taken from the selected mission in ResetConditions;
    /// flapsActivated makes the flaps prompt fire only once per run.
    /// </summary>
    private float flapsDistance;

    private bool gearActivated;

    private float gearDistance;

    /// <summary>
    /// Once true, UpdatePathFailure returns at once, so the failure behaviour starts at most once
    /// per run.
    /// </summary>
    private bool pathFailureEnabled;

    private float pathFailureDistance;

    [SerializeField]
    private List<UIScaleEventConfig> uiScaleEventConfigs;

    private bool isOutOfHeightUpHint;

    private bool outOfSpeedUpHints;

    private bool outOfSpeedDownHints;

    private bool isOutOfHeightDownHint;

    private bool preLandingBehaviourAlreadyStarted;

    /// <summary>
    /// Recomputed each frame and true within the last seven checkpoints; it stops a new stall from
    /// starting but does not end one already in progress.
    /// </summary>
    private bool stallBlocked;

    [SerializeField]
    private float speedOffsetLimit;

    [SerializeField]
    private float massSpeedMinOffset;

    [SerializeField]
    private float massSpeedMaxOffset;

    [SerializeField]
    private List<AltitudeOrderConfigs> altitudeOrderConfigs;

    private bool isStall;

    public event Action<LandingCoordinator, bool> AirplaneOutOfHeight;
    public event Action<LandingCoordinator, bool> AirplaneOutOfSpeed;
    public event Action<LandingCoordinator> FlapsReady;
    public event Action<LandingCoordinator> GearReady;
    public event Action<LandingCoordinator> AirplaneDidLandInStall;

    /// <summary>
    /// Raises AirplaneOutOfHeight with true only on the change from false to true; staying out of
    /// range or clearing the flag raises nothing. The other three hint properties work the same
    /// way, and the down variants pass false.
    /// </summary>
    public bool IsOutOfHeightUpHint {
        get { return isOutOfHeightUpHint; }
        set {
            if (isOutOfHeightUpHint == false && value == true) {
                DebugLog.Log("IsOutOfHeightUpHint");
                EventUtilities.NotifyAction(AirplaneOutOfHeight, this, true);
            }
            isOutOfHeightUpHint = value;
        }
    }

    public bool OutOfSpeedUpHints {
        get { return outOfSpeedUpHints; }
        set {
            if (outOfSpeedUpHints == false && value == true) {
                EventUtilities.NotifyAction(AirplaneOutOfSpeed, this, true);
            }
            outOfSpeedUpHints = value;
        }
    }

    public bool OutOfSpeedDownHints {
        get { return outOfSpeedDownHints; }
        set {
            if (outOfSpeedDownHints == false && value == true) {
                EventUtilities.NotifyAction(AirplaneOutOfSpeed, this, false);
            }
            outOfSpeedDownHints = value;
        }
    }

    public bool IsOutOfHeightDownHint {
        get { return isOutOfHeightDownHint; }
        set {
            if (isOutOfHeightDownHint == false && value == true) {
                EventUtilities.NotifyAction(AirplaneOutOfHeight, this, false);
            }
            isOutOfHeightDownHint = value;
        }
    }

    public float MassSpeedMinOffset {
        get { return massSpeedMinOffset; }
        set { massSpeedMinOffset = value; }
    }

    public float MassSpeedMaxOffset {
        get { return massSpeedMaxOffset; }
        set { massSpeedMaxOffset = value; }
    }

    /// <summary>
    /// False until StartControl runs one second after gameplay starts; UpdateControl does nothing
    /// before then.
    /// </summary>
    private bool controlStarted;

    public bool IsStalling {
        get {
            return isStall;
        }
    }

    public override void OnGameplayStarted()
    {
        base.OnGameplayStarted();

        ResetConditions();
        SetupGlidepatController();

        BeginListeningToGameplayEvents();
        BeginListeningToAirplaneEvents();

        // Cancelling first leaves at most one pending StartControl if gameplay starts again within
        // the second.
        CancelInvoke("StartControl");
        Invoke("StartControl", 1.0f);
    }

    private void SetupDebugValues()
    {
    }

    public void Update()
    {
        if (!IsGameplayStarted || IsGameplayPaused)
            return;

        // For as long as the end-game phase lasts, every frame cancels the pending start and the
        // stall repeat and stops the in-game message audio.
        if (IsEndGamePhase) {
            CancelInvoke("StartControl");
            CancelInvoke("RepeatStall");
            AudioController.MainController.StopAudioSource(Controller.InGameMessageAudioSource);
            return;
        }

        UpdateControl();
    }

    public override void OnGameplayEnded()
    {
        CancelInvoke("StartControl");
        EndListeningToGameplayEvents();
        EndListeningToAirplaneEvents();

        base.OnGameplayEnded();
    }

    public void OnDisable()
    {
        CancelInvoke("StartControl");
        CancelInvoke("RepeatStall");
    }

    private void UpdateControl()
    {
        if (!controlStarted)
            return;

        if (Controller.AirplaneController == null || Controller.AirplaneController.GlidepathNavigator.CurrentPathPoint == null)
            return;

        // Distance factor from the camera parent position against the current path point; flaps,
        // gear and path-failure thresholds are compared with it.
        float distanceFactor = Controller.GlidepathController.GetLinearTraveledDistanceFactor(Controller.AirplaneController.CameraParentInternal.position, Controller.AirplaneController.GlidepathNavigator.CurrentPathPoint);

        float idealSpeed = Controller.GlidepathController.GetIdealSpeed(Controller.AirplaneController);

        Vector3 airplanePositionOffset = Controller.AirplaneController.CameraParentInternal.position - Controller.AirstripController.transform.position;

        UpdateLandingCheck(airplanePositionOffset, distanceFactor, idealSpeed);

        UpdateFlapsUI(distanceFactor);
        UpdateGearUI(distanceFactor);

        UpdatePathFailure(distanceFactor, idealSpeed);

        // Positive when faster than ideal; for example 260 km/h against an ideal 250 gives +10.
        float speedOffset = Controller.AirplaneController.SpeedInKmH - idealSpeed;

        Controller.AirplaneController.UpdateMassBySpeed(speedOffset, massSpeedMinOffset, massSpeedMaxOffset);

        Controller.AirplaneController.UpdatePreLandingBehaviour();

        // Runs after UpdateMassBySpeed so the stall check reads the mass just computed for this
        // frame.
        UpdateStall(speedOffset);
    }

    private void UpdateStall(float speedOffset)
    {
        bool previouslyStalled = isStall;

        float currentMass = Controller.AirplaneController.SpeedMass;
        float minMassToStall = Controller.AirplaneController.InitialMass * Controller.AirplaneController.StallMassThreshold;

        // For example, InitialMass 100 and StallMassThreshold 1.2 give 120, so a SpeedMass of 125
        // counts as stalled.
        bool stalled = currentMass >= minMassToStall;

        // A stall already in progress continues while mass stays at or above the threshold, even
        // when stallBlocked is set; a new stall starts only while it is not blocked.
        isStall = previouslyStalled ? stalled : ((stalled && stallBlocked == false));

        // Acts only on changes and only while airborne. Entering a stall shows the message and
        // order and starts the audio repeat every 1.5 seconds; leaving it removes the order and
        // stops the repeat.
        if (!Controller.AirplaneController.IsGrounded && !previouslyStalled && isStall) {
            Controller.InGameUIController.ShowMessage(InGameMessageSet.MsgStall);
            Controller.InGameUIController.ShowOrder(Controller.InGameMessageAudioSource, InGameMessageSet.OrderStall);

            CancelInvoke("RepeatStall");
            Invoke("RepeatStall", 1.5f);
        } else if (!Controller.AirplaneController.IsGrounded && previouslyStalled && !isStall) {
            Controller.InGameUIController.DespawnSpecificOrder(InGameMessageSet.OrderStall);
            CancelInvoke("RepeatStall");
        }
    }

    /// <summary>
    /// Invoked by name and reschedules itself until UpdateStall, the end-game phase,
    /// ResetConditions or OnDisable cancels it.
    /// </summary>
    public void RepeatStall()
    {
        AudioController.MainController.PlayAudioSample(AudioSampleSet.OrderStall, Controller.InGameMessageAudioSource, false);
        CancelInvoke("RepeatStall");
        Invoke("RepeatStall", 1.5f);
    }

    private void UpdateLandingCheck(Vector3 airplanePositionOffset, float distanceFactor, float idealSpeed)
    {
        int outOfCenter = AirplaneOutOfHeightOffset(Controller.AirplaneController, Controller.AirstripController);
        int outOfSpeed = AirplaneOutOfSpeedOffset(Controller.AirplaneController, idealSpeed);

        // Labels show sizes only; the sign picks the hint and arrow direction below.
        Controller.InGameUIController.UpdateSpeedOffsetLabel(Mathf.Abs(outOfSpeed), speedOffsetLimit);
        Controller.InGameUIController.UpdateHeightOffsetLabel(Mathf.Abs(outOfCenter));

        UpdateHeightUI(outOfCenter);
        UpdateSpeedUI(outOfSpeed);

        CheckDistanceToLanding();
        CheckHeightToLanding(airplanePositionOffset, distanceFactor);
    }

    private int AirplaneOutOfHeightOffset(AirplaneController airplane, AirstripController airstrip)
    {
        bool airplaneIsOnGround = airplane.IsGrounded;
        float idealHeight = Controller.GlidepathController.GetIdealHeight(airplane, Controller.AirstripController);

        float offsetY = airplane.CameraParentInternal.position.y - airstrip.transform.position.y;
        idealHeight -= airstrip.transform.position.y;

        // Height above the airstrip minus ideal height above the airstrip, so 130 against an ideal
        // 100 gives +30; on the ground it reports 0 and no height hint shows.
        int outOfHeight = Mathf.RoundToInt(offsetY - idealHeight);
        return airplaneIsOnGround ? 0 : outOfHeight;
    }

    private int AirplaneOutOfSpeedOffset(AirplaneController airplane, float idealSpeed)
    {
        bool airplaneIsOnGround = airplane.IsGrounded;
        float currentSpeed = airplane.SpeedInKmH;

        // On the ground the ideal speed counts as 0, so the offset equals the current speed; for
        // example 40 km/h gives +40.
        int outOfSpeed = Mathf.RoundToInt(currentSpeed - (airplaneIsOnGround ? 0.0f : idealSpeed));
        return outOfSpeed;
    }

    private void UpdateHeightUI(int outOfHeight)
    {
        // Hints switch on at idealHeightOffset or beyond in either direction, for example +20 or
        // -20 with an offset of 20, while the arrows show for any nonzero rounded deviation.
        IsOutOfHeightUpHint = outOfHeight >= idealHeightOffset;
        IsOutOfHeightDownHint = outOfHeight <= -idealHeightOffset;

        bool enableUpArrow = outOfHeight >= 1;
        bool mableDownArrow = outOfHeight <= -1;

        // Reads the backing fields after the setters above have updated them and raised any
        // events.
        Controller.InGameUIController.EnableHeightHints(isOutOfHeightDownHint, isOutOfHeightUpHint);
        Controller.InGameUIController.EnableHeightArrow(mableDownArrow, enableUpArrow);
    }

    private void UpdateSpeedUI(int outOfSpeed)
    {
        OutOfSpeedUpHints = outOfSpeed >= idealSpeedOffset;
        OutOfSpeedDownHints = outOfSpeed <= -idealSpeedOffset;

        bool enableUpArrow = outOfSpeed >= 1;
        bool mableDownArrow = outOfSpeed <= -1;

        Controller.InGameUIController.EnableSpeedHints(outOfSpeedDownHints, outOfSpeedUpHints);
        Controller.InGameUIController.EnableSpeedArrow(mableDownArrow, enableUpArrow);
    }

    private void CheckDistanceToLanding()
    {
        int pathCheckPoint = Controller.GlidepathController.CheckPoints.IndexOf(Controller.AirplaneController.GlidepathNavigator.CurrentPathPoint);

        // Pre-landing behaviour starts once the current checkpoint is within the last 13; with 50
        // checkpoints that is index 37 or higher, and it runs only once per run.
        int preLandingBehaviourObjective = Controller.GlidepathController.CheckPoints.Count - 13;
        bool shouldPreLandingBehaviourStart = pathCheckPoint >= preLandingBehaviourObjective;

        if (!preLandingBehaviourAlreadyStarted && shouldPreLandingBehaviourStart)
        {
            preLandingBehaviourAlreadyStarted = true;
            Controller.AirplaneController.ApplyPreLandingBehaviour();
        }

        // With 50 checkpoints, stalls are blocked from index 43 onward.
        int stallObjective = Controller.GlidepathController.CheckPoints.Count - 7;
        stallBlocked = pathCheckPoint >= stallObjective;
    }

    private void CheckHeightToLanding(Vector3 airplanePositionOffset, float distanceFactor)
    {
        MeasurementUnitsConfig measurementUnitsConfig = Controller.InGameUIController.AltitudeMeasurementUnit;

        // Converts the height above the airstrip into the display unit before comparing it with
        // the altitudeValue entries.
        float convertedHeight = airplanePositionOffset.y * measurementUnitsConfig.RatioWithDefaultUnit;

        // Treats the entries as ascending bands (previous, current] and matches only when the
        // height is within 10 display units below the current value; for example, with entries 100
        // and 200, a height of 195 matches 200. The first matching band ends the search, and index
        // 0 only serves as the lower bound.
        for (int i = 1; i < altitudeOrderConfigs.Count; i++) {
            AltitudeOrderConfigs altitudeConfig = altitudeOrderConfigs[i];
            AltitudeOrderConfigs previousAltitudeConfig = altitudeOrderConfigs[i - 1];

            bool isAltitudeFailureEnabled = Controller.InGameUIController.IsAltitudeFailureEnabled;

            // No altitude call-outs while the UI reports an altitude failure.
            if (!isAltitudeFailureEnabled && convertedHeight > previousAltitudeConfig.altitudeValue && convertedHeight <= altitudeConfig.altitudeValue && (altitudeConfig.altitudeValue - convertedHeight) <= 10.0f) {
                if (altitudeConfig.shown == false) {
                    // Marks the entry so its order plays once per run, even if the airplane stays
                    // in or comes back to the band.
                    altitudeConfig.shown = true;
                    Controller.InGameUIController.ShowOrder(Controller.InGameMessageAudioSource, altitudeConfig.altitudeMessageSet);
                }
                break;
            }
        }
    }

    private void UpdateFlapsUI(float distanceFactor)
    {
        if (!flapsActivated && distanceFactor >= flapsDistance) {
            EventUtilities.NotifyAction(FlapsReady, this);
            flapsActivated = true;
            Controller.InGameUICoordinator.ActivateFlapsReady();
        }
    }

    private void UpdateGearUI(float distanceFactor)
    {
        TerrainTypeSet terrainType = Controller.AirstripController.TerrainType;
        // Off water, reaching gearDistance raises GearReady and shows the gear prompt;
        // gearActivated makes this happen once.
        if (!gearActivated && distanceFactor >= gearDistance && !terrainType.Equals(TerrainTypeSet.Water)) {
            EventUtilities.NotifyAction(GearReady, this);
            gearActivated = true;
            Controller.InGameUICoordinator.ActivateGearReady();
        }

        // On water, gear is enabled directly with no GearReady event and the pitch-and-roll GUI is
        // toggled.
        if (!gearActivated && distanceFactor >= gearDistance && terrainType.Equals(TerrainTypeSet.Water)) {
            gearActivated = true;
            Controller.AirplaneController.GearEnabled = true;
            Controller.InGameUIController.TogglePitchNRollGUI(true, true);
        }
    }

    private void UpdatePathFailure(float distanceFactor, float idealSpeed)
    {
        if (pathFailureEnabled)
            return;

        MissionConfigs missionConfigs = MissionBuildingController.MainController.MissionSelected;

        // The failure starts only when both damage maxima are nonzero; otherwise the check repeats
        // each frame with no effect.
        if (distanceFactor >= pathFailureDistance && missionConfigs.Damage.PathTriggerRangeMax != 0 && missionConfigs.Damage.PathDurationRangeMax != 0) {
            pathFailureEnabled = true;

            int repetitions = missionConfigs.TriggerTimes;

            // The mission's TriggerTimes sets how many times the failure repeats within the
            // configured duration range.
            Controller.GlidepathController.StartFailureBehaviour(repetitions, missionConfigs.Damage.PathDurationRangeMin, missionConfigs.Damage.PathDurationRangeMax, distanceFactor, idealSpeed);

            Controller.InGameUICoordinator.ActivatePathFailure();
        }
    }

    public void StartControl()
    {
        controlStarted = true;
    }

    /// <summary>
    /// Reads thresholds from MissionSelected, so a mission must be selected before gameplay starts;
    /// it also stops any path failure and stall repeat left from an earlier run.
    /// </summary>
    private void ResetConditions()
    {
        CancelInvoke("StartControl");

        MissionConfigs missionConfigs = MissionBuildingController.MainController.MissionSelected;

        flapsActivated = false;
        flapsDistance = missionConfigs.FlapsDistance;

        gearActivated = false;
        gearDistance = missionConfigs.GearDistance;

        pathFailureEnabled = false;
        pathFailureDistance = missionConfigs.PathFailureDistance;
        Controller.GlidepathController.StopFailureBehaviour();

        preLandingBehaviourAlreadyStarted = false;
        stallBlocked = false;

        // Clears the per-entry shown flags so every altitude call-out can play again this run.
        foreach (AltitudeOrderConfigs altitiudeConfig in altitudeOrderConfigs)
            altitiudeConfig.shown = false;

        // Sets the backing fields directly so that resetting raises no hint events.
        isOutOfHeightUpHint = false;
        isOutOfHeightDownHint = false;
        isStall = false;
        CancelInvoke("RepeatStall");

        Controller.UITransformationController.SetupAirplaneSpeedOffsets(Controller.AirplaneController);
    }

    private void SetupGlidepatController()
    {
        Controller.GlidepathController.TakeoffSpeed = Controller.AirplaneController.TakeOffSpeed;
        Controller.GlidepathController.LandingSpeed = Controller.AirplaneController.LandingSpeed;
        Controller.GlidepathController.SetupGlidepathColor(GlidepathColorSet.Green, GlidepathColorSet.Green, 0.0f);
    }

    /// <summary>
    /// Linear search that returns the first config whose ScaleEvent equals the argument, or null
    /// when none matches.
    /// </summary>
    public UIScaleEventConfig GetConfigFromUIScaleEventSet(UIScaleEventSet scaleEvent)
    {
        foreach (UIScaleEventConfig eventConfig in uiScaleEventConfigs) {
            if (eventConfig.ScaleEvent.Equals(scaleEvent))
                return eventConfig;
        }
        return null;
    }

    private void BeginListeningToAirplaneEvents()
    {
        // Paired with EndListeningToAirplaneEvents in OnGameplayEnded so handlers don't pile up
        // across runs.
        Controller.AirplaneController.GroundDidReach += OnAirplaneLanded;
    }

    private void BeginListeningToGameplayEvents()
    {
        Controller.EndGamePhaseDidBegin += EndGamePhaseBegan;
    }

    public void EndGamePhaseBegan(GameplayController sender, bool completed, bool isReplay, GameplaySharedConfigs sharedConfigs)
    {
        CancelInvoke("RepeatStall");
    }

    public void OnAirplaneLanded(AirplaneController sender)
    {
        // Raises AirplaneDidLandInStall only when the airplane touches down while stalled; the
        // stall order is removed either way.
        if (isStall) {
            EventUtilities.NotifyAction(AirplaneDidLandInStall, this);
        }

        Controller.InGameUIController.DespawnSpecificOrder(InGameMessageSet.OrderStall);
    }

    private void EndListeningToAirplaneEvents()
    {
        Controller.AirplaneController.GroundDidReach -= OnAirplaneLanded;
    }

    private void EndListeningToGameplayEvents()
    {
        Controller.EndGamePhaseDidBegin -= EndGamePhaseBegan;
    }
}

/// <summary>
/// One altitude call-out: the altitude in display units, the message it plays, and a per-run flag
/// set once it has played.
/// </summary>
[Serializable]
public class AltitudeOrderConfigs
{
    public InGameMessageSet altitudeMessageSet;
    public float altitudeValue;
    public bool shown;
}
