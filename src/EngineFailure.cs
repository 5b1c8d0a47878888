/*
 * While the airplane is airborne and unpaused, yaws it each physics step by adding torqueAngle
 * times torqueDirection per second to the controller's LastRotationLocalY. On enable it activates
 * one engine damage particle on the side chosen by the sign of torqueDirection.
 */
using UnityEngine;

public class EngineFailure : MonoBehaviour
{
	public AirplaneController AirplaneController
	{
		get
		{
			return this.airplaneController;
		}
		set
		{
			this.airplaneController = value;
		}
	}

	public float TorqueAngle
	{
		get
		{
			return this.torqueAngle;
		}
		set
		{
			this.torqueAngle = value;
		}
	}

	public float TorqueDirection
	{
		get
		{
			return this.torqueDirection;
		}
		set
		{
			this.torqueDirection = value;
		}
	}

	public void OnEnable()
	{
		this.EnableDamageParticle();
	}

	public void FixedUpdate()
	{
		if (this.airplaneController != null && !this.airplaneController.IsGrounded && !this.airplaneController.IsPaused)
		{
			this.ApplyTorque();
		}
	}

	private void EnableDamageParticle()
	{
		// Direction is read on enable, so TorqueDirection must be set before enabling; the default
		// of 1 selects false.
		bool flag = this.torqueDirection < 0f;
		MultipleParticleSystem randomEngineParticles = this.airplaneController.GetRandomEngineParticles(flag);
		randomEngineParticles.gameObject.SetActive(true);
	}

	private void ApplyTorque()
	{
		float num = this.torqueAngle * Time.fixedDeltaTime * this.torqueDirection;
		this.airplaneController.LastRotationLocalY += num;
	}

	public void ResetBehaviour()
	{
	}

	[SerializeField]
	private AirplaneController airplaneController;

	[SerializeField]
	private float torqueAngle;

	private float torqueDirection = 1f;
}
