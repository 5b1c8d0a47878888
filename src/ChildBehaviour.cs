/*
 * Each frame, or each physics step when fixedUpdate is set, makes the listed transforms follow
 * this object. A child's position is its stored localPosition converted through this transform
 * into world space. Its rotation is set to this object's world rotation. Entries without a
 * controlledTransform are skipped, and each entry turns position and rotation following on
 * separately.
 */
using System.Collections.Generic;

using UnityEngine;

public class ChildBehaviour : MonoBehaviour
{
    [SerializeField]
    private bool fixedUpdate;
    [SerializeField]
    private List<ChildTransform> children;

    public List<ChildTransform> Children
    {
        get
        {
            return children;
        }
    }

    #region Monobehaviours

    public void FixedUpdate()
    {
        if (!fixedUpdate)
        {
            return;
        }

        UpdateChildren();
    }

    public void Update()
    {
        if (fixedUpdate)
        {
            return;
        }

        UpdateChildren();
    }

    #endregion

    public void UpdateChildren()
    {
        foreach (ChildTransform childTransform in children)
        {
            if (childTransform.controlledTransform == null)
            {
                continue;
            }

            if (childTransform.enablePosition)
            {
                childTransform.controlledTransform.position = transform.TransformPoint(childTransform.localPosition);
            }
            if (childTransform.enableRotation)
            {
                childTransform.controlledTransform.rotation = transform.rotation;
            }
        }
    }
}

[System.Serializable]
public class ChildTransform
{
    public Transform controlledTransform;
    public bool enablePosition;
    public Vector3 localPosition;
    public bool enableRotation;
}
