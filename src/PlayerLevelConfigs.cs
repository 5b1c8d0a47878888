/*
 * Serializable player level bracket: a level range, 1..1 by default, together with its
 * per-difficulty rating limits.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

// Player Profile - Level configuration
[Serializable]
public class PlayerLevelConfigs
{
	public PlayerLevelSet playerLevelSet = PlayerLevelSet.None;
	public int levelMin = 1;
	public int levelMax = 1;
	public List<DifficultyConfigs> difficultyConfigs = new List<DifficultyConfigs>();
}
