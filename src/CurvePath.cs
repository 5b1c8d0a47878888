/*
 * Describes one cubic Bezier segment between two transforms and evaluates points on it. The end
 * control points are the two transforms' positions. The inner control points lie half the endpoint
 * distance along the first point's forward direction and back along the last point's forward
 * direction. The curve therefore leaves and arrives along those directions.
 * CalcolatePositionByTime maps elapsed time over Duration to the curve parameter, while
 * CalcolatePositionByRatio takes the parameter directly.
 */
using UnityEngine;

public class CurvePath : MonoBehaviour
{
    [SerializeField]
    private float duration;
    [SerializeField]
    private Transform firstPoint;
    [SerializeField]
    private Transform lastPoint;

    public float Duration
    {
        get
        {
            return duration;
        }
        set
        {
            duration = value;
        }
    }

    public Transform FirstPoint
    {
        get
        {
            return firstPoint;
        }
        set
        {
            firstPoint = value;
        }
    }

    public Transform LastPoint
    {
        get
        {
            return lastPoint;
        }
        set
        {
            lastPoint = value;
        }
    }

    /// <summary>
    /// Bezier Formula
    /// </summary>
    public Vector3 CalcolatePositionByTime(float elapsedTime)
    {
        if (FirstPoint == null || LastPoint == null)
        {
            return Vector3.zero;
        }

        Vector3 p0 = FirstPoint.position;
        Vector3 p3 = LastPoint.position;

        // Example: endpoints 10 units apart give a radius of 5, so p1 sits 5 units in front of the
        // first point.
        float radius = Vector3.Distance(p0, p3) * 0.5f;

        Vector3 p1 = p0 + FirstPoint.forward * radius;
        Vector3 p2 = p3 - LastPoint.forward * radius;

        // t is not clamped, so an elapsedTime beyond Duration gives t above 1 and a point past the
        // curve's end.
        float t = elapsedTime / duration;
        float invT = 1 - t;
        Vector3 result = p0 * Mathf.Pow(invT, 3) + p1 * 3 * t * Mathf.Pow(invT, 2) + p2 * 3 * Mathf.Pow(t, 2) * invT + p3 * Mathf.Pow(t, 3);

        return result;
    }

    public Vector3 CalcolatePositionByRatio(float positionRatio)
    {
        if (FirstPoint == null || LastPoint == null)
        {
            return Vector3.zero;
        }

        Vector3 p0 = FirstPoint.position;
        Vector3 p3 = LastPoint.position;

        float radius = Vector3.Distance(p0, p3) * 0.5f;

        Vector3 p1 = p0 + FirstPoint.forward * radius;
        Vector3 p2 = p3 - LastPoint.forward * radius;

        float invT = 1 - positionRatio;
        Vector3 result = p0 * Mathf.Pow(invT, 3) + p1 * 3 * positionRatio * Mathf.Pow(invT, 2) + p2 * 3 * Mathf.Pow(positionRatio, 2) * invT + p3 * Mathf.Pow(positionRatio, 3);

        return result;
    }
}
