/*
 * Serializable record pairing a terrain set with reverse, brake and rudder factors.
 */
using System;
using UnityEngine;

[Serializable]
public class TerrainAircraftConfigs
{
	public TerrainTypeSet terrainSet;

	public float maxReverseFactor;

	public float maxBrakesFactor;

	public float rudderRangeFactor;
}
