using System;

using UnityEngine;

/*
 * Defines a localized key for a mission status
 */
[Serializable]
public class MissionStatusConfigsSet
{
    /// <summary>
    /// Maps a mission status to its localization key, colour and whether it counts as active.
    /// </summary>
    public MissionStatusSet missionStatusSet = MissionStatusSet.None;
	public string statusKey = string.Empty;
    public Color statusColor = Color.white; 
    public bool isActiveMission = false;
}
