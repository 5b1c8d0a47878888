/// <summary>
/// Mission pack generic configs object.
/// </summary>
[System.Serializable]
public class MissionPackGenericConfigs {
    public MissionPackSet missionPackSet;
    public string missionPackNameKey;
    public string leaderboardID;
    /// <summary>
    /// Holds a separate ID from leaderboardID for the Google Play leaderboard.
    /// </summary>
    public string googlePlayLeaderboardID;
    public bool combineIntoGlobalLeaderboard;
}
