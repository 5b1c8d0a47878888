/*
 * Decides each physics step whether the autopilot flies the airplane and, while it does, drives
 * the throttle slider and overrides acceleration input to steer toward points ahead of the
 * glidepath's ideal position. FixedUpdate runs UpdateValidity first, and its IsInValidityRange
 * getter refreshes the shared positions and the t and tVertical ratios that the later throttle and
 * input steps read. The autopilot engages once the airplane is at least ValidityDistance from the
 * ideal position. It releases only after the airplane returns within InvalidityDistance, faces its
 * target and a one-second warning has run. Edge flags built from previouslyValid trigger one-off
 * work on engaging and on releasing.
 */
using UnityEngine;

public class AirplaneAutopilotController : GameplayComponent {

	[SerializeField] private float validityDistanceTakeoff;
	[SerializeField] private float validityDistanceLanding;
	[SerializeField] private float validityDistanceMax;
	[SerializeField] private float validityDistanceLevelModifier;
	[SerializeField] private float invalidityDistanceBase;
	[SerializeField] private float invalidityDistanceMax;
	/// <summary>
	/// Compared against a chord between unit vectors, 0 dead ahead and 2 straight behind, not
	/// against an angle.
	/// </summary>
	[SerializeField] private float invalidityRotationThreshold;

	/// <summary>
	/// Rewritten by the IsInValidityRange getter each step and read later in the same step by the
	/// throttle and input updates.
	/// </summary>
	private Vector3 idealPosition;
	private Vector3 desiredPositionVertical;
	private Vector3 desiredPositionHorizontal;
	private float distanceFromIdealPosition;
	/// <summary>
	/// t is the distance to the ideal position over ValidityDistance; tVertical is the height gap
	/// over InvalidityDistance; both are clamped to 0..1.
	/// </summary>
	private float t;
	private float tVertical;
	[SerializeField] private bool rotationThresholdInactive;
	/// <summary>
	/// Gaps captured on the engaging step; they anchor the 0 end of the look-ahead ratios.
	/// </summary>
	private float startingHorizontalDistance;
	private float startingVerticalDistance;
	/// <summary>
	/// Set when the one-second release warning ends; cleared on each new engage.
	/// </summary>
	private bool preparedForInvalidity;
	private bool previouslyValid;
	private bool valid;

	[SerializeField] private float speedDeltaReference;
	[SerializeField] private float throttleDampTime;
	/// <summary>
	/// Counts down in fixed steps; the throttle target is recomputed every half ThrottleDampTime.
	/// </summary>
	private float throttleUpdateTimer;
	private float throttleValueDesired;
	private float throttleSliderVelocity;

	[SerializeField] private Vector3 inputAccelerationBase;
	[SerializeField] private Vector3 inputAccelerationScale;
	[SerializeField] private float inputAccelerationLookAheadVerticalMin;
	[SerializeField] private float inputAccelerationLookAheadVerticalMax;
	[SerializeField] private float inputAccelerationLookAheadHorizontalMin;
	[SerializeField] private float inputAccelerationLookAheadHorizontalMax;
	[SerializeField] private float inputAccelerationDampTime;
	[SerializeField] private float minHeight;
	private float inputUpdateTimer;
	private Vector3 inputValueDesired;
	private Vector3 inputDampVelocity;
	private float desiredNeutralPitchAngle;
	/// <summary>
	/// Set by an engage while descending; cleared once vertical velocity is non-negative.
	/// </summary>
	private bool fastRebalance;
	private float airplaneDampYVelocity;
	#region Utilities

	private AirplaneController airplaneController;
	public AirplaneController AirplaneController {
		// A null lookup is not cached, so each access retries until Controller is available; the
		// other lookups in this region work the same way.
		get { return airplaneController ?? (airplaneController = FindAirplaneController()); }
	}
	private AirplaneController FindAirplaneController() {
		return Controller == null ? null : Controller.AirplaneController;
	}

	private GlidepathController glidepathController;
	private GlidepathController GlidepathController {
		get { return glidepathController ?? (glidepathController = FindGlidepathController()); }
	}
	private GlidepathController FindGlidepathController() {
		return Controller == null ? null : Controller.GlidepathController;
	}

	private AirstripController airstripController;
	private AirstripController AirstripController {
		get { return airstripController ?? (airstripController = FindAirstripController()); }
	}
	private AirstripController FindAirstripController() {
		return Controller == null ? null : Controller.AirstripController;
	}

	private UICustomSlider throttleSlider;
	private UICustomSlider ThrottleSlider {
		get { return throttleSlider ?? (throttleSlider = FindThrottleSlider()); }
	}
	private UICustomSlider FindThrottleSlider() {
		return Controller == null ? null : Controller.InGameUIController.ThrottleSlider;
	}

	private InputCoordinator inputCoordinator;
	private InputCoordinator InputCoordinator {
		get { return inputCoordinator ?? (inputCoordinator = FindInputCoordinator()); }
	}
	private InputCoordinator FindInputCoordinator() {
		return Controller == null ? null : Controller.InputCoordinator;
	}

	#endregion

	#region Public Properties

	public float ValidityDistanceTakeoff {
		get { return validityDistanceTakeoff; }
		set { validityDistanceTakeoff = value; }
	}
	public float ValidityDistanceLanding {
		get { return validityDistanceLanding; }
		set { validityDistanceLanding = value; }
	}
	public float ValidityDistanceMax {
		get { return validityDistanceMax; }
		set { validityDistanceMax = value; }
	}
	public float ValidityDistanceLevelModifier {
		get { return validityDistanceLevelModifier; }
		set { validityDistanceLevelModifier = value; }
	}
	public float ValidityDistance {
		get {
			// Example: takeoff 100, landing 40 and progress 0.5 give 70; with 4 missions passed
			// and a modifier of 0.1 the factor is 1.4, giving 98 before the clamp to
			// ValidityDistanceMax.
			var validityDistance = this.GlidepathController == null ? ValidityDistanceTakeoff :
				Mathf.Lerp(ValidityDistanceTakeoff, ValidityDistanceLanding, this.GlidepathController.GetProgress(this.AirplaneController));

			var playerLevel = GetPlayerLevel();
			var levelModifier = 1.0f + playerLevel * ValidityDistanceLevelModifier;
			var distance = Mathf.Clamp(validityDistance * levelModifier, 0.0f, ValidityDistanceMax);
			
			return distance;
		}
	}
	/// <summary>
	/// The level is the missions passed by player 0, or 0 when there are no statistics.
	/// </summary>
	float GetPlayerLevel() {
		var statisticsController = PlayerStatisticsController.MainController;
		var statistics = statisticsController.GetPlayerStatistics(0);
		if(statistics == null)
			return 0.0f;
		
		return statistics.MissionsPassed;
	}

	public float InvalidityDistanceBase {
		get { return invalidityDistanceBase; }
		set { invalidityDistanceBase = value; }
	}
	public float InvalidityDistanceMax {
		get { return invalidityDistanceMax; }
		set { invalidityDistanceMax = value; }
	}
	public float InvalidityDistance {
		get {
			var playerLevel = GetPlayerLevel();
			// Shares ValidityDistanceLevelModifier, so both thresholds grow with missions passed.
			var levelModifier = 1.0f + playerLevel * ValidityDistanceLevelModifier;
			var distance = Mathf.Clamp(invalidityDistanceBase * levelModifier, 0.0f, InvalidityDistanceMax);

			return distance;
		}
	}
	public float InvalidityRotationThreshold {
		get { return invalidityRotationThreshold; }
		set { invalidityRotationThreshold = value; }
	}
	public bool RotationThresholdInactive {
		get { return rotationThresholdInactive; }
		set { rotationThresholdInactive = value; }
	}

	/// <summary>
	/// Not a pure query: each read recomputes idealPosition, t, tVertical and both desired
	/// positions, and may start the release warning.
	/// </summary>
	bool IsInValidityRange {
		get {
			// Never engaged on the ground, without a current path point, without a glidepath or on
			// a runway point.
			if(this.AirplaneController == null || this.AirplaneController.IsGrounded || this.AirplaneController.GlidepathNavigator.CurrentPathPoint == null)
				return false;

			if(this.GlidepathController == null || this.GlidepathController.IsOnRunwayPathPoint(this.AirplaneController))
				return false;

			idealPosition = this.GlidepathController.GetIdealPosition(this.AirplaneController, this.AirstripController);
			distanceFromIdealPosition = Vector3.Distance(this.AirplaneController.transform.position, idealPosition);
			var forward = this.AirplaneController.GlidepathNavigator.CurrentPathPoint.transform.forward;

			var validityDistance = ValidityDistance;
			var invalidityDistance = InvalidityDistance;

			t = Mathf.Clamp01(distanceFromIdealPosition / validityDistance);
			tVertical = Mathf.Clamp01(Mathf.Abs(idealPosition.y - this.AirplaneController.transform.position.y) / invalidityDistance);

			var horizontalIdealPosition = new Vector3(this.AirplaneController.transform.position.x, idealPosition.y, this.AirplaneController.transform.position.z);
			var horizontalDistanceFromIdealPosition = Vector3.Distance(horizontalIdealPosition, idealPosition);
			// 0 on the engaging step, rising to 1 as the gap closes; example: starting gap 200 and
			// current gap 50 give 0.75. On the engaging step the starting gaps still hold earlier
			// values, since UpdateValidity captures them after this getter runs.
			var horizontalDistanceFromIdealPositionT = 1.0f - Mathf.Clamp01(horizontalDistanceFromIdealPosition / startingHorizontalDistance);
			var lookAheadHorizontal = Mathf.Lerp(InputAccelerationLookAheadHorizontalMin, InputAccelerationLookAheadHorizontalMax, horizontalDistanceFromIdealPositionT);
			desiredPositionHorizontal = idealPosition + forward * lookAheadHorizontal;

			var verticalDistanceFromIdealPosition = Mathf.Abs(idealPosition.y - this.AirplaneController.transform.position.y);
			var verticalDistanceFromIdealPositionT = 1.0f - Mathf.Clamp01(verticalDistanceFromIdealPosition / startingVerticalDistance);
			var lookAheadVertical = Mathf.Lerp(InputAccelerationLookAheadVerticalMin, InputAccelerationLookAheadVerticalMax, verticalDistanceFromIdealPositionT);
			desiredPositionVertical = idealPosition + forward * lookAheadVertical;

			// The vertical target never sits lower than MinHeight above LastChwckPoint.
			var minIdealHeight = this.GlidepathController.LastChwckPoint.transform.position.y + MinHeight;
			desiredPositionVertical.y = Mathf.Clamp(desiredPositionVertical.y, minIdealHeight, float.MaxValue);

			// Far from the ideal position the autopilot is wanted whatever its current state.
			if(distanceFromIdealPosition >= validityDistance)
				return true;

			// Valid still holds last step's value here, so inside ValidityDistance the autopilot
			// can stay on but never switch on, which gives separate engage and release thresholds.
			if(!Valid)
				return false;

			var isNearIdealPosition = distanceFromIdealPosition < invalidityDistance;
			var toDesired = Vector3.forward;
			var toDesiredLocal = this.AirplaneController.transform.InverseTransformPoint(desiredPositionVertical).normalized;
			var angle = Vector3.Distance(toDesired, toDesiredLocal);
			var isAlignedWithTarget = angle < InvalidityRotationThreshold || RotationThresholdInactive;

			var hasReachedInvalidity = isNearIdealPosition && isAlignedWithTarget;
			// The pending-invoke check keeps the one-second warning from being scheduled twice.
			if(hasReachedInvalidity && !preparedForInvalidity && !IsPreparingForInvalidity())
				BeginPreparingInvalidity();

			// The getter keeps returning true during the warning; once the warning ends the
			// autopilot releases even if the airplane has left the close-and-aligned state, unless
			// it is beyond ValidityDistance again.
			var shouldBeValid = !preparedForInvalidity;
			return shouldBeValid;
		}
	}
	void BeginPreparingInvalidity() {
		// Invoke calls by name, so the string must match the method.
		base.Invoke("EndPreparingInvalidity", 1.0f);

		Controller.InGameUIController.StartBlinkingAutopilotMessage();
	}
	void EndPreparingInvalidity() {
		preparedForInvalidity = true;

		Controller.InGameUIController.StopBlinkingAutopilotMessage();
	}
	bool IsPreparingForInvalidity() {
		return base.IsInvoking("EndPreparingInvalidity");
	}

	public bool Valid {
		get { return valid; }
	}
	/// <summary>
	/// previouslyValid is captured at the start of UpdateValidity, so the edge flags stay true for
	/// the whole physics step that crossed the edge.
	/// </summary>
	public bool JustBecameValid {
		get { return !previouslyValid && Valid; }
	}
	public bool JustBecameInvalid {
		get { return previouslyValid && !Valid; }
	}

	public float SpeedDeltaReference {
		get { return speedDeltaReference; }
		set { speedDeltaReference = value; }
	}

	public float ThrottleDampTime {
		get { return throttleDampTime; }
		set { throttleDampTime = value; }
	}

	public Vector3 InputAccelerationBase {
		get { return inputAccelerationBase; }
		set { inputAccelerationBase = value; }
	}
	public Vector3 InputAccelerationScale {
		get { return inputAccelerationScale; }
		set { inputAccelerationScale = value; }
	}
	public Vector3 InputAccelerationScaleT {
		get {
			// The fourth power keeps vertical correction weak until the height gap nears
			// InvalidityDistance; example: tVertical 0.5 gives 0.0625. The x axis scales by t
			// instead.
			var verticalT = Mathf.Pow(tVertical, 4.0f);
			return Vector3.Scale(InputAccelerationScale, new Vector3(t, verticalT, verticalT));
		}
	}
	public float InputAccelerationLookAheadVerticalMin {
		get { return inputAccelerationLookAheadVerticalMin; }
		set { inputAccelerationLookAheadVerticalMin = value; }
	}
	public float InputAccelerationLookAheadVerticalMax {
		get { return inputAccelerationLookAheadVerticalMax; }
		set { inputAccelerationLookAheadVerticalMax = value; }
	}
	public float InputAccelerationLookAheadHorizontalMin {
		get { return inputAccelerationLookAheadHorizontalMin; }
		set { inputAccelerationLookAheadHorizontalMin = value; }
	}
	public float InputAccelerationLookAheadHorizontalMax {
		get { return inputAccelerationLookAheadHorizontalMax; }
		set { inputAccelerationLookAheadHorizontalMax = value; }
	}
	public float InputAccelerationDampTime {
		get { return inputAccelerationDampTime; }
		set { inputAccelerationDampTime = value; }
	}
	public float MinHeight {
		get { return minHeight; }
	}
	#endregion

	#region Gameplay Management

	public override void OnGameplayStarted() {
		base.OnGameplayStarted();

		SetupDebugValues();
		BeginListeningToCalibrationUIEvents();
		SetupDesiredNeutralPitchAngle();
		SetupAutoThrottleValues();
	}

	void SetupDebugValues() {
	}

	void SetupDesiredNeutralPitchAngle(float neutralAngle = float.NaN) {
		// NaN means no angle was given, so the saved NeutralPitchAngle preference is read, falling
		// back to the game constant; a calibration click passes its angle directly.
		if(float.IsNaN(neutralAngle))
			neutralAngle = PlayerPrefsUtilities.GetFloat("NeutralPitchAngle", GameConstants.MainConstants.NeutralPitchAngleValue);

		desiredNeutralPitchAngle = neutralAngle;
	}

	void SetupAutoThrottleValues() {
		if(ThrottleSlider == null)
			return;

		throttleValueDesired = ThrottleSlider.value;
	}

	public override void OnGameplayEnded() {
		EndListeningToCalibrationUIEvents();

		base.OnGameplayEnded();
	}

	#endregion
	#region Behaviour
	
	public void FixedUpdate() {
		if(!IsGameplayStarted || IsGameplayPaused || IsEndGamePhase)
			return;

		// UpdateValidity must run first so the edge flags and refreshed positions are current for
		// every later step.
		UpdateValidity();
		UpdateNeutralPitchAngle();
		UpdateAirplaneControllerIfNeeded();

		UpdateAutoThrottleIfNeeded();
		UpdateAutoAccelerationIfNeeded();
		UpdateFastRebalanceIfNeeded();
		UpdateGameOverCoordinatorIfNeeded();
		UpdateUI();
	}

	void UpdateValidity() {
		previouslyValid = Valid;
		// The autopilotDisabled preference only blocks engaging; an autopilot already on ignores
		// it. When it blocks, && skips IsInValidityRange, so positions and ratios are not
		// refreshed that step.
		var autopilotDisabled = PlayerPrefs.GetInt("autopilotDisabled", 0) != 0 && !previouslyValid;
		valid = !autopilotDisabled && IsInValidityRange;
		this.AirplaneController.AutopilotActive = valid;

		// The current gaps become the starting distances for the look-ahead ratios.
		if(JustBecameValid) {
			preparedForInvalidity = false;
			var horizontalAirplanePosition = new Vector3(this.AirplaneController.transform.position.x, idealPosition.y, this.AirplaneController.transform.position.z);
			startingHorizontalDistance = Vector3.Distance(horizontalAirplanePosition, idealPosition);
			startingVerticalDistance = Mathf.Abs(idealPosition.y - this.AirplaneController.transform.position.y);
		}
	}
	void UpdateNeutralPitchAngle() {
		// Default neutral pitch while engaged; the player's calibrated angle otherwise.
		var neutralAngle = Valid ? GameConstants.MainConstants.NeutralPitchAngleValue : desiredNeutralPitchAngle;
		Controller.InputController.NeutralPitchAngle = neutralAngle;
	}
	void UpdateAirplaneControllerIfNeeded() {
		if(this.AirplaneController == null)
			return;

		if(JustBecameValid) {
			// Cancelling first stops an end scheduled by an earlier release from re-enabling the
			// panic system while the autopilot is back on.
			base.CancelInvoke("EndDisablingAirplanePanicSystem");
			this.AirplaneController.BeginDisablingPanicSystem();
		}

		if(JustBecameInvalid) {
			base.CancelInvoke("EndDisablingAirplanePanicSystem");
			// The panic system returns one second after release.
			base.Invoke("EndDisablingAirplanePanicSystem", 1);
		}
	}
	void EndDisablingAirplanePanicSystem() {
		if(this.AirplaneController == null)
			return;

		this.AirplaneController.EndDisablingPanicSystem();
	}

	void UpdateAutoThrottleIfNeeded() {
		UpdateAutoThrottleValues();

		// Disabled while engaged so the player cannot drag the throttle.
		ThrottleSlider.GetComponent<Collider>().enabled = !Valid;
		ThrottleSlider.GetComponent<UIAction>().enabled = !Valid;
	}
	void UpdateAutoThrottleValues() {
		if(!Valid || this.AirplaneController == null || this.GlidepathController == null || ThrottleSlider == null)
			return;

		throttleUpdateTimer -= Time.fixedDeltaTime;
		var throttleValueCurrent = ThrottleSlider.value;
		
		if(throttleUpdateTimer <= 0.0f) {
			// Adding rather than resetting keeps a steady cadence when a step overshoots zero.
			throttleUpdateTimer += ThrottleDampTime * 0.5f;
			
			var idealSpeed = this.GlidepathController.GetIdealSpeed(this.AirplaneController);
			var diffSpeed = idealSpeed - this.AirplaneController.SpeedInKmH;
			
			// Squared speed error over SpeedDeltaReference, signed by the error; example: ideal
			// 200, current 180 and reference 20 give 1, so min 0.36 and max 0.42; too fast by 40
			// gives 4, clamping min to 0.2 and max to 0.
			var speedDeltaT = Mathf.Pow(diffSpeed / SpeedDeltaReference, 2.0f);
			var speedDeltaSign = Mathf.Sign(diffSpeed);
			var minAutoAccel = Mathf.Clamp(0.3f + speedDeltaSign * speedDeltaT * 0.06f, 0.2f, 0.5f);
			var maxAutoAccel = Mathf.Clamp01(0.3f + speedDeltaSign * speedDeltaT * 0.12f);
			
			// Larger t, farther from the ideal position, leans toward max; during the release
			// warning min is used.
			throttleValueDesired = Mathf.Lerp(minAutoAccel, maxAutoAccel, IsPreparingForInvalidity() ? 0.0f : t);
		}
		
		// Eases toward the latest target every step instead of jumping when the target is
		// recomputed.
		ThrottleSlider.value = Mathf.SmoothDamp(throttleValueCurrent, throttleValueDesired, ref throttleSliderVelocity, ThrottleDampTime);
	}

	void UpdateAutoAccelerationIfNeeded() {
		UpdateAutoAccelerationValues();

		this.InputCoordinator.InputOverrideEnabled = Valid;
	}
	void UpdateAutoAccelerationValues() {
		if(!Valid || this.AirplaneController == null || this.GlidepathController == null || this.InputCoordinator == null)
			return;

		inputUpdateTimer -= Time.fixedDeltaTime;

		// The engaging step recomputes at once without waiting for the timer.
		if(inputUpdateTimer < 0.0f || JustBecameValid) {
			inputUpdateTimer += InputAccelerationDampTime * 0.5f;

			// This component's own transform is placed at the airplane and aimed at the horizontal
			// target; its forward in airplane-local space gives a roll-free sideways component.
			transform.position = this.AirplaneController.transform.position;

			var inverseRotation = Quaternion.Inverse(this.AirplaneController.transform.rotation);
			transform.LookAt(desiredPositionHorizontal);
			var forwardNoRoll = inverseRotation * transform.rotation * Vector3.forward;
			inputValueDesired = this.AirplaneController.transform.InverseTransformPoint(desiredPositionVertical);
			// Scales the local vertical target per axis, normalizes it, adds InputAccelerationBase
			// and normalizes again; x is then replaced by the sideways component.
			inputValueDesired = (Vector3.Scale(inputValueDesired, InputAccelerationScaleT).normalized + InputAccelerationBase).normalized;
			inputValueDesired.x = forwardNoRoll.x * InputAccelerationScaleT.x;
			BuildInfo.MainController.AutopilotVector = inputValueDesired;
		}

		var inputValueCurrent = this.InputCoordinator.GetAxis();
		// Normalizing keeps the override a unit vector.
		this.InputCoordinator.AccelerationOverride = Vector3.SmoothDamp(inputValueCurrent, inputValueDesired, ref inputDampVelocity, InputAccelerationDampTime).normalized;
	}

	void UpdateFastRebalanceIfNeeded() {
		if(JustBecameValid) {
			// Rebalance starts only if the airplane is descending on engage, then runs on its own,
			// even after release, until vertical velocity is non-negative.
			if(this.AirplaneController.AircraftBody.velocity.y < 0.0f) {
				fastRebalance = true;
			}
		}

		if(!fastRebalance)
			return;

		var velocityDampedY = Mathf.SmoothDamp(this.AirplaneController.AircraftBody.velocity.y, 0.0f, ref airplaneDampYVelocity, this.AirplaneController.RebalanceSmoothDampTime);
		this.AirplaneController.AircraftBody.velocity = new Vector3(this.AirplaneController.AircraftBody.velocity.x, velocityDampedY, this.AirplaneController.AircraftBody.velocity.z);
		if(this.AirplaneController.AircraftBody.velocity.y >= 0.0f) {
			fastRebalance = false;
		}
	}

	void UpdateGameOverCoordinatorIfNeeded() {
		// Leaving the path cannot end the game while the autopilot is engaged.
		Controller.GameOverCoordinator.AirplaneOutOfPathCrashDisabled = Valid;
	}

	void UpdateUI() {
		if(JustBecameValid) {
			Controller.InGameUIController.SetAutopilotEngagedUIShown(true);
		}
		if(JustBecameInvalid) {
			Controller.InGameUIController.SetAutopilotEngagedUIShown(false);
		}
	}

	#endregion

	#region UI Handler

	void BeginListeningToCalibrationUIEvents() {
		// Removed again in OnGameplayEnded.
		Controller.InputCalibrationController.InputCalibrationButtonDidClick += InputCalibrationButtonPressed;
	}

	void InputCalibrationButtonPressed(InputCalibrationUIController sender, float neutralAngle) {
		// Applied only while the autopilot is off; the angle is not saved here.
		SetupDesiredNeutralPitchAngle(neutralAngle);
	}

	void EndListeningToCalibrationUIEvents() {
		Controller.InputCalibrationController.InputCalibrationButtonDidClick -= InputCalibrationButtonPressed;
	}

	#endregion
}
