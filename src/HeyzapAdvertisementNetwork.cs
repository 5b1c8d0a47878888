/*
 * Connects the Heyzap SDK to the AdvertisementNetwork base. Each zone set is routed through one of
 * two lazily built tables, either to the interstitial calls or to the incentivized-video calls,
 * and the zone's lower-cased enum name is used as the SDK tag. LoadAd and ShowAd check the base's
 * AdZoneMap and loaded state before they dispatch. Callbacks from the shared HeyzapAdsAdapter then
 * update the base's per-zone state, mute or restore audio, and re-raise the matching events.
 * Subscriptions are added in BeginListeningToNetworkEvents and removed in
 * EndListeningToNetworEvents.
 */
using System.Collections.Generic;
using System;
using Heyzap;

public class HeyzapAdvertisementNetwork : AdvertisementNetwork
{
    /// <summary>
    /// Zone-to-action tables for fetching and showing. Each stays null until its property is first
    /// read.
    /// </summary>
    Dictionary<AdZoneSet, Action<AdZoneSet>> loadAdHandlers;
    Dictionary<AdZoneSet, Action<AdZoneSet>> showAdHandlers;

    #region Properties

    Dictionary<AdZoneSet, Action<AdZoneSet>> LoadAdHandlers
    {
        get
        {
            // The ??= pattern builds the table once, on first access, and later reads return the
            // same instance.
            return loadAdHandlers ?? (loadAdHandlers = CreateLoadAdHandlers());
        }
    }

    /// <summary>
    /// Any zone set missing from this table is silently skipped by LoadAd, even if it is in
    /// AdZoneMap.
    /// </summary>
    Dictionary<AdZoneSet, Action<AdZoneSet>> CreateLoadAdHandlers()
    {
        return new Dictionary<AdZoneSet, Action<AdZoneSet>>()
        {
            {AdZoneSet.InterstitialBack, LoadIntersitialAd},
            {AdZoneSet.InterstitialFront, LoadIntersitialAd},
            {AdZoneSet.TestInterstitial, LoadIntersitialAd},
            {AdZoneSet.TestVideoReward, LoadVideoAd},
            {AdZoneSet.VideoReward, LoadVideoAd},
            {AdZoneSet.VideoRetry, LoadVideoAd},
        };
    }

    Dictionary<AdZoneSet, Action<AdZoneSet>> ShowAdHandlers
    {
        get
        {
            return showAdHandlers ?? (showAdHandlers = CreateShowAdHandlers());
        }
    }

    Dictionary<AdZoneSet, Action<AdZoneSet>> CreateShowAdHandlers()
    {
        return new Dictionary<AdZoneSet, Action<AdZoneSet>>()
        {
            {AdZoneSet.InterstitialBack, ShowIntersitialAd},
            {AdZoneSet.InterstitialFront, ShowIntersitialAd},
            {AdZoneSet.TestInterstitial, ShowIntersitialAd},
            {AdZoneSet.TestVideoReward, ShowVideoAd},
            {AdZoneSet.VideoReward, ShowVideoAd},
            {AdZoneSet.VideoRetry, ShowVideoAd},
        };
    }

    #endregion Properties

    #region Actions

    /// <summary>
    /// The ad is fetched only when all three checks pass: the zone is configured, it is not already
    /// loaded, and it has a handler. base.LoadAd runs before the SDK fetch starts.
    /// </summary>
    public override void LoadAd(AdZoneSet adZoneSet)
    {
        Action<AdZoneSet> loadAdHandler;
        if (AdZoneMap.ContainsKey(adZoneSet) && !IsAdLoaded(adZoneSet) &&
            LoadAdHandlers.TryGetValue(adZoneSet, out loadAdHandler))
        {
            base.LoadAd(adZoneSet);
            loadAdHandler(adZoneSet);
        }
    }

    void LoadIntersitialAd(AdZoneSet adZoneSet)
    {
        DebugLog.Log(this.name + ".LoadIntersitialAd(" + adZoneSet + ")");

        // The tag is the lower-cased enum name, so AdZoneSet.InterstitialFront fetches with the
        // tag "interstitialfront".
        HZInterstitialAd.Fetch(adZoneSet.ToString().ToLower());
    }

    void LoadVideoAd(AdZoneSet adZoneSet)
    {
        DebugLog.Log(this.name + ".LoadVideoAd(" + adZoneSet + ")");
        
        HZIncentivizedAd.Fetch(adZoneSet.ToString().ToLower());
    }

    public override void ShowAd(AdZoneSet adZoneSet)
    {
        // This runs on every call, even when the checks below stop anything from being shown.
        base.ShowAd(adZoneSet);

        NetworkZoneConfigs network;
        Action<AdZoneSet> showAdHandler;
        // Showing depends on the zone's adLoaded flag in AdZoneMap, which
        // HeyzapAdsInterstitialDidLoad sets through SetAdLoaded.
        if (AdZoneMap.TryGetValue(adZoneSet, out network) && network.adLoaded &&
            ShowAdHandlers.TryGetValue(adZoneSet, out showAdHandler))
        {
            showAdHandler(adZoneSet);
        }
    }

    void ShowIntersitialAd(AdZoneSet adZoneSet)
    {
        DebugLog.Log(this.name + ".ShowIntersitialAd(" + adZoneSet + ")");

        // The tag is built the same way as in LoadIntersitialAd, so the show request names the
        // zone that was fetched.
        var showOptions = new HZShowOptions()
        {
            Tag = adZoneSet.ToString().ToLower(),
        };
        HZInterstitialAd.ShowWithOptions(showOptions);
    }


    void ShowVideoAd(AdZoneSet adZoneSet)
    {
        DebugLog.Log(this.name + ".ShowVideoAd(" + adZoneSet + ")");
        // AdZoneSet.VideoReward gives the tag "videoreward", which matches the tag LoadVideoAd
        // fetched with.
        var showOptions = new HZIncentivizedShowOptions()
        {
            Tag = adZoneSet.ToString().ToLower(),
        };
        HZIncentivizedAd.ShowWithOptions(showOptions);
    }

    #endregion Actions

    #region Hooks

    /// <summary>
    /// Each zone-config hook returns a config that sets only its own zone.
    /// </summary>
    protected override NetworkZoneConfigs CreateInterstitialFrontZoneConfigs()
    {
        return new NetworkZoneConfigs()
        {
            adZone = AdZoneSet.InterstitialFront,
        };
    }

    protected override NetworkZoneConfigs CreateInterstitialBackZoneConfigs()
    {
        return new NetworkZoneConfigs()
        {
            adZone = AdZoneSet.InterstitialBack,
        };
    }

    protected override NetworkZoneConfigs CreateVideoRewardZoneConfigs()
    {
        return new NetworkZoneConfigs()
        {
            adZone = AdZoneSet.VideoReward,
        };
    }

    protected override NetworkZoneConfigs CreateVideoRetryZoneConfigs()
    {
        return new NetworkZoneConfigs()
        {
            adZone = AdZoneSet.VideoRetry,
        };
    }

    /// <summary>
    /// The base subscribes first, and then the four adapter events are attached to this instance.
    /// </summary>
    protected override void BeginListeningToNetworkEvents()
    {
        base.BeginListeningToNetworkEvents();

        HeyzapAdsAdapter adsAdapter = HeyzapAdsAdapter.SharedAdapter;
        adsAdapter.InterstitialDidDismiss += HeyzapAdsInterstitialDidDismiss;
        adsAdapter.InterstitialDidLoad += HeyzapAdsInterstitialDidLoad;
        adsAdapter.InterstitialDidRaiseError += HeyzapAdsInterstitialDidRaiseError;
        adsAdapter.InterstitialDidShow += HeyzapAdsInterstitialDidShow;
    }

    void HeyzapAdsInterstitialDidShow(HeyzapAdsAdapter adsAdapter, AdZoneSet adZoneSet)
    {
        // Events for zones this network has not configured are ignored, so no state, audio or
        // event change happens for them.
        if (!AdZoneMap.ContainsKey(adZoneSet))
        {
            return;
        }
        DebugLog.Log(this.name + ".HeyzapAdShown(" + adZoneSet + "), adGameZone " + AdGameZone);
        SetAdShown(adZoneSet);
        // Audio muted here is restored by the dismiss or error handler.
        MuteAudio();
        EventUtilities.NotifyAction(InterstitialDidShow, this, adZoneSet);
    }

    void HeyzapAdsInterstitialDidDismiss(HeyzapAdsAdapter adsAdapter, AdZoneSet adZoneSet)
    {
        if (!AdZoneMap.ContainsKey(adZoneSet))
        {
            return;
        }
        DebugLog.Log(this.name + ".HeyzapAdsInterstitialDidDismiss(" + adZoneSet + "), adGameZone " + AdGameZone);
        // Dismissal cancels both the load and show state for the zone, then restores the audio
        // muted in HeyzapAdsInterstitialDidShow.
        CancelAdLoad(adZoneSet);
        CancelAdShow(adZoneSet);
        RestoreAudio();
        EventUtilities.NotifyAction(InterstitialDidDismiss, this, adZoneSet);
    }

    void HeyzapAdsInterstitialDidLoad(HeyzapAdsAdapter adsAdapter, AdZoneSet adZoneSet)
    {
        if (!AdZoneMap.ContainsKey(adZoneSet))
        {
            return;
        }
        DebugLog.Log(this.name + ".HeyzapAdsInterstitialDidLoad(" + adZoneSet + "), adGameZone " + AdGameZone);
        // This sets the flag that ShowAd checks, which lets the zone be shown.
        SetAdLoaded(adZoneSet);
        EventUtilities.NotifyAction(InterstitialDidLoad, this, adZoneSet);
    }

    void HeyzapAdsInterstitialDidRaiseError(HeyzapAdsAdapter adsAdapter, AdZoneSet adZoneSet)
    {
        if (!AdZoneMap.ContainsKey(adZoneSet))
        {
            return;
        }
        DebugLog.Log(this.name + ".HeyzapAdsInterstitialDidRaiseError(" + adZoneSet + "), adGameZone " + AdGameZone);
        // Errors get the same cleanup as a dismissal, so a failed fetch or show does not leave the
        // zone marked loaded or audio muted.
        CancelAdLoad(adZoneSet);
        CancelAdShow(adZoneSet);
        RestoreAudio();
        EventUtilities.NotifyAction(InterstitialDidRaiseError, this, adZoneSet);
    }

    protected override void EndListeningToNetworEvents()
    {
        // Unsubscribing happens only when the shared adapter has already been created, and the
        // base teardown runs last, the reverse of the setup order.
        if (HeyzapAdsAdapter.SharedAdapterCreated)
        {
            HeyzapAdsAdapter adsAdapter = HeyzapAdsAdapter.SharedAdapter;
            adsAdapter.InterstitialDidDismiss -= HeyzapAdsInterstitialDidDismiss;
            adsAdapter.InterstitialDidLoad -= HeyzapAdsInterstitialDidLoad;
            adsAdapter.InterstitialDidRaiseError -= HeyzapAdsInterstitialDidRaiseError;
            adsAdapter.InterstitialDidShow -= HeyzapAdsInterstitialDidShow;
        }
        base.EndListeningToNetworEvents();
    }

    #endregion Hooks
}
