/*
 * Shows a spinning loading icon while it starts the game's singleton services in a fixed order,
 * loads the main menu scene asynchronously and then hands control to the menu's controller.
 * OnEnable starts the icon spin and schedules InitializeComponents after a delay, which runs
 * LoadMainMenu as a coroutine. LoadMainMenu waits on each service's IsInitialized flag before
 * moving on, optionally shows and later cancels a loading interstitial, then starts the menu
 * components and hides the loading UI. Work flagged by isInitialLoading runs only on the first
 * load: save data checks, push tags, analytics and validation or update popups.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

#region MainMenuLoader.cs - Class Description
/*
Class to load content before the main menu screen is shown
*/
#endregion

/// <summary>
/// Main menu loader.
/// </summary>
public class MainMenuLoader : MonoBehaviour
{
#region Members
    [SerializeField] private UIRoot uiRootLoading;
    /// <summary>
    /// Seconds before InitializeComponents runs, counted from each OnEnable.
    /// </summary>
    [SerializeField] private float initialDelay;
    [SerializeField] private float startMainMenuDelay;
    [SerializeField] private string mainMenuTag;
    [SerializeField] private UISprite loadingIcon;
    [SerializeField] private bool isAdZone;
    /// <summary>
    /// When true, LoadMainMenu also does the first-launch-only steps: save data setup, push tags,
    /// analytics events and the validation or update popups.
    /// </summary>
    [SerializeField] private bool isInitialLoading;
    private MainMenuController mainMenuController;
    /// <summary>
    /// Upper bound, in unscaled seconds, on how long loading waits for the interstitial to close.
    /// </summary>
    private float adsTimeoutDuration = 30.0f;
    private Coroutine rotateLoadingIconRoutine;
#endregion

#region Unity Lifecycle
    public void OnEnable()
    {
        // Cleared so nothing uses the controller from a previous load before LoadMainMenu finds
        // the new one.
        mainMenuController = null;

        uiRootLoading.gameObject.SetActive(true);
        loadingIcon.enabled = true;
        // Stops any earlier spin first, so re-enabling never leaves two routines rotating the icon
        // at double speed.
        if(rotateLoadingIconRoutine != null)
        {
            StopCoroutine(rotateLoadingIconRoutine);
        }
        rotateLoadingIconRoutine = StartCoroutine(RotateLoadingIcon());

        // Cancelling before scheduling means enabling again within initialDelay still yields only
        // one pending call.
        CancelInvoke("InitializeComponents");
        Invoke("InitializeComponents", initialDelay);
    }

    public void OnDisable()
    {
        // Only the pending Invoke is cancelled here; coroutines are not stopped by this method.
        CancelInvoke("InitializeComponents");
    }
#endregion

#region Initialization
    private void InitializeComponents()
    {
        StartCoroutine(LoadMainMenu());
    }
#endregion

private IEnumerator RotateLoadingIcon()
	{
        // Endless by design; the handle in rotateLoadingIconRoutine is the only way it ends.
        while(true)
        {
            loadingIcon.transform.Rotate(new Vector3(0.0f, 0.0f, 5.0f));
            // Yielding 0 waits one frame, so the icon turns 5 degrees per frame, about 300 degrees
            // per second at 60 frames per second.
            yield return 0;
        }
	}

	private IEnumerator LoadMainMenu()
    {
        if(isInitialLoading)
        {
            // Client Save Data first 
            PlayerPrefsUtilities.SerializedSaveVersion = PlayerPrefsUtilities.GetInt("SaveDataVersion", GameConstants.MainConstants.SaveDataVersionValue);
            GameCenterCoordinator.MainCoordinator.Initialize();
            // Keeps waiting until Game Center is both initialized and logged in, but a failed
            // authentication ends the wait so loading can go on offline.
            while ((!GameCenterCoordinator.MainCoordinator.IsInitialized || !GameCenterCoordinator.MainCoordinator.IsLoggedIn) &&
                   !GameCenterCoordinator.MainCoordinator.AuthenticationFailed)
            {
                yield return 0;
            }
            // Runs only after the login wait, since it follows the authentication outcome.
            PlayerPrefsUtilities.CheckSaveDataAuthority();
           
            // Also ends on authentication failure, so the save data may still be uninitialized
            // when this loop exits.
            while(!PlayerPrefsUtilities.IsInitialized && !GameCenterCoordinator.MainCoordinator.AuthenticationFailed)
            {
                yield return 0;
            }
            // The old value was read into SerializedSaveVersion above, before this write replaces
            // it with the current version.
            PlayerPrefsUtilities.SetInt("SaveDataVersion", GameConstants.MainConstants.SaveDataVersionValue);
            PlayerPrefsUtilities.SetInt("SoundOnOff", 1);
            // Written only when absent, so a stored pitch value is kept across launches.
            if(! PlayerPrefsUtilities.HasKey("NeutralPitchAngle"))
            {
                PlayerPrefsUtilities.SetFloat("NeutralPitchAngle", GameConstants.MainConstants.NeutralPitchAngleValue);
            }
            //- Client Save Data first 
        }
        
        NativeToolkitManager.SharedManager.Initialize();
        MissionBuildingController.MainController.Initialize();
        // Only MissionBuildingController is awaited here; NativeToolkitManager is checked later in
        // the combined wait.
        while(!MissionBuildingController.MainController.IsInitialized)
        {
            yield return 0;
        }
        
        // Loading bundle content first
        RemoteConfiguration.MainController.Initialize();
        while(!RemoteConfiguration.MainController.IsInitialized)
        {
            yield return 0;
        }
        //- Loading bundle content first

        PlayerStatisticsController.MainController.Initialize();
        MissionPackStatisticsController.MainController.Initialize();
        // One frame passes before the next group starts.
        yield return 0;

        // To make sure missions are available before calling game thrive controler
        GameThriveController.MainController.Initialize();
        AchievementCenter.MainController.Initialize();
        AnalyticsController.MainController.Initialize();
        AdvertisementController.MainController.Initialize();
        GameCenterCoordinator.MainCoordinator.Initialize();
        GameplayLoader.MainLoader.Initialize();
        SocialNetworkingController.MainController.Initialize();
        yield return 0;

        // To consume pending purchases first and to make sure everything is inizialized and sent to the server
        ContentUnlockController.MainController.Initialize();
        ContentStoreCoordinator.SharedCoordinator.Initialize();

        // Polls once per frame until every service started above reports ready; there is no
        // timeout, so one service that never initializes stalls loading.
        while(!PlayerStatisticsController.MainController.IsInitialized ||
            !MissionPackStatisticsController.MainController.IsInitialized ||
            !GameThriveController.MainController.IsInitialized ||
            !AchievementCenter.MainController.IsInitialized ||
            !AnalyticsController.MainController.IsInitialized ||
            !AdvertisementController.MainController.IsInitialized ||
            !GameCenterCoordinator.MainCoordinator.IsInitialized ||
            !NativeToolkitManager.SharedManager.IsInitialized ||
            !GameplayLoader.MainLoader.IsInitialized ||
            !SocialNetworkingController.MainController.IsInitialized ||
            !ContentUnlockController.MainController.IsInitialized ||
            !ContentStoreCoordinator.SharedCoordinator.IsInitialized)
        {
            yield return 0;
        }
        
        // Runs after the wait because it reads player statistics and remote configuration values.
        CheckRatingReset();
        // Zones are set before any ad is shown so the loader reports the front placement for this
        // screen.
        GameplayLoader.MainLoader.AdGameZoneSet = AdGameZoneSet.LoadingFront;
        GameplayLoader.MainLoader.AdZoneSet = AdZoneSet.InterstitialFront;
        if(isAdZone && ShouldDisplayAds())
        {
            // Needed for dfp breaking scenes with pre-rendering
            yield return new WaitForSeconds(0.5f);
            DisplayAd();
        }
        // The deadline starts here, after any ad request; for example, at an unscaled time of 12.0
        // it is 42.0.
        float adsTimeoutTimestap = Time.unscaledTime + adsTimeoutDuration;
        
        if(isInitialLoading)
        {
            SocialNetworkingController.MainController.GetMayday2PageLiked();
            GameThriveController.MainController.SendTag(GameThriveTagSet.Language, LocalizationUtilities.LocalizationLanguage);
            PlayerLevelSet playerLevel = PlayerStatisticsController.MainController.GetPlayerLevel(0);
            GameThriveController.MainController.SendTag(GameThriveTagSet.Level, playerLevel);
            GameThriveController.MainController.SendTag(GameThriveTagSet.IDFA, NativeToolkitManager.SharedManager.GetIDFA());
            PlayerPrefsUtilities.SetInt("LandingsElapsedToExtraMission", 0);
        }
        
        // loading the scene async for wp8 compatibility
        AsyncOperation asyncMainMenu = SceneManager.LoadSceneAsync(GameConstants.MainConstants.MainMenuSceneName, LoadSceneMode.Single);
        // Checked once per frame until the scene has fully loaded.
        while(!asyncMainMenu.isDone)
        {
            yield return 0;
        }
        // scene loaded async

        GameObject mainMenuGameObject = GameObject.FindGameObjectWithTag(mainMenuTag);
        // Resets the found root to the origin with no rotation and unit scale.
        mainMenuGameObject.name = "Main Menu - UI Root";
        mainMenuGameObject.transform.position = Vector3.zero;
        mainMenuGameObject.transform.rotation = Quaternion.identity;
        mainMenuGameObject.transform.localScale = Vector3.one;
        mainMenuController = FindObjectOfType<MainMenuController>();
        
        // WaitForSeconds uses scaled time, unlike the unscaled ad deadline.
        yield return new WaitForSeconds(startMainMenuDelay);
        
        // Without a controller, all of the menu start-up below is skipped: the loading UI stays
        // active and the icon keeps spinning, and only AdsDisabled is reset.
        if(mainMenuController != null)
        {
            GameplayStatusController.MainController.ResetStatus();
            yield return 0;
            
            // Wait until the loading add is closed before continue
            InterstitialPlacementSet placement = RemoteConfiguration.MainController.InterstitialPlacement;
            // Only the back and both placements use the loading-back interstitial that this loop
            // watches.
            bool isAdPlacement = placement.Equals(InterstitialPlacementSet.back) || placement.Equals(InterstitialPlacementSet.both);
            if(isAdZone && isAdPlacement)
            {
                // block loading until ad is closed
                while(true)
                {
                    NetworkZoneConfigs networkConfigs = AdvertisementController.MainController.GetAdNetworkConfiguration(AdGameZoneSet.LoadingBack, AdZoneSet.InterstitialBack);
                            DebugLog.Log("MainMenuLoader Coroutine networkConfigs.adShown " + (networkConfigs == null ? "(networkConfigs == null) false" : networkConfigs.adShown.ToString()));
                    bool isTimeout = Time.unscaledTime >= adsTimeoutTimestap;
                    // Ends the wait when no configuration exists, the ad is no longer shown, or
                    // the 30 second deadline passes, whichever comes first.
                    if(networkConfigs == null || !networkConfigs.adShown || isTimeout)
                    {
                        break;
                    }
                    yield return 0;
                }

                yield return new WaitForSeconds(0.1f);

                // finishes the ad, restore audio and other
                CancelAd();
            }
            
            // Components start while the loading UI is still up; LateStartControlledComponents
            // runs only after the validation wait and after the icon is hidden.
            mainMenuController.StartControlledComponents();
            yield return 0;

            // Only the first load waits for purchase validation to finish.
            while(ContentUnlockController.MainController.WaitingForValidation && isInitialLoading)
            {
                yield return 0;
            }
            if(rotateLoadingIconRoutine != null)
            {
                StopCoroutine(rotateLoadingIconRoutine);
                // Nulling the handle keeps a later OnEnable from stopping a routine that is
                // already finished.
                rotateLoadingIconRoutine = null;
            }
            loadingIcon.enabled = false;

            mainMenuController.LateStartControlledComponents();

            uiRootLoading.gameObject.SetActive(false);

            if(isInitialLoading)
            {
                // saving virtual gd as config version
                string className = ContentStoreCoordinator.SharedCoordinator.IsStoreInitialized ? RemoteConfiguration.MainController.ConfigVersion : "real_offline";
                AnalyticsController analyticsController = AnalyticsController.MainController;
                analyticsController.NotifyAnalyticEvent(AnalyticsMainEventSet.MainMenu, AnalyticsMinorMainMenuEventSet.Config, className);
                
                // completed landings in a particular ranges
                PlayerStatistics statistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
                analyticsController.NotifyCompletedLandingsDimension(statistics.TotalMissions);
            }

            // A validation error takes precedence, so at most one popup is shown and neither is
            // shown on later loads.
            if(ContentUnlockController.MainController.AnyValidationErrorRaised && isInitialLoading)
            {
                mainMenuController.ShowValidationError(isInitialLoading);
            }
            else if(RemoteConfiguration.MainController.UpdateAvailable && isInitialLoading)
            {
                mainMenuController.ShowVersionUpdatePopup();
            }
        }

        // Reached on every path through the coroutine, including when no menu controller was
        // found.
        GameplayLoader.MainLoader.AdsDisabled = false;
    }
#region Rating
    /// <summary>
    /// Resets the rating state when the stored build differs from the running one. On first launch
    /// the stored value defaults to an empty string, so any non-empty build such as "1.2" differs:
    /// the rated flag becomes 0, the next prompt threshold comes from remote configuration and the
    /// landings baseline is set to the missions passed so far.
    /// </summary>
    private void CheckRatingReset()
    {
        string build = NativeToolkitManager.SharedManager.GetBuildVersion();
        string oldBuild = PlayerPrefsUtilities.GetString("RatingBuildVersion", string.Empty);

        int totalMissions = PlayerStatisticsController.MainController.GetPlayerStatistics(0).MissionsPassed;

        if(!oldBuild.Equals(build))
        {
            PlayerPrefsUtilities.SetString("RatingBuildVersion", build);
            PlayerPrefsUtilities.SetInt("RatingBuildRated", 0);
            
            PlayerPrefsUtilities.SetInt("RatingNextRateLandings", RemoteConfiguration.MainController.NextRateLandings);
            PlayerPrefsUtilities.SetInt("RatingLastRateLandings", totalMissions);
        }
    }
#endregion

#region Advertisement Handling
    /// <summary>
    /// Shows the loading-back interstitial only for the back or both placement; any other placement
    /// shows nothing.
    /// </summary>
    private void DisplayAd()
    {
        InterstitialPlacementSet placement = RemoteConfiguration.MainController.InterstitialPlacement;
        if(placement.Equals(InterstitialPlacementSet.back) || placement.Equals(InterstitialPlacementSet.both))
        {
            AdvertisementController.MainController.ShowAd(AdGameZoneSet.LoadingBack, AdZoneSet.InterstitialBack);
        }
    }

    /// <summary>
    /// Cancels both loading and showing before restoring audio; nothing happens unless the
    /// placement is back or both.
    /// </summary>
    private void CancelAd()
    {
        InterstitialPlacementSet placement = RemoteConfiguration.MainController.InterstitialPlacement;
        if(placement.Equals(InterstitialPlacementSet.back) || placement.Equals(InterstitialPlacementSet.both))
        {
            AdvertisementController advertisementController = AdvertisementController.MainController;
            advertisementController.CancelAdLoad(AdGameZoneSet.LoadingBack, AdZoneSet.InterstitialBack);
            advertisementController.CancelAdShow(AdGameZoneSet.LoadingBack, AdZoneSet.InterstitialBack);
            advertisementController.RestoreAudio();
        }
    }

    private bool IsAdShown()
    {
        InterstitialPlacementSet placement = RemoteConfiguration.MainController.InterstitialPlacement;
        if(placement.Equals(InterstitialPlacementSet.back) || placement.Equals(InterstitialPlacementSet.both))
        {
            bool adShown = AdvertisementController.MainController.IsAdShown(AdGameZoneSet.LoadingBack, AdZoneSet.InterstitialBack);
            return adShown;
        }
        return false;
    }

    /// <summary>
    /// All three must hold: ads not disabled by the gameplay loader, the loading-back interstitial
    /// already loaded, and the current remote configuration allowing ads.
    /// </summary>
    private bool ShouldDisplayAds()
    {
        return !GameplayLoader.MainLoader.AdsDisabled &&
            AdvertisementController.MainController.IsAdLoaded(AdGameZoneSet.LoadingBack, AdZoneSet.InterstitialBack) &&
            RemoteConfiguration.MainController.CurrentConfig.ShouldDisplayAds();
    }
#endregion
}
