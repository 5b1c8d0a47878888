/*
 * Positions and turns a camera object each frame relative to an airplane, in an external chase
 * mode or an internal mode. UpdateCamera eases the rotation: SmoothDampAngle per axis in external
 * mode, and Slerp in internal mode. UpdateCameraImmediatly applies the targets without easing, and
 * SetupCameraImmediatly snaps to cameraParent and looks at the target. CameraParent and
 * CameraTargetLookAt are not serialized, so they must be assigned through their properties before
 * any update. Shake, bump, follow and speed components are exposed for other code to drive.
 */
using UnityEngine;

public class InGameCameraController : MonoBehaviour 
{
    [SerializeField]
    private GameObject controlledCamera;
    public GameObject ControlledCamera
    {
		get { return controlledCamera; }
	}

    private Transform cameraParent;
    public Transform CameraParent
    {
        get { return cameraParent; }
        set { cameraParent = value; }
    }

    private Transform cameraTargetLookAt;
    public Transform CameraTargetLookAt
    {
        get { return cameraTargetLookAt; }
        set { cameraTargetLookAt = value; }
    }

    [SerializeField]
    private bool isInternalCamera;
    public bool IsInternalCamera
    {
        get { return isInternalCamera; }
        set { isInternalCamera = value; }
    }

    [SerializeField]
    private float lookAtDamping;
    public float LookAtDamping
    {
        get { return lookAtDamping; }
        set { lookAtDamping = value; }
    }

    [SerializeField]
    private CameraShake cameraShake;
    public CameraShake CameraShake
    {
		get { return cameraShake; }
	}
    
    [SerializeField]
    private CameraBump cameraBump;
    public CameraBump CameraBump
    {
        get { return cameraBump; }
    }

    [SerializeField]
    private FollowMe cameraFollowMe;
    public FollowMe CameraFollowMe
    {
        get { return cameraFollowMe; }
    }

    [SerializeField]
    private CameraSpeedEffect cameraSpeedEffect;
    public CameraSpeedEffect CameraSpeedEffect
    {
        get { return cameraSpeedEffect; }
    }

    [SerializeField]    
    private Camera camera3D;
    public Camera Camera3D
    {
        get { return camera3D; }
    }

    // smoothing rotation
    private float rotationXSmoothVelocity;
    /// <summary>
    /// Velocity state that SmoothDampAngle reads and writes through ref. It persists across frames
    /// so easing stays continuous, and each axis needs its own.
    /// </summary>
    private float rotationYSmoothVelocity;
    private float rotationZSmoothVelocity;

    /// <summary>
    /// Default smooth times: pitch lags by about half a second, while yaw and roll follow almost at
    /// once.
    /// </summary>
    [SerializeField]
    private float rotationXSmoothTime = 0.5f;
    public float RotationXSmoothTime
    {
        get { return rotationXSmoothTime; }
        set { rotationXSmoothTime = value; }
    }

    [SerializeField]
    private float rotationYSmoothTime = 0.01f;
    public float RotationYSmoothTime
    {
        get { return rotationYSmoothTime; }
        set { rotationYSmoothTime = value; }
    }

    [SerializeField]
    private float rotationZSmoothTime = 0.01f;
    public float RotationZSmoothTime
    {
        get { return rotationZSmoothTime; }
        set { rotationZSmoothTime = value; }
    }


    /// <summary>
    /// Speed offsets and the distance growth factor used by GetCameraExternalDistance.
    /// </summary>
    private float minHighSpeedOffset = 10f;
    private float maxHighSpeedOffset = 10f;

    private float maxSpeedDistanceFactor = 0.3f;

    public void UpdateCamera(AirplaneController airplane)
    {
        if (!isInternalCamera)
        {
			// camera position
			Vector3 dir = new Vector3(airplane.CameraExternalOffsetX, airplane.CameraExternalOffsetY, -airplane.CameraExternalOffsetZ);
			// Z is negated so a positive CameraExternalOffsetZ places the camera behind its facing
			// direction. TransformDirection uses the camera's rotation from the previous frame,
			// because rotation is set after position.
			var newpos = controlledCamera.transform.TransformDirection(dir);
			newpos += airplane.CameraParentInternal.position;
			controlledCamera.transform.position = newpos;

            // rotation Smooth
            Vector3 camVec = cameraTargetLookAt.position - controlledCamera.transform.position;
            // Pitch and yaw come from the direction to the target. Roll is taken from the target's
            // own rotation, so the camera banks with it.
            Vector3 left = Quaternion.LookRotation(camVec).eulerAngles;

            Vector3 currentCameraAngles = controlledCamera.transform.rotation.eulerAngles;
            Vector3 targetCameraAngle = cameraTargetLookAt.rotation.eulerAngles;
            
            // SmoothDampAngle takes the short way around 360 degrees: from 350 to 10 it turns 20
            // degrees, not 340. It steps by Time.deltaTime.
            float rotationSmoothX = Mathf.SmoothDampAngle(currentCameraAngles.x, left.x, ref rotationXSmoothVelocity, rotationXSmoothTime);
            float rotationSmoothY = Mathf.SmoothDampAngle(currentCameraAngles.y, left.y, ref rotationYSmoothVelocity, rotationYSmoothTime);
            float rotationSmoothZ = Mathf.SmoothDampAngle(currentCameraAngles.z, targetCameraAngle.z, ref rotationZSmoothVelocity, rotationZSmoothTime);
            
            Quaternion newRotation = Quaternion.Euler(rotationSmoothX, rotationSmoothY, rotationSmoothZ);
            controlledCamera.transform.rotation = newRotation;
            
        }
        else
        {
            // Internal mode pins the camera to cameraParent. It uses the target's up vector, so
            // roll follows the target.
            controlledCamera.transform.position = cameraParent.position;
            Quaternion newRotation = controlledCamera.transform.rotation;
            // Quaternion is a struct, so this only builds the goal rotation and does not touch the
            // transform.
            newRotation.SetLookRotation(cameraTargetLookAt.position - controlledCamera.transform.position, cameraTargetLookAt.up);

            // t = damping × deltaTime. For example, damping 5 at 60 fps closes about 8% of the
            // remaining angle per frame. Slerp clamps t at 1, so damping of at least 1/deltaTime
            // snaps.
            controlledCamera.transform.rotation = Quaternion.Slerp(controlledCamera.transform.rotation, 
                                                             newRotation, 
                                                             lookAtDamping * Time.deltaTime);
        }
    }


    public void UpdateCameraImmediatly(AirplaneController airplane)
    {
        if (!isInternalCamera)
        {
            // position
            Vector3 dir = new Vector3(airplane.CameraExternalOffsetX, airplane.CameraExternalOffsetY, -airplane.CameraExternalOffsetZ);
            var newpos = controlledCamera.transform.TransformDirection(dir);
            newpos += airplane.CameraParentInternal.position;
            controlledCamera.transform.position = newpos;
            
            // rotation 
            Vector3 camVec = cameraTargetLookAt.position - controlledCamera.transform.position;
            Vector3 left = Quaternion.LookRotation(camVec).eulerAngles;

            Vector3 targetCameraAngle = cameraTargetLookAt.rotation.eulerAngles;
            
            // Pitch comes from the look direction, but yaw and roll are copied from the target.
            // The smoothing velocities are not reset, so the next UpdateCamera keeps the stored
            // ones.
            float rotationSmoothX = left.x;
            float rotationSmoothY = targetCameraAngle.y;
            float rotationSmoothZ = targetCameraAngle.z;

            Quaternion newRotation = Quaternion.Euler(rotationSmoothX, rotationSmoothY, rotationSmoothZ);
            controlledCamera.transform.rotation = newRotation;

        }
        else
        {
            controlledCamera.transform.position = cameraParent.position;
            Quaternion newRotation = controlledCamera.transform.rotation;
            newRotation.SetLookRotation(cameraTargetLookAt.position - controlledCamera.transform.position, cameraTargetLookAt.up);

            controlledCamera.transform.rotation = newRotation;
        }
    }

    private float GetCameraExternalDistance(float defaultDistance, float speed, float initialSpeed)
    {
        float lowerBound = (initialSpeed + minHighSpeedOffset);
        float upperBound = (lowerBound + maxHighSpeedOffset);

        // Distance grows from defaultDistance to 1.3 × defaultDistance as speed rises between
        // initialSpeed + 10 and initialSpeed + 20. Example: default 10, initial 50, speed 65 gives
        // bounds of 60 and 70, so the ratio is 0.5 and the distance is 11.5. At a speed of 60 or
        // below the distance is 10, and at 70 or above it is 13.
        float ratio = 1f - Mathf.Clamp01((upperBound - speed) / (upperBound - lowerBound));

        float deltaDistance = Mathf.Lerp(defaultDistance, defaultDistance + (defaultDistance * maxSpeedDistanceFactor), ratio);
        return deltaDistance;
    }


    public void SetupCameraImmediatly()
    {
        controlledCamera.transform.position = cameraParent.position;
        
        // Uses world up, unlike the internal mode in UpdateCamera, which uses the target's up.
        controlledCamera.transform.LookAt(cameraTargetLookAt, Vector3.up);
    }
}
