using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The airplane of the aircraft scene, with a plain flight model.
/// Tilt input (AccelerationActual, read against NeutralPitchAngle) sets the pitch and roll that the
/// airplane turns toward, and banking turns its heading. On each physics step AircraftPhysics pushes
/// the Rigidbody with thrust, drag, lift and a pull of the flight path toward the nose. Gravity pulls
/// it down wherever lift falls short: when the airplane is slow, when the body is heavier (speed
/// mass, pre-landing phase, failed flaps), or both.
/// The airplane is grounded once it reaches the airstrip's height. It then rolls straight on, slowed
/// by the ground and, once the landing behaviour applies, by brakes and reverse.
/// Units are metres, seconds and kilograms. The speeds the game reads are in km/h and the angles in
/// degrees; Unity's Euler x is positive when the nose is down.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(AircraftPhysics))]
[RequireComponent(typeof(GearFailure))]
[RequireComponent(typeof(FlapsFailure))]
public class AirplaneController : MonoBehaviour
{
	private const float Gravity = 9.81f;
	private const float MetresPerSecondToKmH = 3.6f;
	// Sideways tilt of this much is full bank, as UITransformationController reads it.
	private const float MaxTiltInput = 0.8f;

	#region Tuning fields

	[SerializeField] private float takeOffSpeed = 200f;			// km/h, at the first checkpoint
	[SerializeField] private float landingSpeed = 140f;			// km/h, at touchdown
	[SerializeField] private float initialMass = 40000f;
	[SerializeField] private float initialThrottleValue = 0.3f;	// where the throttle slider starts
	[SerializeField] private float maxPitchAngle = 15f;
	[SerializeField] private float maxRollAngle = 30f;
	[SerializeField] private float pitchSpeed = 10f;			// degrees per second
	[SerializeField] private float rollSpeed = 30f;				// degrees per second
	[SerializeField] private float turnFactor = 0.3f;			// heading degrees per second per degree of bank
	[SerializeField] private float flapsLiftMultiplier = 1.3f;
	[SerializeField] private float rollingFriction = 0.5f;		// m/s² on the wheels
	[SerializeField] private float slidingFriction = 4f;		// m/s² on the belly or on water
	[SerializeField] private float maxBrakesValue = 4f;			// m/s²
	[SerializeField] private float reverseThrottleValueMax = 3f;	// m/s²
	[SerializeField] private float reverseThrottleIncrementScale = 1.5f;	// m/s² gained per second
	[SerializeField] private float maxSpeedMassMultiplier = 1.5f;
	[SerializeField] private float stallMassThreshold = 1.2f;
	[SerializeField] private float maxPreLandingMassMultiplier = 1.5f;
	[SerializeField] private float preLandingTimeDuration = 10f;	// seconds
	[SerializeField] private float accelerationJerkFactor = 1f;
	[SerializeField] private float timeToIncreasePanic = 2f;
	[SerializeField] private float timeToCalmDown = 5f;
	[SerializeField] private float panicLevelUpDownFactor = 0.5f;	// per g of vertical acceleration
	[SerializeField] private float panicLevelLeftRightFactor = 0.5f;	// when rolling at full roll speed
	[SerializeField] private float rebalanceSmoothDampTime = 0.5f;
	[SerializeField] private float shakeFactor = 1f;
	[SerializeField] private float cameraExternalOffsetX = 0f;
	[SerializeField] private float cameraExternalOffsetY = 4f;
	[SerializeField] private float cameraExternalOffsetZ = 20f;
	[SerializeField] private Vector2 cockpitScaleMinSpeedOffset = new Vector2(100f, 140f);	// km/h
	[SerializeField] private Vector2 cockpitScaleMaxSpeedOffset = new Vector2(200f, 240f);	// km/h
	[SerializeField] private List<TerrainAircraftConfigs> terrainAircraftConfigs = new List<TerrainAircraftConfigs>();

	#endregion

	#region Scene references

	[SerializeField] private Transform aircraftCenter;
	[SerializeField] private Transform cameraParentInternal;
	[SerializeField] private Transform cameraLookAtInternal;
	[SerializeField] private Transform cameraParentExternal;
	[SerializeField] private Transform cameraLookAtExternal;
	[SerializeField] private AudioSource engineAudioSource;
	[SerializeField] private AudioSource engineFailureAudioSource;
	[SerializeField] private AudioSource genericAudioSource;
	[SerializeField] private GameObject modelView;			// the outside model, shown in the External view
	[SerializeField] private GameObject cockpitView;
	[SerializeField] private GameObject gearModel;
	[SerializeField] private MultipleParticleSystem leftEngineParticles;
	[SerializeField] private MultipleParticleSystem rightEngineParticles;
	[SerializeField] private EngineFailure engineFailure;
	[SerializeField] private GlidepathNavigator glidepathNavigator;
	[SerializeField] private MultipleCollidableTrigger crashTrigger;
	[SerializeField] private AirplaneTextureRandomizer textureRandomizer;

	#endregion

	#region Flight state

	private Rigidbody aircraftBody;
	private AircraftPhysics aircraft;
	private Vector3 accelerationActual;
	private float neutralPitchAngle;
	private float throttleValue;
	private float localRotationX;
	private float lastRotationLocalY;
	private float localRotationZ;
	private float lastRotationZ;
	private float lastVelocityY;
	private float speedMass;
	private float preLandingMassMultiplier = 1f;
	private float preLandingStartTime;
	private float panicLevel;
	private bool panicSystemDisabled;
	private bool flapsDown;
	private TerrainTypeSet terrainType;
	private float groundHeight;
	private float groundSpeed;
	private Vector3 groundDirection;
	private float brakesFactor = 1f;
	private float reverseFactor = 1f;
	private float reverseThrottleValue;
	private bool landingBehaviourApplied;

	#endregion

	#region Events

	public event Action<AirplaneController> GroundDidReach;
	public event Action<AirplaneController> PreLandingBehaviourStarted;

	#endregion

	#region Parts

	public Rigidbody AircraftBody {
		get { return aircraftBody ?? (aircraftBody = GetComponent<Rigidbody>()); }
	}
	public AircraftPhysics Aircraft {
		get { return aircraft ?? (aircraft = GetComponent<AircraftPhysics>()); }
	}
	public GearFailure GearFailure {
		get { return GetComponent<GearFailure>(); }
	}
	public FlapsFailure FlapsFailure {
		get { return GetComponent<FlapsFailure>(); }
	}
	public EngineFailure EngineFailure {
		get { return engineFailure; }
	}
	public GlidepathNavigator GlidepathNavigator {
		get { return glidepathNavigator; }
	}
	public MultipleCollidableTrigger CrashTrigger {
		get { return crashTrigger; }
	}
	public Transform AircraftCenter {
		get { return aircraftCenter; }
	}
	public Transform CameraParentInternal {
		get { return cameraParentInternal; }
	}
	public Transform CameraLookAtInternal {
		get { return cameraLookAtInternal; }
	}
	public Transform CameraParentExternal {
		get { return cameraParentExternal; }
	}
	public Transform CameraLookAtExternal {
		get { return cameraLookAtExternal; }
	}
	public AudioSource EngineAudioSource {
		get { return engineAudioSource; }
	}
	public AudioSource EngineFailureAudioSource {
		get { return engineFailureAudioSource; }
	}
	public AudioSource GenericAudioSource {
		get { return genericAudioSource; }
	}

	#endregion

	#region Tuning properties

	public float TakeOffSpeed {
		get { return takeOffSpeed; }
	}
	public float LandingSpeed {
		get { return landingSpeed; }
	}
	public float InitialMass {
		get { return initialMass; }
		set { initialMass = value; }
	}
	public float MaxBrakesValue {
		get { return maxBrakesValue; }
		set { maxBrakesValue = value; }
	}
	public float ReverseThrottleValueMax {
		get { return reverseThrottleValueMax; }
		set { reverseThrottleValueMax = value; }
	}
	public float ReverseThrottleIncrementScale {
		get { return reverseThrottleIncrementScale; }
		set { reverseThrottleIncrementScale = value; }
	}
	public float MaxSpeedMassMultiplier {
		get { return maxSpeedMassMultiplier; }
		set { maxSpeedMassMultiplier = value; }
	}
	public float StallMassThreshold {
		get { return stallMassThreshold; }
		set { stallMassThreshold = value; }
	}
	public float MaxPreLandingMassMultiplier {
		get { return maxPreLandingMassMultiplier; }
		set { maxPreLandingMassMultiplier = value; }
	}
	public float PreLandingTimeDuration {
		get { return preLandingTimeDuration; }
		set { preLandingTimeDuration = value; }
	}
	public float AccelerationJerkFactor {
		get { return accelerationJerkFactor; }
		set { accelerationJerkFactor = value; }
	}
	public float TimeToIncreasePanic {
		get { return timeToIncreasePanic; }
		set { timeToIncreasePanic = value; }
	}
	public float TimeToCalmDown {
		get { return timeToCalmDown; }
		set { timeToCalmDown = value; }
	}
	public float PanicLevelUpDownFactor {
		get { return panicLevelUpDownFactor; }
		set { panicLevelUpDownFactor = value; }
	}
	public float PanicLevelLeftRightFactor {
		get { return panicLevelLeftRightFactor; }
		set { panicLevelLeftRightFactor = value; }
	}
	public float RebalanceSmoothDampTime {
		get { return rebalanceSmoothDampTime; }
	}
	public float ShakeFactor {
		get { return shakeFactor; }
	}
	public float CameraExternalOffsetX {
		get { return cameraExternalOffsetX; }
		set { cameraExternalOffsetX = value; }
	}
	public float CameraExternalOffsetY {
		get { return cameraExternalOffsetY; }
		set { cameraExternalOffsetY = value; }
	}
	public float CameraExternalOffsetZ {
		get { return cameraExternalOffsetZ; }
		set { cameraExternalOffsetZ = value; }
	}
	public Vector2 CockpitScaleMinSpeedOffset {
		get { return cockpitScaleMinSpeedOffset; }
	}
	public Vector2 CockpitScaleMaxSpeedOffset {
		get { return cockpitScaleMaxSpeedOffset; }
	}

	#endregion

	#region State properties

	public bool Started { get; set; }
	public bool IsPaused { get; set; }
	public bool IsGrounded { get; private set; }
	public bool AutopilotActive { get; set; }
	public bool GearEnabled { get; set; }
	public bool FlapsEnabled { get; set; }
	public bool BrakesEnabled { get; set; }
	public bool ReverseThrottleEnabled { get; set; }
	public bool PreLandingPhaseStarted { get; private set; }
	public float LandingSlowFactorBrakesNReverse { get; set; }

	/// <summary>
	/// The gear counts as down once it has been lowered, even if it failed. This is how a gear failure
	/// ends in a belly landing rather than a landing with the gear up.
	/// </summary>
	public bool IsGearDown {
		get { return GearEnabled; }
	}
	public Vector3 AccelerationActual {
		get { return accelerationActual; }
		set { accelerationActual = value; }
	}
	public float NeutralPitchAngle {
		get { return neutralPitchAngle; }
		set { neutralPitchAngle = value; }
	}
	public float ThrottleValue {
		get { return throttleValue; }
		set { throttleValue = value; }
	}
	public float LocalRotationX {
		get { return localRotationX; }
	}
	public float LocalRotationZ {
		get { return localRotationZ; }
	}
	public float LastRotationLocalY {
		get { return lastRotationLocalY; }
		set { lastRotationLocalY = value; }
	}
	public int PitchValue {
		get { return Mathf.RoundToInt(localRotationX); }
	}
	public int RollValue {
		get { return Mathf.RoundToInt(localRotationZ); }
	}
	public float SpeedInKmH {
		get { return AircraftBody.velocity.magnitude * MetresPerSecondToKmH; }
	}
	public float SpeedMass {
		get { return speedMass; }
	}
	/// <summary>
	/// From 0 when the flight is smooth to 1 when it is rough: vertical jolts and fast rolling.
	/// </summary>
	public float PanicLevel {
		get { return panicLevel; }
	}

	#endregion

	#region Setup

	public void Awake()
	{
		// Held still until the flight starts; the scene is loaded during the briefing.
		AircraftBody.isKinematic = true;
		speedMass = initialMass;
		LandingSlowFactorBrakesNReverse = 1f;
	}

	/// <summary>
	/// Takes the mission's failures: gear and flaps fail from the start, and the engine's torque is
	/// rolled here and applied once the engine fails.
	/// </summary>
	public void SetupAirplane(MissionConfigs missionConfigs)
	{
		ResetAirplane();

		Aircraft.AirplaneInitialMass = initialMass;

		EngineFailure.AirplaneController = this;
		EngineFailure.TorqueDirection = missionConfigs.EngineTorqueDirection;
		EngineFailure.TorqueAngle = UnityEngine.Random.Range(missionConfigs.Damage.EngineTorqueAngleRangeMin, missionConfigs.Damage.EngineTorqueAngleRangeMax);
		GearFailure.enabled = missionConfigs.Damage.Gear;
		FlapsFailure.enabled = missionConfigs.Damage.Flaps;

		// The applied texture is kept, so that a retry of the mission flies the same airplane.
		missionConfigs.RandomTextureIndex = textureRandomizer.SetupRandomTexture(missionConfigs.RandomTextureIndex);
	}

	/// <summary>
	/// Starts the flight from the pose the loader gave the airplane, at take-off speed.
	/// </summary>
	public void StartAirplaneBehaviour(float neutralPitchAngle, TerrainTypeSet terrainType)
	{
		this.neutralPitchAngle = neutralPitchAngle;
		this.terrainType = terrainType;

		TerrainAircraftConfigs terrainConfigs = terrainAircraftConfigs.Find(configs => configs.terrainSet == terrainType);
		brakesFactor = terrainConfigs != null ? terrainConfigs.maxBrakesFactor : 1f;
		reverseFactor = terrainConfigs != null ? terrainConfigs.maxReverseFactor : 1f;

		// The ground is the airstrip's surface, whose origin is the runway's centre.
		AirstripController airstrip = FindObjectOfType<AirstripController>();
		groundHeight = airstrip != null ? airstrip.transform.position.y : 0f;

		Vector3 angles = transform.localEulerAngles;
		localRotationX = FunctionUtilities.GetAngleIn180(angles.x);
		lastRotationLocalY = angles.y;
		localRotationZ = FunctionUtilities.GetAngleIn180(angles.z);
		lastRotationZ = localRotationZ;

		Rigidbody body = AircraftBody;
		body.isKinematic = false;
		body.useGravity = true;
		body.mass = initialMass;
		body.velocity = transform.forward * (takeOffSpeed / MetresPerSecondToKmH);
		lastVelocityY = body.velocity.y;

		Started = true;
	}

	/// <summary>
	/// Stops the flight and clears what one flight changed. The mission's failures set by
	/// SetupAirplane stay.
	/// </summary>
	public void ResetAirplane()
	{
		Started = false;
		IsPaused = false;
		IsGrounded = false;
		AutopilotActive = false;
		GearEnabled = false;
		FlapsEnabled = false;
		BrakesEnabled = false;
		ReverseThrottleEnabled = false;
		PreLandingPhaseStarted = false;
		LandingSlowFactorBrakesNReverse = 1f;

		throttleValue = initialThrottleValue;
		speedMass = initialMass;
		preLandingMassMultiplier = 1f;
		panicLevel = 0f;
		panicSystemDisabled = false;
		flapsDown = false;
		reverseThrottleValue = 0f;
		landingBehaviourApplied = false;

		gearModel.SetActive(false);
		EngineFailure.enabled = false;
		EngineFailure.ResetBehaviour();
		FlapsFailure.ResetBehaviour();
		leftEngineParticles.gameObject.SetActive(false);
		rightEngineParticles.gameObject.SetActive(false);

		AircraftBody.velocity = Vector3.zero;
		AircraftBody.isKinematic = true;
	}

	#endregion

	#region Flight

	public void FixedUpdate()
	{
		if (!Started || IsPaused)
			return;

		if (IsGrounded)
			UpdateGroundRoll(Time.fixedDeltaTime);
		else
			UpdateFlight(Time.fixedDeltaTime);
	}

	private void UpdateFlight(float deltaTime)
	{
		UpdateAttitude(deltaTime);

		Rigidbody body = AircraftBody;
		float flapsFailureMultiplier = FlapsFailure.EffectApplied ? FlapsFailure.MassMultiplier : 1f;
		body.mass = speedMass * preLandingMassMultiplier * flapsFailureMultiplier;

		// Touches down on the step that would take it to the ground.
		if (transform.position.y + body.velocity.y * deltaTime <= groundHeight)
		{
			TouchDown();
			return;
		}

		Aircraft.ApplyForces(body, throttleValue, flapsDown ? flapsLiftMultiplier : 1f);
		UpdatePanic(deltaTime);
	}

	/// <summary>
	/// Tilting forward or back pitches the nose toward MaxPitchAngle, and tilting sideways banks
	/// toward MaxRollAngle. A right bank (negative Euler z) turns right.
	/// </summary>
	private void UpdateAttitude(float deltaTime)
	{
		float pitchFactor = GameUtilities.GetAxisYFactor(accelerationActual.y, accelerationActual.z, neutralPitchAngle);
		// The factor is 0.5 at the neutral angle and moves 0.5 per 90 degrees: 45 degrees is full pitch.
		float pitchInput = Mathf.Clamp((pitchFactor - 0.5f) * 4f, -1f, 1f);
		float rollInput = Mathf.Clamp(accelerationActual.x / MaxTiltInput, -1f, 1f);

		lastRotationZ = localRotationZ;
		localRotationX = MoveTowards(localRotationX, pitchInput * maxPitchAngle, pitchSpeed * deltaTime);
		localRotationZ = MoveTowards(localRotationZ, -rollInput * maxRollAngle, rollSpeed * deltaTime);
		lastRotationLocalY -= localRotationZ * turnFactor * deltaTime;

		ApplyRotation();
	}

	/// <summary>
	/// Passengers feel vertical jolts (such as turbulence or a sharp pull) and fast rolling.
	/// </summary>
	private void UpdatePanic(float deltaTime)
	{
		float velocityY = AircraftBody.velocity.y;
		float verticalAcceleration = (velocityY - lastVelocityY) / deltaTime;
		float rollRate = (localRotationZ - lastRotationZ) / deltaTime;
		lastVelocityY = velocityY;

		float roughness = Mathf.Abs(verticalAcceleration) / Gravity * panicLevelUpDownFactor + Mathf.Abs(rollRate) / rollSpeed * panicLevelLeftRightFactor;
		panicLevel = panicSystemDisabled ? 0f : Mathf.Clamp01(roughness);
	}

	private void TouchDown()
	{
		Rigidbody body = AircraftBody;
		Vector3 horizontalVelocity = new Vector3(body.velocity.x, 0f, body.velocity.z);
		groundSpeed = horizontalVelocity.magnitude;
		groundDirection = horizontalVelocity.normalized;

		// The airplane is moved here on the ground, so that no force can sink it below the airstrip.
		transform.position = new Vector3(transform.position.x, groundHeight, transform.position.z);
		body.isKinematic = true;
		body.velocity = horizontalVelocity;

		IsGrounded = true;
		panicLevel = 0f;

		EventUtilities.NotifyAction(GroundDidReach, this);
	}

	/// <summary>
	/// The ground slows the airplane: a little on its wheels, much more on its belly or on water. Once
	/// the landing behaviour applies, brakes and reverse add to that, scaled by the terrain and by
	/// LandingSlowFactorBrakesNReverse.
	/// </summary>
	private void UpdateGroundRoll(float deltaTime)
	{
		bool onWheels = IsGearDown && !GearFailure.enabled && terrainType != TerrainTypeSet.Water;
		float deceleration = onWheels ? rollingFriction : slidingFriction;

		if (landingBehaviourApplied)
		{
			reverseThrottleValue = ReverseThrottleEnabled ?
				Mathf.Min(reverseThrottleValue + reverseThrottleIncrementScale * deltaTime, reverseThrottleValueMax * reverseFactor) : 0f;
			float brakes = BrakesEnabled ? maxBrakesValue * brakesFactor : 0f;
			deceleration += (brakes + reverseThrottleValue) * LandingSlowFactorBrakesNReverse;
		}

		groundSpeed = Mathf.Max(0f, groundSpeed - deceleration * deltaTime);
		AircraftBody.velocity = groundDirection * groundSpeed;
		transform.position += groundDirection * (groundSpeed * deltaTime);
	}

	private void ApplyRotation()
	{
		transform.localRotation = Quaternion.Euler(localRotationX, lastRotationLocalY, localRotationZ);
	}

	#endregion

	#region Landing

	/// <summary>
	/// Grows the airplane heavier when it flies slower than the ideal speed. From minOffset km/h
	/// below that speed, the weight rises up to MaxSpeedMassMultiplier times at maxOffset km/h below.
	/// </summary>
	public void UpdateMassBySpeed(float speedOffset, float minOffset, float maxOffset)
	{
		float slowness = InverseLerp(minOffset, maxOffset, -speedOffset);
		speedMass = initialMass * Mathf.Lerp(1f, maxSpeedMassMultiplier, slowness);
	}

	/// <summary>
	/// Starts the pre-landing phase near the runway, where the airplane settles down. Over
	/// PreLandingTimeDuration it grows up to MaxPreLandingMassMultiplier times heavier.
	/// </summary>
	public void ApplyPreLandingBehaviour()
	{
		PreLandingPhaseStarted = true;
		preLandingStartTime = Time.time;

		EventUtilities.NotifyAction(PreLandingBehaviourStarted, this);
	}

	public void UpdatePreLandingBehaviour()
	{
		if (!PreLandingPhaseStarted)
			return;

		float elapsed = InverseLerp(0f, preLandingTimeDuration, Time.time - preLandingStartTime);
		preLandingMassMultiplier = Mathf.Lerp(1f, maxPreLandingMassMultiplier, elapsed);
	}

	/// <summary>
	/// Levels the wings and the nose on the runway.
	/// </summary>
	public void GroundAlign()
	{
		localRotationX = 0f;
		localRotationZ = 0f;
		ApplyRotation();
	}

	/// <summary>
	/// The engine goes idle, and the brakes and reverse start to work.
	/// </summary>
	public void ApplyLandingBehaviour()
	{
		throttleValue = 0f;
		landingBehaviourApplied = true;
	}

	public void AnimateGearDown()
	{
		gearModel.SetActive(true);
	}

	public void AnimateFlapsDown()
	{
		flapsDown = true;
	}

	#endregion

	#region Panic and view

	public void BeginDisablingPanicSystem()
	{
		panicSystemDisabled = true;
		panicLevel = 0f;
	}

	public void EndDisablingPanicSystem()
	{
		panicSystemDisabled = false;
	}

	/// <summary>
	/// Shows the outside model for the External view, and the cockpit otherwise.
	/// </summary>
	public void EnableModelView(bool enable)
	{
		modelView.SetActive(enable);
		cockpitView.SetActive(!enable);
	}

	/// <summary>
	/// The smoke of the damaged engine on the side that the torque pulls toward.
	/// </summary>
	public MultipleParticleSystem GetRandomEngineParticles(bool leftSide)
	{
		return leftSide ? leftEngineParticles : rightEngineParticles;
	}

	#endregion

	private static float MoveTowards(float current, float target, float maxDelta)
	{
		return current + Mathf.Clamp(target - current, -maxDelta, maxDelta);
	}

	// As Unity's Mathf.InverseLerp: where value lies from a to b, clamped to 0..1, and 0 when a equals b.
	private static float InverseLerp(float a, float b, float value)
	{
		return a != b ? Mathf.Clamp01((value - a) / (b - a)) : 0f;
	}
}
