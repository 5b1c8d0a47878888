/*
 * When UpdateBehaviour is called, copies this object's position and rotation onto the target
 * transform, axis by axis. Axes whose flag is cleared keep the target's own values.
 */
using UnityEngine;

public class FollowMe : MonoBehaviour
{
    [SerializeField]
    private Transform target;
    [SerializeField]
    private bool enablePositionX;
    [SerializeField]
    private bool enablePositionY;
    [SerializeField]
    private bool enablePositionZ;
    [SerializeField]
    private bool enableRotationX;
    [SerializeField]
    private bool enableRotationY;
    [SerializeField]
    private bool enableRotationZ;
    [SerializeField]
    private bool runInEditor;

    public Transform Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }

    #region Monobehaviours

    public void Update()
    {
    }

    #endregion

    public void ResetBehaviour()
    {
    }

    public void UpdateBehaviour()
    {
        if (target == null)
        {
            return;
        }

        // Example: with only enablePositionY set, the target keeps its x and z and takes this
        // object's y.
        Vector3 position = new Vector3(enablePositionX ? transform.position.x : target.position.x, enablePositionY ? transform.position.y : target.position.y, enablePositionZ ? transform.position.z : target.position.z);
        // Rotation is mixed per Euler angle, so copying only some axes combines the two objects'
        // angle values rather than their orientations.
        Quaternion rotation = Quaternion.Euler(new Vector3(enableRotationX ? transform.rotation.eulerAngles.x : target.rotation.eulerAngles.x, enableRotationY ? transform.rotation.eulerAngles.y : target.rotation.eulerAngles.y, enableRotationZ ? transform.rotation.eulerAngles.z : target.rotation.eulerAngles.z));

        target.position = position;
        target.rotation = rotation;
    }
}
