/*
 * Base component for one ad network serving one game zone: it keeps a per-ad-zone table of
 * settings with loaded and shown flags, while subclasses fill in the actual loading and showing.
 * The table is built lazily from six overridable factory methods; any that returns null leaves
 * that ad zone out, and every lookup then treats it as not loaded, not shown and without settings.
 * The protected SetAdLoaded and SetAdShown are what turn the flags on, and the public cancel
 * methods turn them off. It can also mute the global audio volume and later put it back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AdvertisementNetwork is responsible to provide support to interact with ad networks to provide interstitial adds.
/// </summary>
public class AdvertisementNetwork : MonoBehaviour 
{
	/// <summary>
	/// AdvertisementController subscribes to all four in SetupNetworks and re-raises them as its
	/// own events.
	/// </summary>
	public Action< AdvertisementNetwork, AdZoneSet > InterstitialDidLoad = null;
	public Action< AdvertisementNetwork, AdZoneSet > InterstitialDidShow = null;
	public Action< AdvertisementNetwork, AdZoneSet > InterstitialDidDismiss = null;
	public Action< AdvertisementNetwork, AdZoneSet > InterstitialDidRaiseError = null;

	/// <summary>
	/// Network type compared against the remote configuration's choice in
	/// AdvertisementController.LoadAd.
	/// </summary>
	[SerializeField]
	private AdNetworkSet		adNetwork	= AdNetworkSet.none;
	
	/// <summary>
	/// Game zone under which AdvertisementController groups this network.
	/// </summary>
	[SerializeField]
	private AdGameZoneSet		adGameZone	= AdGameZoneSet.LoadingFront;

	private Dictionary<AdZoneSet, NetworkZoneConfigs>	adZoneMap		= null;
	
	/// <summary>
	/// Volume saved by MuteAudio; zero means there is nothing to restore.
	/// </summary>
	private float	lastAudioVolume			= 0.0f;

	#region Network
	
	public AdNetworkSet AdNetwork
	{
		get { return adNetwork; }
	}
	
	public AdGameZoneSet AdGameZone
	{
		get { return adGameZone; }
	}
	
	/// <summary>
	/// Built once on first access from six zone factories; a factory returning null keeps that zone
	/// out of the map.
	/// </summary>
	protected Dictionary<AdZoneSet, NetworkZoneConfigs>	AdZoneMap
	{
		get
		{
			if(this.adZoneMap == null)
			{
				this.adZoneMap = new Dictionary<AdZoneSet, NetworkZoneConfigs>();
				
				NetworkZoneConfigs testInterstitialZoneConfigs = CreateTestInterstitialZoneConfigs();
				
				if(testInterstitialZoneConfigs != null)
				{
					this.adZoneMap.Add(AdZoneSet.TestInterstitial, testInterstitialZoneConfigs);
				}
				
				NetworkZoneConfigs testVideoRewardZoneConfigs = CreateTestVideoRewardZoneConfigs();
				
				if(testVideoRewardZoneConfigs != null)
				{
					this.adZoneMap.Add(AdZoneSet.TestVideoReward, testVideoRewardZoneConfigs);
				}
				
				NetworkZoneConfigs interstitialFrontZoneConfigs = CreateInterstitialFrontZoneConfigs();
				
				if (interstitialFrontZoneConfigs != null)
				{
					this.adZoneMap.Add(AdZoneSet.InterstitialFront, interstitialFrontZoneConfigs);
				}
				
				NetworkZoneConfigs interstitialBackZoneConfigs = CreateInterstitialBackZoneConfigs();
				
				if (interstitialBackZoneConfigs != null)
				{
					this.adZoneMap.Add(AdZoneSet.InterstitialBack, interstitialBackZoneConfigs);
				}
				
				NetworkZoneConfigs videoRewardZoneConfigs = CreateVideoRewardZoneConfigs();
				
				if (videoRewardZoneConfigs != null)
				{
					this.adZoneMap.Add(AdZoneSet.VideoReward, videoRewardZoneConfigs);
				}

				NetworkZoneConfigs videoRetryZoneConfigs = CreateVideoRetryZoneConfigs();
				
				if (videoRetryZoneConfigs != null)
				{
					this.adZoneMap.Add(AdZoneSet.VideoRetry, videoRetryZoneConfigs);
				}
			}
			
			return adZoneMap;
		}
	}

	/// <summary>
	/// Clears every zone's flags and the saved volume, then calls the overridable
	/// BeginListeningToNetworkEvents hook.
	/// </summary>
	public virtual void SetupNetwork()
	{		
		this.lastAudioVolume = 0.0f;
		
		foreach (AdZoneSet adZoneSet in this.AdZoneMap.Keys)
		{
			this.AdZoneMap[adZoneSet].adLoaded	= false;
			this.AdZoneMap[adZoneSet].adShown	= false;
		}

		this.BeginListeningToNetworkEvents();
	}

	public virtual void EndNetwork()
	{
		this.EndListeningToNetworEvents();
	}
	
	/// <summary>
	/// The base version only logs; a subclass overrides it to request an ad.
	/// </summary>
	public virtual void LoadAd(AdZoneSet adZoneSet)
	{
		DebugLog.ForceLog("M2 [AdvertisementNetwork]: LoadAd adZoneSet " + adZoneSet + " name " + name);
	}
	
	public virtual void ShowAd(AdZoneSet adZoneSet)
	{
		DebugLog.ForceLog("M2 [AdvertisementNetwork]: ShowAd adZoneSet " + adZoneSet);
	}
	
	public virtual void ShowLoadedAd()
	{
		DebugLog.ForceLog("M2 [AdvertisementNetwork]: ShowLoadedAd");
	}
	
	/// <summary>
	/// Unknown ad zones are ignored; only the loaded flag changes, and the shown flag stays as it
	/// was.
	/// </summary>
	public	void	CancelAdLoad(AdZoneSet adZoneSet)
	{
		DebugLog.ForceLog("M2 [AdvertisementNetwork]: CancelAdLoad adZoneSet " + adZoneSet);
		
		NetworkZoneConfigs networkZoneConfigs;

		if(this.AdZoneMap.TryGetValue(adZoneSet, out networkZoneConfigs))
		{
			networkZoneConfigs.adLoaded = false;
		}
	}

	public	void	CancelAdShow(AdZoneSet adZoneSet)
	{
		DebugLog.ForceLog("M2 [AdvertisementNetwork]: CancelAdShow adZoneSet " + adZoneSet);

		NetworkZoneConfigs networkZoneConfigs;
		
		if(this.AdZoneMap.TryGetValue(adZoneSet, out networkZoneConfigs))
		{
			networkZoneConfigs.adShown = false;
		}
	}

	/// <summary>
	/// Loaded and shown stay exclusive: a fresh load clears shown and SetAdShown clears loaded, so
	/// a shown ad has to be loaded again before IsAdLoaded reports true.
	/// </summary>
	protected	void	SetAdLoaded(AdZoneSet adZoneSet)
	{
		DebugLog.ForceLog("M2 [AdvertisementNetwork]: SetAdLoaded");

		NetworkZoneConfigs networkZoneConfigs;
		
		if(this.AdZoneMap.TryGetValue(adZoneSet, out networkZoneConfigs))
		{
			networkZoneConfigs.adLoaded = true;
			networkZoneConfigs.adShown = false;
		}
	}

	protected	void	SetAdShown(AdZoneSet adZoneSet)
	{
		DebugLog.ForceLog("M2 [AdvertisementNetwork]: SetAdShown");

		NetworkZoneConfigs networkZoneConfigs;
		
		if(this.AdZoneMap.TryGetValue(adZoneSet, out networkZoneConfigs))
		{
			networkZoneConfigs.adLoaded = false;
			networkZoneConfigs.adShown = true;
		}
	}

	public	bool	IsAdShown(AdZoneSet adZoneSet)
	{
		NetworkZoneConfigs networkZoneConfigs;
		
		if(this.AdZoneMap.TryGetValue(adZoneSet, out networkZoneConfigs))
		{
			return networkZoneConfigs.adShown;
		}
		
		return false;
	}

	/// <summary>
	/// False for an ad zone absent from the map.
	/// </summary>
	public	bool	IsAdLoaded(AdZoneSet adZoneSet)
	{ 
		DebugLog.ForceLog("M2 [AdvertisementNetwork]: IsAdLoaded adZoneSet " + adZoneSet.ToString() + " " + name);
		
		NetworkZoneConfigs networkZoneConfigs;
		
		if(this.AdZoneMap.TryGetValue(adZoneSet, out networkZoneConfigs))
		{
			DebugLog.ForceLog("M2 [AdvertisementNetwork]: IsAdLoaded " + networkZoneConfigs.adLoaded);
			return networkZoneConfigs.adLoaded;
		}

		DebugLog.ForceLog("M2 [AdvertisementNetwork]: IsAdLoaded false");
		return false;
	}

	public	NetworkZoneConfigs	GetAdConfiguration(AdZoneSet adZoneSet)
	{		
		NetworkZoneConfigs networkZoneConfigs;
		
		if(this.AdZoneMap.TryGetValue(adZoneSet, out networkZoneConfigs))
		{
			return networkZoneConfigs;
		}
		
		return null;
	}
	
	/// <summary>
	/// Example: at volume 0.8 it saves 0.8 and sets 0; a second call sees 0 and returns, so the
	/// saved 0.8 survives. When the volume is already about 0, nothing is saved and a later
	/// RestoreAudio does nothing.
	/// </summary>
	public	void	MuteAudio()
	{
		if (Mathf.Approximately(0.0f, AudioController.MainController.Volume))
		{				
			return;
		}

		lastAudioVolume = AudioController.MainController.Volume;
		AudioController.MainController.Volume = 0.0f;
	}

	/// <summary>
	/// Puts the saved volume back once and clears it, so repeated calls after a single mute restore
	/// only once.
	/// </summary>
	public	void	RestoreAudio()
	{
		if (Mathf.Approximately(0.0f, lastAudioVolume))
		{
			return;
		}

		AudioController.MainController.Volume = lastAudioVolume;
		lastAudioVolume = 0.0f;
	}

	/// <summary>
	/// Chooses the tablet or phone ID by the device type NativeToolkitManager reports; a null
	/// config yields an empty string.
	/// </summary>
	protected	string	GetZoneIDByDeviceType(NetworkZoneConfigs zoneConfigs)
	{
		if (zoneConfigs == null)
		{
			return string.Empty;
		}
		
		bool isTabletDevice = NativeToolkitManager.SharedManager.DeviceTypeIsTablet();
		string key = isTabletDevice ? zoneConfigs.tabletID : zoneConfigs.phoneID;
		
		return key;
	}

	#endregion

	/// <summary>
	/// Each default factory returns null so its ad zone is left out; subclasses override the ones
	/// they support.
	/// </summary>
	protected virtual NetworkZoneConfigs	CreateTestInterstitialZoneConfigs()
	{
		return null;
	}

	protected virtual NetworkZoneConfigs	CreateTestVideoRewardZoneConfigs()
	{
		return null;
	}

	protected virtual NetworkZoneConfigs	CreateInterstitialFrontZoneConfigs()
	{	
		return null;
	}
	
	protected virtual NetworkZoneConfigs	CreateInterstitialBackZoneConfigs()
	{	
		return null;
	}
	
	protected virtual NetworkZoneConfigs	CreateVideoRewardZoneConfigs()
	{
		return null;
	}
	
	protected virtual NetworkZoneConfigs	CreateVideoRetryZoneConfigs()
	{
		return null;
	}

	/// <summary>
	/// Empty hooks called from SetupNetwork and EndNetwork.
	/// </summary>
	protected virtual void	BeginListeningToNetworkEvents()
	{
	}

	protected virtual void	EndListeningToNetworEvents()
	{
	}
}

/// <summary>
/// Per-ad-zone settings, serializable so they can be set in the inspector; the two flags are
/// runtime state that SetupNetwork resets.
/// </summary>
[Serializable]
public class NetworkZoneConfigs
{
	public AdZoneSet	adZone;
	
	public string		phoneID;
	public string		tabletID;
	
	public bool			adLoaded;
	public bool			adShown;
}
