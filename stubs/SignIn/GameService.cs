// Stand-in for the platform's game service behind GameCenterCoordinator while signed in: keeps each leaderboard's best score and logs what each view shows.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameService
{
    private static readonly Dictionary<string, int> bestScores = new Dictionary<string, int>();

    // Keeps the score when it beats the leaderboard's best.
    public static void ReportScore(int score, string leaderboardId)
    {
        int best;
        if (!bestScores.TryGetValue(leaderboardId, out best) || score > best)
        {
            bestScores[leaderboardId] = score;
        }
    }

    public static void ShowLeaderboards()
    {
        Debug.Log("Leaderboards: " + string.Join(", ", bestScores.Select(b => b.Key + " " + b.Value)));
    }

    public static void ShowLeaderboard(string leaderboardId)
    {
        int best;
        Debug.Log("Leaderboard " + leaderboardId + ": " + (bestScores.TryGetValue(leaderboardId, out best) ? best.ToString() : "no score"));
    }

    // The game reports no achievements: the view lists none.
    public static void ShowAchievements()
    {
        Debug.Log("Achievements: none");
    }

    public static void ResetAchievements()
    {
        Debug.Log("Achievements reset");
    }
}
