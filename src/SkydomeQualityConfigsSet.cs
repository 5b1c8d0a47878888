/*
 * Holds the skydome render settings for one quality level: ambient color, fog mode, fog color and
 * density, and which lights are used.
 */
using System;
using UnityEngine;

[Serializable]
public class SkydomeQualityConfigsSet {
    public Color ambientColor;

    public bool useFog;
    public FogMode fogMode;
    public Color fogColor;
    public float fogDensity;

    public bool usePrimaryLighting;
    public bool useSecondaryLighting;
    public bool useAircraftLighting;
    public bool aircraftLightingCastsShadows;
}
