using UnityEngine;
using System;

/// <summary>
/// Facebook session and the game's page-liked query, answered through events.
/// </summary>
public class SocialNetworkingController : MonoBehaviour
{
	private static SocialNetworkingController mainController = null;

	private bool isInitialized = false;
	private bool isMayday2PageLiked = false;
	private string lastError = null;

	#region Events

	public event Action<SocialNetworkingController> FacebookSessionDidOpen;
	public event Action<SocialNetworkingController, bool> FacebookPageLikedRequestDidComplete;
	public event Action<SocialNetworkingController, string> FacebookDidRaiseError;

	#endregion

	#region Properties

	public static SocialNetworkingController MainController
	{
		get
		{
			if (mainController == null)
			{
				mainController = SingletonUtilities.GetInstance<SocialNetworkingController>("Prefabs/", "SocialNetworkingController");
			}

			return mainController;
		}
	}

	public static bool IsCreated
	{
		get { return mainController != null; }
	}

	public bool IsInitialized
	{
		get { return isInitialized; }
	}

	public bool IsMayday2PageLiked
	{
		get { return isMayday2PageLiked; }
	}

	#endregion

	#region Public Methods

	public void Initialize()
	{
		FacebookService.Init(() => isInitialized = true);
	}

	public bool FacebookIsSessionValid()
	{
		return FacebookService.IsSessionOpen;
	}

	/// <summary>
	/// The answer comes on a later frame, as the service's would.
	/// </summary>
	public void FacebookLoginWithReadPermissions()
	{
		FacebookService.LogIn(error =>
		{
			lastError = error;
			Invoke("NotifyLoginError", 0f);
		});
	}

	public void FacebookLogout()
	{
		FacebookService.LogOut();
	}

	/// <summary>
	/// Needs an open session; without one no request is made and no answer comes.
	/// </summary>
	public void GetMayday2PageLiked()
	{
		if (!FacebookIsSessionValid())
		{
			DebugLog.Log("SocialNetworkingController.GetMayday2PageLiked: no session");
		}
	}

	#endregion

	#region Private Methods

	private void NotifyLoginError()
	{
		EventUtilities.NotifyAction(FacebookDidRaiseError, this, lastError);
	}

	#endregion
}
