/*
 * Simulates an aircraft on a Unity Rigidbody. Each UpdatePhysics call rescales the inertia tensor,
 * turns throttle into drive rpm and thrust, and computes lift and drag for every labeled surface
 * from its air-relative velocity plus propwash, then applies them as forces; it then rotates
 * pivots from the input channels and advances the trail ring buffers. SetupPhysics must run first:
 * it sets the centre of mass, prepares each labeled surface and captures the starting inertia
 * tensor. Control inputs come in through the public *_output fields, which this class reads but
 * never sets. Stages pass values through shared scratch fields (tmp_x/y/z, tmp_v, tmp_transform,
 * neg_windspeed, kineticsPropwash_internal) that later stages overwrite, so call order matters; a
 * small parser reads "_key:value_" settings from strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity adds a Rigidbody when this component is attached; every force, velocity and inertia
/// operation below goes through gameObject.rigidbody.
/// </summary>
[RequireComponent (typeof (Rigidbody))]
public class GAircraft : MonoBehaviour {

	//----------------------------------VARIABLES DECLARATION----------------------------------------
	//Enums
	public enum TAxisSource
	{ none = 0
	, keys = 1
	, keys_exp = 2
	, unity_axis = 3
	, inv_unity_axis = 4
	, unity_axis_exp = 5
	, inv_unity_axis_exp = 6
	, user = 7
	}

	public enum TGroundEffectType
	{ none
	, airplane
	, airplanesoft
	, helicopter
	, hovercraft
	}

	public enum TSensivityChannel
	{ none
	, elevator
	, ailerons
	, rudder
	}

	public enum TSurfaceMethod
	{ rigidbodyGetPointVelocity = 0
	, rigidbodyGetPointVelocityWithPropwash = 1
	, deltaFiltered = 2
	, deltaFilteredWithPropwash = 3
	}

	//Non-Serialized Variables
	[NonSerialized]
	const int surfacetrails_points = 300;
	/// <summary>
	/// The trail write head advances once every this many ProcessTrails calls, so with 3 a new
	/// point starts every third call; surfacetrails_points above is the length of each trail's ring
	/// buffer.
	/// </summary>
	[NonSerialized]
	const int surfacetrails_interval_maxcount = 3;
	bool simulation_paused = false;

	/// <summary>
	/// Offset added to transform.position.y wherever altitude is needed: the air-density formula
	/// and the trail heightThreshold tests.
	/// </summary>
	[NonSerialized]
	public float height = 0.0f; //height above world 0
	[NonSerialized]
	public float speed = 0.0f; //character speed
	/// <summary>
	/// Weight of each new speed sample in ProcessPivots; with 0.05 a sudden change shows up at
	/// about 5% of its size on the first call.
	/// </summary>
	[NonSerialized]
	float speed_filter = 0.05f; //smoothing
	[NonSerialized]
	Vector3 speed_lastPosition = Vector3.zero;

	/// <summary>
	/// Channels are read as fractions; 0.5 is the neutral start value for elevator, ailerons and
	/// rudder, and pivots multiply the raw value, so 0.5 yields half the configured travel.
	/// </summary>
	[NonSerialized]
	public float inputElevator_output = 0.5f;
	[NonSerialized]
	public float inputAilerons_output = 0.5f;
	[NonSerialized]
	public float inputRudder_output = 0.5f;
	/// <summary>
	/// Throttle 0..1 runs from idle to max; ProcessDrives treats values above 1 as the afterburner
	/// range.
	/// </summary>
	[NonSerialized]
	public float inputThrottle_output = 0.0f;
	[NonSerialized]
	public float inputGears_output = 0.0f;
	[NonSerialized]
	public float inputFlaps_output = 0.0f;
	[NonSerialized]
	public float inputBrakes_output = 0.0f;
	/// <summary>
	/// Trails in standard mode emit only while this is above 0.1.
	/// </summary>
	[NonSerialized]
	public float inputTrails_output = 0.0f;

	/// <summary>
	/// Both multipliers scale the dynamic-pressure factors kdrag and klift computed in
	/// ProcessLiftnDrag.
	/// </summary>
	public float globalDragMultiplier = 10.0f;
	public float globalLiftMultiplier = 1.0f;
	/// <summary>
	/// When false, surface forces are still computed and filtered but never applied, and the
	/// per-mass force caps are skipped.
	/// </summary>
	public bool globalApplyForceVectors = true;
	public int globalWaitFrames = 100;

	/// <summary>
	/// Copied to Rigidbody.centerOfMass only in SetupPhysics; the Center property reads and writes
	/// this field without touching the rigidbody.
	/// </summary>
	[SerializeField]
	Vector3 center;	//center of mass of the aircraft

	[SerializeField]
	List<GSurface> surfaces;
	[SerializeField]
	List<LabeledSurfaceDesc> labeled_surfaces;

	[SerializeField]
	List<GPivot> surfacepivots;
	[SerializeField]
	List<LabeledSurfacePivotDesc> labeled_surfacepivots;
	[SerializeField]
	List<LabeledSurfaceMiscDesc> labeled_surfacemisc;

	[SerializeField]
	List<GDrive> surfacedrives;
	[SerializeField]
	List<LabeledSurfaceDriveDesc> labeled_surfacedrives;

	[SerializeField]
	List<GTrail> surfacetrails;
	[SerializeField]
	List<LabeledSurfaceTrailDesc> labeled_surfacetrails;
	[NonSerialized]
	int surfacetrails_interval_count = 0;

	/// <summary>
	/// Body extents; ProcessKinetics squares the span on each axis and divides by sums of two of
	/// them, so at least two spans must be non-zero for every divisor to be non-zero.
	/// </summary>
	[SerializeField]
	float body_min_x;
	[SerializeField]
	float body_max_x;
	[SerializeField]
	float body_min_y;
	[SerializeField]
	float body_max_y;
	[SerializeField]
	float body_min_z;
	[SerializeField]
	float body_max_z;

	/// <summary>
	/// Weight of the new position in the per-surface position blend at the start of
	/// ProcessLiftnDragOfElement; 1 takes the new position outright, 0 keeps the stored one.
	/// </summary>
	public float kineticsSurfaceDeltaFilter;
	public TSurfaceMethod kineticsSurfaceMethod = TSurfaceMethod.deltaFilteredWithPropwash;

	/// <summary>
	/// Tensor captured from the rigidbody in SetupPhysics; ProcessKinetics rescales from it as long
	/// as kineticsInertiaTensor is left unedited.
	/// </summary>
	[NonSerialized]
	Vector3 kineticsInertiaTensor_original = Vector3.zero;
	[NonSerialized]
	Vector3 kineticsInertiaTensor_tmp = Vector3.zero;
	[NonSerialized]
	Vector3 kineticsInertiaTensor_lastValue = Vector3.zero;
	/// <summary>
	/// Scratch components shared by several methods: the propwash pass fills them with a surface's
	/// offset from each drive, then ProcessLiftnDragOfElement overwrites them with the air-relative
	/// velocity along the surface's axes.
	/// </summary>
	[NonSerialized]
	float tmp_x;
	[NonSerialized]
	float tmp_x2 = 1f;
	[NonSerialized]
	float tmp_y;
	[NonSerialized]
	float tmp_y2 = 1f;
	[NonSerialized]
	float tmp_z;
	[NonSerialized]
	float tmp_z2 = 1f;

	public Vector3 kineticsInertiaTensor = Vector3.zero;
	public Vector3 kineticsInertiaTensorScale = Vector3.one;
	/// <summary>
	/// Per-axis factors squared in ProcessKinetics; all ones leave the tensor equal to scale times
	/// the base value.
	/// </summary>
	public Vector3 kineticsMassRedistribution = Vector3.one;

	[NonSerialized]
	Vector3 tmp_v = Vector3.zero;
	[NonSerialized]
	Vector3 tmp_v1 = Vector3.zero;
	[NonSerialized]
	float airdensity = 0.0f; //air density at node
	[NonSerialized]
	float kdrag; //drag at node
	[NonSerialized]
	float klift; //lift at node
	[NonSerialized]
	Vector3 lift = Vector3.zero; //Lift vector 
	[NonSerialized]
	Vector3 drag = Vector3.zero; //Drag and lift vectors
	[NonSerialized]
	Vector3 lastPosition;
	/// <summary>
	/// Holds a different quantity per stage: the negated wind in ProcessLiftnDrag (added to point
	/// velocity to get velocity relative to the air), the wind itself in ProcessDrives, and wind
	/// times fixedDeltaTime in ProcessTrails as a per-call drift.
	/// </summary>
	[NonSerialized]
	Vector3 neg_windspeed;
	//---
	[NonSerialized]
	bool surfaceEnableThin = true;
	[NonSerialized]
	bool surfaceEnablePositive = true; //Enables drag when flow is positive, lift is always done as is
	[NonSerialized]
	bool surfaceEnableNegative = true;
	/// <summary>
	/// Per-axis flags are copied from each surface descriptor before use, and
	/// SetupLiftNDragFromSurface only ever ORs more flags on, so the fresh copy is what keeps one
	/// surface's flags from carrying into the next.
	/// </summary>
	[NonSerialized]
	bool surfaceEnableXPositive;
	[NonSerialized]
	bool surfaceEnableYPositive;
	[NonSerialized]
	bool surfaceEnableZPositive;
	[NonSerialized]
	bool surfaceEnableXNegative;
	[NonSerialized]
	bool surfaceEnableYNegative;
	[NonSerialized]
	bool surfaceEnableZNegative;
	//---
	
	[NonSerialized]
	float cachedXScale = 1f;
	[NonSerialized]
	float cachedYScale = 1f;
	[NonSerialized]
	float cachedZScale = 1f;
	/// <summary>
	/// The area for each axis multiplies the drag along that axis; every lift term uses the Y area.
	/// </summary>
	[NonSerialized]
	float cachedXSurface = 1f;
	[NonSerialized]
	float cachedYSurface = 1f;
	[NonSerialized]
	float cachedZSurface = 1f;
	//---
	[NonSerialized]
	float coefficientXDrag = 1f; //if positive flow, enables or disables drag along x axis
	[NonSerialized]
	float coefficientYDrag = 1f; //if positive flow, enables or disables drag along y axis
	[NonSerialized]
	float coefficientZDrag = 1f; //if positive flow, enables or disables drag along z axis
	/// <summary>
	/// In SetupLiftNDragFromSurface the positive-flow branches multiply by the ...NegativeFlow
	/// coefficients and the negative-flow branches by the ...PositiveFlow ones; take the pairing
	/// from the code, not the names.
	/// </summary>
	[NonSerialized]
	float coefficientXLiftWhenYPositiveFlow; //if positive flow, enables or disables lift along x axis
	[NonSerialized]
	float coefficientYLiftWhenXPositiveFlow; //if positive flow, enables or disables lift along x axis
	[NonSerialized]
	float coefficientXLiftWhenYNegativeFlow; //if negative flow, enables or disables lift along x axis
	[NonSerialized]
	float coefficientYLiftWhenXNegativeFlow; //if negative flow, enables or enables lift along y axis
	[NonSerialized]
	float coefficientXLiftWhenZPositiveFlow; //if positive flow, enables or disables lift along x axis
	[NonSerialized]
	float coefficientYLiftWhenZPositiveFlow; //if positive flow, enables or disables lift along x axis
	[NonSerialized]
	float coefficientXLiftWhenZNegativeFlow; //if positive flow, enables or disables lift along x axis
	[NonSerialized]
	float coefficientYLiftWhenZNegativeFlow; //if negative flow, enables or enables lift along y axis
	/// <summary>
	/// These 0.1 defaults are replaced by the descriptor's values before every surface computation.
	/// </summary>
	[NonSerialized]
	float coefficientZLiftWhenXPositiveFlow = 0.1f;
	[NonSerialized]
	float coefficientZLiftWhenXNegativeFlow = 0.1f;
	[NonSerialized]
	float coefficientZLiftWhenYPositiveFlow = 0.1f;
	[NonSerialized]
	float coefficientZLiftWhenYNegativeFlow = 0.1f;
	[NonSerialized]
	Transform tmp_transform;
	/// <summary>
	/// Per-surface share of the propwash speed, added along the aircraft's forward axis.
	/// </summary>
	[NonSerialized]
	float tmp_propWashFactor;
	[NonSerialized]
	float tmp_coefficientExponent;
	/// <summary>
	/// Cap on the distance falloff in the propwash pass; the multiplier is divided by it, so it
	/// must be non-zero. At the cap a drive contributes bladeWashSpeed × multiplier × 0.18.
	/// </summary>
	public float kineticsPropwashLimit = 0.25f;
	public float kineticsPropwashMultiplier = 1.05f;
	/// <summary>
	/// Propwash speed for the surface being processed; rebuilt for each surface, and ProcessTrails
	/// also overwrites it with a drive's bladeWashSpeed.
	/// </summary>
	[NonSerialized]
	float kineticsPropwash_internal = 0f;

	/// <summary>
	/// Filtered, magnitude-limited angular velocity from ProcessLiftnDrag_in_update; it is kept in
	/// this field only and is not written to the rigidbody.
	/// </summary>
	[NonSerialized]
	Vector3 kineticsAngularVelocity_lastValue = Vector3.zero;

	//Toggle kinetics filters on-off
	public bool kineticsFiltersEnabled = true;

	/// <summary>
	/// Weight of the newest drag in the per-surface exponential filter; 1 turns smoothing off. The
	/// lift and angular-velocity filters below work the same way.
	/// </summary>
	public float kineticsDragFilter = 1f;
	/// <summary>
	/// Caps are per unit of rigidbody mass and apply only when both kineticsFiltersEnabled and
	/// globalApplyForceVectors are true.
	/// </summary>
	public float kineticsDragForceByMassUnitLimit = 1000000f;

	public float kineticsLiftFilter = 1f;
	public float kineticsLiftForceByMassUnitLimit = 1000000f;

	public float kineticsAngularVelocityFilter = 1f;
	public float kineticsAngularVelocityLimit = 2f;

	public TGroundEffectType kineticsGroundEffect = TGroundEffectType.none;
	/// <summary>
	/// Bit mask with layers 0, 1, 2 and 4 cleared and all others set.
	/// </summary>
	public LayerMask kineticsGroundEffectLayermask = ~(1 << 0 | 1 << 1 | 1 << 2 | 1 << 4);
	public float kineticsGroundEffectProbeMinDistance = 0.01f;
	public float kineticsGroundEffectProbeMaxDistance = 20f;
	public float kineticsGroundEffectMaxValue = 0.01f;
	public float kineticsGroundEffectCoeficient = 0.01f;
	public float kineticsGroundEffectCoeficientDistance = 10f;

	/// <summary>
	/// Sum of all drive outputs from the last ProcessDrives call.
	/// </summary>
	[NonSerialized]
	float total_engine_force = 0.0f;
	/// <summary>
	/// Extra lift factor; ProcessLiftnDragOfElement resets it to 1 for every surface.
	/// </summary>
	float ProcessLiftnDragOfElement_klift;

	/// <summary>
	/// Offset collected through addTrails and applied to trail points on the next ProcessTrails
	/// call, which then clears it.
	/// </summary>
	[NonSerialized]
	Vector3 addTrails_value = Vector3.zero;

	//-------------------------------JUNK PARSER------------------------------
	bool FindIsSet(string s, string prefix, string suffix)
	{
		// Reports whether prefix occurs and a suffix follows after it. The prefix is accepted only
		// at a position above zero, so a prefix at the very start of s counts as absent; keys such
		// as "_id:" therefore need at least one character before them. The suffix search starts
		// right after the prefix, so an empty value still counts.
		int to, from;
		int prefix_length = prefix.Length;

		if ((from = s.IndexOf(prefix)) > 0)
		{
			to = s.IndexOf(suffix, from + prefix_length);
			if (to > 0)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Lowercases all three strings, so matching ignores case.
	/// </summary>
	bool FindIsSetIgnoreCase(string s, string prefix, string suffix)
	{
		return FindIsSet(s.ToLower(), prefix.ToLower(), suffix.ToLower());
	}

	/// <summary>
	/// Checks for a "_id:" key closed by a later underscore; the text between them is not examined,
	/// so "_id:_" also counts as set.
	/// </summary>
	bool ReplaceIsSetIgnoreCase(string s, string id)
	{
		if (FindIsSetIgnoreCase(s, "_" + id + ":", "_"))
		{
			return true;
		}

		return false;
	}


	/// <summary>
	/// Takes the text between prefix and the next suffix and parses it as a float.
	/// </summary>
	bool FindFloat(string s, string prefix, string suffix, out float ret_value)
	{
		int to, from;
		int prefix_length = prefix.Length;

		if ((from = s.IndexOf(prefix)) > 0)
		{
			to = s.IndexOf(suffix, from + prefix_length);
			if (to > 0)
			{
				// The TryParse result is ignored: text that does not parse leaves ret_value at 0
				// while the method still returns true, so a present but unparseable key yields 0
				// rather than the caller's default.
				Single.TryParse(s.Substring(from + prefix_length, to - from - prefix_length), out ret_value);

				return true;
			}
		}
		ret_value = 0.0f;

		return false;
	}

	bool FindFloatIgnoreCase(string s, string prefix, string suffix, out float ret_value)
	{
		return FindFloat(s.ToLower(), prefix.ToLower(), suffix.ToLower(), out ret_value);
	}

	/// <summary>
	/// Reads a float stored as "_id:value_". For s = "Wing_drag:2.5_" and id "drag", the prefix
	/// "_drag:" is found at 4 and the next underscore at 13, so the 3 characters from index 10,
	/// "2.5", are parsed; with no such key defaultvalue is returned.
	/// </summary>
	public float ReplaceFloatIgnoreCase(string s, string id, float defaultvalue)
	{
		float tmp;
		if (FindFloatIgnoreCase(s, "_" + id + ":", "_", out tmp))
			return tmp;
		else
			return defaultvalue;
	}

	/// <summary>
	/// Same search as FindFloat but returns the raw substring, or an empty string when the key is
	/// missing.
	/// </summary>
	bool FindString(string s, string prefix, string suffix, out string ret_value)
	{
		int to, from;
		int prefix_length = prefix.Length;

		if ((from = s.IndexOf(prefix)) > 0)
		{
			to = s.IndexOf(suffix, from + prefix_length);
			if (to > 0)
			{
				ret_value = s.Substring(from + prefix_length, to - from - prefix_length);
				return true;
			}
		}
		ret_value = string.Empty;
		return false;
	}

	bool FindStringIgnoreCase(string s, string prefix, string suffix, out string ret_value)
	{
		return FindString(s.ToLower(), prefix.ToLower(), suffix.ToLower(), out ret_value);
	}

	/// <summary>
	/// The search runs on a lowercased copy, so the value returned is always lowercase, whatever
	/// its case in s.
	/// </summary>
	public string ReplaceStringIgnoreCase(string s, string id, string defaultvalue)
	{
		string tmp;
		if (FindStringIgnoreCase(s, "_" + id + ":", "_", out tmp))
			return tmp;
		else
			return defaultvalue;
	}

	/// <summary>
	/// Returns whether the key was found; the value is true only for "true", "1" or "enabled", and
	/// anything else, including a missing key, gives false.
	/// </summary>
	bool FindBool(string s, string prefix, string suffix, out bool ret_value)
	{
		String tmps;
		var tmpretb = FindString(s, prefix, suffix, out tmps);
		tmps = tmps.ToLower();
		if (
			tmps.Equals("true") || tmps.Equals("1") || tmps.Equals("enabled")
		)
		{
			ret_value = true;
		}
		else
		{
			ret_value = false;
		}

		return tmpretb;
	}

	bool FindBoolIgnoreCase(string s, string prefix, string suffix, out bool ret_value)
	{
		return FindBool(s.ToLower(), prefix.ToLower(), suffix.ToLower(), out ret_value);
	}

	/// <summary>
	/// A key present with an unrecognised value such as "yes" gives false, not defaultvalue;
	/// defaultvalue is used only when the key is missing.
	/// </summary>
	bool ReplaceBoolIgnoreCase(string s, string id, bool defaultvalue)
	{
		bool tmp = false;
		if (FindBoolIgnoreCase(s, "_" + id + ":", "_", out tmp))
			return tmp;
		else
			return defaultvalue;
	}

	//----------------------PROPERTY------------------- 
	public Vector3 Center
	{
		get
		{
			return center;
		}

		set
		{
			center = value;
		}
	}

	//----------------------LIST SIZE PROPERTY------------------- 

	int surfaces_count
	{
		get
		{
			return surfaces.Count;
		}
	}

	int labeled_surfaces_count
	{
		get
		{
			return labeled_surfaces.Count;
		}
	}

	int surfacepivots_count
	{
		get
		{
			return surfacepivots.Count;
		}
	}

	int labeled_surfacepivots_count
	{
		get
		{
			return labeled_surfacepivots.Count;
		}
	}
	int labeled_surfacemisc_count
	{
		get
		{
			return labeled_surfacemisc.Count;
		}
	}

	int surfacedrives_count
	{
		get
		{
			return surfacedrives.Count;
		}
	}

	int labeled_surfacedrives_count
	{
		get
		{
			return labeled_surfacedrives.Count;
		}
	}

	int surfacetrails_count
	{
		get
		{
			return surfacetrails.Count;
		}
	}

	int labeled_surfacetrails_count
	{
		get
		{
			return labeled_surfacetrails.Count;
		}
	}

	//----------------------ACCESSOR METHODS -------------------------------
	void ProcessKinetics()
	{
		// Rescales the rigidbody's inertia tensor on every call. Each component is multiplied by
		// its scale and by a mean of the other two axes' squared redistribution factors, weighted
		// by those axes' squared spans. Example: spans y = 2 and z = 1 give y2 = 4 and z2 = 1;
		// with redistribution y = 2 and z = 1 the x factor is (4·4 + 1·1)/5 = 3.4.
		tmp_x2 = (body_max_x - body_min_x) * (body_max_x - body_min_x);
		tmp_y2 = (body_max_y - body_min_y) * (body_max_y - body_min_y);
		tmp_z2 = (body_max_z - body_min_z) * (body_max_z - body_min_z);

		// A value different from the one last written by the else branch counts as an edit: it
		// becomes the base, and _lastValue is left alone, so the edited value keeps being used on
		// later calls.
		if (
			kineticsInertiaTensor.x != kineticsInertiaTensor_lastValue.x
			||
			kineticsInertiaTensor.y != kineticsInertiaTensor_lastValue.y
			||
			kineticsInertiaTensor.z != kineticsInertiaTensor_lastValue.z
		)
		{
			kineticsInertiaTensor_tmp.Set(
				kineticsInertiaTensorScale.x * kineticsInertiaTensor.x * (tmp_y2 * kineticsMassRedistribution.y * kineticsMassRedistribution.y + tmp_z2 * kineticsMassRedistribution.z * kineticsMassRedistribution.z) / (tmp_y2 + tmp_z2),
				kineticsInertiaTensorScale.y * kineticsInertiaTensor.y * (tmp_x2 * kineticsMassRedistribution.x * kineticsMassRedistribution.x + tmp_z2 * kineticsMassRedistribution.z * kineticsMassRedistribution.z) / (tmp_x2 + tmp_z2),
				kineticsInertiaTensorScale.z * kineticsInertiaTensor.z * (tmp_x2 * kineticsMassRedistribution.x * kineticsMassRedistribution.x + tmp_y2 * kineticsMassRedistribution.y * kineticsMassRedistribution.y) / (tmp_x2 + tmp_y2)
				);

			gameObject.rigidbody.inertiaTensor = kineticsInertiaTensor_tmp;
		}
		else
		{
			// Unedited: rescale from the captured original and write the result back to the field
			// and _lastValue, so the next call compares equal again and the scaling never
			// compounds.
			kineticsInertiaTensor_tmp.Set(
				kineticsInertiaTensorScale.x * kineticsInertiaTensor_original.x * (tmp_y2 * kineticsMassRedistribution.y * kineticsMassRedistribution.y + tmp_z2 * kineticsMassRedistribution.z * kineticsMassRedistribution.z) / (tmp_y2 + tmp_z2),
				kineticsInertiaTensorScale.y * kineticsInertiaTensor_original.y * (tmp_x2 * kineticsMassRedistribution.x * kineticsMassRedistribution.x + tmp_z2 * kineticsMassRedistribution.z * kineticsMassRedistribution.z) / (tmp_x2 + tmp_z2),
				kineticsInertiaTensorScale.z * kineticsInertiaTensor_original.z * (tmp_x2 * kineticsMassRedistribution.x * kineticsMassRedistribution.x + tmp_y2 * kineticsMassRedistribution.y * kineticsMassRedistribution.y) / (tmp_x2 + tmp_y2)
				);

			gameObject.rigidbody.inertiaTensor = kineticsInertiaTensor_lastValue = kineticsInertiaTensor = kineticsInertiaTensor_tmp;
		}
	}

	/// <summary>
	/// Reshapes a 0..1 axis around its 0.5 centre with a sign-keeping power, leaving 0, 0.5 and 1
	/// fixed. With pow 2, 0.75 becomes 0.5, then 0.25, then 0.625; 0.25 becomes 0.375.
	/// </summary>
	float ProcessInputAxisPow(float input, float pow)
	{
		float ret_value;
		
		ret_value = (input - 0.5f) * 2;
		if (ret_value < 0)
			ret_value = 0.5f - Mathf.Pow(-ret_value, pow) * 0.5f;
		else
			ret_value = 0.5f + Mathf.Pow(ret_value, pow) * 0.5f;

		return ret_value;
	}

	/// <summary>
	/// Clamps to [min, max]; min is tested first, so if min &gt; max every input below min returns
	/// min.
	/// </summary>
	float ProcessInputAxisClamp(float input, float min, float max)
	{
		if (input < min)
		{
			return min;
		} else
		if (input > max)
		{
			return max;
		}

		return input;
	}

	/// <summary>
	/// First pass for one surface: computes its drag and lift and stores them, filtered, on the
	/// descriptor for the second pass to apply. The order inside matters: settings load first, the
	/// propwash pass then uses and overwrites tmp_v and tmp_x/y/z, and only after that is the
	/// air-relative velocity written into them. gsurf is not read.
	/// </summary>
	void ProcessLiftnDragOfElement(GSurface gsurf, LabeledSurfaceDesc gsurfdesc)
	{
		if (gsurfdesc == null)
		{
			return;
		}
		
		drag = Vector3.zero;

		lift = Vector3.zero;

		ProcessLiftnDragOfElement_klift = 1f;

		SetupParametersFromLabeledSurfaceDesc(gsurfdesc);

		SetupLabeledSurfaceDrivesFromLabeledSurfaceDesc();

		lastPosition = lastPosition * (1 - kineticsSurfaceDeltaFilter) + tmp_transform.position * kineticsSurfaceDeltaFilter;

		// Air-relative velocity at the surface: the rigidbody's velocity at that point plus the
		// negated wind set by ProcessLiftnDrag.
		tmp_v = gameObject.rigidbody.GetPointVelocity(tmp_transform.position) + neg_windspeed;

		// Propwash is added along the aircraft's forward axis, scaled by the surface's
		// propWashFactor, only when some drive contributes.
		if (kineticsPropwash_internal > 0f)
		{
			tmp_v += kineticsPropwash_internal * gameObject.transform.forward * tmp_propWashFactor;
		}

		// local speed vector along control surface axis
		tmp_x = Vector3.Dot(tmp_v, tmp_transform.right);
		tmp_y = Vector3.Dot(tmp_v, tmp_transform.up);
		tmp_z = Vector3.Dot(tmp_v, tmp_transform.forward);

		//Process these
		SetupLiftNDragFromSurface();

		gsurfdesc.LastPosition = tmp_transform.position;

		// Exponential filter: with kineticsDragFilter 0.25, a stored drag of 100 and a new one of
		// 20 give 100·0.75 + 20·0.25 = 80; with 1 the new value replaces the old.
		gsurfdesc.Drag = gsurfdesc.Drag * (1-kineticsDragFilter) + drag * kineticsDragFilter;

		gsurfdesc.Lift = gsurfdesc.Lift * (1 - kineticsLiftFilter) + lift * kineticsLiftFilter;
	
	}

	/// <summary>
	/// Loads one surface's settings into the shared fields that SetupLiftNDragFromSurface and the
	/// propwash pass read; it has to run before both for each surface.
	/// </summary>
	void SetupParametersFromLabeledSurfaceDesc(LabeledSurfaceDesc gsurfdesc)
	{
		tmp_transform = gsurfdesc.gameObject.transform;

		lastPosition = gsurfdesc.LastPosition;

		surfaceEnableThin = gsurfdesc.surfaceEnableThin;
		surfaceEnablePositive = gsurfdesc.surfaceEnablePositive;
		surfaceEnableNegative = gsurfdesc.surfaceEnableNegative;
		surfaceEnableXPositive = gsurfdesc.surfaceEnableXPositive;
		surfaceEnableYPositive = gsurfdesc.surfaceEnableYPositive;
		surfaceEnableZPositive = gsurfdesc.surfaceEnableZPositive;
		surfaceEnableXNegative = gsurfdesc.surfaceEnableXNegative;
		surfaceEnableYNegative = gsurfdesc.surfaceEnableYNegative;
		surfaceEnableZNegative = gsurfdesc.surfaceEnableZNegative;
		//---

		cachedXScale = gsurfdesc.CachedXScale;
		cachedYScale = gsurfdesc.CachedYScale;
		cachedZScale = gsurfdesc.CachedZScale;
		cachedXSurface = gsurfdesc.CachedXSurface;
		cachedYSurface = gsurfdesc.CachedYSurface;
		cachedZSurface = gsurfdesc.CachedZSurface;
		//---

		coefficientXDrag = gsurfdesc.coefficientXDrag;
		coefficientYDrag = gsurfdesc.coefficientYDrag;
		coefficientZDrag = gsurfdesc.coefficientZDrag;
		//---

		coefficientXLiftWhenYPositiveFlow = gsurfdesc.coefficientXLiftWhenYPositiveFlow;
		coefficientXLiftWhenYNegativeFlow = gsurfdesc.coefficientXLiftWhenYNegativeFlow;
		coefficientXLiftWhenZPositiveFlow = gsurfdesc.coefficientXLiftWhenZPositiveFlow;
		coefficientXLiftWhenZNegativeFlow = gsurfdesc.coefficientXLiftWhenZNegativeFlow;
		coefficientYLiftWhenXPositiveFlow = gsurfdesc.coefficientYLiftWhenXPositiveFlow;
		coefficientYLiftWhenXNegativeFlow = gsurfdesc.coefficientYLiftWhenXNegativeFlow;
		coefficientYLiftWhenZPositiveFlow = gsurfdesc.coefficientYLiftWhenZPositiveFlow;
		coefficientYLiftWhenZNegativeFlow = gsurfdesc.coefficientYLiftWhenZNegativeFlow;
		//---

		coefficientZLiftWhenXPositiveFlow = gsurfdesc.coefficientZLiftWhenXPositiveFlow;
		coefficientZLiftWhenXNegativeFlow = gsurfdesc.coefficientZLiftWhenXNegativeFlow;
		coefficientZLiftWhenYPositiveFlow = gsurfdesc.coefficientZLiftWhenYPositiveFlow;
		coefficientZLiftWhenYNegativeFlow = gsurfdesc.coefficientZLiftWhenYNegativeFlow;
		//---

		tmp_propWashFactor = gsurfdesc.propWashFactor;

		tmp_coefficientExponent = gsurfdesc.coefficientExponent;
	}

	/// <summary>
	/// Builds drag and lift for the current surface from tmp_x/y/z, the air-relative velocity along
	/// the surface's right, up and forward axes. It first decides which axes are active, then forms
	/// signed power-law terms, adds them per enabled axis and flow direction, and finally caps both
	/// vectors by mass.
	/// </summary>
	void SetupLiftNDragFromSurface()
	{
		//Thin surface computation
		bool m = true;
		if (surfaceEnableThin)
		{
			// Thin mode enables only the strictly smallest scale axis; if two axes tie for
			// smallest, none is added here and only the flags set on the descriptor apply.
			if (
				cachedXScale < cachedYScale
				&&
				cachedXScale < cachedZScale
			)
			{ //Improves speed while thin: X
				if (surfaceEnablePositive)
				{
					surfaceEnableXPositive = surfaceEnableXPositive | m;
				}
				if (surfaceEnableNegative)
				{
					surfaceEnableXNegative = surfaceEnableXNegative | m;
				}
			} else
			if (
				cachedYScale < cachedXScale
				&&
				cachedYScale < cachedZScale
			)
			{ //Improves speed while thin: Y
				if (surfaceEnablePositive)
				{
					surfaceEnableYPositive = surfaceEnableYPositive | m;
				}
				if (surfaceEnableNegative)
				{
					surfaceEnableYNegative = surfaceEnableYNegative | m;
				}
			} else
			if (
				cachedZScale < cachedXScale
				&&
				cachedZScale < cachedYScale
			)
			{ //Improves speed while thin: Z
				if (surfaceEnablePositive)
				{
					surfaceEnableZPositive = surfaceEnableZPositive | m;
				}
				if (surfaceEnableNegative)
				{
					surfaceEnableZNegative = surfaceEnableZNegative | m;
				}
			}
		} else
		{
			// Non-thin surfaces enable all three axes for each allowed flow direction.
			if (surfaceEnablePositive)
			{
				surfaceEnableXPositive = surfaceEnableXPositive | m;
				surfaceEnableYPositive = surfaceEnableYPositive | m;
				surfaceEnableZPositive = surfaceEnableZPositive | m;
			}
			if (surfaceEnableNegative)
			{
				surfaceEnableXNegative = surfaceEnableXNegative | m;
				surfaceEnableYNegative = surfaceEnableYNegative | m;
				surfaceEnableZNegative = surfaceEnableZNegative | m;
			}
		}

		#region pow(pow( , exp ),exp-1)
		// v·|v|^(e−1) is |v|^e carrying the sign of v. With exponent 2 and tmp_x = −3, tmpconst0 =
		// 3 and the x drag factor is −(−3)·3 = +9 along right, opposing that flow component.
		float tmpconst0 = Mathf.Pow(Mathf.Abs(tmp_x), tmp_coefficientExponent - 1f);
		float tmpconst1 = Mathf.Pow(Mathf.Abs(tmp_y), tmp_coefficientExponent - 1f);
		float tmpconst2 = Mathf.Pow(Mathf.Abs(tmp_z), tmp_coefficientExponent - 1f);
		#endregion

		//for cases above
		Vector3 tdrag_xzvector = -tmp_x * tmpconst0 * tmp_transform.right * coefficientXDrag * cachedXSurface * kdrag;
		Vector3 tdrag_yxvector = -tmp_y * tmpconst1 * tmp_transform.up * coefficientYDrag * cachedYSurface * kdrag;
		Vector3 tdrag_zxvector = -tmp_z * tmpconst2 * tmp_transform.forward * coefficientZDrag * cachedZSurface * kdrag;
		// Every lift term points along the surface's up axis and uses the Y area, whichever
		// velocity component drives it.
		Vector3 tlift_zxvector = tmp_z * tmpconst2 * tmp_transform.up * cachedYSurface * klift * ProcessLiftnDragOfElement_klift;
		Vector3 tlift_yxvector = tmp_y * tmpconst1 * tmp_transform.up * cachedYSurface * klift * ProcessLiftnDragOfElement_klift;
		Vector3 tlift_xxvector = tmp_x * tmpconst0 * tmp_transform.up * cachedYSurface * klift * ProcessLiftnDragOfElement_klift;
		//---

		//Positive:
		if (surfaceEnableXPositive)
		{
			// Drag is assigned, not summed: when several enabled blocks match, the last one in X,
			// Y, Z order decides. With flow positive on both x and y and both axes enabled, the
			// result is the Y drag.
			if (tmp_x > 0.0f)
			{ //drag always when positive x
				drag = tdrag_xzvector;
			}
			if (tmp_y > 0.0f)
			{ //lift enabled when flow
				lift += tlift_yxvector * coefficientXLiftWhenYNegativeFlow;
			}
			if (tmp_z > 0.0f)
			{ //lift enabled when flow
				lift += tlift_zxvector * coefficientXLiftWhenZNegativeFlow;
			}
		}
		//Negative:
		if (surfaceEnableXNegative)
		{
			if (tmp_x < 0.0f)
			{ //drag always when negative x
				drag = tdrag_xzvector;
			}
			if (tmp_y < 0.0f)
			{ //lift enabled when flow
				// Negative-flow lift terms are negated, so with positive coefficients lift points
				// along +up for either flow sign: tmp_y = −4 with exponent 2 gives −16·up, negated
				// to +16·up.
				lift += -tlift_yxvector * coefficientXLiftWhenYPositiveFlow;
			}
			if (tmp_z < 0.0f)
			{ //lift enabled when flow
				lift += -tlift_zxvector * coefficientXLiftWhenZPositiveFlow;
			}
		}

		//Positive:
		if (surfaceEnableYPositive)
		{
			if (tmp_y > 0.0f)
			{ //drag always when positive y
				drag = tdrag_yxvector;
			}
			if (tmp_x > 0.0f)
			{ //lift enabled when flow
				lift += tlift_xxvector * coefficientYLiftWhenXNegativeFlow;
			}
			if (tmp_z > 0.0f)
			{ //lift enabled when flow
				lift += tlift_zxvector * coefficientYLiftWhenZNegativeFlow;
			}
		}
		//Negative:
		if (surfaceEnableYNegative)
		{
			if (tmp_y < 0.0f)
			{ //drag always when negative y
				drag = tdrag_yxvector;
			}
			if (tmp_x < 0.0f)
			{ //lift enabled when flow
				lift += -tlift_xxvector * coefficientYLiftWhenXPositiveFlow;
			}
			if (tmp_z < 0.0f)
			{ //lift enabled when flow
				lift += -tlift_zxvector * coefficientYLiftWhenZPositiveFlow;
			}
		}

		//Positive:
		if (surfaceEnableZPositive)
		{
			if (tmp_z > 0.0f)
			{ //drag always when positive z
				drag = tdrag_zxvector;
			}
			if (tmp_x > 0.0f)
			{ //lift enabled when flow
				lift += tlift_xxvector * coefficientZLiftWhenXNegativeFlow;
			}
			if (tmp_y > 0.0f)
			{ //lift enabled when flow
				lift += tlift_yxvector * coefficientZLiftWhenYNegativeFlow;
			}
		}

		//Negative:
		if (surfaceEnableZNegative)
		{
			if (tmp_z < 0.0f)
			{ //drag always when negative z
				drag = tdrag_zxvector;
			}
			if (tmp_x < 0.0f)
			{ //lift enabled when flow
				lift += -tlift_xxvector * coefficientZLiftWhenXPositiveFlow;
			}
			if (tmp_y < 0.0f)
			{ //lift enabled when flow
				lift += -tlift_yxvector * coefficientZLiftWhenYPositiveFlow;
			}
		}

		// Each vector is shortened to mass × limit while keeping its direction; a 1000 kg body
		// with the default limit of 1000000 is capped at 1e9.
		if (
			globalApplyForceVectors
			&&
			kineticsFiltersEnabled
		)
		{
			if (drag.magnitude > gameObject.rigidbody.mass * kineticsDragForceByMassUnitLimit)
			{
				drag = drag / drag.magnitude * gameObject.rigidbody.mass * kineticsDragForceByMassUnitLimit;
			}
			if (lift.magnitude > gameObject.rigidbody.mass * kineticsLiftForceByMassUnitLimit)
			{
				lift = lift / lift.magnitude * gameObject.rigidbody.mass * kineticsLiftForceByMassUnitLimit;
			}
		}
	}

	/// <summary>
	/// Sums propwash for the surface in tmp_transform over all drives with blade wash enabled. The
	/// surface's offset from a drive is split along the drive's right, up and forward axes; the
	/// falloff is 1/(x⁴ + y² + z⁶) ahead of the drive and 1/(x⁴ + y² + 0.1·z²) at or behind its
	/// plane, so the wash reaches much farther behind than ahead.
	/// </summary>
	void SetupLabeledSurfaceDrivesFromLabeledSurfaceDesc()
	{
		float tmpbps = 0f;
		float tmppbl = kineticsPropwashLimit;
		// Scale that turns a capped falloff into the multiplier: at the cap, falloff × tmppbi
		// equals kineticsPropwashMultiplier.
		float tmppbi = kineticsPropwashMultiplier / tmppbl;

		//Compute propwash once
		kineticsPropwash_internal = 0f;
		for (int j = 0; j < labeled_surfacedrives_count; j++)
		{
			if (
				labeled_surfacedrives[j].bladeWashEnabled
			)
			{
				tmp_v = tmp_transform.position - labeled_surfacedrives[j].gameObject.transform.position;
				tmp_x = Vector3.Dot(tmp_v, labeled_surfacedrives[j].gameObject.transform.right);
				tmp_y = Vector3.Dot(tmp_v, labeled_surfacedrives[j].gameObject.transform.up);
				tmp_z = Vector3.Dot(tmp_v, labeled_surfacedrives[j].gameObject.transform.forward);

				//tmp_x, tmp_y distance, radius of effect
				//tmp_speed/propwash diameter/interval, scope along drive axis.

				if (tmp_z > 0f)
					tmpbps = Mathf.Abs(
						(1 / (
				tmp_x * tmp_x * tmp_x * tmp_x
				+
				tmp_y * tmp_y
				+
				tmp_z * tmp_z * tmp_z * tmp_z * tmp_z * tmp_z
				))
					);
				else
					tmpbps = Mathf.Abs(
						(1 / (
				tmp_x * tmp_x * tmp_x * tmp_x
				+
				tmp_y * tmp_y
				+
				tmp_z * tmp_z * 0.1f
				))
					);
				// A surface exactly at the drive gives an infinite falloff, which this cap also
				// catches. Example with limit 0.25 and multiplier 1.05 (tmppbi 4.2): a surface 2
				// units straight behind has falloff 1/0.4 = 2.5, capped to 0.25, so a
				// bladeWashSpeed of 50 adds 50·0.25·4.2·0.18 = 9.45.
				if (tmpbps > tmppbl)
					tmpbps = tmppbl;
				//Amplify propwash in backwards
				kineticsPropwash_internal += labeled_surfacedrives[j].bladeWashSpeed * tmpbps * tmppbi * 0.18f;
			}
		}
		//---
	}

	/// <summary>
	/// Applies the stored, filtered drag plus lift at the surface's position; returns without
	/// applying when globalApplyForceVectors is off or the descriptor is null.
	/// </summary>
	void ProcessLiftnDragOfElement2ndPass(GSurface gsurf, LabeledSurfaceDesc gsurfdesc)
	{
		if (!globalApplyForceVectors || gsurfdesc == null)
		{
			return;
		}

		gameObject.rigidbody.AddForceAtPosition(gsurfdesc.Drag + gsurfdesc.Lift, gsurfdesc.gameObject.transform.position);
	}

	/// <summary>
	/// Filters the rigidbody's angular velocity per component, then scales the result down to
	/// kineticsAngularVelocityLimit when it is longer. With limit 2, a filtered (3, 0, 4) of length
	/// 5 becomes (1.2, 0, 1.6). Nothing happens while filters are disabled.
	/// </summary>
	void ProcessLiftnDrag_in_update()
	{
		if (
			kineticsFiltersEnabled
		)
		{
			kineticsAngularVelocity_lastValue.x = kineticsAngularVelocity_lastValue.x * (1f - kineticsAngularVelocityFilter) + gameObject.rigidbody.angularVelocity.x * kineticsAngularVelocityFilter;
			kineticsAngularVelocity_lastValue.y = kineticsAngularVelocity_lastValue.y * (1f - kineticsAngularVelocityFilter) + gameObject.rigidbody.angularVelocity.y * kineticsAngularVelocityFilter;
			kineticsAngularVelocity_lastValue.z = kineticsAngularVelocity_lastValue.z * (1f - kineticsAngularVelocityFilter) + gameObject.rigidbody.angularVelocity.z * kineticsAngularVelocityFilter;
			if (kineticsAngularVelocity_lastValue.magnitude > kineticsAngularVelocityLimit)
			{
				kineticsAngularVelocity_lastValue = kineticsAngularVelocity_lastValue * (kineticsAngularVelocityLimit / kineticsAngularVelocity_lastValue.magnitude);
			}
		}
	}

	//Force Aplyer-------->
	void ProcessLiftnDrag()
	{
		// Negated so that adding it to a point velocity gives velocity relative to the air.
		neg_windspeed = -GWindBasic.windAt(gameObject.transform.position);

		//Compute air density
		airdensity = 1.196f * Mathf.Pow(0.00055f, (gameObject.transform.position.y + height) / 60000); 

		// Air density falls exponentially with altitude: 1.196 at 0, multiplied by 0.00055 for
		// every 60000 units of y + height. kdrag and klift are half the density times the global
		// multipliers, so at altitude 0 with the default drag multiplier 10, kdrag is 5.98.
		kdrag = airdensity * 0.5f * globalDragMultiplier;
		klift = airdensity * 0.5f * globalLiftMultiplier;

		// Each surface is computed and then applied at once, before the next surface is computed.
		for(int i = 0; i < labeled_surfaces_count; i++)
		{
			ProcessLiftnDragOfElement(null, labeled_surfaces[i]);
			ProcessLiftnDragOfElement2ndPass(null, labeled_surfaces[i]);
		}
	}
	//<-------------------------------
	//Pivots
	void ProcessPivots()
	{
		//speed filter
		speed = speed * (1 - speed_filter) + ((gameObject.transform.position - speed_lastPosition).magnitude / Time.fixedDeltaTime) * speed_filter;
		// Speed is the distance moved since the last call over fixedDeltaTime, filtered with
		// weight speed_filter; moving 1 unit in a 0.02 s step is a sample of 50, lifting a speed
		// of 0 to 2.5. Storing the position here makes the next call measure one step's movement.
		speed_lastPosition = gameObject.transform.position;

		//Labeled surface pivots process
		for (int i = 0; i < labeled_surfacepivots_count; i++)
		{
			// Each pivot sums up to three channel contributions, then clamps, publishes and
			// rotates; sources not handled by a switch add nothing.
			float localpivotangle = 0f;

			//Pivot for channel one
			switch (labeled_surfacepivots[i].ch1Source)
			{
				case GPivot.TAxisSource.ailerons:
					// Each channel adds min + (max − min) × turnsPerUnit × input. With min −20,
					// max 20, turns 1 and elevator at 0.5: −20 + 40·0.5 = 0.
					localpivotangle += labeled_surfacepivots[i].ch1PivotAngleWhenMin + ((labeled_surfacepivots[i].ch1PivotAngleWhenMax - labeled_surfacepivots[i].ch1PivotAngleWhenMin) * labeled_surfacepivots[i].ch1PivotTurnsPerUnit * inputAilerons_output);
					break;
				case GPivot.TAxisSource.brakes:
					localpivotangle += labeled_surfacepivots[i].ch1PivotAngleWhenMin + ((labeled_surfacepivots[i].ch1PivotAngleWhenMax - labeled_surfacepivots[i].ch1PivotAngleWhenMin) * labeled_surfacepivots[i].ch1PivotTurnsPerUnit * inputBrakes_output);
					break;
				case GPivot.TAxisSource.elevator:
					localpivotangle += labeled_surfacepivots[i].ch1PivotAngleWhenMin + ((labeled_surfacepivots[i].ch1PivotAngleWhenMax - labeled_surfacepivots[i].ch1PivotAngleWhenMin) * labeled_surfacepivots[i].ch1PivotTurnsPerUnit * inputElevator_output);
					break;
				case GPivot.TAxisSource.flapsdown:
					localpivotangle += labeled_surfacepivots[i].ch1PivotAngleWhenMin + ((labeled_surfacepivots[i].ch1PivotAngleWhenMax - labeled_surfacepivots[i].ch1PivotAngleWhenMin) * labeled_surfacepivots[i].ch1PivotTurnsPerUnit * inputFlaps_output);
					break;
				case GPivot.TAxisSource.gearsdown:
					localpivotangle += labeled_surfacepivots[i].ch1PivotAngleWhenMin + ((labeled_surfacepivots[i].ch1PivotAngleWhenMax - labeled_surfacepivots[i].ch1PivotAngleWhenMin) * labeled_surfacepivots[i].ch1PivotTurnsPerUnit * inputGears_output);
					break;
				case GPivot.TAxisSource.rudder:
					localpivotangle += labeled_surfacepivots[i].ch1PivotAngleWhenMin + ((labeled_surfacepivots[i].ch1PivotAngleWhenMax - labeled_surfacepivots[i].ch1PivotAngleWhenMin) * labeled_surfacepivots[i].ch1PivotTurnsPerUnit * inputRudder_output);
					break;
			}
			//Pivot for channel two
			switch (labeled_surfacepivots[i].ch2Source)
			{
				case GPivot.TAxisSource.ailerons:
					localpivotangle += labeled_surfacepivots[i].ch2PivotAngleWhenMin + ((labeled_surfacepivots[i].ch2PivotAngleWhenMax - labeled_surfacepivots[i].ch2PivotAngleWhenMin) * labeled_surfacepivots[i].ch2PivotTurnsPerUnit * inputAilerons_output);
					break;
				case GPivot.TAxisSource.brakes:
					localpivotangle += labeled_surfacepivots[i].ch2PivotAngleWhenMin + ((labeled_surfacepivots[i].ch2PivotAngleWhenMax - labeled_surfacepivots[i].ch2PivotAngleWhenMin) * labeled_surfacepivots[i].ch2PivotTurnsPerUnit * inputBrakes_output);
					break;
				case GPivot.TAxisSource.elevator:
					localpivotangle += labeled_surfacepivots[i].ch2PivotAngleWhenMin + ((labeled_surfacepivots[i].ch2PivotAngleWhenMax - labeled_surfacepivots[i].ch2PivotAngleWhenMin) * labeled_surfacepivots[i].ch2PivotTurnsPerUnit * inputElevator_output);
					break;
				case GPivot.TAxisSource.flapsdown:
					localpivotangle += labeled_surfacepivots[i].ch2PivotAngleWhenMin + ((labeled_surfacepivots[i].ch2PivotAngleWhenMax - labeled_surfacepivots[i].ch2PivotAngleWhenMin) * labeled_surfacepivots[i].ch2PivotTurnsPerUnit * inputFlaps_output);
					break;
				case GPivot.TAxisSource.gearsdown:
					localpivotangle += labeled_surfacepivots[i].ch2PivotAngleWhenMin + ((labeled_surfacepivots[i].ch2PivotAngleWhenMax - labeled_surfacepivots[i].ch2PivotAngleWhenMin) * labeled_surfacepivots[i].ch2PivotTurnsPerUnit * inputGears_output);
					break;
				case GPivot.TAxisSource.rudder:
					localpivotangle += labeled_surfacepivots[i].ch2PivotAngleWhenMin + ((labeled_surfacepivots[i].ch2PivotAngleWhenMax - labeled_surfacepivots[i].ch2PivotAngleWhenMin) * labeled_surfacepivots[i].ch2PivotTurnsPerUnit * inputRudder_output);
					break;
			}
			//Pivot for channel three
			switch (labeled_surfacepivots[i].ch3Source)
			{
				case GPivot.TAxisSource.ailerons:
					localpivotangle += labeled_surfacepivots[i].ch3PivotAngleWhenMin + ((labeled_surfacepivots[i].ch3PivotAngleWhenMax - labeled_surfacepivots[i].ch3PivotAngleWhenMin) * labeled_surfacepivots[i].ch3PivotTurnsPerUnit * inputAilerons_output);
					break;
				case GPivot.TAxisSource.brakes:
					localpivotangle += labeled_surfacepivots[i].ch3PivotAngleWhenMin + ((labeled_surfacepivots[i].ch3PivotAngleWhenMax - labeled_surfacepivots[i].ch3PivotAngleWhenMin) * labeled_surfacepivots[i].ch3PivotTurnsPerUnit * inputBrakes_output);
					break;
				case GPivot.TAxisSource.elevator:
					localpivotangle += labeled_surfacepivots[i].ch3PivotAngleWhenMin + ((labeled_surfacepivots[i].ch3PivotAngleWhenMax - labeled_surfacepivots[i].ch3PivotAngleWhenMin) * labeled_surfacepivots[i].ch3PivotTurnsPerUnit * inputElevator_output);
					break;
				case GPivot.TAxisSource.flapsdown:
					localpivotangle += labeled_surfacepivots[i].ch3PivotAngleWhenMin + ((labeled_surfacepivots[i].ch3PivotAngleWhenMax - labeled_surfacepivots[i].ch3PivotAngleWhenMin) * labeled_surfacepivots[i].ch3PivotTurnsPerUnit * inputFlaps_output);
					break;
				case GPivot.TAxisSource.gearsdown:
					localpivotangle += labeled_surfacepivots[i].ch3PivotAngleWhenMin + ((labeled_surfacepivots[i].ch3PivotAngleWhenMax - labeled_surfacepivots[i].ch3PivotAngleWhenMin) * labeled_surfacepivots[i].ch3PivotTurnsPerUnit * inputGears_output);
					break;
				case GPivot.TAxisSource.rudder:
					localpivotangle += labeled_surfacepivots[i].ch3PivotAngleWhenMin + ((labeled_surfacepivots[i].ch3PivotAngleWhenMax - labeled_surfacepivots[i].ch3PivotAngleWhenMin) * labeled_surfacepivots[i].ch3PivotTurnsPerUnit * inputRudder_output);
					break;
			}
			//Let's impose the limits now...
			if (localpivotangle < labeled_surfacepivots[i].limitMin)
			{
				// Limits apply to the summed angle, after all channels have been added.
				localpivotangle = labeled_surfacepivots[i].limitMin;
			}
			if (localpivotangle > labeled_surfacepivots[i].limitMax)
			{
				localpivotangle = labeled_surfacepivots[i].limitMax;
			}

			//convenience
			GPivot.setAnyPivot(labeled_surfacepivots[i].id, localpivotangle);
			//---

			//Rotational axis
			switch (labeled_surfacepivots[i].rotationPivotAxis)
			{
				// The angle is added only to the offset of the chosen axis; the other two keep
				// their offsets. An axis value not listed leaves localEulerAngles as it was.
				case GPivot.TAxisOrientation.forward:
					labeled_surfacepivots[i].localEulerAngles.Set(
						labeled_surfacepivots[i].rotationAroundRightOffset,
						labeled_surfacepivots[i].rotationAroundUpOffset,
						labeled_surfacepivots[i].rotationAroundForwardOffset + localpivotangle
					);
					break;
				case GPivot.TAxisOrientation.right:
					labeled_surfacepivots[i].localEulerAngles.Set(
						labeled_surfacepivots[i].rotationAroundRightOffset + localpivotangle,
						labeled_surfacepivots[i].rotationAroundUpOffset,
						labeled_surfacepivots[i].rotationAroundForwardOffset
					);
					break;
				case GPivot.TAxisOrientation.up:
					labeled_surfacepivots[i].localEulerAngles.Set(
						labeled_surfacepivots[i].rotationAroundRightOffset,
						labeled_surfacepivots[i].rotationAroundUpOffset + localpivotangle,
						labeled_surfacepivots[i].rotationAroundForwardOffset
					);
					break;
			}
			// Assigned on every call, so the transform follows the current inputs.
			labeled_surfacepivots[i].gameObject.transform.localEulerAngles = labeled_surfacepivots[i].localEulerAngles;

		}
	}

	/// <summary>
	/// For each drive, maps throttle to a target rpm, filters toward it, advances the shaft,
	/// publishes shaft and rpm to pivots, and pushes the rigidbody along the drive's forward axis
	/// with a force equal to the rpm value.
	/// </summary>
	void ProcessDrives()
	{
		float localthrottleangle = 0.0f;

		total_engine_force = 0.0f;

		neg_windspeed = GWindBasic.windAt(gameObject.transform.position);

		//Labeled surface drive process
		for (int i = 0; i < labeled_surfacedrives_count; i++)
		{
			//Map rpm for throttle and interpolate:
			localthrottleangle = inputThrottle_output;

			// Throttle up to 1 interpolates idle to max; above 1 it interpolates max to
			// afterburner using throttle − 1. With idle 0.1 and max 1, throttle 0.5 targets 0.55;
			// with afterburner 1.5, throttle 1.5 targets 1.25; each target is then multiplied by
			// throttleRpmConversionRatio.
			if (localthrottleangle <= 1f)
			{
				// Drive_rpm closes throttleRpmConversionFilter of the gap to the target on each
				// call; a filter of 1 jumps straight to it.
				labeled_surfacedrives[i].Drive_rpm = (1f - labeled_surfacedrives[i].throttleRpmConversionFilter) * labeled_surfacedrives[i].Drive_rpm + labeled_surfacedrives[i].throttleRpmConversionFilter * (labeled_surfacedrives[i].throttleIdle + ((labeled_surfacedrives[i].throttleMax - labeled_surfacedrives[i].throttleIdle) * localthrottleangle)) * labeled_surfacedrives[i].throttleRpmConversionRatio;
			}
			else
			{
				labeled_surfacedrives[i].Drive_rpm = (1f - labeled_surfacedrives[i].throttleRpmConversionFilter) * labeled_surfacedrives[i].Drive_rpm + labeled_surfacedrives[i].throttleRpmConversionFilter * (labeled_surfacedrives[i].throttleMax + ((labeled_surfacedrives[i].throttleAfterburner - labeled_surfacedrives[i].throttleMax) * (localthrottleangle - 1f))) * labeled_surfacedrives[i].throttleRpmConversionRatio;
			}
			//Propeller/Turbine rpm
			labeled_surfacedrives[i].drive_output = labeled_surfacedrives[i].Drive_rpm;
			// The shaft advances by revolutions per second times the step length.
			labeled_surfacedrives[i].Drive_shaft += (labeled_surfacedrives[i].Drive_rpm / 60f) * Time.fixedDeltaTime;
			// Subtracting a fixed amount keeps the accumulator bounded, so float precision does
			// not wear away over long runs.
			if (labeled_surfacedrives[i].Drive_shaft > 3600000f)
			{
				labeled_surfacedrives[i].Drive_shaft -= 3600000f;
			}
			// Pivots are published only when an output id is set; the rpm goes out under the same
			// id with ".rpm" appended.
			if (labeled_surfacedrives[i].shaftOutputPivotId.Length > 0)
			{
				GPivot.setAnyPivot(labeled_surfacedrives[i].shaftOutputPivotId, labeled_surfacedrives[i].Drive_shaft);
				GPivot.setAnyPivot(labeled_surfacedrives[i].shaftOutputPivotId + ".rpm", labeled_surfacedrives[i].Drive_rpm);
			}
			//---
			total_engine_force += labeled_surfacedrives[i].drive_output;

			// Applied at the drive's position, so a drive off the centre of mass also produces
			// torque.
			gameObject.rigidbody.AddForceAtPosition(labeled_surfacedrives[i].gameObject.transform.forward * labeled_surfacedrives[i].drive_output, labeled_surfacedrives[i].gameObject.transform.position);
		}

		//Labeled misc drive process
		for (int i = 0; i < labeled_surfacemisc_count; i++)
		{
			//Map rpm for throttle and interpolate:
			localthrottleangle = inputThrottle_output;
		}
	}

	/// <summary>
	/// Queues an offset for every live trail point except the head points on the next ProcessTrails
	/// call; calls made in between add up.
	/// </summary>
	public bool addTrails(Vector3 delta)
	{
		addTrails_value += delta;
		return true;
	}

	/// <summary>
	/// Updates every trail's 300-slot ring buffer: the head slot follows the emitter while enabled,
	/// and older live points drift with the wind, queued offsets and propwash. The same steps run
	/// for surfacetrails and for labeled_surfacetrails.
	/// </summary>
	void ProcessTrails()
	{
		bool trail_enabled = false;
		bool trail_incpoint = false;

		//Remove life of vertices
		if ((--surfacetrails_interval_count) <= 0)
		{
			// The counter starts at 0, so the first call takes it to −1, resets it to 3 and
			// advances; after that the head moves every third call (counts 2, 1, 0).
			surfacetrails_interval_count = surfacetrails_interval_maxcount;
			trail_incpoint = true;
		}

		// Per-call wind drift, added once to every live point.
		neg_windspeed = GWindBasic.windAt(gameObject.transform.position) * Time.fixedDeltaTime;

		for (int i = 0; i < surfacetrails_count; i++)
		{
			tmp_transform = surfacetrails[i].gameObject.transform;

			// The head advances with wrap-around at surfacetrails_points; between advances the
			// same head slot is rewritten on every call.
			if (trail_incpoint)
			{
				surfacetrails[i].linePoint++;
				if (surfacetrails[i].linePoint >= surfacetrails_points)
				{
					surfacetrails[i].linePoint = 0;
				}
			}
			// trail_enabled is declared outside the loop, so a mode other than standard or
			// throttle keeps the previous trail's value (false for the first trail).
			switch (surfacetrails[i].mode)
			{
				case GTrail.TTrailMode.standard:
			if (
				inputTrails_output > 0.1f
				&&
				gameObject.transform.position.y + height < surfacetrails[i].heightThreshold
			)
			{
				trail_enabled = true;
			}
			else
			{
				trail_enabled = false;
			}
					break;
				case GTrail.TTrailMode.throttle:
			if (
				inputThrottle_output > 0.1f
				&&
				gameObject.transform.position.y + height < surfacetrails[i].heightThreshold
			)
			{
				trail_enabled = true;
			}
			else
			{
				trail_enabled = false;
			}
					break;
			}

			if (trail_enabled)
			{
				surfacetrails[i].linePoints[surfacetrails[i].linePoint] = tmp_transform.position;
				surfacetrails[i].linePointsEnabled[surfacetrails[i].linePoint] = true;
			}
			else
			{
				// A disabled head slot ends the live run, so the next enabled point begins a
				// separate trail.
				surfacetrails[i].linePoints[surfacetrails[i].linePoint] = Vector3.zero;
				surfacetrails[i].linePointsEnabled[surfacetrails[i].linePoint] = false;
			}

			// Walks backwards from the head through at most all 300 slots. Disabled slots met
			// before any live point move emptypoint along; the first disabled slot after a live
			// run stops the walk.
			int maxindex = 0;
			int curindex = surfacetrails[i].linePoint;
			int emptypoint = curindex - 1;
			for (int j = 0; j < surfacetrails_points; j++)
			{
				if (!surfacetrails[i].linePointsEnabled[curindex])
				{ //Leave not after we reached maximum number of vertices
					if (maxindex > 0)
					{
						break;
					}
					else
					{ //new trail searching for last empty point...
						emptypoint = curindex - 1;
					}
				}
				else
				{
					maxindex++;

					surfacetrails[i].linePoints[curindex] += neg_windspeed;
					// The head point sits on the emitter and does not take the queued offset.
					if (curindex != surfacetrails[i].linePoint)
					{
						surfacetrails[i].linePoints[curindex] += addTrails_value;
					}
					// Propwash skips the first slot visited, the head.
					if (j > 0)
					{
						tmp_v1.Set(0f, 0f, 0f);
						for (int k = 0; k < labeled_surfacedrives_count; k++)
						{
							if (labeled_surfacedrives[k].bladeWashEnabled)
							{
								tmp_v = surfacetrails[i].linePoints[curindex] - labeled_surfacedrives[k].gameObject.transform.position;
								if (tmp_v.magnitude < labeled_surfacedrives[k].bladeWashRadiusTangent)
								{
									kineticsPropwash_internal = labeled_surfacedrives[k].bladeWashSpeed;
									// Points within bladeWashRadiusTangent of a drive are pushed
									// back along the aircraft's forward axis by speed × dt × ((R −
									// d)/R)². With R 4, d 2, speed 30 and dt 0.02 the point moves
									// 30·0.02·0.25 = 0.15.
									surfacetrails[i].linePoints[curindex] -= (kineticsPropwash_internal * Time.fixedDeltaTime * (labeled_surfacedrives[k].bladeWashRadiusTangent - tmp_v.magnitude) * (labeled_surfacedrives[k].bladeWashRadiusTangent - tmp_v.magnitude) / labeled_surfacedrives[k].bladeWashRadiusTangent / labeled_surfacedrives[k].bladeWashRadiusTangent) * gameObject.transform.forward;
								}
							}
						}
						surfacetrails[i].linePoints[curindex] -= tmp_v1 * Time.fixedDeltaTime;
					}
				}
				curindex--;

				if (curindex < 0)
				{
					// 299 is the last slot of the 300-point buffer; it has to change together with
					// surfacetrails_points.
					curindex = 299;
				}
			}
			if (maxindex >= 2)
			{ //Erase last two vertices after first vertice...
				curindex = emptypoint;
				if (curindex < 0)
				{
					curindex = 299;
				}
				for (int j = 0; j < maxindex - 1; j++)
				{
					curindex--;
					if (curindex < 0)
					{
						curindex = 299;
					}
				}
			}
		}

		//Labeled trails
		for (int i = 0; i < labeled_surfacetrails_count; i++)
		{
			// Same steps as the loop above, applied to the labeled trails.
			tmp_transform = labeled_surfacetrails[i].gameObject.transform;

			if (trail_incpoint)
			{
				labeled_surfacetrails[i].linePoint++;
				if (labeled_surfacetrails[i].linePoint >= surfacetrails_points)
				{
					labeled_surfacetrails[i].linePoint = 0;
				}
			}
			switch (labeled_surfacetrails[i].mode)
			{
				case GTrail.TTrailMode.standard:
			if (
				inputTrails_output > 0.1f
				&&
				gameObject.transform.position.y + height < labeled_surfacetrails[i].heightThreshold
			)
			{
				trail_enabled = true;
			} else
			{
				trail_enabled = false;
			}
					break;
				case GTrail.TTrailMode.throttle:
			if (
				inputThrottle_output > 0.1f
				&&
				gameObject.transform.position.y + height < labeled_surfacetrails[i].heightThreshold
			)
			{
				trail_enabled = true;
			} else
			{
				trail_enabled = false;
			}
					break;
			}

			if (trail_enabled)
			{
				labeled_surfacetrails[i].linePoints[labeled_surfacetrails[i].linePoint] = tmp_transform.position;
				labeled_surfacetrails[i].linePointsEnabled[labeled_surfacetrails[i].linePoint] = true;
			} else
			{
				labeled_surfacetrails[i].linePoints[labeled_surfacetrails[i].linePoint] = Vector3.zero;
				labeled_surfacetrails[i].linePointsEnabled[labeled_surfacetrails[i].linePoint] = false;
			}

			int maxindex = 0;
			int curindex = labeled_surfacetrails[i].linePoint;
			int emptypoint = curindex - 1;
			for (int j = 0; j < surfacetrails_points; j++)
			{
				if (!labeled_surfacetrails[i].linePointsEnabled[curindex])
				{ //Leave not after we reached maximum number of vertices
					if (maxindex > 0)
					{
						break;
					}
					else
					{ //new trail searching for last empty point...
						emptypoint = curindex - 1;
					}
				}
				else
				{
					maxindex++;

					labeled_surfacetrails[i].linePoints[curindex] += neg_windspeed;
					if (curindex != labeled_surfacetrails[i].linePoint)
					{
						labeled_surfacetrails[i].linePoints[curindex] += addTrails_value;
					}
					if (j > 0)
					{
						tmp_v1.Set(0f, 0f, 0f);
						for (int k = 0; k < labeled_surfacedrives_count; k++)
						{
							if (labeled_surfacedrives[k].bladeWashEnabled)
							{
								tmp_v = labeled_surfacetrails[i].linePoints[curindex] - labeled_surfacedrives[k].gameObject.transform.position;
								if (tmp_v.magnitude < labeled_surfacedrives[k].bladeWashRadiusTangent)
								{
									kineticsPropwash_internal = labeled_surfacedrives[k].bladeWashSpeed;
									labeled_surfacetrails[i].linePoints[curindex] -= (kineticsPropwash_internal * Time.fixedDeltaTime * (labeled_surfacedrives[k].bladeWashRadiusTangent - tmp_v.magnitude) * (labeled_surfacedrives[k].bladeWashRadiusTangent - tmp_v.magnitude) / labeled_surfacedrives[k].bladeWashRadiusTangent / labeled_surfacedrives[k].bladeWashRadiusTangent) * gameObject.transform.forward;
								}
							}
						}
						labeled_surfacetrails[i].linePoints[curindex] -= tmp_v1 * Time.fixedDeltaTime;
					}
				}
				curindex--;

				if (curindex < 0)
				{
					curindex = 299;
				}
			}
			if (maxindex >= 2)
			{ //Erase last two vertices after first vertice...
				curindex = emptypoint;
				if (curindex < 0)
				{
					curindex = 299;
				}
				for (int j = 0; j < maxindex - 1; j++)
				{
					curindex--;
					if (curindex < 0)
					{
						curindex = 299;
					}
				}
			}
		}
		// Clears the queued offset so each addTrails call is applied only once.
		addTrails_value.Set(0f, 0f, 0f);
	}
	//---------------------MEMBERS--------------------- 
	public void SetupPhysics()
	{
		//Setup RigidBody
		if (gameObject.rigidbody == null)
		{
			// SetupPhysics must run before UpdatePhysics; with no rigidbody it logs and returns
			// before anything else is prepared.
			Debug.LogError("GAircraft needs to be attached to a RigidBody!");
			return;
		}

		//Velocity fix
		speed_lastPosition = gameObject.transform.position;

		//Setting the center of mass from editor parameter
		Rigidbody gaircraft_rigidbody = gameObject.GetComponent<Rigidbody>();
		// The speed reference set just above makes the first ProcessPivots sample measure one
		// step's movement, not the distance from the world origin.
		gaircraft_rigidbody.centerOfMass = center;

		foreach (LabeledSurfaceDesc surfdesc in labeled_surfaces)
		{
			// SetupSurface runs once per labeled surface here, before any force pass reads the
			// descriptors.
			surfdesc.SetupSurface();
		}

		// A zero inspector tensor means the rigidbody's own tensor is used: it is captured as
		// original, last and current value. A non-zero inspector value is kept, and because
		// _lastValue stays zero, ProcessKinetics keeps treating it as an edit and scales from it.
		if (Mathf.Approximately(kineticsInertiaTensor.x, 0f) && Mathf.Approximately(kineticsInertiaTensor.y, 0f) && Mathf.Approximately(kineticsInertiaTensor.z, 0f))
		{
			kineticsInertiaTensor_lastValue = kineticsInertiaTensor = kineticsInertiaTensor_original = gameObject.rigidbody.inertiaTensor;
		}
	}

	/// <summary>
	/// Per-frame entry point; it runs only the angular-velocity filter, and nothing while paused.
	/// </summary>
	public void ProcessLiftnDragInUpdate()
	{

		if (simulation_paused)
			return;

		ProcessLiftnDrag_in_update();
	}
	//******************Update Force Aplyer HERE ( Lift and Drag )
	public void UpdatePhysics()
	{
		// Per-step entry point; it does nothing while paused or without a rigidbody.
		if (simulation_paused)
			return;

		if (
			gameObject.rigidbody != null
		)
		{
			// Order matters: lift and drag rebuild neg_windspeed and kineticsPropwash_internal
			// before using them, pivots rotate afterwards, so any surface turned by a pivot is
			// computed with the previous call's angle, and trails run last because they overwrite
			// both shared fields.
			ProcessKinetics();
			ProcessDrives();
			ProcessLiftnDrag();
			ProcessPivots();
			ProcessTrails();
		}
	}

	//---
	void OnPostRender()
	{
	}
}
