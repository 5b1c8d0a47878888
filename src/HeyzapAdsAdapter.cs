/*
 * Wraps the Heyzap SDK as a persistent singleton and turns its display callbacks into four typed
 * events keyed by AdZoneSet. Awake starts the SDK and registers one callback for interstitial,
 * video and incentivized ads. That callback looks up the ad tag in a table of lowercased AdZoneSet
 * names and the state string in a table of handlers, and drops the callback when either is
 * unknown. Each handler logs and, except for clicks, raises the load, show, dismiss or error event
 * with this adapter and the ad zone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Heyzap;

/// <summary>
/// HeyzapAdsAdapter serves as a wrapper for Heyzap features.
/// </summary>
public class HeyzapAdsAdapter : MonoBehaviour
{
  /// <summary>
  /// Prefab name that SingletonUtility.LoadSingleton uses on first access of SharedAdapter.
  /// </summary>
  const string                                          SharedAdapterPrefabName = "HeyzapAdsAdapter";
  static HeyzapAdsAdapter                               sharedAdapter           = null;

  /// <summary>
  /// Both tables are built on first use through the AdZoneTags and AdStateChangeHandlers
  /// properties.
  /// </summary>
  Dictionary<string, AdZoneSet>                         adZoneTags              = null;
  Dictionary<string, Action<AdZoneSet>>                 adStateChangeHandlers   = null;

  #region Events
  /// <summary>
  /// Raised with this adapter as sender; incentivized completion is reported through
  /// InterstitialDidDismiss and incentivized failure through InterstitialDidRaiseError.
  /// </summary>
  public Action<HeyzapAdsAdapter, AdZoneSet>            InterstitialDidLoad     = null;
  public Action<HeyzapAdsAdapter, AdZoneSet>            InterstitialDidShow     = null;
  public Action<HeyzapAdsAdapter, AdZoneSet>            InterstitialDidDismiss  = null;
  public Action<HeyzapAdsAdapter, AdZoneSet>            InterstitialDidRaiseError = null;
  #endregion

  #region Properties
  public  static  bool                                  SharedAdapterCreated    { get { return sharedAdapter != null; } }
  /// <summary>
  /// Loads the singleton when none exists yet; SharedAdapterCreated checks without loading.
  /// </summary>
  public  static  HeyzapAdsAdapter                      SharedAdapter           { get { if (!SharedAdapterCreated) sharedAdapter = SingletonUtility.LoadSingleton<HeyzapAdsAdapter>(SharedAdapterPrefabName); return sharedAdapter; } }
  Dictionary<string, AdZoneSet>                         AdZoneTags              { get { return adZoneTags ?? (adZoneTags = CreateAdZoneTags()); } }
  Dictionary<string, Action<AdZoneSet>>                 AdStateChangeHandlers   { get { return adStateChangeHandlers ?? (adStateChangeHandlers = CreateAdStateChangeHandlers()); } }
  #endregion

  #region Fields
  /// <summary>
  /// Keys are lowercased enum names, such as "interstitialfront" for AdZoneSet.InterstitialFront,
  /// matching the lowercased tag in HeyzapAdStateChanged; only these six zones can be reported.
  /// </summary>
  Dictionary<string, AdZoneSet>                         CreateAdZoneTags()
  {
    return new Dictionary<string, AdZoneSet>
    {
      { AdZoneSet.InterstitialBack.ToString().ToLower(), AdZoneSet.InterstitialBack },
      { AdZoneSet.InterstitialFront.ToString().ToLower(), AdZoneSet.InterstitialFront },
      { AdZoneSet.VideoRetry.ToString().ToLower(), AdZoneSet.VideoRetry },
      { AdZoneSet.VideoReward.ToString().ToLower(), AdZoneSet.VideoReward },
      { AdZoneSet.TestInterstitial.ToString().ToLower(), AdZoneSet.TestInterstitial },
      { AdZoneSet.TestVideoReward.ToString().ToLower(), AdZoneSet.TestVideoReward }
    };
  }

  /// <summary>
  /// State strings must match exactly, since HeyzapAdStateChanged does not lowercase adState; any
  /// other state is dropped.
  /// </summary>
  Dictionary<string, Action<AdZoneSet>>                 CreateAdStateChangeHandlers()
  {
    return new Dictionary<string, Action<AdZoneSet>>
    {
      //Interstitial and Rewarded video
      { "show", HeyzapAdShown },
      { "hide", HeyzapAdHidden },
      { "click", HeyzapAdClicked },
      { "failed", HeyzapAdFailed },
      
      //Preload triggers
      { "available", HeyzapAdFetchSucceeded },
      { "fetch_failed", HeyzapAdFetchFailed },
      
      //Rewarded Video
      { "incentivized_result_complete", HeyzapAdIncentivizedSucceeded },
      { "incentivized_result_incomplete", HeyzapAdIncentivizedFailed },
    };
  }
  #endregion

  #region MonoBehaviour
  /// <summary>
  /// Keeps the adapter alive across scene loads so its registered listeners stay valid.
  /// </summary>
  public void Awake()
  {
    DontDestroyOnLoad(gameObject);

    // By starting Heyzap we initilize the Heyzap sdk. This should only be called once. After that it does nothing.
    // The first parameter is the Heyzap publisher id. The second holds the start flags.
    HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 1);
    
    // One shared callback serves all three ad types, so the tag, not the ad type, decides the
    // zone.
    HZInterstitialAd.SetDisplayListener(HeyzapAdStateChanged);
    HZVideoAd.SetDisplayListener(HeyzapAdStateChanged);
    HZIncentivizedAd.SetDisplayListener(HeyzapAdStateChanged);
  }
  #endregion

  #region Event Methods
  /// <summary>
  /// Example: ("available", "InterstitialFront") lowercases the tag to "interstitialfront",
  /// resolves to AdZoneSet.InterstitialFront, selects HeyzapAdFetchSucceeded and raises
  /// InterstitialDidLoad. A null or empty argument, an unknown tag or an unknown state returns
  /// without any event.
  /// </summary>
  private void  HeyzapAdStateChanged(string adState, string adTag)
  {
    AdZoneSet adZone;
    Action<AdZoneSet> handler;

    if (string.IsNullOrEmpty(adState) ||
         string.IsNullOrEmpty(adTag) ||
        !AdZoneTags.TryGetValue(adTag.ToLower(), out adZone) ||
        !AdStateChangeHandlers.TryGetValue(adState, out handler))
    {
      return;
    }

    handler(adZone);
  }

  private void  HeyzapAdShown(AdZoneSet adZoneSet)
  {
    DebugLog.Log(name + ".HeyzapAdShown(" + adZoneSet + ")");
    EventUtilities.NotifyAction<HeyzapAdsAdapter, AdZoneSet>(InterstitialDidShow, this, adZoneSet);
  }

  private void  HeyzapAdHidden(AdZoneSet adZoneSet)
  {
    DebugLog.Log(name + ".HeyzapAdHidden(" + adZoneSet + ")");
    EventUtilities.NotifyAction<HeyzapAdsAdapter, AdZoneSet>(InterstitialDidDismiss, this, adZoneSet);
  }

  /// <summary>
  /// Only logs; no event is raised for clicks.
  /// </summary>
  private void  HeyzapAdClicked(AdZoneSet adZoneSet)
  {
    DebugLog.Log(name + ".HeyzapAdClicked(" + adZoneSet + ")");
  }

  private void  HeyzapAdFailed(AdZoneSet adZoneSet)
  {
    DebugLog.Log(name + ".HeyzapAdFailed(" + adZoneSet + ")");
    EventUtilities.NotifyAction<HeyzapAdsAdapter, AdZoneSet>(InterstitialDidRaiseError, this, adZoneSet);
  }

  private void  HeyzapAdFetchSucceeded(AdZoneSet adZoneSet)
  {
    DebugLog.Log(name + ".HeyzapAdFetchSucceeded(" + adZoneSet + ")");
    EventUtilities.NotifyAction<HeyzapAdsAdapter, AdZoneSet>(InterstitialDidLoad, this, adZoneSet);
  }

  /// <summary>
  /// Fetch failures and display failures both land on InterstitialDidRaiseError, so listeners can't
  /// tell them apart by event.
  /// </summary>
  private void  HeyzapAdFetchFailed(AdZoneSet adZoneSet)
  {
    DebugLog.Log(name + ".HeyzapAdFetchFailed(" + adZoneSet + ")");
    EventUtilities.NotifyAction<HeyzapAdsAdapter, AdZoneSet>(InterstitialDidRaiseError, this, adZoneSet);
  }

  /// <summary>
  /// Completed rewarded views report as a dismissal, so InterstitialDidDismiss carries both
  /// ordinary hides and completed rewards.
  /// </summary>
  private void  HeyzapAdIncentivizedSucceeded(AdZoneSet adZoneSet)
  {
    //When the event is incentivized_result_complete, reward the user.
    DebugLog.Log(name + ".HeyzapAdIncentivizedSucceeded(" + adZoneSet + ")");
    EventUtilities.NotifyAction<HeyzapAdsAdapter, AdZoneSet>(InterstitialDidDismiss, this, adZoneSet);
  }

  private void  HeyzapAdIncentivizedFailed(AdZoneSet adZoneSet)
  {
    DebugLog.Log(name + ".HeyzapAdIncentivizedFailed(" + adZoneSet + ")");
    EventUtilities.NotifyAction<HeyzapAdsAdapter, AdZoneSet>(InterstitialDidRaiseError, this, adZoneSet);
  }
  #endregion

  #region Public Methods

  /// <summary>
  /// Forwards to Heyzap's mediation test suite.
  /// </summary>
  public void ShowMediationTestSuite()
  {
    HeyzapAds.ShowMediationTestSuite ();
  }
  #endregion
}
