using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs in edit mode too, so the curve can be computed while editing the scene.
/// </summary>
[ExecuteInEditMode]
public class GlidepathCurve : MonoBehaviour
{
    [HideInInspector]
    public int curveSections;

    #region Voided properties

    private List<GameObject> controlPoints;
    private float curveLength = -1;

    #endregion

    #region Voided properties

    /// <summary>
    /// Gets or sets the curve sections.
    /// </summary>
    /// <value>The curve sections.</value>
    public int CurveSections
    {
        get { return curveSections; }
        set { curveSections = value; }
    }

    /// <summary>
    /// Gets the control points.
    /// </summary>
    /// <value>The control points.</value>
    public List<GameObject> ControlPoints
    {
        get
        {
            // Rebuilt when the child count changes, so adding or removing control points refreshes
            // the list; reordering children with the same count does not.
            if(controlPoints == null || controlPoints.Count != transform.childCount)
            {
                controlPoints = new List<GameObject>();
                foreach (Transform child in transform)
                {
                    controlPoints.Add(child.gameObject);
                }
            }

            return controlPoints;
        }
    }

    /// <summary>
    /// Gets the length of the curve.
    /// </summary>
    /// <value>The length of the curve.</value>
    public float CurveLength
    {
        get
        {
            // Length is computed once from 10 samples and cached; moving control points later
            // leaves a stale length.
            if (curveLength <= 0)
            {
                curveLength = GetCurveLength(10);
            }
            return curveLength;
        }
    }

    #endregion

    /// <summary>
    /// Gets the position of curve at bezier curve.
    /// </summary>
    /// <returns>The position of curve.</returns>
    /// <param name="curveFactor">Curve factor.</param>
    public Vector3 GetPositionInBezierCurve(float curveFactor)
    {
        // A single Bezier curve of degree n = control points - 1, built from Bernstein
        // polynomials. At least one child is needed, else the curve is the origin.
        int n = ControlPoints.Count - 1;
        float t = Mathf.Clamp01(curveFactor);
        Vector3 positionOneCurve = Vector3.zero;

        for (int i = 0; i <= n; i++)
        {
            Vector3 controlPoint = ControlPoints[i].transform.position;
            float coefficient = GetBinomialCoefficient(n, i);
            float unitComponents = Mathf.Pow(1 - t, n - i) * Mathf.Pow(t, i);
            positionOneCurve += coefficient * unitComponents * controlPoint;
        }

        return positionOneCurve;
    }

    /// <summary>
    /// Gets the tangent along bezier curve.
    /// </summary>
    /// <returns>The tangent at curve.</returns>
    /// <param name="curveFactor">Curve factor.</param>
    public Vector3 GetTangentInBezierCurve(float curveFactor)
    {
        int n = ControlPoints.Count - 1;
        float t = Mathf.Clamp01(curveFactor);
        Vector3 tangentOneCurve = Vector3.zero;

        // The derivative is a Bezier curve of degree n-1 over the differences of neighbouring
        // control points, scaled by n.
        for (int i = 0; i <= n - 1; i++)
        {
            Vector3 firstControlPoint = ControlPoints[i].transform.position;
            Vector3 lastControlPoint = ControlPoints[i + 1].transform.position;
            float coefficient = GetBinomialCoefficient(n - 1, i);
            float unitComponents = Mathf.Pow(1 - t, n - 1 - i) * Mathf.Pow(t, i);
            Vector3 polygonComponents = n * (lastControlPoint - firstControlPoint); ;

            tangentOneCurve += coefficient * unitComponents * polygonComponents;
        }

        return tangentOneCurve;
    }

    /// <summary>
    /// Gets the binomial coefficient.
    /// </summary>
    /// <returns>The binomial coefficient.</returns>
    /// <param name="n">N.</param>
    /// <param name="k">K.</param>
    private float GetBinomialCoefficient(int n, int k)
    {
        // C(n,k) built incrementally. Example: C(4,2) = 4/1 * 3/2 = 6. k = 0 gives 1.
        float result = 1.0f;

        for (int i = 1; i <= k; ++i)
        {
            result *= (float)(n + 1 - i) / i;
        }

        return result;
    }

    /// <summary>
    /// Calculates the length of the curve.
    /// </summary>
    /// <returns>The curve length.</returns>
    /// <param name="sections">Sections.</param>
    public float GetCurveLength(int sections)
    {
        // Sums straight chords between evenly spaced samples, so it slightly underestimates a
        // curved length. sections must be at least 2; 1 gives 0/0.
        float curveLength = 0f;

        Vector3 prevCurvePosition = Vector3.zero;
        for (int i = 0; i < sections; i++)
        {
            float curveFactor = (float)i / (sections - 1);
            Vector3 curvePosition = GetPositionInBezierCurve(curveFactor);

            if (i > 0)
            {
                curveLength += Vector3.Distance(curvePosition, prevCurvePosition);
            }

            prevCurvePosition = curvePosition;
        }

        return curveLength;
    }
}
