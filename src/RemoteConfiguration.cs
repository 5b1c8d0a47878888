using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Configuration the game would fetch from its server (business model, ads, rating prompt, update
/// notice, featured replays). No server is reachable, so Initialize keeps the shipped defaults:
/// ads, offers and update notices are off.
/// </summary>
public class RemoteConfiguration : MonoBehaviour
{
	private static RemoteConfiguration mainController = null;

	private bool isInitialized = false;
	private BusinessModelConfiguration currentConfig = null;
	private Dictionary<string, List<Dictionary<string, object>>> replayVideos = new Dictionary<string, List<Dictionary<string, object>>>();

	#region Properties

	public static RemoteConfiguration MainController
	{
		get
		{
			if (mainController == null)
			{
				mainController = SingletonUtilities.GetInstance<RemoteConfiguration>("Prefabs/", "RemoteConfiguration");
			}

			return mainController;
		}
	}

	public bool IsInitialized
	{
		get { return isInitialized; }
	}

	/// <summary>
	/// Null until Initialize.
	/// </summary>
	public BusinessModelConfiguration CurrentConfig
	{
		get { return currentConfig; }
	}

	public string ConfigVersion { get; set; } = "default";

	public AdNetworkSet InterstitialNetwork { get; set; } = AdNetworkSet.none;
	public AdNetworkSet VideoNetwork { get; set; } = AdNetworkSet.none;
	// Front placement with a zero frequency loads no interstitial.
	public InterstitialPlacementSet InterstitialPlacement { get; set; } = InterstitialPlacementSet.front;
	public int InterstitialFrequencyFront { get; set; }
	public int InterstitialFrequencyBack { get; set; }
	public bool ShouldDisplayRetryWatchVideoLabel { get; set; }

	public bool IsFacebookVersion { get; set; }
	public int FacebookRecharge { get; set; }
	public bool IsStoreOfferVersion { get; set; }
	public bool StoreOfferEnabled { get; set; }
	public bool UpdateAvailable { get; set; }
	public bool UpdateMandatory { get; set; }
	public bool ShouldCheckConnection { get; set; }
	public bool IsAlreadyCheckingInternet { get; private set; }

	public int NextRateLandings { get; set; } = 10;
	public int NextRateLandingsLater { get; set; } = 20;
	public int NextRateLandingsNever { get; set; } = 50;
	public float JerkExtra { get; set; } = 1.0f;
	public bool AnyExtraMissionPlayed { get; set; }

	public Dictionary<string, List<Dictionary<string, object>>> ReplayVideos
	{
		get { return replayVideos; }
	}

	#endregion

	#region Controller

	/// <summary>
	/// The configuration server is not reachable: the shipped defaults (the values above and a new
	/// BusinessModelConfiguration) are used at once.
	/// </summary>
	public void Initialize()
	{
		if (isInitialized)
		{
			return;
		}

		currentConfig = new BusinessModelConfiguration();

		isInitialized = true;
	}

	/// <summary>
	/// Asks the configuration server again; it is not reachable, so the check ends at once and the
	/// defaults stay.
	/// </summary>
	public void RetryInternetConnectivity()
	{
		IsAlreadyCheckingInternet = false;
	}

	public int GetLandingsMax(MissionPackStatistics statistics)
	{
		return currentConfig.GetLandingsMax(statistics);
	}

	#endregion

	#region Replay videos

	public void AddReplayVideo(string scenarioTitle, Dictionary<string, object> video)
	{
		if (!replayVideos.ContainsKey(scenarioTitle))
		{
			replayVideos[scenarioTitle] = new List<Dictionary<string, object>>();
		}
		replayVideos[scenarioTitle].Add(video);
	}

	/// <summary>
	/// Null when no video was added for that scenario.
	/// </summary>
	public Dictionary<string, object> GetRandomReplayVideo(string scenarioTitle)
	{
		List<Dictionary<string, object>> videos;
		if (!replayVideos.TryGetValue(scenarioTitle, out videos) || videos.Count == 0)
		{
			return null;
		}
		return videos[Random.Range(0, videos.Count)];
	}

	#endregion
}
