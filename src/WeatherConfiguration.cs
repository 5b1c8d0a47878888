/*
 * Holds wind zone heights, wind and turbulence strengths, and turbulence timing as serializable
 * fields.
 */
using UnityEngine;


[System.Serializable]
public class WeatherConfiguration
{
    public float windZoneBottom;
    public float windZoneTop;

    public float windMagnitude;
    public float turbulenceMagnitude;

    public float turbulenceDelay;
    public float turbulenceDuration;
}
