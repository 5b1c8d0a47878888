/*
 * Picks, for each game zone, which ad network serves it, and drives that network's load, show and
 * cancel calls. Networks set in the inspector are grouped by game zone into NetworkMap. LoadAd
 * then chooses one of them by the network type the remote configuration names for interstitial or
 * video zones, and records it in ActiveNetworkMap, which the query, show and cancel calls read.
 * Initialize sets up each network, subscribes to its events and builds both maps. Network events
 * are re-raised through this controller's own events with the controller as first argument, and
 * two counters throttle the loading-screen interstitials.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// AdvertisementController used to retrieve and present non invasive advertisement from multiple networks.
/// </summary>
public class AdvertisementController : MonoBehaviour
{
	/// <summary>
	/// Game zones listed here take their network from the remote interstitial setting and go
	/// through the front/back throttling in ShowAd.
	/// </summary>
	[SerializeField]
	private List<AdGameZoneSet>			interstitialAdGameZones				= null;
	/// <summary>
	/// Game zones listed here take their network from the remote video setting; a zone in neither
	/// list matches only networks whose type is AdNetworkSet.none.
	/// </summary>
	[SerializeField]
	private List<AdGameZoneSet>			videoAdGameZones					= null;
	/// <summary>
	/// Every network component the controller manages; each one belongs to a single game zone
	/// through its AdGameZone value.
	/// </summary>
	[SerializeField]
	private List<AdvertisementNetwork>	adGameZoneNetworks					= null;
	
	/// <summary>
	/// Network chosen by the last LoadAd for each game zone, or null when none matched; pre-filled
	/// with null for seven known zones so indexer reads for them don't throw.
	/// </summary>
	private Dictionary<AdGameZoneSet, AdvertisementNetwork>								activeNetworkMap		= null;
	/// <summary>
	/// All networks per game zone, grouped from adGameZoneNetworks; a zone with no network has no
	/// key.
	/// </summary>
	private Dictionary<AdGameZoneSet, List<AdvertisementNetwork>>						networkMap				= null;
	
	/// <summary>
	/// Calls since the last shown interstitial, kept modulo the remote frequency for each screen;
	/// reset only by Initialize.
	/// </summary>
	private int	interstitialShownCountFront	= 0;
	private int	interstitialShownCountBack	= 0;
	
	private bool	isInitialized				= false;

	/// <summary>
	/// Cached instance; IsCreated tests it without triggering creation.
	/// </summary>
	private static AdvertisementController mainController = null;
	
	#region Events

	public Action< AdvertisementController, AdvertisementNetwork, AdZoneSet > InterstitialDidLoad = null;
	public Action< AdvertisementController, AdvertisementNetwork, AdZoneSet > InterstitialDidShow = null;
	public Action< AdvertisementController, AdvertisementNetwork, AdZoneSet > InterstitialDidDismiss = null;
	public Action< AdvertisementController, AdvertisementNetwork, AdZoneSet > InterstitialDidRaiseError = null;

	#endregion
	#region Properties

	/// <summary>
	/// Created on first read through SingletonUtilities from the AdvertisementController prefab
	/// path, then cached.
	/// </summary>
	public static AdvertisementController MainController
	{
		get
		{
			if (mainController == null)
			{   
				mainController = SingletonUtilities.GetInstance< AdvertisementController >( "Prefabs/", "AdvertisementController" );
			}
			
			return mainController;
		}
	}

	/// <summary>
	/// Built on first use so lookups work even before Initialize; Initialize rebuilds it anyway,
	/// discarding any active choices made earlier.
	/// </summary>
	private Dictionary	<AdGameZoneSet, AdvertisementNetwork>	ActiveNetworkMap
	{
		get
		{
			if( this.activeNetworkMap == null )
			{
				this.CreateActiveNetworkMap();
			}
			
			return activeNetworkMap;
		}
	}

	private Dictionary	<AdGameZoneSet, List<AdvertisementNetwork>>	NetworkMap
	{
		get
		{
			if( this.networkMap == null )
			{
				this.CreateNetworkMap();
			}
			
			return networkMap;
		}
	}
	
	public	bool	IsInitialized
	{
		get { return isInitialized; }
	}

	public static	bool	IsCreated
	{
		get
		{
			return mainController != null;
		}
	}
	#endregion

	#region Controller
	/// <summary>
	/// Later calls return at once, so networks are not set up or subscribed twice; the counters
	/// restart, so the first front and back interstitials again wait a full frequency cycle.
	/// </summary>
	public	void	Initialize()
	{
		if (this.isInitialized == true)
		{
			return;
		}

		this.SetupNetworks();
		this.CreateActiveNetworkMap();
		this.CreateNetworkMap();

		interstitialShownCountFront = 0;
		interstitialShownCountBack = 0;
		
		this.isInitialized = true;
	}

	/// <summary>
	/// Each network is set up and its four events are routed to this controller; calling this again
	/// without EndNetworks adds the handlers a second time, so each event would be re-raised twice.
	/// </summary>
	public	void	SetupNetworks()
	{
		foreach(AdvertisementNetwork network in adGameZoneNetworks)
		{
			network.SetupNetwork();
			
			BeginListeningToNetworkEvents(network);
		}
	}
	
	/// <summary>
	/// Reverse of SetupNetworks: each network is unsubscribed first, then ended.
	/// </summary>
	public	void	EndNetworks()
	{
		foreach(AdvertisementNetwork network in adGameZoneNetworks)
		{
			EndListeningToNetworkEvents(network);
			
			network.EndNetwork();
		}
	}

	/// <summary>
	/// Clearing the slot first means that when no network matches, the zone ends with no active
	/// network, and IsAdLoaded, ShowAd and the cancel calls treat it as empty. Example: the remote
	/// InterstitialNetwork equals the AdNetwork of the second network registered for LoadingFront;
	/// that network becomes active, its loaded flag is cleared and it is asked to load adZoneSet.
	/// Only the first match in registration order is used.
	/// </summary>
	public	void	LoadAd(AdGameZoneSet adGameZoneSet, AdZoneSet adZoneSet)
	{
		this.ActiveNetworkMap[adGameZoneSet] = null;

		if(this.NetworkMap.ContainsKey(adGameZoneSet))
		{
			AdNetworkSet adNetwork = AdNetworkSet.none;
			
			// A zone listed in both lists takes the interstitial setting.
			if( interstitialAdGameZones.Contains( adGameZoneSet ) )
			{
				adNetwork = RemoteConfiguration.MainController.InterstitialNetwork;
			}
			else if( videoAdGameZones.Contains( adGameZoneSet) )
			{
				adNetwork = RemoteConfiguration.MainController.VideoNetwork;
			}

			foreach(AdvertisementNetwork network in this.NetworkMap[adGameZoneSet])
			{
				if (network.AdNetwork.Equals(adNetwork))
				{
					ActiveNetworkMap[adGameZoneSet] = network;

					// Clearing the loaded flag first keeps an earlier load from reporting as
					// loaded before the new one completes.
					network.CancelAdLoad(adZoneSet);
					network.LoadAd(adZoneSet);
					
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Throws KeyNotFoundException for a zone that is neither pre-filled nor ever passed to LoadAd.
	/// </summary>
	public	bool	IsAdLoaded(AdGameZoneSet adGameZoneSet, AdZoneSet adZoneSet)
	{
		if( ActiveNetworkMap[adGameZoneSet] == null)
		{
			return false;
		}

		return ActiveNetworkMap[adGameZoneSet].IsAdLoaded(adZoneSet);
	}

	/// <summary>
	/// Nothing happens unless the active network already reports a loaded ad.
	/// </summary>
	public	void	ShowAd(AdGameZoneSet adGameZoneSet, AdZoneSet adZoneSet)
	{			
		AdvertisementNetwork network = this.ActiveNetworkMap[adGameZoneSet];

		if (network == null || !network.IsAdLoaded (adZoneSet))
		{
			return;
		}

		//consider it interupt ad
		bool interstitialNow = interstitialAdGameZones.Contains ( adGameZoneSet );
		
		// Interstitial zones other than LoadingFront, LoadingBack and TestInterstitial match no
		// branch and show nothing; zones outside the interstitial list show unthrottled.
		if(interstitialNow)
		{		
			if( adGameZoneSet.Equals( AdGameZoneSet.LoadingFront ) )
			{
				ShowAdFront(network, adZoneSet);
			}
			else if(adGameZoneSet.Equals( AdGameZoneSet.LoadingBack ) )
			{
				ShowAdBack(network, adZoneSet);
			}
			else if(adGameZoneSet.Equals( AdGameZoneSet.TestInterstitial ) )
			{
				network.ShowAd(adZoneSet);
			}
		}
		else
		{
			network.ShowAd(adZoneSet);
		}
	}

	/// <summary>
	/// Shows on every Nth call, where N is the remote front frequency. Example with N = 3 from a
	/// reset counter: successive calls leave the counter at 1, 2, then 0, so only the third call
	/// shows, and the cycle repeats. N = 1 shows every time; N of zero or less shows nothing and
	/// leaves the counter untouched.
	/// </summary>
	public	void	ShowAdFront(AdvertisementNetwork network, AdZoneSet adZoneSet)
	{
		int interstitialFrequency = RemoteConfiguration.MainController.InterstitialFrequencyFront;
		
		if(interstitialFrequency <= 0)
		{
			return;
		}

		// The modulo keeps the counter in 0..N-1; if N changes remotely, the next call wraps the
		// old count against the new N.
		interstitialShownCountFront = (interstitialShownCountFront + 1) % interstitialFrequency;

		if(interstitialShownCountFront == 0)
		{
			network.ShowAd(adZoneSet);
		}
	}

	/// <summary>
	/// Same cycle as ShowAdFront with its own counter and the remote back frequency, so front and
	/// back screens throttle independently.
	/// </summary>
	public	void	ShowAdBack(AdvertisementNetwork network, AdZoneSet adZoneSet)
	{
		int interstitialFrequency = RemoteConfiguration.MainController.InterstitialFrequencyBack;
		
		if(interstitialFrequency <= 0)
		{
			return;
		}

		interstitialShownCountBack = (interstitialShownCountBack + 1) % interstitialFrequency;

		if(interstitialShownCountBack == 0)
		{
			network.ShowAd(adZoneSet);
		}
	}

	/// <summary>
	/// Reports the active network's shown flag; false when LoadAd found no network for the zone.
	/// </summary>
	public	bool	IsAdShown(AdGameZoneSet adGameZoneSet, AdZoneSet adZoneSet)
	{
		if( ActiveNetworkMap[adGameZoneSet] == null)
		{
			return false;
		}
		
		return ActiveNetworkMap[adGameZoneSet].IsAdShown(adZoneSet);
	}
	
	/// <summary>
	/// Forwards to the active network, which clears only its loaded flag for that ad zone; a zone
	/// without an active network is ignored.
	/// </summary>
	public	void	CancelAdLoad(AdGameZoneSet adGameZoneSet, AdZoneSet adZoneSet)
	{
		if( ActiveNetworkMap[adGameZoneSet] == null)
		{
			return;
		}

		this.ActiveNetworkMap[adGameZoneSet].CancelAdLoad(adZoneSet);
	}
	
	/// <summary>
	/// Forwards to the active network, which clears only its shown flag for that ad zone.
	/// </summary>
	public	void	CancelAdShow(AdGameZoneSet adGameZoneSet, AdZoneSet adZoneSet)
	{
		if( ActiveNetworkMap[adGameZoneSet] == null)
		{
			return;
		}

		this.ActiveNetworkMap[adGameZoneSet].CancelAdShow(adZoneSet);
	}
	
	/// <summary>
	/// Null when the zone has no active network or that network has no settings for adZoneSet.
	/// </summary>
	public	NetworkZoneConfigs	GetAdNetworkConfiguration(AdGameZoneSet adGameZoneSet, AdZoneSet adZoneSet)
	{
		if( ActiveNetworkMap[adGameZoneSet] == null)
		{
			return null;
		}

		return ActiveNetworkMap[adGameZoneSet].GetAdConfiguration(adZoneSet);
	}
	
	/// <summary>
	/// Reads NetworkMap directly, so it works before any LoadAd but throws for a zone with no
	/// registered network; because the list was grouped by AdGameZone, the first network in it is
	/// the one restored.
	/// </summary>
	public	void	RestoreAudio(AdGameZoneSet adGameZoneSet)
	{
		foreach(AdvertisementNetwork network in this.NetworkMap[adGameZoneSet])
		{
			if (network.AdGameZone.Equals(adGameZoneSet))
			{
				network.RestoreAudio();
				
				return;
			}
		}
	}

	/// <summary>
	/// Restores every network regardless of zone; each one ignores the call unless it saved a
	/// volume when muting.
	/// </summary>
	public	void	RestoreAudio()
	{
		foreach(AdvertisementNetwork network in adGameZoneNetworks)
		{
			network.RestoreAudio();
		}
	}

	#endregion
	#region Network

	/// <summary>
	/// Seven fixed zones start with no active network; any other zone gets a key only when LoadAd
	/// writes one.
	/// </summary>
	private void	CreateActiveNetworkMap()
	{
		this.activeNetworkMap = new Dictionary<AdGameZoneSet, AdvertisementNetwork>();
		
		this.activeNetworkMap.Add( AdGameZoneSet.None, null);
		
		this.activeNetworkMap.Add( AdGameZoneSet.TestInterstitial, null);
		this.activeNetworkMap.Add( AdGameZoneSet.TestVideoReward, null);
		
		this.activeNetworkMap.Add( AdGameZoneSet.LoadingFront, null);
		this.activeNetworkMap.Add( AdGameZoneSet.LoadingBack, null);
		this.activeNetworkMap.Add( AdGameZoneSet.Recharge, null);
		this.activeNetworkMap.Add( AdGameZoneSet.LoadingRetry, null);
	}

	/// <summary>
	/// Registration order in adGameZoneNetworks is kept within each list, which decides which
	/// network LoadAd picks when two share a type.
	/// </summary>
	private void	CreateNetworkMap()
	{ 
		this.networkMap = new Dictionary<AdGameZoneSet, List<AdvertisementNetwork>>();
		
		// construct network per game zone map
		// each network can manage multiple ad zones
		foreach(AdvertisementNetwork network in adGameZoneNetworks)
		{ 
			if(this.networkMap.ContainsKey(network.AdGameZone))
			{
				this.networkMap[network.AdGameZone].Add(network);
			}
			else
			{
				List<AdvertisementNetwork> newList = new List<AdvertisementNetwork>();
				
				newList.Add(network);
				
				this.networkMap.Add(network.AdGameZone, newList);
			}
		}
	}

	#endregion

	#region Ad Network Events

	/// <summary>
	/// EndListeningToNetworkEvents must remove these same four handlers.
	/// </summary>
	private void	BeginListeningToNetworkEvents(AdvertisementNetwork network)
	{	
		network.InterstitialDidLoad += InterstitialLoaded;
		network.InterstitialDidShow += InterstitialShown;
		network.InterstitialDidDismiss += InterstitialDismissed;
		network.InterstitialDidRaiseError += InterstitialRaisedError;
	}
	
	/// <summary>
	/// Re-raises a network's load event with this controller added as first argument; the other
	/// three forwarders work the same way for show, dismiss and error.
	/// </summary>
	public	void	InterstitialLoaded(AdvertisementNetwork sender, AdZoneSet adZoneSet)
	{
		EventUtilities.NotifyAction<AdvertisementController, AdvertisementNetwork, AdZoneSet>(InterstitialDidLoad, this, sender, adZoneSet);
	}

	public	void	InterstitialShown(AdvertisementNetwork sender, AdZoneSet adZoneSet)
	{
		EventUtilities.NotifyAction<AdvertisementController, AdvertisementNetwork, AdZoneSet>(InterstitialDidShow, this, sender, adZoneSet);
	}

	public	void	InterstitialDismissed(AdvertisementNetwork sender, AdZoneSet adZoneSet)
	{
		EventUtilities.NotifyAction<AdvertisementController, AdvertisementNetwork, AdZoneSet>(InterstitialDidDismiss, this, sender, adZoneSet);
	}

	public	void	InterstitialRaisedError(AdvertisementNetwork sender, AdZoneSet adZoneSet)
	{
		EventUtilities.NotifyAction<AdvertisementController, AdvertisementNetwork, AdZoneSet>(InterstitialDidRaiseError, this, sender, adZoneSet);
	}
	
	private void	EndListeningToNetworkEvents(AdvertisementNetwork network)
	{
		network.InterstitialDidLoad -= InterstitialLoaded;
		network.InterstitialDidShow -= InterstitialShown;
		network.InterstitialDidDismiss -= InterstitialDismissed;
		network.InterstitialDidRaiseError -= InterstitialRaisedError;
	}

	#endregion
}
