/*
 * Builds a glide path of triangle hints, circle hints and checkpoint objects along the first child
 * Bezier curve, then answers guidance queries against those checkpoints. CreatePath samples the
 * curve and spawns every object under a lazily created HintsRoot child. The checkpoint list,
 * ordered from curve start to curve end, is the shared state the query methods read, so they
 * assume CreatePath has already filled it. The ideal position, height and speed methods project
 * the airplane camera onto the segment after the navigator's current checkpoint and interpolate
 * along it. StartFailureBehaviour and StopFailureBehaviour run and halt a self-rescheduling Invoke
 * chain that blinks and hides the hints, and UpdateGlidepathColor tints them from green through
 * red by offset.
 */
using static GameConstants;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GlidepathController : MonoBehaviour
{
    [SerializeField]
    private ChildComponentList<GlidepathCurve> bezierCurves;

    #region Voided Properties

    /// <summary>
    /// Built on first access from this game object when the serialized list is null. CreatePath and
    /// StartFailureBehaviour only ever read index 0.
    /// </summary>
    public ChildComponentList<GlidepathCurve> BezierCurves
    {
        get
        {
            if (bezierCurves == null)
            {
                bezierCurves = new ChildComponentList<GlidepathCurve>(gameObject, false);
            }

            return bezierCurves;
        }
    }

    /// <summary>
    /// Together with landingSpeed, the endpoints of the linear speed profile used by GetIdealSpeed:
    /// the first checkpoint gets takeoffSpeed and the last gets landingSpeed.
    /// </summary>
    private float takeoffSpeed;
    private float landingSpeed;

    /// <summary>
    /// Parent of every spawned hint and checkpoint, so the whole path can be shown or hidden
    /// through one object.
    /// </summary>
    private GameObject hintsRoot;

    /// <summary>
    /// Circle and triangle lists are filled by inserting at the front while sampling from curve end
    /// to start, so index 0 ends up nearest the curve start.
    /// </summary>
    private List<GameObject> circleHints;
    private List<GameObject> triangleHints;
    /// <summary>
    /// Filled by appending while sampling from curve start to end, so a checkpoint's list index is
    /// its order along the path.
    /// </summary>
    private List<GameObject> checkPoints;

    private GameObject triangleHintPrefab;
    private GameObject circleHintPrefab;
    private GameObject checkPointPrefab;

    /// <summary>
    /// Hidden phases still to run in the failure chain, decremented each time the hints switch to
    /// disabled.
    /// </summary>
    private int pathFailureCount;
    private float pathFailureDurationRangeMin;
    private float pathFailureDurationRangeMax;
    /// <summary>
    /// Base spacing between hidden phases; each visible phase lasts a random time between half this
    /// value and the full value.
    /// </summary>
    private float pathFailureDelay;
    /// <summary>
    /// Toggled at the end of each blink burst. True means the next wait is a visible phase, false
    /// means a hidden phase.
    /// </summary>
    private bool hintsEnabled = true;
    /// <summary>
    /// Countdown for one blink burst. Starting from 10, a burst toggles the renderers nine times at
    /// 0.3 second steps, and the tenth call ends the burst.
    /// </summary>
    private int hintsBlinkingTimes = 10;

    #endregion

    #region Voided properties

    /// <summary>
    /// Gets or sets the takeoff speed.
    /// </summary>
    /// <value>The takeoff speed.</value>
    public float TakeoffSpeed
    {
        get { return takeoffSpeed; }
        set { takeoffSpeed = value; }
    }

    /// <summary>
    /// Gets or sets the landing speed.
    /// </summary>
    /// <value>The landing speed.</value>
    public float LandingSpeed
    {
        get { return landingSpeed; }
        set { landingSpeed = value; }
    }

    /// <summary>
    /// Gets the hints root.
    /// </summary>
    /// <value>The hints root.</value>
    private GameObject HintsRoot
    {
        get
        {
            // Created once at the local origin of this transform with identity rotation, so hints
            // keep their world positions relative to the path owner.
            if (hintsRoot == null)
            {
                hintsRoot = new GameObject("HintsRoot");
                hintsRoot.transform.parent = transform;
                hintsRoot.transform.localPosition = Vector3.zero;
                hintsRoot.transform.localRotation = Quaternion.identity;
            }
            return hintsRoot;
        }
    }

    /// <summary>
    /// Gets the circle hints.
    /// </summary>
    /// <value>The circle hints.</value>
    public List<GameObject> CircleHints
    {
        get
        {
            if (circleHints == null)
            {
                circleHints = new List<GameObject>();
            }

            return circleHints;
        }
    }

    /// <summary>
    /// Gets the triangle hints.
    /// </summary>
    /// <value>The triangle hints.</value>
    public List<GameObject> TriangleHints
    {
        get
        {
            if (triangleHints == null)
            {
                triangleHints = new List<GameObject>();
            }

            return triangleHints;
        }
    }

    /// <summary>
    /// Gets the check points.
    /// </summary>
    /// <value>The check points.</value>
    public List<GameObject> CheckPoints
    {
        get
        {
            if (checkPoints == null)
            {
                checkPoints = new List<GameObject>();
            }

            return checkPoints;
        }
    }

    /// <summary>
    /// Gets the last chwck point.
    /// </summary>
    /// <value>The last chwck point.</value>
    public GameObject LastChwckPoint
    {
        // Returns the checkpoint at the curve end, or null before CreatePath has produced any.
        get { return CheckPoints.Count == 0 ? null : CheckPoints[CheckPoints.Count - 1]; }
    }

    /// <summary>
    /// Gets or sets the triangle hint prefab.
    /// </summary>
    /// <value>The triangle hint prefab.</value>
    public GameObject TriangleHintPrefab
    {
        get
        {
            return triangleHintPrefab;
        }
        set
        {
            triangleHintPrefab = value;
        }
    }

    /// <summary>
    /// Gets or sets the circle hint prefab.
    /// </summary>
    /// <value>The circle hint prefab.</value>
    public GameObject CircleHintPrefab
    {
        get
        {
            return circleHintPrefab;
        }
        set
        {
            circleHintPrefab = value;
        }
    }

    /// <summary>
    /// Gets or sets the check point prefab.
    /// </summary>
    /// <value>The check point prefab.</value>
    public GameObject CheckPointPrefab
    {
        get
        {
            return checkPointPrefab;
        }
        set
        {
            checkPointPrefab = value;
        }
    }

    /// <summary>
    /// Gets the distance between glide-path hints relative to geometric position.
    /// </summary>
    /// <value>The hints interval.</value>
    private float TriangleHintDistance
    {
        // World-space spacing between triangle hints, used to turn curve length into a hint count.
        get { return MainConstants.GlidepathTriangleHintDistance; }
    }

    /// <summary>
    /// Gets the distance between path elements (hints and checkpoints) relative to geometric position.
    /// </summary>
    /// <value>The check point distance.</value>
    private float CheckPointDistance
    {
        get { return MainConstants.CheckPointDistance; }
    }

    #endregion

    /// <summary>
    /// Creates the path from bezier curves.
    /// </summary>
    public void CreatePath()
    {
        // Only the first curve is used. Hints and checkpoints are sampled from it independently,
        // each at its own spacing.
        GlidepathCurve bezierCurve = BezierCurves[0];
        CreatePathHint(bezierCurve);
        CreatePathCheckPoints(bezierCurve);
    }

    /// <summary>
    /// Creates the path hint from curve.
    /// </summary>
    /// <param name="curve">Curve.</param>
    private void CreatePathHint(GlidepathCurve curve)
    {
        float curveLength = curve.CurveLength;
        // Rounds length over spacing to a count: a curve of length 1000 with spacing 40 gives 25
        // hints.
        int hintsCount = Mathf.RoundToInt(curveLength / TriangleHintDistance);

        for (int index = 0; index < hintsCount; index++)
        {
            // Spreads samples evenly over 0..1 with both ends included. The factor is then
            // inverted, so the loop walks from the curve end back to its start.
            float curveFactor = (float)index / (hintsCount - 1);
            float curveFactorCurveInverted = 1f - curveFactor;
            Vector3 hintPosition = curve.GetPositionInBezierCurve(curveFactorCurveInverted);
            Vector3 hintDirection = curve.GetTangentInBezierCurve(curveFactorCurveInverted);

            CreateTriangle(hintPosition, hintDirection);

            // Adds a circle on every third triangle from the third onward: indices 2, 5, 8 and so
            // on.
            if (index >= 2 && (index - 2) % 3 == 0)
            {
                CreateCircle(hintPosition, hintDirection);
            }
        }
    }

    /// <summary>
    /// Creates the triangle.
    /// </summary>
    /// <param name="hintPosition">Hint position.</param>
    /// <param name="hintDirection">Hint direction.</param>
    private void CreateTriangle(Vector3 hintPosition, Vector3 hintDirection)
    {
        GameObject triangleHint = Instantiate(TriangleHintPrefab, hintPosition, Quaternion.identity);
        // The name number is taken before insertion, so the first hint created, at the curve end,
        // is named 0 but finishes at the back of the list.
        triangleHint.name = "TriangleHint - " + TriangleHints.Count.ToString();
        triangleHint.transform.parent = HintsRoot.transform;
        // Inserting at the front while walking backward keeps the list in curve-start-to-end
        // order.
        TriangleHints.Insert(0, triangleHint);
        // Faces the hint along the curve tangent at its sample point.
        TriangleHints[0].transform.rotation = Quaternion.LookRotation(hintDirection);
    }

    /// <summary>
    /// Creates the circle.
    /// </summary>
    /// <param name="hintPosition">Hint position.</param>
    /// <param name="hintDirection">Hint direction.</param>
    private void CreateCircle(Vector3 hintPosition, Vector3 hintDirection)
    {
        GameObject circleHint = Instantiate(CircleHintPrefab, hintPosition, Quaternion.identity);
        circleHint.transform.parent = HintsRoot.transform;
        circleHint.name = "CircleHint - " + CircleHints.Count.ToString();
        CircleHints.Insert(0, circleHint);
        CircleHints[0].transform.rotation = Quaternion.LookRotation(hintDirection);
    }

    /// <summary>
    /// Creates the path check points from curve.
    /// </summary>
    /// <param name="curve">Curve.</param>
    private void CreatePathCheckPoints(GlidepathCurve curve)
    {
        float curveLength = curve.CurveLength;
        // Same count rule as the hints: a curve of length 1000 with spacing 50 gives 20
        // checkpoints.
        int checkPointsCount = Mathf.RoundToInt(curveLength / CheckPointDistance);

        for (int index = 0; index < checkPointsCount; index++)
        {
            // Not inverted, so checkpoints are created from curve start (factor 0) to curve end
            // (factor 1). With 20 points the step is 1/19.
            float curveFactor = (float)index / (checkPointsCount - 1);
            Vector3 checkPointPosition = curve.GetPositionInBezierCurve(curveFactor);
            Vector3 checkPointDirection = curve.GetTangentInBezierCurve(curveFactor);
            CreateCheckPoint(checkPointPosition, checkPointDirection, checkPointsCount);
        }
    }

    /// <summary>
    /// Creates the check point.
    /// </summary>
    /// <param name="checkPointPosition">Check point position.</param>
    /// <param name="checkPointDirection">Check point direction.</param>
    /// <param name="checkPointCount">Check point count.</param>
    private void CreateCheckPoint(Vector3 checkPointPosition, Vector3 checkPointDirection, int checkPointCount)
    {
        var checkPoint = Instantiate(CheckPointPrefab, checkPointPosition, Quaternion.identity);
        checkPoint.transform.parent = HintsRoot.transform;
        checkPoint.name = "CheckPoint - " + CheckPoints.Count;
        // Appending keeps list index equal to order along the path, and the name number matches
        // that index.
        CheckPoints.Add(checkPoint);
        checkPoint.transform.rotation = Quaternion.LookRotation(checkPointDirection);
    }

    /// <summary>
    /// Gets the position which should be set if airplane takes the wrong path
    /// </summary>
    /// <returns>The next path point.</returns>
    /// <param name="airplane">Airplane.</param>
    public GameObject GetNextPathPoint(AirplaneController airplane)
    {
        GlidepathNavigator pathNavigator;
        GameObject currentPathPoint;

        // Each assignment happens inside the condition, so evaluation stops at the first null: no
        // airplane, no navigator, or no checkpoint reached yet.
        if (airplane == null ||   
            (pathNavigator = airplane.GlidepathNavigator) == null ||
            (currentPathPoint = pathNavigator.CurrentPathPoint) == null)
        {
            return null;
        }

        return GetNextPathPointOf(currentPathPoint);
    }

    /// <summary>
    /// Gets the position which should be at airplane's camera.
    /// </summary>
    /// <returns>The ideal position.</returns>
    /// <param name="airplane">Airplane.</param>
    /// <param name="airstrip">Airstrip.</param>
    public Vector3 GetIdealPosition(AirplaneController airplane, AirstripController airstrip)
    {
        // Until the navigator has hit a checkpoint, the airplane's own position is returned as
        // ideal.
        GameObject currentPathPoint = airplane.GlidepathNavigator.CurrentPathPoint;

        if (currentPathPoint == null)
        {
            return airplane.transform.position;
        }

        int currentPathPointIndex = CheckPoints.IndexOf(currentPathPoint);
        int nextPathPointIndex = currentPathPointIndex + 1;

        // On the last checkpoint there is no next segment, so the airstrip position is the target.
        if (currentPathPointIndex >= CheckPoints.Count || nextPathPointIndex >= CheckPoints.Count)
        {
            return airstrip.transform.position;
        }

        GameObject nextPathPoint = CheckPoints[nextPathPointIndex];

        Vector3 airplaneCameraTransform = airplane.CameraParentInternal.position;
        Vector3 currentPathPointPosition = currentPathPoint.transform.position;
        Vector3 nextPathPointPosition = nextPathPoint.transform.position;

        // Angle between the path segment and the vector from the current checkpoint to the camera,
        // used to project the camera onto the segment.
        float angle = Vector3.Angle(nextPathPointPosition - currentPathPointPosition, airplaneCameraTransform - currentPathPointPosition);
        // Distance times the cosine of the angle is the scalar projection onto the segment. A
        // camera behind the checkpoint gives a negative value.
        float projectedDistance = Vector3.Distance(currentPathPointPosition, airplaneCameraTransform) * Mathf.Cos(angle * Mathf.Deg2Rad);
        float parentSpaceDistance = Vector3.Distance(currentPathPointPosition, nextPathPointPosition);
        // Projection as a fraction of segment length, clamped to 0..1. For a 100-long segment with
        // the camera 60 along it and 30 to the side, the factor is 0.6.
        float factor = Mathf.Clamp01(projectedDistance / parentSpaceDistance);
        // The ideal point is the camera's projection onto the segment, never beyond either end.
        Vector3 idealPosition = Vector3.Lerp(currentPathPointPosition, nextPathPointPosition, factor);

        return idealPosition;
    }

    /// <summary>
    /// Gets the height referenced by ideal position.
    /// </summary>
    /// <returns>The ideal height.</returns>
    /// <param name="airplane">Airplane.</param>
    /// <param name="airstrip">Airstrip.</param>
    public float GetIdealHeight(AirplaneController airplane, AirstripController airstrip)
    {
        // Height of the projected ideal point. It inherits the fallbacks above: the airplane's
        // height before any checkpoint and the airstrip's height on the last one.
        return GetIdealPosition(airplane, airstrip).y;
    }

    /// <summary>
    /// Gets a value indicating how far the player is relatively to total path (between 0 and 1)
    /// </summary>
    /// <returns>The progress.</returns>
    /// <param name="airplane">Airplane.</param>
    public float GetProgress(AirplaneController airplane)
    {
        // With no airplane or no checkpoints, progress is reported as zero.
        if (airplane == null || CheckPoints == null || CheckPoints.Count <= 0)
        {
            return 0f;
        }

        Vector3 airplaneCameraTransform = airplane.CameraParentInternal.position;
        Vector3 firstPathPointPosition = CheckPoints[0].transform.position;
        Vector3 lastPathPointPosition = CheckPoints[CheckPoints.Count - 1].transform.position;

        // Same projection as GetIdealPosition, but onto the straight chord from the first to the
        // last checkpoint rather than onto one segment.
        float angle = Vector3.Angle(lastPathPointPosition - firstPathPointPosition, airplaneCameraTransform - firstPathPointPosition);
        float projectedDistance = Vector3.Distance(firstPathPointPosition, airplaneCameraTransform) * Mathf.Cos(angle * Mathf.Deg2Rad);
        float parentSpaceDistance = Vector3.Distance(firstPathPointPosition, lastPathPointPosition);
        // Clamped, so positions before the start give 0 and positions past the end give 1.
        float factor = Mathf.Clamp01(projectedDistance / parentSpaceDistance);

        return factor;
    }

    /// <summary>
    /// Gets the ideal speed which should be kept for arriving at end of the run in the optimal conditions.
    /// </summary>
    /// <returns>The ideal speed.</returns>
    /// <param name="airplane">Airplane.</param>
    public float GetIdealSpeed(AirplaneController airplane)
    {
        GameObject currentPathPoint = airplane.GlidepathNavigator.CurrentPathPoint;
        int currentPathPointIndex = CheckPoints.IndexOf(currentPathPoint);
        int nextPathPointIndex = currentPathPointIndex + 1;
        float intervalSpeed = takeoffSpeed - landingSpeed;
        // Speed falls in equal steps per checkpoint. With takeoff 300, landing 150 and 16
        // checkpoints the step is 10, so index 4 gives 260.
        float currentPathPointSpeed = takeoffSpeed - (intervalSpeed / (CheckPoints.Count - 1)) * currentPathPointIndex;

        // On the last checkpoint the landing speed is returned without interpolation.
        if (currentPathPointIndex >= CheckPoints.Count || nextPathPointIndex >= CheckPoints.Count)
        {
            return landingSpeed;
        }

        GameObject nextPathPoint = CheckPoints[nextPathPointIndex];

        Vector3 airplaneCameraTransform = airplane.CameraParentInternal.position;
        Vector3 currentPathPointPosition = currentPathPoint.transform.position;
        Vector3 nextPathPointPosition = nextPathPoint.transform.position;

        float angle = Vector3.Angle(nextPathPointPosition - currentPathPointPosition, airplaneCameraTransform - currentPathPointPosition);
        float projectedDistance = Vector3.Distance(currentPathPointPosition, airplaneCameraTransform) * Mathf.Cos(angle * Mathf.Deg2Rad);
        float parentSpaceDistance = Vector3.Distance(currentPathPointPosition, nextPathPointPosition);
        float factor = Mathf.Clamp01(projectedDistance / parentSpaceDistance);

        float nextPathPointSpeed = takeoffSpeed - (intervalSpeed / (CheckPoints.Count - 1)) * nextPathPointIndex;
        // Interpolates between the two checkpoint speeds by the camera's projected progress: at
        // index 4 with factor 0.5 the result is 255.
        float idealSpeed = Mathf.Lerp(currentPathPointSpeed, nextPathPointSpeed, factor);

        return idealSpeed;
    }

    public bool IsOnRunwayPathPoint(AirplaneController airplaneController)
    {
        return IsRunwayPathPoint(airplaneController.GlidepathNavigator.CurrentPathPoint);
    }

    public bool IsRunwayPathPoint(GameObject currentPathPoint)
    {
        // True when the point is one of the last eight entries in the checkpoint list. With 20
        // checkpoints that means index 12 or higher.
        return currentPathPoint != null && CheckPoints.IndexOf(currentPathPoint) >= CheckPoints.Count - 8;
    }

    #region GlidePath Helpers

    public GameObject GetNextPathPointOf(GameObject currentPathPoint)
    {
        int currentPathPointIndex = CheckPoints.IndexOf(currentPathPoint);
        // Returns the same point when it is the last checkpoint or is not in the list, so callers
        // always get a usable target.
        if (currentPathPointIndex < 0 || currentPathPointIndex + 1 >= CheckPoints.Count)
        {
            return currentPathPoint;
        }

        return CheckPoints[currentPathPointIndex + 1];
    }

    /// <summary>
    /// Gets the linear traveled distance of total path which used from zero to pathPoints parameter. This distance will be used for crow flight tax evaluation.
    /// </summary>
    /// <returns>The linear traveled distance factor.</returns>
    /// <param name="currentPosition">Current position.</param>
    /// <param name="pathPoint">Path point.</param>
    public float GetLinearTraveledDistanceFactor(Vector3 currentPosition, GameObject pathPoint)
    {
        float totalPath = 0f;
        float traveledPath = 0f;

        // Traveled distance is the polyline length up to pathPoint plus the straight distance from
        // currentPosition to it, divided by the full polyline length.
        int pathPointIndex = CheckPoints.IndexOf(pathPoint);

        for (int i = 0; i < CheckPoints.Count; i++)
        {
            // For every checkpoint before pathPoint, this adds the segment that ends at it. Index
            // 0 has no segment.
            if (i < pathPointIndex && i > 0)
            {
                traveledPath += Vector3.Distance(CheckPoints[i].transform.position, CheckPoints[i - 1].transform.position);
            }
            else if (i == pathPointIndex)
            {
                if (i > 0)
                {
                    traveledPath += Vector3.Distance(CheckPoints[i].transform.position, CheckPoints[i - 1].transform.position);
                }

                // Example with checkpoints on a line at 0, 10, 20 and 30, pathPoint index 2 and
                // position 25: traveled is 10 + 10 + 5 = 25 of a total 30, giving about 0.83.
                traveledPath += Vector3.Distance(currentPosition, CheckPoints[i].transform.position);
            }

            if (i > 0)
            {
                totalPath += Vector3.Distance(CheckPoints[i].transform.position, CheckPoints[i - 1].transform.position);
            }
        }

        // All checkpoints at one spot, or one or none at all, give a zero total, which returns 0
        // before dividing.
        if (Mathf.Approximately(totalPath, 0f))
        {
            return 0f;
        }

        float linearTraveledDistanceFactor = Mathf.Clamp01(traveledPath / totalPath);
        return linearTraveledDistanceFactor;
    }

    /// <summary>
    /// Starts the failure behaviour.
    /// </summary>
    /// <param name="triggerTimes">Trigger times.</param>
    /// <param name="durationRangeMin">Duration range minimum.</param>
    /// <param name="durationRangeMax">Duration range max.</param>
    /// <param name="distanceTraveled">Distance traveled.</param>
    /// <param name="idealSpeed">Ideal speed.</param>
    public void StartFailureBehaviour(int triggerTimes, float durationRangeMin, float durationRangeMax, float distanceTraveled, float idealSpeed)
    {
        pathFailureCount = triggerTimes;
        pathFailureDurationRangeMin = durationRangeMin;
        pathFailureDurationRangeMax = durationRangeMax;
        hintsBlinkingTimes = 10;
        // Estimated time left for the rest of the curve: with 0.25 traveled, length 8000 and speed
        // 240, the result is 0.75 * 8 / 240 * 3600 = 90.
        float durationTimeForCompletePathInHours = (1f - distanceTraveled) * (BezierCurves[0].CurveLength / 1000f) / idealSpeed * 3600;
        // Spreads the time left over the hidden phases, at their longest, to get the gaps between
        // them. With 90, max 10 and 3 triggers: (90 - 30) / 4 = 15. The result is never below 1.
        pathFailureDelay = Mathf.Clamp((durationTimeForCompletePathInHours - (durationRangeMax * triggerTimes)) / (triggerTimes + 1), 1f, float.MaxValue);

        // Called directly, so the first blink burst starts at once.
        ToggleGlidepathHint();
    }

    public void StopFailureBehaviour()
    {
        // Cancelling by method name stops any pending blink or phase call in the chain.
        CancelInvoke("ToggleGlidepathHint");
        HintsRoot.SetActive(true);
        // Turns the hint renderers back on, which a disable phase or an odd number of blinks may
        // have left off.
        foreach (GameObject hint in CircleHints)
        {
            hint.GetComponent<GlidepathHintController>().ToggleHint(true);
        }

        foreach (GameObject hint in TriangleHints)
        {
            hint.GetComponent<GlidepathHintController>().ToggleHint(true);
        }

        // Resets the chain state to what a fresh StartFailureBehaviour expects.
        hintsEnabled = true;
        hintsBlinkingTimes = 10;
        pathFailureCount = 0;
        pathFailureDurationRangeMin = 0;
        pathFailureDurationRangeMax = 0;
    }

    private void ToggleGlidepathHint()
    {
        // Pre-decrement: starting from 10, calls with 9 down to 1 toggle the hints, and the call
        // that reaches 0 ends the burst.
        if (--hintsBlinkingTimes > 0)
        {
            foreach (GameObject hint in CircleHints)
            {
                GlidepathHintController hintController = hint.GetComponent<GlidepathHintController>();
                hintController.ToggleHint();
            }

            foreach (GameObject hint in TriangleHints)
            {
                GlidepathHintController hintController = hint.GetComponent<GlidepathHintController>();
                hintController.ToggleHint();
            }

            CancelInvoke("ToggleGlidepathHint");
            // Each toggle reschedules itself 0.3 seconds later. Cancelling first keeps only one
            // call pending.
            Invoke("ToggleGlidepathHint", 0.3f);
        }
        else
        {
            // Nine toggles is an odd count, so each burst leaves the renderers flipped, and the
            // flag records which phase has begun.
            hintsEnabled = !hintsEnabled;
            hintsBlinkingTimes = 10;

            // Random value between half of pathFailureDelay and the full value, used as the length
            // of a visible phase.
            float delay = UnityEngine.Random.value * (pathFailureDelay - pathFailureDelay * 0.5f) + (pathFailureDelay * 0.5f);
            // Random value between the minimum and maximum durations, used as the length of a
            // hidden phase.
            float duration = UnityEngine.Random.value * (pathFailureDurationRangeMax - pathFailureDurationRangeMin) + pathFailureDurationRangeMin;
            float nextExecution = hintsEnabled ? delay : duration;

            // With one trigger: burst, flag false, count to 0, wait duration; burst, flag true,
            // count 0, so the chain stops with the hints restored.
            if (pathFailureCount > 0)
            {
                if (hintsEnabled == false)
                {
                    pathFailureCount--;
                }

                CancelInvoke("ToggleGlidepathHint");
                Invoke("ToggleGlidepathHint", nextExecution);
            }
        }
    }

    public void UpdateGlidepathColor(float verticalOffset, float verticalOffsetLimit, float horizontalOffset, float horizontalOffsetLimit)
    {
        // Bands at thirds of each limit. With limit 90, green-to-yellow covers up to 30,
        // yellow-to-red covers 30 to 60, and red covers anything above 60.
        float verticalOffsetIntervalGreenToYellow = verticalOffsetLimit / 3;
        float verticalOffsetIntervalYellowToRed = verticalOffsetLimit * 2 / 3;
        float horizontalOffsetIntervalGreenToYellow = horizontalOffsetLimit / 3;
        float horizontalOffsetIntervalYellowToRed = horizontalOffsetLimit * 2 / 3;

        GlidepathColorSet verticalColorSetFrom = GlidepathColorSet.Green;
        GlidepathColorSet horizontalColorSetFrom = GlidepathColorSet.Green;
        GlidepathColorSet verticalColorSetTo = GlidepathColorSet.Yellow;
        GlidepathColorSet horizontalColorSetTo = GlidepathColorSet.Yellow;

        float currentValor = verticalOffset;
        float currentValorOposite = horizontalOffset;
        float verticalOffsetCurrentInterval = verticalOffsetIntervalGreenToYellow;
        float horizontalOffsetCurrentInterval = horizontalOffsetIntervalGreenToYellow;

        if (verticalOffset > verticalOffsetIntervalGreenToYellow && verticalOffset <= verticalOffsetIntervalYellowToRed)
        {
            verticalColorSetFrom = GlidepathColorSet.Yellow;
            verticalColorSetTo = GlidepathColorSet.Red;
            verticalOffsetCurrentInterval = verticalOffsetIntervalYellowToRed;
        }

        if (horizontalOffset > horizontalOffsetIntervalGreenToYellow && horizontalOffset <= horizontalOffsetIntervalYellowToRed)
        {
            horizontalColorSetFrom = GlidepathColorSet.Yellow;
            horizontalColorSetTo = GlidepathColorSet.Red;
            horizontalOffsetCurrentInterval = horizontalOffsetIntervalYellowToRed;
        }

        if (verticalOffset > verticalOffsetIntervalYellowToRed)
        {
            verticalColorSetFrom = GlidepathColorSet.Red;
            verticalColorSetTo = GlidepathColorSet.Red;
            verticalOffsetCurrentInterval = verticalOffsetLimit;
        }

        if (horizontalOffset > horizontalOffsetIntervalYellowToRed)
        {
            horizontalColorSetFrom = GlidepathColorSet.Red;
            horizontalColorSetTo = GlidepathColorSet.Red;
            horizontalOffsetCurrentInterval = horizontalOffsetLimit;
        }

        // The larger of the two offsets decides the color; the vertical variables are reused to
        // hold whichever axis wins.
        if (verticalOffset < horizontalOffset)
        {
            currentValor = horizontalOffset;
            currentValorOposite = verticalOffset;
            verticalOffsetCurrentInterval = horizontalOffsetCurrentInterval;
            verticalColorSetFrom = horizontalColorSetFrom;
            verticalColorSetTo = horizontalColorSetTo;
        }

        // Offset divided by the upper edge of its band. Vertical 45 with limit 90 falls in the
        // yellow-to-red band with edge 60, giving t = 0.75.
        float t = currentValor / verticalOffsetCurrentInterval;
        SetupGlidepathColor(verticalColorSetFrom, verticalColorSetTo, t);
    }

    public void SetupGlidepathColor(GlidepathColorSet colorSetFrom, GlidepathColorSet colorSetTo, float t)
    {
        if (TriangleHints.Count > 0)
        {
            // Only the hint at the curve start is tinted. SetupHintColor writes to a shared
            // material, so every renderer using that material takes the same color.
            TriangleHints[0].GetComponent<GlidepathHintController>().SetupHintColor(colorSetFrom, colorSetTo, t);
        }
    }

    #endregion
}
