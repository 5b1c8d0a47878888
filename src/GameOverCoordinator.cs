/*
 * Decides each frame whether the landing has succeeded or failed, and starts the game-over fade.
 * Checking begins one second after gameplay starts. Update then calls CheckGameOver, which polls
 * MissionCompleted and MissionFailed; while the plane is airborne, MissionFailed also issues
 * flight-path orders and refreshes the glidepath colour and height hint. Failures reported by
 * score, crash-trigger and stall events go through GameOverWithEvent instead, and its flag lets
 * only the first such event act. OnGameplayStarted resets state and subscribes; OnGameplayEnded
 * unsubscribes and resets. When the fade finishes, control passes to the controller's game-over
 * behaviour with the completion flag.
 */
using System;
using UnityEngine;

public class GameOverCoordinator : GameplayComponent
{
	[SerializeField]
	private float airplaneCrashOffset;
	
	[SerializeField]
	private float returnToGlidepathOffset;
	
	[SerializeField]
	private float followGlidepathOffset;

    private bool isMissionCompleted;
    /// <summary>
    /// Set only by StartCheckingGameOver, one second after start, and cleared as soon as a result
    /// is found so CheckGameOver stops evaluating.
    /// </summary>
    private bool checkStarted;
    /// <summary>
    /// Order state from the previous check, so each order is shown only on the frame it first
    /// becomes true.
    /// </summary>
    private bool orderFollowPathPrev;
    private bool orderReturnToPathPrev;
    
    // Keeps track of the type of mission fail right now
    private MissionFailedCauseSet failedCause;
    
    // Ensures that the game over event is only handled once
    private bool gameOverEventNotified;

    /// <summary>
    /// Vertical distance between the camera parent and the ideal glidepath height. Subtracting the
    /// airplane's y from both sides cancels out, so the result equals |camera y − ideal height|;
    /// for example, camera at 12 and ideal at 15 gives 3. It is 0 with no airplane, no current path
    /// point, or while grounded.
    /// </summary>
    private float HeightOffset
    {
        get
        {
        	AirplaneController airplaneController = Controller.AirplaneController;
        	
            if (airplaneController == null || airplaneController.GlidepathNavigator.CurrentPathPoint == null)
            {
                return 0.0f;
            }
            
            bool isGrounded = airplaneController.IsGrounded;
            float idealHeight = Controller.GlidepathController.GetIdealHeight(airplaneController, Controller.AirstripController);

            float realHeight = airplaneController.CameraParentInternal.position.y - airplaneController.transform.position.y;
            idealHeight -= airplaneController.transform.position.y;

            float diff = Mathf.Abs(realHeight - idealHeight);

            return (isGrounded ? 0.0f : diff);
        }
    }

    /// <summary>
    /// Lateral distance from the current path point, using only the camera's local x. Height and
    /// progress along the path do not count; for example, a local position of (-4, 2, 30) gives 4.
    /// </summary>
    private float GlidepathOffset
    {
        get
        {
            GameObject currentPathPoint = Controller.AirplaneController.GlidepathNavigator.CurrentPathPoint;
		
            if (currentPathPoint == null)
            {
                return 0.0f;
            }
                    
            Vector3 airplaneCameraPos = Controller.AirplaneController.CameraParentInternal.position;

            // The offset from the glidepath is determined by how much the airplane
            // has moved 'out' of the glidepath, so we need to transform it into
            // the glidepath local space.
			float xOffset = currentPathPoint.transform.InverseTransformPoint(airplaneCameraPos).x;

            return Mathf.Abs(xOffset);
        }
    }

    /// <summary>
    /// True once the camera, in airstrip local space, is at or beyond half the runway length along
    /// +z from the airstrip origin; for example, with RunwayLength 400 that is z ≥ 200.
    /// </summary>
    private bool IsAirplaneOverRunwayEnd
    {
    	get
    	{
			var airstrip = Controller.AirstripController;
		
			var airplaneCameraPos = Controller.AirplaneController.CameraParentInternal.position;
			var relativePos = airstrip.gameObject.transform.InverseTransformPoint(airplaneCameraPos);
			
			return (relativePos.z >= airstrip.RunwayLength * 0.5f);
		}
    }
    
    /// <summary>
    /// When true, large offsets no longer fail the mission, but the runway-end and too-far checks
    /// still apply.
    /// </summary>
    public bool AirplaneOutOfPathCrashDisabled { get; set; }
    
    /// <summary>
    /// Uses &gt;=, so with a limit of 5, an offset of exactly 5.0 on either axis already counts as
    /// a crash.
    /// </summary>
    private bool IsAirplaneOutOfPathCrashed(float aircraftHeightOffset, float aircraftGlidepathOffset)
    {
    	return (AirplaneOutOfPathCrashDisabled == false &&
				(aircraftHeightOffset >= airplaneCrashOffset ||
				 aircraftGlidepathOffset >= airplaneCrashOffset));
    }

    /// <summary>
    /// True when the camera lies outside the box of half the airstrip Size in x and z around its
    /// origin, or below the airstrip's local y = 0. It is only consulted while grounded.
    /// </summary>
    private bool IsAirplaneOutOfRunway
    {
        get
        {
            Vector3 airplaneCameraPos = Controller.AirplaneController.CameraParentInternal.position;
            Vector3 relativePos = Controller.AirstripController.gameObject.transform.InverseTransformPoint(airplaneCameraPos);

            float airstripXSize = Controller.AirstripController.Size.x * 0.5f;
            float airstripZSize = Controller.AirstripController.Size.z * 0.5f;

            bool outOfRunway =
                (relativePos.x > airstripXSize ||
                relativePos.x < -airstripXSize ||
                relativePos.z > airstripZSize ||
                relativePos.z < -airstripZSize ||
                relativePos.y < 0);

            return outOfRunway;
        }
    }

    /// <summary>
    /// Despite the name, only height is tested: the airplane origin at or below 0.2 under the
    /// airstrip along the airstrip's up axis. The direction transform ignores the airstrip's
    /// position and scale.
    /// </summary>
    private bool IsAirplaneTooFarFromRunway
    {
        get
        {
            Vector3 airplanePos = Controller.AirplaneController.gameObject.transform.position;
            Vector3 airstripPos = Controller.AirstripController.gameObject.transform.position;
            Vector3 diff = airplanePos - airstripPos;
            
            //Airplane position relative to the Airstrip
            Vector3 relativePos = Controller.AirstripController.gameObject.transform.InverseTransformDirection(diff);

            float heightMinimumThreshold = -0.2f;

            bool tooFar = (relativePos.y <= heightMinimumThreshold);

            return tooFar;
        }
    }

    /// <summary>
    /// Has side effects: it clears failedCause, reports the cause to analytics each time it returns
    /// true, and while airborne shows orders and updates the glidepath UI. When grounded, the
    /// out-of-runway check comes before the gear-up check, and gear up is not a failure on water
    /// terrain.
    /// </summary>
    private bool MissionFailed
    {
        get
        {
            failedCause = MissionFailedCauseSet.None;

			// The landed airplane logic
            if (Controller.AirplaneController.IsGrounded)
            {
                if (IsAirplaneOutOfRunway)
                {
                    failedCause = MissionFailedCauseSet.OutOfRunway;
                    Controller.NotifyMissionFailedCauseAnalytics(failedCause);

                    return true;
                }
                else if (!Controller.AirplaneController.IsGearDown && !Controller.AirstripController.TerrainType.Equals(TerrainTypeSet.Water))
                {
                    failedCause = MissionFailedCauseSet.LandedWithGearsUp;
                    Controller.NotifyMissionFailedCauseAnalytics(failedCause);

                    return true;
                }
            }
            else // The airborne logic
            {
                float aircraftGlidepathOffset = GlidepathOffset;
                float aircraftHeightOffset = HeightOffset;
				
				// Once the pre-landing phase starts, both orders are suppressed. The two
				// comparisons read the same value through the local and the field.
				float followOffset = followGlidepathOffset;
				// Evaluate if the player needs to be ordered to go back into glidepath
				bool inOrderToFollow = (aircraftGlidepathOffset >= followOffset || aircraftHeightOffset >= followGlidepathOffset)
					&& !Controller.AirplaneController.PreLandingPhaseStarted;
				
				// Only issue a message when the status has changed
				if (inOrderToFollow && !orderFollowPathPrev)
				{
					// Rising edge only: if the offset stays above the limit, no repeat is shown
					// until it drops below and crosses again.
					Controller.InGameUIController.ShowOrder(Controller.InGameMessageAudioSource, InGameMessageSet.OrderFollowFlightPath);
				}
				// Update the previous flag for next cycle
				orderFollowPathPrev = inOrderToFollow;
				
				float returnOffset = returnToGlidepathOffset;
				// Evaluate if the player needs to be ordered to quickly return into glidepath
				bool inOrderToReturn = (aircraftGlidepathOffset >= returnOffset || aircraftHeightOffset >= returnToGlidepathOffset)
					&& !Controller.AirplaneController.PreLandingPhaseStarted;
				
				// Only issue a message when the status has changed
				if (inOrderToReturn && !orderReturnToPathPrev)
				{
					Controller.InGameUIController.ShowOrder(Controller.InGameMessageAudioSource, InGameMessageSet.OrderReturnToFlightPath);
				}
				// Update the previous flag for next cycle
				orderReturnToPathPrev = inOrderToReturn;
				
				// The crash limit is the reference for both axes, so the colour reflects how close
				// each offset is to failing.
				Controller.GlidepathController.UpdateGlidepathColor(aircraftHeightOffset, airplaneCrashOffset,
					aircraftGlidepathOffset, airplaneCrashOffset);
				Controller.InGameUIController.UpdateHeightHint(aircraftHeightOffset, airplaneCrashOffset);
                
                // Checked before the too-far test, so AbandonedFlightPath wins when both hold.
                if (IsAirplaneOutOfPathCrashed(aircraftHeightOffset, aircraftGlidepathOffset) ||
                	IsAirplaneOverRunwayEnd)
                {
					failedCause = MissionFailedCauseSet.AbandonedFlightPath;
					Controller.NotifyMissionFailedCauseAnalytics(failedCause);
                    return true;
                }
                else if (IsAirplaneTooFarFromRunway)
                {
                    failedCause = MissionFailedCauseSet.TooFarFromRunway;
                    Controller.NotifyMissionFailedCauseAnalytics(failedCause);

                    return true;
                }
            }

            return false;
        }
    }

    // The mission is completed when the airplane touches the ground
    // and it has a speed of at most 2 km/h.
    private bool MissionCompleted
    {
        get
        {
			var mission = Controller.AirplaneController.IsGrounded && Controller.AirplaneController.SpeedInKmH <= 2.0f;
            return mission;
        }
    }

    /// <summary>
    /// Holds the value from the last CheckGameOver, or false after GameOverWithEvent or a reset.
    /// </summary>
    public bool IsMissionCompleted
    {
        get { return isMissionCompleted; }
    }

    /// <summary>
    /// Clears all state and cancels invokes left over from a previous run, then delays checking by
    /// one second. The invokes use method names as strings, so renaming StartCheckingGameOver or
    /// GameOverFade silently breaks them.
    /// </summary>
    public override void OnGameplayStarted()
    {
        base.OnGameplayStarted();
        
        isMissionCompleted = false;
        checkStarted = false;
        orderFollowPathPrev = false;
        orderReturnToPathPrev = false;
        failedCause = MissionFailedCauseSet.None;
        gameOverEventNotified = false;

        CancelInvoke("GameOverFade");
        CancelInvoke("StartCheckingGameOver");
        Invoke("StartCheckingGameOver", 1.0f);

        BeginListeningToInGameUIEvents();
        BeginListeningToScoreEvents();
        BeginListeningToAirplaneEvents();
        BeginListeningToLandingCoordinatorEvents();
    }

    /// <summary>
    /// In the end-game phase, a GameOverFade still pending from a completed landing is cancelled,
    /// as well as the delayed check start.
    /// </summary>
    public void Update()
    {
        if (IsGameplayStarted == false || IsGameplayPaused)
        {
            return;
        }
        
        if (IsEndGamePhase)
        {
			// No need to check GameOver at this point
			CancelInvoke("GameOverFade");
			CancelInvoke("StartCheckingGameOver");
            return;
        }

        CheckGameOver();
    }

    /// <summary>
    /// Unsubscribes before calling the base, then resets the same state as OnGameplayStarted.
    /// </summary>
    public override void OnGameplayEnded()
    {
        EndListeningToInGameUIEvents();
        EndListeningToScoreEvents();
        EndListeningToAirplaneEvents();
        EndListeningToLandingCoordinatorEvents();

        checkStarted = false;
        orderFollowPathPrev = false;
        orderReturnToPathPrev = false;
        isMissionCompleted = false;
        failedCause = MissionFailedCauseSet.None;
        gameOverEventNotified = false;

        CancelInvoke("StartCheckingGameOver");
        CancelInvoke("GameOverFade");

        base.OnGameplayEnded();
    }

    /// <summary>
    /// Only stops the invokes and per-check flags; the completion, cause and event-notified flags
    /// are kept.
    /// </summary>
    public void OnDisable()
    {
        checkStarted = false;
        orderFollowPathPrev = false;
        orderReturnToPathPrev = false;

        CancelInvoke("StartCheckingGameOver");
        CancelInvoke("GameOverFade");
    }

    private void StartCheckingGameOver()
    {
        checkStarted = true;
    }

    /// <summary>
    /// Completion is computed first, but failure takes precedence. A failure fades at once. A
    /// completion plays audio, shows the message, and despawns the matching brake order. It then
    /// hides the brakes and reverse UI and fades after 2 seconds. Clearing checkStarted stops any
    /// further evaluation.
    /// </summary>
    private void CheckGameOver()
    {
        if (checkStarted == false)
        {
            return;
        }

        isMissionCompleted = MissionCompleted;
        // Always evaluated, so the airborne order and UI updates inside it run on every check.
        bool isMissionFailed = MissionFailed;

        if (isMissionFailed)
        {
            checkStarted = false;
            GameOverFade();
        }
        else if (isMissionCompleted)
        {
            AudioController.MainController.PlayAudioSample(AudioSampleSet.MessageLandingComplete,
                                                           Controller.InGameMessageAudioSource,
                                                           false);

            checkStarted = false;
            Controller.InGameUIController.ShowMessage(InGameMessageSet.MsgLandingComplete);

            // With gear failure or water terrain, the order that was shown is OrderBrakes alone;
            // otherwise it is OrderBrakesNGear.
            bool gearFailure = Controller.AirplaneController.GearFailure.enabled ||
                				Controller.AirstripController.TerrainType.Equals(TerrainTypeSet.Water);
            InGameMessageSet specificOrder = (gearFailure ?
                InGameMessageSet.OrderBrakes : InGameMessageSet.OrderBrakesNGear);
            Controller.InGameUIController.DespawnSpecificOrder(specificOrder);

            // The gear button stays enabled only when the gear works and the terrain is not water.
            bool enableGearButton = !Controller.AirplaneController.GearFailure.enabled &&
            			!Controller.AirstripController.TerrainType.Equals(TerrainTypeSet.Water);
            Controller.InGameUIController.ToggleBrakesNReverseUI(false, enableGearButton);

            CancelInvoke("GameOverFade");
            Invoke("GameOverFade", 2.0f);
        }
    }

    /// <summary>
    /// Copies failedCause to the end-game UI (None on success) and plays the animation. The
    /// CheckGameOver path calls it directly or by name through Invoke.
    /// </summary>
    public void GameOverFade()
    {
		// Update the information with the last failure reason
		Controller.EndGameUIController.FailedCause = failedCause;
        Controller.InGameUIController.PlayGameOverAnimation(Controller.InGameLandingAudioSource,
                                                            isMissionCompleted);
    }
    
    /// <summary>
    /// Only the first event acts. It stops the delayed start and further checks, forces a failed
    /// result, plays the fade with completion false, and reports the cause.
    /// </summary>
    private void GameOverWithEvent(MissionFailedCauseSet failedCauseSet)
    {
        if (gameOverEventNotified)
        {
            return; // the event has been fired already
        }
        
        gameOverEventNotified = true; // have to track the event

        CancelInvoke("StartCheckingGameOver");

        isMissionCompleted = false;
        checkStarted = false;

        // Set the failed enum value and display the UI
        failedCause = failedCauseSet;
		Controller.EndGameUIController.FailedCause = failedCauseSet;
        Controller.InGameUIController.PlayGameOverAnimation(Controller.InGameLandingAudioSource, false);

        Controller.NotifyMissionFailedCauseAnalytics(failedCauseSet);
    }

    // event listening and handling    
    private void BeginListeningToInGameUIEvents()
    {
        // Each End method removes a new delegate instance for the same handler; this works because
        // delegates with the same target and method compare equal.
        Controller.InGameUIController.GameOverFadeDidFinish += new Action<InGameUIController>(OnGameOverFadeFinished);
        Controller.InGameUIController.CheatButtonDidPress += new Action<InGameUIController>(OnCheatButtonPressed);
    }

    private void BeginListeningToScoreEvents()
    {
        Controller.ScoreCoordinator.LandingDidFail += new Action<ScoreCoordinator, MissionFailedCauseSet>(OnLandingFailed);
        Controller.ScoreCoordinator.FlightDidFail += new Action<ScoreCoordinator, MissionFailedCauseSet>(OnFlightFailed);
    }

    private void BeginListeningToAirplaneEvents()
    {
        Controller.AirplaneController.CrashTrigger.TriggerDidFire += new Action<MultipleCollidableTrigger>(OnAirplaneCrashed);
    }

    private void BeginListeningToLandingCoordinatorEvents()
    {
        Controller.LandingCoordinator.AirplaneDidLandInStall += new Action<LandingCoordinator>(OnAirplaneLandedInStall);
    }

    /// <summary>
    /// Passes the final completion flag on to the controller's game-over behaviour.
    /// </summary>
    public void OnGameOverFadeFinished(InGameUIController sender)
    {
        Controller.StartGameOverBehaviour(isMissionCompleted);
    }

    public void OnCheatButtonPressed(InGameUIController sender)
    {
    }

    #region Score Coordinator Event Notification

    public void OnLandingFailed(ScoreCoordinator sender, MissionFailedCauseSet failedCauseSet)
    {
        GameOverWithEvent(failedCauseSet);
    }

    public void OnFlightFailed(ScoreCoordinator sender, MissionFailedCauseSet failedCauseSet)
    {
        GameOverWithEvent(failedCauseSet);
    }

    #endregion

    #region Airplane Event Notification

    /// <summary>
    /// The cause depends on whether the plane is on the ground when the crash trigger fires.
    /// </summary>
    public void OnAirplaneCrashed(MultipleCollidableTrigger sender)
    {
        GameOverWithEvent(Controller.AirplaneController.IsGrounded ?
                                        MissionFailedCauseSet.CrashedWhileLanding :
                                        MissionFailedCauseSet.CrashedInFlight);
    }

    #endregion

    #region LandingCoordinator Event Notification

    /// <summary>
    /// A stall landing is reported with the generic AirplaneCrashed cause.
    /// </summary>
    public void OnAirplaneLandedInStall(LandingCoordinator sender)
    {
        GameOverWithEvent(MissionFailedCauseSet.AirplaneCrashed);
    }

    #endregion

    #region Deregistering Event Listeners

    private void EndListeningToInGameUIEvents()
    {
        Controller.InGameUIController.GameOverFadeDidFinish -= new Action<InGameUIController>(OnGameOverFadeFinished);
        Controller.InGameUIController.CheatButtonDidPress -= new Action<InGameUIController>(OnCheatButtonPressed);
    }

    private void EndListeningToScoreEvents()
    {
        Controller.ScoreCoordinator.LandingDidFail -= new Action<ScoreCoordinator, MissionFailedCauseSet>(OnLandingFailed);
        Controller.ScoreCoordinator.FlightDidFail -= new Action<ScoreCoordinator, MissionFailedCauseSet>(OnFlightFailed);
    }

    private void EndListeningToAirplaneEvents()
    {
        Controller.AirplaneController.CrashTrigger.TriggerDidFire -= new Action<MultipleCollidableTrigger>(OnAirplaneCrashed);
    }

    private void EndListeningToLandingCoordinatorEvents()
    {
        Controller.LandingCoordinator.AirplaneDidLandInStall -= new Action<LandingCoordinator>(OnAirplaneLandedInStall);
    }

    #endregion
}
