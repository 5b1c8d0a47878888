using UnityEngine;

/// <summary>
/// Holds tilt input state and smooths it with a low-pass filter between physics steps.
/// </summary>
public class InputController : MonoBehaviour
{
    [SerializeField]
    private float accelerationLowPass; // smoothing factor

    private Vector3 accelerationJerk;

    #region Level Variables

    private float neutralPitchAngle;
    private Vector3 accelerationPrevious = Vector3.zero;
    private Vector3 accelerationActual = Vector3.zero;
    private Vector3 inputAxis = Vector3.zero;

    #endregion

    /// <summary>
    /// Gets the neutral pitch angle.
    /// </summary>
    /// <value>The neutral pitch angle.</value>
	public float NeutralPitchAngle
    {
        get { return neutralPitchAngle; }
        set { neutralPitchAngle = value; }
    }

    /// <summary>
    /// Gets the acceleration low pass.
    /// </summary>
    /// <value>The acceleration low pass.</value>
	public float AccelerationLowPass
    {
        get { return accelerationLowPass; }
        set { accelerationLowPass = value; }
    }

    /// <summary>
    /// Gets the acceleration jerk.
    /// </summary>
    /// <value>The acceleration jerk.</value>
	public Vector3 AccelerationJerk
    {
        get { return accelerationJerk; }
    }

    /// <summary>
    /// Gets the input axis.
    /// </summary>
    /// <value>The input axis.</value>
    public Vector3 InputAxis
    {
        get { return inputAxis; }
        set { inputAxis = value; }
    }

    /// <summary>
    /// Gets the acceleration damped.
    /// </summary>
    /// <returns>The acceleration damped.</returns>
    /// <param name="axis">Axis.</param>
	public Vector3 GetAccelerationDamped(Vector3 axis)
    {
        accelerationActual = new Vector3(axis.x, axis.y, axis.z);
        // Only x and y are filtered; z passes through raw. Example: lowPass 0.2, previous x 0.5,
        // new x 1.0 gives 0.2*1.0 + 0.8*0.5 = 0.6.
        accelerationActual.x = accelerationActual.x * accelerationLowPass + accelerationPrevious.x * (1 - accelerationLowPass);
        accelerationActual.y = accelerationActual.y * accelerationLowPass + accelerationPrevious.y * (1 - accelerationLowPass);

        // Change per physics step, so this is only meaningful when called once per FixedUpdate.
        accelerationJerk = (accelerationActual - accelerationPrevious) / Time.fixedDeltaTime;
        accelerationPrevious = accelerationActual;

        return accelerationActual;
    }

    /// <summary>
    /// Resets the input.
    /// </summary>
    public void ResetInput()
    {
        // Clears the filter history so the first sample of a new run is not blended with the last
        // run's tilt.
        Vector3 accelerationClear = new Vector3(0, 0, 0);

        accelerationPrevious = accelerationClear;
        accelerationActual = accelerationClear;
        neutralPitchAngle = 0;
        inputAxis = Vector3.zero;
    }
}
