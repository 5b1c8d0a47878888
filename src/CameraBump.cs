/*
 * Shakes a transform around the local pose captured at start, offsetting position and Euler
 * rotation by a sine of game time scaled per axis. StartBehaviour records the pose and arms the
 * shake, each UpdateShake call applies one step because the Update method does nothing, and
 * ResetBehaviour disarms it. Amplitude is startIntensity times DecayFactor, which StartBehaviour
 * sets to 1, so the shake fades only as callers lower DecayFactor; once it reaches zero, the next
 * step restores the pose.
 */
using UnityEngine;

public class CameraBump : MonoBehaviour
{
	public float IntensityXPositionFactor
	{
		get
		{
			return this.intensityXPositionFactor;
		}
		set
		{
			this.intensityXPositionFactor = value;
		}
	}

	public float IntensityYPositionFactor
	{
		get
		{
			return this.intensityYPositionFactor;
		}
		set
		{
			this.intensityYPositionFactor = value;
		}
	}

	public float IntensityZPositionFactor
	{
		get
		{
			return this.intensityZPositionFactor;
		}
		set
		{
			this.intensityZPositionFactor = value;
		}
	}

	public float IntensityXRotationFactor
	{
		get
		{
			return this.intensityXRotationFactor;
		}
		set
		{
			this.intensityXRotationFactor = value;
		}
	}

	public float IntensityYRotationFactor
	{
		get
		{
			return this.intensityYRotationFactor;
		}
		set
		{
			this.intensityYRotationFactor = value;
		}
	}

	public float IntensityZRotationFactor
	{
		get
		{
			return this.intensityZRotationFactor;
		}
		set
		{
			this.intensityZRotationFactor = value;
		}
	}

	public bool IsStarted
	{
		get
		{
			return this.isStarted;
		}
	}

	public float DecayFactor { get; set; }

	public Transform ControlledTransform
	{
		get
		{
			// Falls back to this component's own transform when none is assigned, and caches it.
			if (this.controlledTransform == null)
			{
				this.controlledTransform = base.transform;
			}
			return this.controlledTransform;
		}
		set
		{
			this.controlledTransform = value;
		}
	}

	public void Update()
	{
	}

	public void ResetBehaviour()
	{
		this.shakeIntensity = 0f;
		this.startIntensity = 0f;
		this.shakeFrequency = 0f;
		this.initialPosition = Vector3.zero;
		this.initialRotation = Vector3.zero;
		this.DecayFactor = 0f;
		this.isStarted = false;
	}

	public void StartBehaviour(float intensity, float frequency)
	{
		this.shakeIntensity = intensity;
		this.startIntensity = intensity;
		this.shakeFrequency = frequency;
		// Captured once here, so every shake step offsets from this pose rather than building on
		// the current one.
		this.initialPosition = this.ControlledTransform.localPosition;
		this.initialRotation = this.ControlledTransform.localRotation.eulerAngles;
		this.DecayFactor = 1f;
		this.isStarted = true;
	}

	public void UpdateShake()
	{
		if (!this.isStarted)
		{
			return;
		}
		this.ApplyShake();
	}

	private void ApplyShake()
	{
		// Restoring must happen before ResetBehaviour, which zeroes the stored pose. A
		// non-positive start intensity ends the shake on the first step.
		if (this.shakeIntensity <= 0f)
		{
			this.ControlledTransform.localPosition = this.initialPosition;
			this.ControlledTransform.localRotation = Quaternion.Euler(this.initialRotation);
			this.ResetBehaviour();
			return;
		}
		// Example: intensity 2, frequency 10 and Time.time 0.05 give 2 * sin(0.5) ≈ 0.96, so a
		// rotation factor of 1 tilts about 1.15 degrees.
		float num = this.shakeIntensity * Mathf.Sin(this.shakeFrequency * Time.time);
		this.ControlledTransform.localPosition = this.initialPosition + new Vector3(this.intensityXPositionFactor * num, this.intensityYPositionFactor * num, this.intensityZPositionFactor * num);
		this.ControlledTransform.localRotation = Quaternion.Euler(this.initialRotation.x + this.intensityXRotationFactor * num * 1.2f, this.initialRotation.y + this.intensityYRotationFactor * num * 1.2f, this.initialRotation.z + this.intensityZRotationFactor * num * 1.2f);
		// A decay change takes effect on the next step, since this amplitude is used only then.
		this.shakeIntensity = this.startIntensity * this.DecayFactor;
	}

	private float shakeIntensity;

	private float shakeFrequency;

	[SerializeField]
	private float intensityXPositionFactor;

	[SerializeField]
	private float intensityYPositionFactor;

	[SerializeField]
	private float intensityZPositionFactor;

	[SerializeField]
	private float intensityXRotationFactor;

	[SerializeField]
	private float intensityYRotationFactor;

	[SerializeField]
	private float intensityZRotationFactor;

	private Vector3 initialPosition = Vector3.zero;

	private Vector3 initialRotation = Vector3.zero;

	private bool isStarted;

	private float startIntensity;

	[SerializeField]
	private Transform controlledTransform;

	[SerializeField]
	private bool testUIEnabled;
}
