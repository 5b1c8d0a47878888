/*
 * Tilts a tutorial model to follow the device accelerometer, limited to the axes the current step
 * allows. ResetUI hides the meshes, clears the rotation and records the current pitch as the
 * neutral angle. SetAxisRotation sets the axis mask. Update then rotates the model each frame
 * relative to that neutral pitch while the mask is non-zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialQuadController : MonoBehaviour
{
    /// <summary>
    /// Mask that is multiplied into the tilt; a zero vector stops Update from rotating.
    /// </summary>
    Vector3 rotationAxis = Vector3.zero;

    Vector3 maskedAcceleration = Vector3.zero;

    float axisYAngleDefault;

    [SerializeField]
    [Range(0.0f, 1.0f)]
    float lerpSpeed = 0.5f;

    [SerializeField]
    private Animator tutorialAnimator;

    [SerializeField]
    List<MeshRenderer> meshes;

    public Animator TutorialAnimator
    {
        get
        {
            return tutorialAnimator;
        }
    }

    public void Update()
    {
        if (rotationAxis.Equals(Vector3.zero))
        {
            return;
        }

        // Pitch from gravity in degrees, shifted into 0 to 360. The offset from the neutral angle
        // is then divided so that 90° of tilt gives 1.
        float angle = -Mathf.Atan2(Input.acceleration.y, Input.acceleration.z) * Mathf.Rad2Deg;
        angle = angle < 0 ? angle + 360 : angle;
        float zDif = (axisYAngleDefault - angle)/90;
        Vector3 acceleration = new Vector3(Input.acceleration.x, -zDif, Input.acceleration.z);
        // The lerp factor grows with time since startup. At lerpSpeed 0.5 it is 0.05 × Time.time,
        // which reaches 1 after 20 s, after which the model follows the masked tilt with no
        // smoothing.
        maskedAcceleration = Vector3.Lerp(maskedAcceleration, Vector3.Scale(acceleration, rotationAxis), (Time.time * (lerpSpeed / 10)));
        // Each unit of masked tilt becomes 40° of rotation, with y driving the x axis and negated
        // x driving the y axis.
        Quaternion rotation = Quaternion.Euler(new Vector3(maskedAcceleration.y, -maskedAcceleration.x, maskedAcceleration.z) * 40);
        transform.localRotation = rotation;
    }

    public void SetAxisRotation(Vector3 allowedAxis)
    {
        rotationAxis = allowedAxis;
    }

    public void ResetUI()
    {
        foreach (MeshRenderer meshRenderer in meshes)
        {
            meshRenderer.gameObject.SetActive(false);
        }

        transform.localRotation = Quaternion.identity;
        axisYAngleDefault = -Mathf.Atan2(Input.acceleration.y, Input.acceleration.z) * Mathf.Rad2Deg;
        axisYAngleDefault = axisYAngleDefault < 0 ? axisYAngleDefault + 360 : axisYAngleDefault;
    }
}
