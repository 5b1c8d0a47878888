using System;
using System.Collections.Generic;
using UnityEngine;
using Utility;

/// <summary>
/// Builds the airstrip and the glidepath of a scenario scene from Resources/Scenarios/&lt;scenario&gt;
/// (JSON): each airstrip has its pose in the scene, Size, RunwayLength, TerrainType, AirstripType and
/// its glidepaths, whose control points are given in the airstrip's local space. Vectors are
/// {"x","y","z"}, Rotation in euler degrees.
/// </summary>
public class ScenarioBuildingJSONHandler
{
    private const string ScenariosPath = "Scenarios/";

    /// <summary>
    /// Sets up the AirstripController and the first GlidepathCurve of the GlidepathController found
    /// under scenarioObject; the curve gets one child per control point.
    /// </summary>
    public void DecodeAirstripGlidepathFromFile(string scenarioName, string airstripName, string glidepathName, GameObject scenarioObject)
    {
        string json = Resources.Load<TextAsset>(ScenariosPath + scenarioName).text;
        JSONObject airstripJson = GetNamed(new JSONObject(json).GetField("Airstrips"), airstripName);
        JSONObject glidepathJson = GetNamed(airstripJson.GetField("Glidepaths"), glidepathName);

        AirstripController airstrip = scenarioObject.GetComponentInChildren<AirstripController>();
        airstrip.transform.position = GetVector3(airstripJson.GetField("Position"));
        airstrip.transform.rotation = Quaternion.Euler(GetVector3(airstripJson.GetField("Rotation")));
        airstrip.Size = GetVector3(airstripJson.GetField("Size"));
        airstrip.RunwayLength = airstripJson.GetField("RunwayLength").f;
        airstrip.TerrainType = (TerrainTypeSet)Enum.Parse(typeof(TerrainTypeSet), airstripJson.GetField("TerrainType").str);
        airstrip.AirstripType = (AirstripTypeSet)Enum.Parse(typeof(AirstripTypeSet), airstripJson.GetField("AirstripType").str);
        scenarioObject.GetComponent<ScenarioController>().Airstrip = airstrip;

        GlidepathController glidepath = scenarioObject.GetComponentInChildren<GlidepathController>();
        GlidepathCurve curve = glidepath.BezierCurves[0];
        List<JSONObject> controlPoints = glidepathJson.GetField("ControlPoints").list;
        for (int index = 0; index < controlPoints.Count; index++)
        {
            GameObject controlPoint = new GameObject("ControlPoint - " + index);
            controlPoint.transform.parent = curve.transform;
            controlPoint.transform.position = airstrip.transform.TransformPoint(GetVector3(controlPoints[index]));
        }
    }

    private static JSONObject GetNamed(JSONObject array, string name)
    {
        foreach (JSONObject element in array.list)
        {
            if (element.GetField("Name").str.Equals(name))
            {
                return element;
            }
        }

        return null;
    }

    private static Vector3 GetVector3(JSONObject vectorJson)
    {
        return new Vector3(vectorJson.GetField("x").f, vectorJson.GetField("y").f, vectorJson.GetField("z").f);
    }
}
