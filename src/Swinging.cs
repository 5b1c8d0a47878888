/*
 * Rocks the object's local rotation back and forth on each axis between randomly drawn limits, at
 * randomly jittering speeds. StartBehaviour, called from OnEnable when playOnEnable is set or from
 * outside, draws the first limits and arms Update, which does nothing until then. Each frame the
 * three axis methods read the current angle back from the transform, reverse past the limit and
 * return the next angle, and UpdateBehaviour writes all three as one Euler rotation. Because the
 * angle is read from the transform, anything else rotating the object changes where the swing
 * continues from.
 */
using UnityEngine;
 
public class Swinging : MonoBehaviour
{
	[SerializeField]
	bool playOnEnable = false;
	[SerializeField]
	float maxAngleXMax = 0;
	[SerializeField]
	float maxAngleXMin = 0;
	[SerializeField]
	float maxAngleYMax = 0;
	[SerializeField]
	float maxAngleYMin = 0;
	[SerializeField]
	float maxAngleZMax = 0;
	[SerializeField]
	float maxAngleZMin = 0;
	[SerializeField]
	float degreesPerSecondXMax = 0;
	[SerializeField]
	float degreesPerSecondXMin = 0;
	[SerializeField]
	float degreesPerSecondYMax = 0;
	[SerializeField]
	float degreesPerSecondYMin = 0;
	[SerializeField]
	float degreesPerSecondZMax = 0;
	[SerializeField]
	float degreesPerSecondZMin = 0;
	[SerializeField]
	[Range(0.0f, 1.0f)]
	float globalScale = 1;
	/// <summary>
	/// Current limit per axis, redrawn from its min/max range at each reversal; the swing runs
	/// between plus and minus this value.
	/// </summary>
	float maxAngleX;
	float maxAngleY;
	float maxAngleZ;
	/// <summary>
	/// Direction of travel per axis, +1 or -1; reset to +1 on start and stop.
	/// </summary>
	float signX = 1;
	float signY = 1;
	float signZ = 1;
	bool started = false;
	
	/// <summary>
	/// Scales speed only; StartBehaviour and StopBehaviour reset it to 1, so set it after starting,
	/// and the setter does not clamp to the inspector's 0..1 range.
	/// </summary>
	public float GlobalScale
	{
		get
		{
			return globalScale;
		}
		set
		{
			globalScale = value;
		}
	}
 
	public void OnEnable()
	{
		if(playOnEnable)
		{
			StartBehaviour();
		}
	}
 
	public void Update()
	{
		UpdateBehaviour();
	}
 
	public void StartBehaviour()
	{
		maxAngleX = UnityEngine.Random.value * (maxAngleXMax - maxAngleXMin) + maxAngleXMin;
		maxAngleY = UnityEngine.Random.value * (maxAngleYMax - maxAngleYMin) + maxAngleYMin;
		maxAngleZ = UnityEngine.Random.value * (maxAngleZMax - maxAngleZMin) + maxAngleZMin;
		signX = 1;
		signY = 1;
		signZ = 1;
		globalScale = 1;
		started = true;
	}
 
	void UpdateBehaviour()
	{
		if(!started)
		{
			return;
		}
 
		float resultX = SwingingOnAxisX();
		float resultY = SwingingOnAxisY();
		float resultZ = SwingingOnAxisZ();
 
		Vector3 result = new Vector3(resultX, resultY , resultZ);
		gameObject.transform.localRotation = Quaternion.Euler(result);
	}
 
	float SwingingOnAxisX()
	{
		float angle = gameObject.transform.localRotation.eulerAngles.x;
		angle = FunctionUtilities.GetAngleIn180(angle);
		// A reversal happens when the angle reaches the limit in the current direction. Example:
		// signX 1, maxAngleX 10, angle 10.5 flips signX to -1 and snaps the angle to 10; with
		// deltaTime 0.02, 50 degrees per second and scale 1, the result is 10 - 1 = 9.
		bool isSignChanging = signX > 0 ? angle >= maxAngleX : angle <= -maxAngleX;
		signX = isSignChanging ? -signX : signX;
		angle = isSignChanging ? -signX * maxAngleX : angle;
		// Speed is redrawn every frame, so the motion jitters within the range rather than moving
		// evenly.
		float degreesPerSecond = UnityEngine.Random.value * (degreesPerSecondXMax - degreesPerSecondXMin) + degreesPerSecondXMin;
		float result = angle + signX * Time.deltaTime * degreesPerSecond * globalScale ;
		// A fresh limit is drawn only on reversal, so each half-swing can end at a different
		// extreme.
		maxAngleX = isSignChanging ? UnityEngine.Random.value * (maxAngleXMax - maxAngleXMin) + maxAngleXMin : maxAngleX;
		//if changed and angle is hugely less
		if(isSignChanging && maxAngleX <= signX * angle)
		{
			// If the new limit is not beyond the current angle in the direction of travel, it is
			// raised just past it so the next frame does not flip again at once.
			maxAngleX = maxAngleX + (Mathf.Abs(angle) - maxAngleX) + 0.01f;
		}
		return result;
	}
 
	float SwingingOnAxisY()
	{
		float angle = gameObject.transform.localRotation.eulerAngles.y;
		angle = FunctionUtilities.GetAngleIn180(angle);
		bool isSignChanging = signY > 0 ? angle >= maxAngleY : angle <= -maxAngleY;
		signY = isSignChanging ? -signY : signY;
		angle = isSignChanging ? -signY * maxAngleY : angle;
		float degreesPerSecond = UnityEngine.Random.value * (degreesPerSecondYMax - degreesPerSecondYMin) + degreesPerSecondYMin;
		float result = angle + signY * Time.deltaTime * degreesPerSecond * globalScale ;
		maxAngleY = isSignChanging ? UnityEngine.Random.value * (maxAngleYMax - maxAngleYMin) + maxAngleYMin : maxAngleY;
		//if changed and angle is hugely less
		if(isSignChanging && maxAngleY <= signY * angle)
		{
			maxAngleY = maxAngleY + (Mathf.Abs(angle) - maxAngleY) + 0.01f;
		}
		return result;
	}

	float SwingingOnAxisZ()
	{
		float angle = gameObject.transform.localRotation.eulerAngles.z;
		angle = FunctionUtilities.GetAngleIn180(angle);
		bool isSignChanging = signZ > 0 ? angle >= maxAngleZ : angle <= -maxAngleZ;
		signZ = isSignChanging ? -signZ : signZ;
		angle = isSignChanging ? -signZ * maxAngleZ : angle;
		float degreesPerSecond = UnityEngine.Random.value * (degreesPerSecondZMax - degreesPerSecondZMin) + degreesPerSecondZMin;
		float result = angle + signZ * Time.deltaTime * degreesPerSecond * globalScale ;
		maxAngleZ = isSignChanging ? UnityEngine.Random.value * (maxAngleZMax - maxAngleZMin) + maxAngleZMin : maxAngleZ;
		//if changed and angle is hugely less
		if(isSignChanging && maxAngleZ <= signZ * angle)
		{
			maxAngleZ = maxAngleZ + (Mathf.Abs(angle) - maxAngleZ) + 0.01f;
		}
		return result;
	}

	/// <summary>
	/// Leaves the object at its last rotation; a later StartBehaviour resumes swinging from there.
	/// </summary>
	public void StopBehaviour()
	{
		started = false;
		globalScale = 1;
		maxAngleX = 0;
		maxAngleY = 0;
		maxAngleZ = 0;
		signX = 1;
		signY = 1;
		signZ = 1;
	}
}
