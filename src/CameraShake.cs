/*
 * Shakes a transform by offsetting its local position and rotation from a rest pose, and the
 * offset shrinks over time until the pose is restored. StartBehaviour stores the rest pose and the
 * starting intensity. The owner must then call UpdateShake every frame, because nothing in this
 * class calls it. Each step draws one random value and applies it to all six axes, scaled by each
 * axis's factor. When intensity falls to zero or below, the rest pose is put back and
 * ResetBehaviour clears the state.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    private float shakeIntensity;
    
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

    [SerializeField]
    private float shakeDecayDamping;
    /// <summary>
    /// Per-shake multiplier on the serialized shakeDecayDamping. StartBehaviour sets it and
    /// ResetBehaviour puts it back to 1, so the decay rate per second is the product of the two.
    /// </summary>
    private float shakeDecayDampingFactor = 1f;

    /// <summary>
    /// Rest pose read in StartBehaviour and written back when the shake ends. The rotation is kept
    /// as Euler angles in degrees.
    /// </summary>
    private Vector3 initialPosition = Vector3.zero;
    private Vector3 initialRotation = Vector3.zero;

    private bool isStarted;

    public float IntensityXPositionFactor
    {
        get { return intensityXPositionFactor; }
        set { intensityXPositionFactor = value; }
    }

    public float IntensityYPositionFactor
    {
        get { return intensityYPositionFactor; }
        set { intensityYPositionFactor = value; }
    }

    public float IntensityZPositionFactor
    {
        get { return intensityZPositionFactor; }
        set { intensityZPositionFactor = value; }
    }

    public float IntensityXRotationFactor
    {
        get { return intensityXRotationFactor; }
        set { intensityXRotationFactor = value; }
    }

    public float IntensityYRotationFactor
    {
        get { return intensityYRotationFactor; }
        set { intensityYRotationFactor = value; }
    }

    public float IntensityZRotationFactor
    {
        get { return intensityZRotationFactor; }
        set { intensityZRotationFactor = value; }
    }

    public bool IsStarted
    {
		get { return isStarted; }
	}

    [SerializeField]
    private Transform controlledTransform;
    public Transform ControlledTransform
    {
        get
        {
            // If no transform is assigned, the component's own transform is used and stored in the
            // field on first access.
            if (controlledTransform == null) 
            {
                controlledTransform = transform;        
            }
            return controlledTransform;
        }
        set { controlledTransform = value; }
    } 


	public void Update()
    {

	}

    /// <summary>
    /// Clears the state but leaves the transform where it is, so a call in the middle of a shake
    /// keeps the last offset pose.
    /// </summary>
    public void ResetBehaviour()
    {
        shakeIntensity = 0;
        shakeDecayDampingFactor = 1;

        initialPosition = Vector3.zero;
        initialRotation = Vector3.zero;

        isStarted = false;
    }

    /// <summary>
    /// Calling this while a shake is running takes the current, already offset pose as the new rest
    /// pose.
    /// </summary>
    public void StartBehaviour(float intensity, float decayDampingFactor)
    {
        shakeIntensity = intensity;
        shakeDecayDampingFactor = decayDampingFactor;

        initialPosition = ControlledTransform.localPosition;
        initialRotation = ControlledTransform.localRotation.eulerAngles;

        isStarted = true;
    }

    public void UpdateShake()
    {
        // Does nothing until StartBehaviour has run, and again after the shake finishes and
        // resets.
        if (!isStarted)
        {
            return;
        }

        ApplyShake();
    }

    private void ApplyShake()
    {
        // Ending condition. With an intensity of 0 passed to StartBehaviour, the first UpdateShake
        // restores the pose and resets at once.
        if (shakeIntensity <= 0)
        {
            ControlledTransform.localPosition = initialPosition;
            ControlledTransform.localRotation = Quaternion.Euler(initialRotation);

            ResetBehaviour();

            return;
        }

        // One sample drives every axis, so the offsets are correlated. For example, with intensity
        // 0.5 the value lies in [-0.5, 0.5], and an X position factor of 2 gives up to ±1 unit on
        // x.
        float value = Random.Range(-shakeIntensity, shakeIntensity);

        ControlledTransform.localPosition = initialPosition + new Vector3(intensityXPositionFactor * value ,
                                                                          intensityYPositionFactor * value, 
                                                                          intensityZPositionFactor * value);

        // Rotation offsets are factor × value × 1.2, in degrees, added to the stored Euler angles.
        ControlledTransform.localRotation = Quaternion.Euler(initialRotation.x + (intensityXRotationFactor * value * 1.2f) ,
                                                             initialRotation.y + (intensityYRotationFactor * value * 1.2f),
                                                             initialRotation.z + (intensityZRotationFactor * value * 1.2f));
        
        // Linear decay per second. For example, intensity 1 with damping 2 and factor 1.5 decays
        // at 3 per second and ends after about a third of a second at any frame rate. A product of
        // zero or less means the intensity never reaches zero.
        shakeIntensity -= Time.deltaTime * (shakeDecayDamping * shakeDecayDampingFactor);
    }


    [SerializeField]
    private bool testUIEnabled;
}
