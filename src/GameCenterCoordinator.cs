/*
 * Tracks sign-in to the platform's game service. Initialize asks SignInService to authenticate,
 * and its callback sets the logged-in, failed and initialized flags together. Each show, report
 * and reset call reaches GameService only while signed in; otherwise it logs a line and does
 * nothing. The shared coordinator is found or created once through SingletonUtilities and kept in
 * a static field.
 */
using UnityEngine;

/// <summary>
/// Signs the player in to the platform's game service and reaches its leaderboards and
/// achievements while signed in.
/// </summary>
public class GameCenterCoordinator : MonoBehaviour
{
	/// <summary>
	/// Cache for MainCoordinator; it is filled on first read.
	/// </summary>
	private static GameCenterCoordinator mainCoordinator = null;

	private bool isInitialized = false;
	private bool isLoggedIn = false;
	private bool authenticationFailed = false;

	#region Properties

	public static GameCenterCoordinator MainCoordinator
	{
		get
		{
			if (mainCoordinator == null)
			{
				mainCoordinator = SingletonUtilities.GetInstance<GameCenterCoordinator>("Prefabs/", "GameCenterCoordinator");
			}

			return mainCoordinator;
		}
	}

	public bool IsInitialized
	{
		get { return isInitialized; }
	}

	public bool IsLoggedIn
	{
		get { return isLoggedIn; }
	}

	public bool AuthenticationFailed
	{
		get { return authenticationFailed; }
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Asks for sign-in once; a later call keeps the first answer.
	/// </summary>
	public void Initialize()
	{
		// isInitialized turns true only in the callback, so a call made before sign-in answers
		// asks again.
		if (isInitialized)
		{
			return;
		}

		SignInService.Authenticate(AuthenticationAnswered);
	}

	public void ShowLeaderboards()
	{
		if (!isLoggedIn)
		{
			DebugLog.Log("GameCenterCoordinator.ShowLeaderboards: not signed in");
		}
		else
		{
			GameService.ShowLeaderboards();
		}
	}

	public void ShowLeaderboardsWithId(string leaderboardId)
	{
		if (!isLoggedIn)
		{
			DebugLog.Log("GameCenterCoordinator.ShowLeaderboardsWithId(" + leaderboardId + "): not signed in");
		}
		else
		{
			GameService.ShowLeaderboard(leaderboardId);
		}
	}

	public void ShowAchievements()
	{
		if (!isLoggedIn)
		{
			DebugLog.Log("GameCenterCoordinator.ShowAchievements: not signed in");
		}
		else
		{
			GameService.ShowAchievements();
		}
	}

	public void ReportLeaderboardScore(int score, string leaderboardId, string googlePlayLeaderboardId)
	{
		if (!isLoggedIn)
		{
			DebugLog.Log("GameCenterCoordinator.ReportLeaderboardScore(" + score + ", " + leaderboardId + "): not signed in");
		}
		else
		{
			// The id that the pack row's leaderboard view opens.
			GameService.ReportScore(score, googlePlayLeaderboardId);
		}
	}

	public void ResetAchievementsData()
	{
		if (!isLoggedIn)
		{
			DebugLog.Log("GameCenterCoordinator.ResetAchievementsData: not signed in");
		}
		else
		{
			GameService.ResetAchievements();
		}
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Runs when authentication answers. Success and failure are always opposites, and each answer
	/// overwrites both.
	/// </summary>
	private void AuthenticationAnswered(bool signedIn)
	{
		isLoggedIn = signedIn;
		authenticationFailed = !signedIn;
		isInitialized = true;
	}

	#endregion
}
