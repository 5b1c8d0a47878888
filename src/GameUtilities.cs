using UnityEngine;

/// <summary>
/// Game utilities Class which has various methods to Filter sensor inputs from the Device accelerometer, direction indicators and gyro.
/// </summary>
public class GameUtilities
{
    /// <summary>
    /// Gets the axis y factor.
    /// </summary>
    /// <returns>The axis y factor.</returns>
    /// <param name="inputY">Input y value.</param>
    /// <param name="inputZ">Input z value.</param>
    /// <param name="neutralAngle">Neutral angle.</param>
    public static float GetAxisYFactor(float inputY, float inputZ, float neutralAngle)
    {
        // 57.29578 converts radians to degrees. The sign flip followed by the wrap below puts the
        // angle in 0 to 360.
        float currentAngle = -Mathf.Atan2(inputY, inputZ) * 57.29578f;
        currentAngle = currentAngle < 0 ? currentAngle + 360 : currentAngle;

        // Ninety degrees of tilt either side of neutral spans the full factor range.
        float factor = (neutralAngle - currentAngle) / 90;
        // This shifts the result so that neutral gives 0.5. For example, with neutral 90 and
        // current 45, the factor is 0.5 and the result is 0.75. Tilt beyond 90 degrees is not
        // clamped and falls outside 0 to 1.
        factor = (1f + factor) * 0.5f;
        return factor;
    }

    /// <summary>
    /// Gets the low pass value for the particular input value.
    /// </summary>
    /// <returns>The low pass value.</returns>
    /// <param name="currentValue">Current value.</param>
    /// <param name="previousValue">Previous value.</param>
    /// <param name="lowPass">Low pass.</param>
    /// <param name="smoothing">Smoothing.</param>
    public static float GetLowPassValue(float currentValue, float previousValue, float lowPass, float smoothing)
    {
        // lowPass is the weight of the new sample: 1 passes the input through, and 0 keeps the
        // previous value.
        float LowPassValue = currentValue * lowPass + previousValue * (1f - lowPass);
        // Lerp clamps smoothing to 0 to 1 and pulls further toward the previous value. For
        // example, with current 10, previous 0, lowPass 0.2 and smoothing 0.5, the result is 2
        // then 1.
        float returnValue = Mathf.Lerp(LowPassValue, previousValue, smoothing);
        return returnValue;
    }

    /// <summary>
    /// Gets the low pass value for the particular input value.
    /// </summary>
    /// <returns>The low pass value.</returns>
    /// <param name="currentValue">Current value.</param>
    /// <param name="previousValue">Previous value.</param>
    /// <param name="lowPass">Low pass.</param>
    /// <param name="smoothing">Smoothing.</param>
    public static Vector2 GetLowPassValue(Vector2 currentValue, Vector2 previousValue, float lowPass, float smoothing)
    {
        // This is the same per-component filter as the float overload.
        float x = currentValue.x * lowPass + previousValue.x * (1f - lowPass);
        float y = currentValue.y * lowPass + previousValue.y * (1f - lowPass);
        Vector2 LowPassValue = new Vector2(x, y);
        Vector2 returnValue = Vector2.Lerp(LowPassValue, previousValue, smoothing);
        return returnValue;
    }

    /// <summary>
    /// Gets the low pass value for the particular input value
    /// </summary>
    /// <returns>The low pass value.</returns>
    /// <param name="currentValue">Current value.</param>
    /// <param name="previousValue">Previous value.</param>
    /// <param name="lowPass">Low pass.</param>
    /// <param name="smoothing">Smoothing.</param>
    public static Vector3 GetLowPassValue(Vector3 currentValue, Vector3 previousValue, float lowPass, float smoothing)
    {
        // This is the same per-component filter as the float overload, and Vector3.Lerp clamps
        // smoothing the same way.
        float x = currentValue.x * lowPass + previousValue.x * (1f - lowPass);
        float y = currentValue.y * lowPass + previousValue.y * (1f - lowPass);
        float z = currentValue.z * lowPass + previousValue.z * (1f - lowPass);
        Vector3 LowPassValue = new Vector3(x, y, z);
        Vector3 returnValue = Vector3.Lerp(LowPassValue, previousValue, smoothing);
        return returnValue;
    }
}
