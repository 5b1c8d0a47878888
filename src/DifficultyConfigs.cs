/*
 * Holds inspector-serializable minimum and maximum ratings for glidepath, airstrip, damage and
 * weather for one difficulty level; each starts at 1.
 */
using System;

using UnityEngine;


[Serializable]
public class DifficultyConfigs
{
	public DifficultyLevelSet difficulty = DifficultyLevelSet.None;
	public int glidepathRatingMin = 1;
	public int glidepathRatingMax = 1;
	public int airstripRatingMin = 1;
	public int airstripRatingMax = 1;
	public int damageRatingMin = 1;
	public int damageRatingMax = 1;
	public int weatherRatingMin = 1;
	public int weatherRatingMax = 1;
}
