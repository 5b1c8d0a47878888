using UnityEngine;

/// <summary>
/// The player's achievements, kept by the platform's game service while the player is signed in.
/// </summary>
public class AchievementCenter : MonoBehaviour
{
	private static AchievementCenter mainController = null;

	private bool isInitialized = false;

	#region Properties

	public static AchievementCenter MainController
	{
		get
		{
			if (mainController == null)
			{
				mainController = SingletonUtilities.GetInstance<AchievementCenter>("Prefabs/", "AchievementCenter");
			}

			return mainController;
		}
	}

	public bool IsInitialized
	{
		get { return isInitialized; }
	}

	#endregion

	#region Public Methods

	public void Initialize()
	{
		if (!GameCenterCoordinator.MainCoordinator.IsLoggedIn)
		{
			DebugLog.Log("AchievementCenter: not signed in, no achievements");
		}
		isInitialized = true;
	}

	#endregion
}
