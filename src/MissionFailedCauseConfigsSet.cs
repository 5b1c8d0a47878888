/*
 * Serializable data linking a mission failure cause to its title and hint keys.
 */
using System;

[Serializable]
public class MissionFailedCauseConfigsSet 
{
    public MissionFailedCauseSet missionFailedCauseSet;
    public string titleKey;
    public string hintKey;
}
