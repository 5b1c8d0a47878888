/*
 * Serializable per-terrain shake intensity and frequency, matched by terrain type.
 */
using System;
using UnityEngine;

[Serializable]
public class TerrainShakeConfigs
{
	public TerrainTypeSet terrainType;
	public float shakeIntensity;
	public float shakeFrequency;
}
