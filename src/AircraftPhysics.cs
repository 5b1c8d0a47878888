using UnityEngine;

/// <summary>
/// The forces that keep the airplane flying, applied by AirplaneController on each physics step:
/// engine thrust along the nose, air drag against the motion, lift, and a pull that turns the flight
/// path toward the nose. Lift grows with the square of the speed but carries at most the airplane's
/// initial weight. A heavier body, or one flying too slowly, sinks under gravity. Units are newtons,
/// kilograms, metres and seconds.
/// </summary>
public class AircraftPhysics : MonoBehaviour
{
	private const float Gravity = 9.81f;

	[SerializeField] private float airplaneInitialMass = 40000f;
	// Thrust at full throttle, in newtons.
	[SerializeField] private float engineForceModule = 270000f;
	// How fast the flight path turns onto the nose, per second.
	[SerializeField] private float engineSteerFactor = 1.5f;
	// Lift per squared m/s. The default carries 40 t from about 120 km/h.
	[SerializeField] private float liftFactor = 350f;
	// Drag per squared m/s. With the default thrust, 30% throttle cruises at about 170 km/h.
	[SerializeField] private float dragFactor = 36f;

	#region Properties

	public float AirplaneInitialMass {
		get { return airplaneInitialMass; }
		set { airplaneInitialMass = value; }
	}
	public float EngineForceModule {
		get { return engineForceModule; }
		set { engineForceModule = value; }
	}
	public float EngineSteerFactor {
		get { return engineSteerFactor; }
		set { engineSteerFactor = value; }
	}
	public float LiftFactor {
		get { return liftFactor; }
		set { liftFactor = value; }
	}

	#endregion

	/// <summary>
	/// Adds this step's forces to the body. Gravity is the body's own, as is its mass.
	/// </summary>
	public void ApplyForces(Rigidbody body, float throttle, float liftMultiplier)
	{
		Vector3 velocity = body.velocity;
		float speed = velocity.magnitude;
		Vector3 forward = transform.forward;

		Vector3 thrust = forward * (throttle * engineForceModule);
		Vector3 drag = -velocity * (dragFactor * speed);
		float lift = Mathf.Min(liftFactor * liftMultiplier * speed * speed, airplaneInitialMass * Gravity);
		// Pulls the velocity toward the nose, keeping its speed.
		Vector3 steer = (forward * speed - velocity) * (engineSteerFactor * body.mass);

		body.AddForce(thrust + drag + Vector3.up * lift + steer);
	}
}
