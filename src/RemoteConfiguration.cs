using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Configuration fetched from the game's server (business model, ads, rating prompt, update
/// notice, featured replays) with the server's time. The shipped defaults: ads, offers and update
/// notices are off.
/// </summary>
public class RemoteConfiguration : MonoBehaviour
{
	private static RemoteConfiguration mainController = null;

	private bool isInitialized = false;
	private BusinessModelConfiguration currentConfig = null;
	private Dictionary<string, List<Dictionary<string, object>>> replayVideos = new Dictionary<string, List<Dictionary<string, object>>>();
	private string configVersion = "default";
	private AdNetworkSet interstitialNetwork = AdNetworkSet.none;
	private AdNetworkSet videoNetwork = AdNetworkSet.none;
	// Front placement with a zero frequency loads no interstitial.
	private InterstitialPlacementSet interstitialPlacement = InterstitialPlacementSet.front;
	private int nextRateLandings = 10;
	private int nextRateLandingsLater = 20;
	private int nextRateLandingsNever = 50;
	private float jerkExtra = 1.0f;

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

	public string ConfigVersion { get { return configVersion; } set { configVersion = value; } }

	public AdNetworkSet InterstitialNetwork { get { return interstitialNetwork; } set { interstitialNetwork = value; } }
	public AdNetworkSet VideoNetwork { get { return videoNetwork; } set { videoNetwork = value; } }
	public InterstitialPlacementSet InterstitialPlacement { get { return interstitialPlacement; } set { interstitialPlacement = value; } }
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

	public int NextRateLandings { get { return nextRateLandings; } set { nextRateLandings = value; } }
	public int NextRateLandingsLater { get { return nextRateLandingsLater; } set { nextRateLandingsLater = value; } }
	public int NextRateLandingsNever { get { return nextRateLandingsNever; } set { nextRateLandingsNever = value; } }
	public float JerkExtra { get { return jerkExtra; } set { jerkExtra = value; } }
	public bool AnyExtraMissionPlayed { get; set; }

	public Dictionary<string, List<Dictionary<string, object>>> ReplayVideos
	{
		get { return replayVideos; }
	}

	#endregion

	#region Controller

	/// <summary>
	/// The shipped defaults (the values above and a new BusinessModelConfiguration) with the
	/// server's values over them.
	/// </summary>
	public void Initialize()
	{
		if (isInitialized)
		{
			return;
		}

		currentConfig = new BusinessModelConfiguration();
		RetryInternetConnectivity();

		isInitialized = true;
	}

	/// <summary>
	/// Online, the server's answer sets the clock and is kept; offline, the last answer kept (none:
	/// the defaults) applies and the clock stays unset. A value is named as the property it sets,
	/// here or in the business model; a key naming neither is skipped.
	/// </summary>
	public void RetryInternetConnectivity()
	{
		if (ConnectionUtilities.IsInternetReachable())
		{
			System.DateTime serverTime;
			PlayerPrefsUtilities.SetString("RemoteConfiguration", ConfigurationServer.Fetch(out serverTime));
			TimeRef.SharedRef.AppStartTime = serverTime.AddSeconds(-Time.realtimeSinceStartup);
		}
		Dictionary<string, object> values = (Dictionary<string, object>)MiniJSON.Json.Deserialize(PlayerPrefsUtilities.GetString("RemoteConfiguration", "{}"));
		foreach (KeyValuePair<string, object> value in values)
		{
			object target = GetType().GetProperty(value.Key) != null ? (object)this : currentConfig;
			PropertyInfo property = target.GetType().GetProperty(value.Key);
			// A key of another version of the game names no property here and is skipped.
			if (property == null)
			{
				continue;
			}
			property.SetValue(target, property.PropertyType.IsEnum ? System.Enum.Parse(property.PropertyType, value.Value.ToString()) : System.Convert.ChangeType(value.Value, property.PropertyType), null);
		}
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
