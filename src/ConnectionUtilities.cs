using UnityEngine;

/// <summary>
/// Network reachability as the device reports it.
/// </summary>
public class ConnectionUtilities
{
	public static bool IsInternetReachable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// The store is reached over the internet, so it is reachable when the internet is.
	/// </summary>
	public static bool IsStoreReachable()
	{
		return IsInternetReachable();
	}
}
