using System;
using UnityEngine;

/// <summary>
/// Class Function Utilities which has methods to assist with DataSerialization of certain values which are not outputted properly.
/// </summary>
public class FunctionUtilities : MonoBehaviour
{
    /// <summary>
    /// Gets the angle in180.
    /// </summary>
    /// <returns>The angle in180.</returns>
    /// <param name="angle">Angle.</param>
    public static float GetAngleIn180(float angle)
    {
        // Only one 360 is subtracted, so input is expected in 0 to 360. For example, 270 becomes
        // -90, and 180 stays 180.
        return angle > 180f ? angle - 360f : angle;
    }

    /// <summary>
    /// Parses an integer from a JSON value holding a string, a number or a bool.
    /// </summary>
    /// <returns>The parse int.</returns>
    /// <param name="jsonObject">Json object.</param>
    public static int JSONParseInt(Utility.JSONObject jsonObject)
    {
        // Every unhandled case returns 0, including null, arrays, objects and a failed string
        // parse, since TryParse also writes 0 on failure.
        int number = 0;
        if (jsonObject != null)
        {
            if (jsonObject.type == Utility.JSONObject.Type.STRING)
            {
                if (!int.TryParse(jsonObject.str, out number))
                {
                    DebugLog.LogError("Parsing error for jsonObject " + jsonObject.ToString());
                }
            }
            else if (jsonObject.type == Utility.JSONObject.Type.NUMBER)
            {
                // Convert.ToInt32 rounds to the nearest whole number, with ties going to even. For
                // example, 2.5 gives 2 and 3.5 gives 4.
                number = Convert.ToInt32(jsonObject.f);
            }
            else if (jsonObject.type == Utility.JSONObject.Type.BOOL)
            {
                // True maps to 1 and false maps to 0.
                number = jsonObject.b == true ? 1 : 0;
            }
        }
        return number;
    }
}
