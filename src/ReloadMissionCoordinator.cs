using System;
using UnityEngine;

/// <summary>
/// Handles the display and behaviours of the mission reload popup.
/// </summary>
public class ReloadMissionCoordinator : MonoBehaviour
{
	#region Inspector variables

	// ReloadMissionController
	[SerializeField] private ReloadMissionUIController reloadMissionUIController;

	// Table translation
	[SerializeField] private string messageKey;
	[SerializeField] private string buyAllKey;
	[SerializeField] private string moreLandingsKey;
	[SerializeField] private string allLandingsKey;

	// Header Hostess translation
	[SerializeField] private string titleKey;
	[SerializeField] private string subtitle1Key;
	[SerializeField] private string subtitle2Key;

	// [ABTEST INTERNET_NOT_REACHABLE]
	[SerializeField] private InternetUnreachableUIController internetUnreachableHint;

	#endregion




	#region Private auto-init variables

	[SerializeField] private MainMenuUIController mainMenuUIController;

	private MissionPackSet missionPackSet;

	private bool popupOpened = false;
	private bool isSessionOpenedHere = false;

	[SerializeField] private ContentProductEntry contentProductEntry = null;
	private bool contentRefresh = false;

	private bool facebookLoginRetried = false;

	private float countdownVideoDuration = 30.0f;
	private bool countdownVideoStarted = false;
	private float countdownVideoTimestamp = 0.0f;

	// Analytics
	private AnalyticsMinorUnlockSceneryEventSet analyticsUnlockScenery;

	#endregion




	#region Public accessors

	// Header Hostess translation
	public string TitleKey {
		get { return titleKey; }
	}

	public string Subtitle1Key {
		get { return subtitle1Key; }
	}

	public string Subtitle2Key {
		get { return subtitle2Key; }
	}
	
	public InternetUnreachableUIController InternetUnreachableHint {
		get { return internetUnreachableHint; }
	}

	#endregion




	#region Auxiliary variables

	private bool IsLikeOnFacebookEnabled {
		get {
			// Facebook session is valid?
			bool isFacebookSessionValid = SocialNetworkingController.MainController.FacebookIsSessionValid();

			// Page liked on Facebook?
			bool isPageLiked = SocialNetworkingController.MainController.IsMayday2PageLiked;

			// Already claimed reward?
			bool hasClaimedReward = PlayerPrefsUtilities.GetInt("FacebookLikeReward", 0) > 0;

			// Liked?
			bool isFacebookEnabled = !hasClaimedReward && (!isFacebookSessionValid || !isPageLiked);

			// Recharge enabled?
			bool isFacebookRechargeEnabled = RemoteConfiguration.MainController.FacebookRecharge > 0;

			// Is version ready for Like On Facebook?
			bool isFacebookVersion = RemoteConfiguration.MainController.IsFacebookVersion;

			// Internet?
			return IsInternetReachable && isFacebookEnabled && isFacebookRechargeEnabled && isFacebookVersion;
		}
	}

	private bool IsVideoEnabled {
		get {
			// Get AD manager
			AdvertisementController adController = AdvertisementController.MainController;

			// Get remote configurations
			BusinessModelConfiguration currentConfig = RemoteConfiguration.MainController.CurrentConfig;

			// Fetch video from controller
			return IsInternetReachable && adController.IsAdLoaded(AdGameZoneSet.Recharge, AdZoneSet.VideoReward) && currentConfig.IsRechargeVideoAvailable;
		}
	}

	private MissionPackStatistics Statistics {
		get {
			// Není nastavené, vrať null a nedělej nic
			if (missionPackSet.Equals(MissionPackSet.None)) {
				return null;
			}

			// Získá statistiky z misionpacksetu
			return MissionPackStatisticsController.MainController.GetMissionPackStatisticsFromSet(missionPackSet);
		}
	}

	private bool IsInternetReachable {
		get {
			return ConnectionUtilities.IsStoreReachable();
		}
	}
	#endregion

    #region Instance methods

	public void OnDestroy() {
        // Stop listening to events
		EndListeningToPurchaseEvents();
		EndListeningToAdvertisementEvents();
		EndListeningToSocialEvents();
	}

	public void Update() {
		// Don't perform anything if it's not opened
		if (!popupOpened) {
			return;
		}

		// Update label with message (localization could change while it's open)
		UpdateMessage();

		// Check if we have received refresh event
		if (contentRefresh) {
			RefreshContentUI();
			contentRefresh = false;
		}

		// Update countdown video
		UpdateCountdownVideo();
	}

	public void OpenPopUp(MissionPackSet missionPack) {
        // Ensure child controller reference
        if (reloadMissionUIController == null) {
            return;
        }

		// Cancel any possible video timeout (it is triggered 3 seconds after receiving video load request, but the user might cancel the video loading AND purchase between the 3 seconds
		CancelInvoke("VideoTimeout");

		// Initialize variables
		missionPackSet = missionPack;
		analyticsUnlockScenery = AnalyticsMinorUnlockSceneryEventSet.None;
		contentRefresh = false;
		isSessionOpenedHere = false;

		// Reset Video coundtown display and state
        reloadMissionUIController.CountdownVideo.gameObject.SetActive(false);
		countdownVideoStarted = false;
		countdownVideoTimestamp = 0.0f;

        reloadMissionUIController.ButtonsBuyVidFb.SetActive(false);
        reloadMissionUIController.ButtonsBuyNVid.SetActive(false);
        reloadMissionUIController.ButtonsBuyNFb.SetActive(false);
        reloadMissionUIController.ButtonsBuy.SetActive(false);
        reloadMissionUIController.ButtonsBuyFbChange.SetActive(false);
        reloadMissionUIController.ButtonsBuyVidChange.SetActive(false);
        reloadMissionUIController.ButtonsBuyNChange.SetActive(false);

        reloadMissionUIController.ButtonsVidNFb.SetActive(false);
        reloadMissionUIController.ButtonsFb.SetActive(false);
        reloadMissionUIController.ButtonsVid.SetActive(false);

        reloadMissionUIController.ButtonsVidFbChange.SetActive(false);
        reloadMissionUIController.ButtonsFbNChange.SetActive(false);
        reloadMissionUIController.ButtonsVidNChange.SetActive(false);

        reloadMissionUIController.ButtonsChange.SetActive(false);

        // Get remote configs
		RemoteConfiguration remoteConfiguration = RemoteConfiguration.MainController;
		BusinessModelConfiguration currentConfig = remoteConfiguration.CurrentConfig;

		// Exit when received null configuration
		if (currentConfig == null) {
			return;
		}

		// Get buy, video like and change
		bool buy = currentConfig.IsRechargePurchaseAvailable;
		bool video = IsVideoEnabled;
		bool like = IsLikeOnFacebookEnabled;
		bool change = currentConfig.RechargeAirportChange > 0;

		// Toggle button states on their initial values
		SetupUIButtons(buy, video, like, change);

		// Activate UI Recharge Root
		reloadMissionUIController.UIReloadMissionsRoot.SetActive(true);

		// Deactivate Loading UI
		reloadMissionUIController.LoadingUI.SetActive(false);

		// [ABTEST INTERNET_NOT_REACHABLE] Unreachable
		if (RemoteConfiguration.MainController.ShouldCheckConnection && !ConnectionUtilities.IsInternetReachable() && RemoteConfiguration.MainController.CurrentConfig.ShouldDisplayAds()) {
			// R7: MOP-409: Set missionPackSet in poup before activating it
			InternetUnreachableHint.MissionPackSet = missionPack;

			// Subscribes a fresh delegate on every unreachable open. Removal by an equal delegate
			// in DeactivatePopup takes off one matching entry per call.
			InternetUnreachableHint.InternetReached += new Action<MissionPackSet>(DeactivatePopup);
			InternetUnreachableHint.gameObject.SetActive(true);

			return;
		}

		// Reset Hostess tween
		reloadMissionUIController.HostessTweenPosition.ResetToBeginning();
		reloadMissionUIController.HostessTweenAlpha.ResetToBeginning();

		// Reset balloon tween
		reloadMissionUIController.BalloonTweenPosition.ResetToBeginning();
		reloadMissionUIController.BalloonTweenAlpha.ResetToBeginning();

		// Activate opening tweens for Hostess and balloon
        reloadMissionUIController.HostessTweenPosition.PlayForward();
        reloadMissionUIController.HostessTweenAlpha.PlayForward();
        reloadMissionUIController.BalloonTweenPosition.PlayForward();
        reloadMissionUIController.BalloonTweenAlpha.PlayForward();

		// Ready content
		BeginListeningToContentStoreEvents();

		// Done
		popupOpened = true;

		// Fresh start => no retry attended
		facebookLoginRetried = false;

		// Analytics
		NotifyAnalyticsEvent(AnalyticsMinorUnlockSceneryPopupVersionEventSet.View);
	}

	/// <summary>
	/// Handler for the hint's InternetReached event. It detaches itself first so each reopen runs
	/// only once; OpenPopUp attaches it again if the connection drops again.
	/// </summary>
	private void DeactivatePopup(MissionPackSet missionPackSet) {
		// OFF Event
		InternetUnreachableHint.InternetReached -= new Action<MissionPackSet>(DeactivatePopup);
		// Desactiva hint
		InternetUnreachableHint.gameObject.SetActive(false);
		// R7: MOP-409 Reabrir el Popup
		OpenPopUp(missionPackSet);
	}

	private void SetupUIButtons(bool buy, bool video, bool like, bool change) {
        // Ensure child controller reference
        if (reloadMissionUIController == null) {
            return;
        }

        // Get flag
        bool flag = buy || like || video || change;

		// Show unlock landings label only if any offer is active
		reloadMissionUIController.UnlockLandingsLabel.gameObject.SetActive(flag);

		// Quit if nothing is active
		if (!flag) {
			return;
		}

		// Get Hash
		string hashKey = buy.ToString() + video.ToString() + like.ToString() + change.ToString();

		// Fetch Buttons Config from HashTable
		ReloadButtonConfig selectedConfig = reloadMissionUIController.ButtonsConfigs[hashKey];

		// Buy
		if (buy) {
			SetupBuyLabel(selectedConfig);
		}

		// Watch
		if (video) {
			SetupWatchLabel(selectedConfig.WatchLabel);
		}

		// Like
		if (like) {
			SetupLikeLabel(selectedConfig.LikeLabel);
		}

		// Activate Buttons
		selectedConfig.ButtonsGameObject.SetActive(true);

		// Analytics - Video, Like on Facebook, Change Airport buttons are analyzed
		analyticsUnlockScenery = selectedConfig.AnalyticsType;
	}

	private void UpdateMessage() {
		// Get remote configs
		RemoteConfiguration remoteConfiguration = RemoteConfiguration.MainController;
		BusinessModelConfiguration currentConfig = remoteConfiguration.CurrentConfig;

		if (currentConfig == null || reloadMissionUIController == null || reloadMissionUIController.NextLandingLabel == null) {
			return;
		}

		// Landing unlock countdown is enabled?
		reloadMissionUIController.NextLandingLabel.text = currentConfig.MissionUnlockCountdownEnabled ? GetNextLandingText() : string.Empty;
	}

	private string GetNextLandingText() {
		// Apply statistics
		MissionPackStatistics Stats = Statistics;

		// Check if we have recorded stats to check
		if (Stats == null) {
			return string.Empty;
		}

		// Calculate time remaining
		int remainingTimeInSeconds = 0;
		int remainingTimeInMinutes = 0;
		// Without a known app start time, no countdown can be computed. Both values stay 0 and the
		// offline text is shown instead.
		if (TimeRef.SharedRef.IsAppStartTimeSet) {
			// Calculate remaining time
			remainingTimeInSeconds = GetNextLandingRemainingTime(Stats.CountdownStartTime, Stats.LandingsUnlocked, Stats.CountdownDuration);
			// Calculate minutes
			remainingTimeInMinutes = remainingTimeInSeconds / 60;
			// Remove the quantity of minutes from the remaining time
			remainingTimeInSeconds -= (remainingTimeInMinutes * 60);
		}

		// Write m:ss - second always must have two digits
		string countdown;
		if (TimeRef.SharedRef.IsAppStartTimeSet) {
			// {1:00} pads the seconds to two digits, so 5 minutes and 7 seconds shows as "5:07".
			countdown = string.Format("{0}:{1:00}", remainingTimeInMinutes, remainingTimeInSeconds);
		}
		else {
			// Initial state show offline information
			countdown = "[FF0000]"	+ Localization.Get("ScenerySelectionNextInOffline")	+ "[-]";
		}

		// Fetch message
		string localizedMessage = LocalizationUtilities.GetLocalizedString(messageKey);

		// Message
		localizedMessage = string.Format(localizedMessage, countdown);

		// Return it
		return "[000000]" + localizedMessage + "[-]";
	}

	private int GetNextLandingRemainingTime(DateTime countdownStartTime, int landingUnlockedPrev, int currentCountdownDuration) {
		// Get current config
		BusinessModelConfiguration currentConfig = RemoteConfiguration.MainController.CurrentConfig;

		// Check quickly
		if (currentConfig == null) {
			return 0;
		}

		// Get landings
		int maxLandings = currentConfig.GetLandingsMax(Statistics);

		// Get landings
		int unlockedLandings;
		int landingsTimeRemaining;
		int percentageComplete;
		currentConfig.GetLandingsAndRemainingTime(countdownStartTime, landingUnlockedPrev, currentCountdownDuration, maxLandings, out unlockedLandings, out landingsTimeRemaining, out percentageComplete);

		// If unlocked landings is already reached, return 0 and inform
		bool countdownCompleted = unlockedLandings >= maxLandings;
		landingsTimeRemaining = countdownCompleted ? 0 : landingsTimeRemaining;

		// Return remaining time
		return landingsTimeRemaining;
	}

    private void SetupBuyLabel(UILabel landingsLabel, UILabel priceLabel, UILabel thaiLeft, UILabel thaiRight) {
		// Get current config
		RemoteConfiguration remoteConfiguration = RemoteConfiguration.MainController;
		BusinessModelConfiguration currentConfig = remoteConfiguration.CurrentConfig;

		// Get message and fetch key
		string localizedLandingsMessage = LocalizationUtilities.GetLocalizedString(allLandingsKey);
		if (currentConfig == null || landingsLabel == null || priceLabel == null || thaiLeft == null || thaiRight == null || string.IsNullOrEmpty(localizedLandingsMessage)) {
			return;
		}

		// Partial recharge => Localized message and replacement message
		string localizedMoreLandingsMessage = LocalizationUtilities.GetLocalizedString(moreLandingsKey);
		// A full recharge keeps the "all landings" text. A partial one, or a missing "more
		// landings" translation, falls back to the same text with RechargePurchase filled in.
		if (!currentConfig.IsRechargePurchaseFull && !string.IsNullOrEmpty(localizedMoreLandingsMessage)) {
			// Amount
			int landings = currentConfig.RechargePurchase;
			// Final string
			localizedLandingsMessage = string.Format(localizedMoreLandingsMessage, landings);
		}

		// Build label and fix it
		landingsLabel.text = localizedLandingsMessage;

		// Check product info
		if (contentProductEntry == null) {
			return;
		}

		// Deactivate both Thai labels at first
		thaiLeft.gameObject.SetActive(false);
		thaiRight.gameObject.SetActive(false);
		priceLabel.gameObject.SetActive(false);

		// Taking care special rendering of buy prices used in Thailand
		ContentProductInfo productInfo = contentProductEntry.Info;

		// Price localization and fetch key
		string localizedBuyAllMessage = LocalizationUtilities.GetLocalizedString(buyAllKey);
		if (string.IsNullOrEmpty(localizedBuyAllMessage) || productInfo == null) {
			return;
		}

		// Build label and fix it
		string formattedPrice = productInfo == null ? string.Empty : productInfo.FormattedPrice;
		string localizedPriceMessage = string.Format(localizedBuyAllMessage, formattedPrice);
		priceLabel.text = localizedPriceMessage;
		// The price stays visible offline, but in the no-internet color. OnBuyButtonClicked
		// ignores taps while offline.
		priceLabel.color = IsInternetReachable ? Color.black : GameConstants.MainConstants.NoInternetLabelColor;

		// Show the price label, but in Thai split message and price into separate labels
		priceLabel.gameObject.SetActive(true);
		// In Thai, the message and the price go into two separate labels. The left label is
		// formatted with an empty price.
		if (LocalizationUtilities.IsThai) {
			// Adjust gameobject active
			priceLabel.gameObject.SetActive(false);
			thaiLeft.gameObject.SetActive(true);
			thaiRight.gameObject.SetActive(true);

			// Build string parts
			thaiLeft.text = string.Format(localizedBuyAllMessage, string.Empty);
			thaiLeft.color = IsInternetReachable ? Color.black : GameConstants.MainConstants.NoInternetLabelColor;
			thaiRight.text = formattedPrice;
			thaiRight.color = IsInternetReachable ? Color.black : GameConstants.MainConstants.NoInternetLabelColor;
		}
	}

	private void SetupLikeLabel(UILabel label) {
		// Get current config
		RemoteConfiguration remoteConfiguration = RemoteConfiguration.MainController;
		BusinessModelConfiguration currentConfig = remoteConfiguration.CurrentConfig;

		// Get key for message
		string localizedMoreLandingsMessage = LocalizationUtilities.GetLocalizedString(moreLandingsKey);
		if (string.IsNullOrEmpty(localizedMoreLandingsMessage) || label == null || currentConfig == null) {
			return;
		}

		// Replace value
		int landings = currentConfig.RechargeFacebook;
		localizedMoreLandingsMessage = string.Format(localizedMoreLandingsMessage, landings);

		// Build label
		label.text = localizedMoreLandingsMessage;
	}

	private void SetupWatchLabel(UILabel label) {
		// Get current config
		RemoteConfiguration remoteConfiguration = RemoteConfiguration.MainController;
		BusinessModelConfiguration currentConfig = remoteConfiguration.CurrentConfig;

		// Get key for message
		string localizedMoreLandingsMessage = LocalizationUtilities.GetLocalizedString(moreLandingsKey);
		if (string.IsNullOrEmpty(localizedMoreLandingsMessage) || label == null || currentConfig == null) {
			return;
		}

		// Replace value
		int landings = currentConfig.RechargeVideo;
		localizedMoreLandingsMessage = string.Format(localizedMoreLandingsMessage, landings);

		// Build label
		label.text = localizedMoreLandingsMessage;
	}

	private void ReloadMissions(int landingsRecharged) {
		DebugLog.ForceLog("M2 [ReloadMissionCoordinator]: ReloadMissions()");
		// No landings were recharged so get out of here
		if (landingsRecharged <= 0 || missionPackSet.Equals(MissionPackSet.None)) {
			DebugLog.ForceLog("M2 [ReloadMissionCoordinator]: landingsRecharged = " + landingsRecharged + ", missionpackset = " + missionPackSet.ToString());
			return;
		}

		// Load current statistics
		MissionPackStatistics statistics = MissionPackStatisticsController.MainController.GetMissionPackStatisticsFromSet(missionPackSet);

		// Add recharged to unlocked landings
		statistics.LandingsUnlocked = Mathf.Clamp(statistics.LandingsUnlocked + landingsRecharged, 0, int.MaxValue);

		// Update statistics
		MissionPackStatisticsController.MainController.UpdateStatisticsForMissionPack(statistics, missionPackSet);

		// Exit
		CloseUI(true);
	}

	/// <summary>
	/// rechargeCompleted chooses the next screen. True opens this pack's mission board; false
	/// returns to the pack selection. missionPackSet must still be set here, because it is reset
	/// only after navigation.
	/// </summary>
	private void CloseUI(bool rechargeCompleted) {
		// Done
		popupOpened = false;

        contentRefresh = false;

		// Cancel any possible video timeout (it is triggered 3 seconds after receiving video load request, but the user might cancel the video loading AND purchase between the 3 seconds
		CancelInvoke("VideoTimeout");
		EndListeningToContentStoreEvents();

		// Analytics
		analyticsUnlockScenery = AnalyticsMinorUnlockSceneryEventSet.None;

		// Just in case
		isSessionOpenedHere = false;

		// Stop listening to events
		EndListeningToPurchaseEvents();
		EndListeningToAdvertisementEvents();
		EndListeningToSocialEvents();

		if (reloadMissionUIController == null) {
			return;
		}

		// Reset Hostess tween
		reloadMissionUIController.HostessTweenPosition.ResetToBeginning();
		reloadMissionUIController.HostessTweenAlpha.ResetToBeginning();

		// Reset balloon tween
		reloadMissionUIController.BalloonTweenPosition.ResetToBeginning();
		reloadMissionUIController.BalloonTweenAlpha.ResetToBeginning();

		// Reset Buttons
		reloadMissionUIController.ButtonsBuyVidFb.SetActive(false);
		reloadMissionUIController.ButtonsBuyNVid.SetActive(false);
		reloadMissionUIController.ButtonsBuyNFb.SetActive(false);
		reloadMissionUIController.ButtonsBuy.SetActive(false);

		// Deactivate UI
		reloadMissionUIController.UIReloadMissionsRoot.SetActive(false);

		// Countdown video
        reloadMissionUIController.CountdownVideo.gameObject.SetActive(false);
		countdownVideoStarted = false;
		countdownVideoTimestamp = 0.0f;

		// Launch MissionBoard? (if recharge was completed)
		if (rechargeCompleted) {
			mainMenuUIController.OnMissionBoardButtonClicked(missionPackSet);
		} else {
			mainMenuUIController.OnMissionPackFromMissionBoardButtonClicked();
		}

		// Reset
		missionPackSet = MissionPackSet.None;
		// Fresh start
		facebookLoginRetried = false;
	}

	private void NotifyAnalyticsEvent(AnalyticsMinorUnlockSceneryPopupVersionEventSet analyticsUnlockSceneryPopupVersion)
	{
		// Only analyzed for PROMO version
		if (analyticsUnlockScenery.Equals(AnalyticsMinorUnlockSceneryEventSet.None)) {
			return;
		}

		// Notify analytics event
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.UnlockScenery, missionPackSet, analyticsUnlockScenery, analyticsUnlockSceneryPopupVersion);

		// Always register event 'AllPopUp'
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.UnlockScenery, missionPackSet, AnalyticsMinorUnlockSceneryEventSet.AllPopup, analyticsUnlockSceneryPopupVersion);
	}

	/// <summary>
	/// Runs 3 s after WatchVideo unless OnInterstitialShown or a close cancels it. It reopens the
	/// popup, which recomputes the available offers.
	/// </summary>
	public void VideoTimeout() {
        if (reloadMissionUIController == null) {
            return;
        }

		// Stop listening to events
		EndListeningToAdvertisementEvents();

		// Cancel video ad
		AdvertisementController.MainController.CancelAdLoad(AdGameZoneSet.Recharge, AdZoneSet.VideoReward);
		AdvertisementController.MainController.CancelAdShow(AdGameZoneSet.Recharge, AdZoneSet.VideoReward);

		// Display ReloadUI
		OpenPopUp(missionPackSet);

		// Deactivate loading
		reloadMissionUIController.LoadingUI.SetActive(false);
	}

	private void RefreshContentUI() {
        if (reloadMissionUIController == null) {
            return;
        }

		// Call all buttons
		SetupBuyLabel(reloadMissionUIController.BuyVidFbConfig);
		SetupBuyLabel(reloadMissionUIController.BuyFbConfig);
		SetupBuyLabel(reloadMissionUIController.BuyVidConfig);
		SetupBuyLabel(reloadMissionUIController.BuyConfig);
		SetupBuyLabel(reloadMissionUIController.BuyFbChangeConfig);
		SetupBuyLabel(reloadMissionUIController.BuyVidChangeConfig);
		SetupBuyLabel(reloadMissionUIController.BuyChangeConfig);
		SetupBuyLabel(reloadMissionUIController.VidFbConfig);
		SetupBuyLabel(reloadMissionUIController.FbConfig);
		SetupBuyLabel(reloadMissionUIController.VidConfig);
		SetupBuyLabel(reloadMissionUIController.VidFbChangeConfig);
		SetupBuyLabel(reloadMissionUIController.FbChangeConfig);
		SetupBuyLabel(reloadMissionUIController.VidChangeConfig);
		SetupBuyLabel(reloadMissionUIController.ChangeConfig);
	}

	private void SetupBuyLabel(ReloadButtonConfig reloadButtonConfig) {
		// Check state is right
		if (reloadButtonConfig == null || reloadButtonConfig.BuyLandingsLabel == null || reloadButtonConfig.BuyPriceLabel == null || reloadButtonConfig.BuyPriceLabelThaiLeft == null || reloadButtonConfig.BuyPriceLabelThaiRight == null) {
			return;
		}

		// Setup labels
		SetupBuyLabel(reloadButtonConfig.BuyLandingsLabel, reloadButtonConfig.BuyPriceLabel, reloadButtonConfig.BuyPriceLabelThaiLeft, reloadButtonConfig.BuyPriceLabelThaiRight);
	}

	/// <summary>
	/// The countdown uses unscaled time, so it keeps running while Time.timeScale is 0. After
	/// countdownVideoDuration seconds the reward is granted even if no dismiss event arrives.
	/// </summary>
	private void UpdateCountdownVideo() {
		// Don't perform on inactive countdown
		if (!countdownVideoStarted || reloadMissionUIController == null) {
			return;
		}

		// Get ellapsed time
		float ellapsedTime = Time.unscaledTime - countdownVideoTimestamp;

		// Get countdown
		float countdown = Mathf.Clamp((countdownVideoDuration - ellapsedTime), 0.0f, countdownVideoDuration);

		// Label
		reloadMissionUIController.CountdownVideo.text =  Mathf.FloorToInt(countdown).ToString();

		// Eventually
		if (ellapsedTime >= countdownVideoDuration) {
			// Boost video
			VideoWasWatched();
			// Muchísimo ojo - esto hay que reactivarlo porque en el beginvideoad suprimimos el audio
			AdvertisementController.MainController.RestoreAudio(AdGameZoneSet.Recharge);
		}
	}

	public void OnBuyButtonClicked() {
        if (!IsInternetReachable || contentProductEntry == null) {
			// Buying needs a reachable store, an initialized store with a product, and no purchase
			// already running.
			return;
		}

		// Sound
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, mainMenuUIController.UIAudioSource);

        // Get product
        ContentProductInfo productInfo = contentProductEntry.Info;

		// If purchase in progress or product not available, exit
		if (!ContentStoreCoordinator.SharedCoordinator.IsStoreInitialized || ContentStoreCoordinator.SharedCoordinator.PurchaseInProgress || productInfo == null) {
			// Exit
			return;
		}

		// Analytics
		NotifyAnalyticsEvent(AnalyticsMinorUnlockSceneryPopupVersionEventSet.Choose_All);

		// Activate loading UI
		reloadMissionUIController.LoadingUI.SetActive(true);

		// Listen to purchase events
		BeginListeningToPurchaseEvents();

		// Perform purchase
        ContentStoreCoordinator.SharedCoordinator.Purchase(productInfo);
    }

	public void OnVideoButtonClicked() {
		// Eventually if this was called from IAP Validation Enhancement, may be invoked twice on each purchase, fix
		CancelInvoke("WatchVideo");
		Invoke("WatchVideo", 0.1f);
	}

	private void WatchVideo() {
		if (reloadMissionUIController == null) {
			return;
		}

		// Start listening to events
		BeginListeningToAdvertisementEvents();

		// Play audio
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, mainMenuUIController.UIAudioSource);

		// Activate loading
		reloadMissionUIController.LoadingUI.SetActive(true);

		// Analytics
		NotifyAnalyticsEvent(AnalyticsMinorUnlockSceneryPopupVersionEventSet.Choose_Video);

		// Start video ad
		AdvertisementController.MainController.ShowAd(AdGameZoneSet.Recharge, AdZoneSet.VideoReward);

		// Call Timeout for video
		CancelInvoke("VideoTimeout");
		// Gives the ad 3 s to report being shown. Otherwise VideoTimeout cancels it and reopens
		// the popup.
		Invoke("VideoTimeout", 3.0f);
	}

	public void OnFacebookButtonClicked() {
        if (reloadMissionUIController == null) {
            return;
        }

		// Play audio
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, mainMenuUIController.UIAudioSource);

		// Activate loading
		reloadMissionUIController.LoadingUI.SetActive(true);

        // Analytics
        NotifyAnalyticsEvent(AnalyticsMinorUnlockSceneryPopupVersionEventSet.Choose_Facebook);

        // Perform login
		PerformFacebookLogin();
	}

	public void OnChangeAirportButtonClicked() {
		// Validate controller
		if (mainMenuUIController == null) {
			return;
		}

		// Play audio
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, mainMenuUIController.UIAudioSource);

		// Analytics
		NotifyAnalyticsEvent(AnalyticsMinorUnlockSceneryPopupVersionEventSet.Choose_ChangeAirport);

		// Close popup without opening missionboard or sceneryboard
		CloseUI(false);

		// Check if any mission pack can be purchased and open shop board
		if (IsAnyMissionPackPurchasable()) {
			// Notify to open shop board
			mainMenuUIController.NotifyOpenShopBoard();
		}
	}

	/// <summary>
	/// Performs a check if any mission pack can be purchased
	/// </summary>
	/// <returns>
	/// True if any mission pack can be purchased, false otherwise.
	/// </returns>
	private bool IsAnyMissionPackPurchasable()
	{
		// Check model
		return RemoteConfiguration.MainController.CurrentConfig.IsAnyMissionPackPurchasable;
	}

	private void PerformFacebookLogin() {
		// Listen to login events
		BeginListeningToSocialEvents();

		// Perform login
		SocialNetworkingController.MainController.FacebookLoginWithReadPermissions();
	}

	public void OnCloseButtonClicked() {
		// Play audio
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, mainMenuUIController.UIAudioSource);

		// Analytics
		NotifyAnalyticsEvent(AnalyticsMinorUnlockSceneryPopupVersionEventSet.Exit);

		// Exit and don't open missionboards etc
		CloseUI(false);
	}

	private void BeginListeningToContentStoreEvents() {
		ContentStoreCoordinator.SharedCoordinator.InitializationCompleted += new Action<ContentStoreCoordinator>(OnContentStoreInitializationCompleted);
	}

	public void OnContentStoreInitializationCompleted(ContentStoreCoordinator sender) {
		DebugLog.ForceLog("M2 [ReloadMissionsCoordinator]: OnContentStoreInitializationCompleted");

        // Delay the refresh by a second to protect against receiving an avalanche of events.
        CancelInvoke("SetContentNeedsRefresh");
        Invoke("SetContentNeedsRefresh", 1.0f);
	}

    private void SetContentNeedsRefresh() {
        contentRefresh = true;
    }

	private void EndListeningToContentStoreEvents() {
		if (ContentStoreCoordinator.IsSharedCoordinatorCreated) {
			ContentStoreCoordinator.SharedCoordinator.InitializationCompleted -= new Action<ContentStoreCoordinator>(OnContentStoreInitializationCompleted);
		}
	}

	private void BeginListeningToPurchaseEvents() {
		if (ContentStoreCoordinator.IsSharedCoordinatorCreated) {
			ContentStoreCoordinator.SharedCoordinator.PurchaseCompleted += new Action<ContentStoreCoordinator, ContentProductInfo, ContentStoreCoordinator.ValidationResult>(OnPurchaseCompleted);
			ContentStoreCoordinator.SharedCoordinator.ErrorRaised += new Action<ContentStoreCoordinator, string>(OnPurchaseErrorRaised);
		}
	}

	private void BeginListeningToAdvertisementEvents() {
        AdvertisementController.MainController.InterstitialDidShow += new Action<AdvertisementController, AdvertisementNetwork, AdZoneSet>(OnInterstitialShown);
		AdvertisementController.MainController.InterstitialDidDismiss += new Action<AdvertisementController, AdvertisementNetwork, AdZoneSet>(OnInterstitialDismissed);
		AdvertisementController.MainController.InterstitialDidRaiseError += new Action<AdvertisementController, AdvertisementNetwork, AdZoneSet>(OnInterstitialRaisedError);
    }

	private void BeginListeningToSocialEvents() {
		SocialNetworkingController.MainController.FacebookSessionDidOpen += new Action<SocialNetworkingController>(OnFacebookSessionOpened);
		SocialNetworkingController.MainController.FacebookPageLikedRequestDidComplete += new Action<SocialNetworkingController, bool>(OnFacebookPageLikedRequestCompleted);
		SocialNetworkingController.MainController.FacebookDidRaiseError += new Action<SocialNetworkingController, string>(OnFacebookRaisedError);
	}

	public void OnPurchaseCompleted(ContentStoreCoordinator sender, ContentProductInfo product, ContentStoreCoordinator.ValidationResult validationResult) {
		DebugLog.ForceLog("M2 [ReloadMissionsCoordinator]: OnPurchaseCompleted");

		// Stop listening to events
		EndListeningToPurchaseEvents();

		// Confirm purchase and add extra landings if necessary
		if (ContentUnlockController.MainController.HandleRechargeValidation(validationResult)) {
			// Analytics
			NotifyAnalyticsEvent(AnalyticsMinorUnlockSceneryPopupVersionEventSet.Buy_All);

			// Analytics
			AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.FirstTimeEvent, AnalyticsMinorFirstTimeEventEventSet.BuyRecharge);

			// Analytics
			AnalyticsController.MainController.NotifyAnalyticBusinessRechargeEvent(product.PriceCurrencyCode, product.PriceValue);

			// GameThrive Tag
			GameThriveController.MainController.SendTag(GameThriveTagSet.PurchaseRecharge);

			// Get remote configs
			RemoteConfiguration remoteConfiguration = RemoteConfiguration.MainController;
			BusinessModelConfiguration currentConfig = remoteConfiguration.CurrentConfig;

			// By default the purchase unlocks all countdown landings
			int landingsRecharged = currentConfig.RechargePurchase;

			// ABTEST swith:  PURCHASE_FULL_RECHARGE / PURCHASE_PARTIAL_RECHARGE
			if (currentConfig.IsRechargePurchaseFull) {
				// Calculate remaining landings by substracting from max purchase landings => missionPackSet
				// So landings recharged :
				// 1) Get statistics
				MissionPackStatistics statistics = MissionPackStatisticsController.MainController.GetMissionPackStatisticsFromSet(missionPackSet);

				// PURCHASE_FULL_RECHARGE => set unlocked landings to max
				landingsRecharged = currentConfig.GetRechargePurchaseLandingsFull(statistics) - statistics.LandingsUnlocked;
			}

			// Reload missions
			ReloadMissions(landingsRecharged);
		}

		// Deactivate loading
		reloadMissionUIController.LoadingUI.SetActive(false);
	}

	public void OnPurchaseErrorRaised(ContentStoreCoordinator sender, string error) {
        if (reloadMissionUIController == null) {
            return;
        }

		DebugLog.ForceLog("M2 [ReloadMissionsCoordinator]: OnPurchaseErrorRaised");

		// Stop listening to events
		EndListeningToPurchaseEvents();

		// Deactivate loading
		reloadMissionUIController.LoadingUI.SetActive(false);
	}

	public void OnFacebookSessionOpened(SocialNetworkingController sender) {
        if (sender == null) {
            return;
        }

		// Marks that the login came from this popup. The next page-liked result then opens the
		// like page instead of granting the reward.
		isSessionOpenedHere = true;
		sender.GetMayday2PageLiked();
	}

	private void OpenFacebookLikeWebPage() {
		NativeToolkitManager.SharedManager.FacebookLikePageDismissed += new Action<NativeToolkitManager>(OnFacebookLikePageDismissed);

		string title = LocalizationUtilities.GetLocalizedString(TitleKey) + " - " + LocalizationUtilities.GetLocalizedString(Subtitle2Key) + "\n\n";
		string message = title + LocalizationUtilities.GetLocalizedString("AirportTableFacebookLikePopUp");
		string description = LocalizationUtilities.GetLocalizedString("AirportTableRankPromotion");
		string rank = GetRankLocale();
		description = title + string.Format(description, rank);

		NativeToolkitManager.SharedManager.OpenFacebookLikeWebPage(message, description);
	}

	/// <summary>
	/// Gets the rank locale for user in Title case.
	/// </summary>
	/// <returns>
	/// The asset class name as string in Title case.
	/// </returns>
	private string GetRankLocale()
	{
		// Get user's player statistics
		PlayerStatistics playerStatistics =  PlayerStatisticsController.MainController.GetPlayerStatistics(0);

		// Search for rank name
		foreach (RankConfigs rankConfigs in GameConstants.MainConstants.RankConfigs) {
			if (playerStatistics.Class.Equals(rankConfigs.rankSet)) {
				// Return rank language translation
				return LocalizationUtilities.GetLocalizedString(rankConfigs.rankNameKey);
			}
		}

		// Invalid rank, return empty string
		return string.Empty;
	}

	public void OnFacebookLikePageDismissed(NativeToolkitManager sender) {
		SocialNetworkingController.MainController.GetMayday2PageLiked();
	}

	public void OnFacebookPageLikedRequestCompleted(SocialNetworkingController sender, bool like) {
		DebugLog.ForceLog("M2 [ReloadMissionsCoordinator]: OnFacebookPageLikedRequestCompleted like " + like);

		// Perform reload missions and close popup only when the session is not opened here
		if (isSessionOpenedHere) {
			DebugLog.ForceLog("M2 [ReloadMissionsCoordinator]: FB session is opened here");
			isSessionOpenedHere = false;
			OpenFacebookLikeWebPage();
			return;
		}

		// Done, get out
		EndListeningToSocialEvents();

		DebugLog.ForceLog("M2 [ReloadMissionsCoordinator]: Recharging mission from Facebook ");

		// Reload missions
		RechargeFromFacebookLike();

        if (reloadMissionUIController == null) {
            return;
        }

		// Deactivate loading
		reloadMissionUIController.LoadingUI.SetActive(false);
	}

	public void OnFacebookRaisedError(SocialNetworkingController sender, string error) {
		if (reloadMissionUIController == null) {
			return;
		}

        DebugLog.Log("ReloadMissionCoordinator OnFacebookRaisedError error " + error);

		// Done, get out
		EndListeningToSocialEvents();
		SocialNetworkingController.MainController.FacebookLogout();

		// Promising loading for a second try
		bool willShowLoading = false;

		// Retry login once to avoid a user seeing a failed login
		if (!facebookLoginRetried) {
			// First retry, remember to not retry again later
			facebookLoginRetried = true;
			// Promise loading as we are retrying login
			willShowLoading = true;

			PerformFacebookLogin();
		}

		// If there was an error while sessions were actually opened, just close it
		isSessionOpenedHere = false;

		// Loading UI?
		reloadMissionUIController.LoadingUI.SetActive(willShowLoading);
	}

	public void RechargeFromFacebookLike() {
		// Analytics
		NotifyAnalyticsEvent(AnalyticsMinorUnlockSceneryPopupVersionEventSet.Buy_Facebook);

		// Get number from remote configurations
		int landingsTotalRecharged = RemoteConfiguration.MainController.FacebookRecharge;

		// Reload missions
		ReloadMissions(landingsTotalRecharged);

		// Mark Facebook recharge as activated
		PlayerPrefsUtilities.SetInt("FacebookLikeReward", 1);
	}

	public void OnInterstitialShown(AdvertisementController sender, AdvertisementNetwork network, AdZoneSet adZoneSet) {
        if (reloadMissionUIController == null) {
            return;
        }

		// Cancel any possible video timeout (it is triggered 3 seconds after receiving video load request, but the user might cancel the video loading AND purchase between the 3 seconds
		CancelInvoke("VideoTimeout");

        // Show countdown
        reloadMissionUIController.CountdownVideo.gameObject.SetActive(true);

		// Markers
		countdownVideoStarted = true;
		countdownVideoTimestamp = Time.unscaledTime;
	}

	public void OnInterstitialDismissed(AdvertisementController sender, AdvertisementNetwork network, AdZoneSet adZoneSet) {
		VideoWasWatched();
	}

	private void VideoWasWatched() {
		DebugLog.ForceLog("M2 [(MOPUB) ReloadMissionController]: VideoWasWatched()");
		// Ensure child controller reference
		if (reloadMissionUIController == null) {
			DebugLog.ForceLog("M2 [(MOPUB) ReloadMissionController]: reloadMissionUIController was null!");
			return;
		}

		// Stop listening to events
		EndListeningToAdvertisementEvents();

		// Stop countdown
		countdownVideoStarted = false;

		// Recharge (marks it only if it's FIRST video)
		RechargeFromAds();

		// Deactivate loading
		reloadMissionUIController.LoadingUI.SetActive(false);
	}

	private void RechargeFromAds() {
		DebugLog.ForceLog("M2 [(MOPUB) ReloadMissionCoordinator]: RechargeFromAds()");

		// Analytics
		NotifyAnalyticsEvent(AnalyticsMinorUnlockSceneryPopupVersionEventSet.Buy_Video);

		// Increase number of video counter by 1
		int videoRechargeCount = PlayerPrefsUtilities.GetInt("VideoRechargeCount", 0) + 1;
		PlayerPrefsUtilities.SetInt("VideoRechargeCount", videoRechargeCount);

		// Get number from remote configurations
		int landingsTotalRecharged = RemoteConfiguration.MainController.CurrentConfig.RechargeVideo;

		// Reload missions
		ReloadMissions(landingsTotalRecharged);
	}

	public void OnInterstitialRaisedError(AdvertisementController sender, AdvertisementNetwork network, AdZoneSet adZoneSet) {
        // Ensure child controller reference
        // Ignore other AdZoneSets (Sceneries and Defrost use Interstitial too but they are positive in the other)
        if (reloadMissionUIController == null || !adZoneSet.Equals(AdZoneSet.VideoReward)) {
            return;
        }

		DebugLog.ForceLog("M2 [ReloadMissionCoordinator]: OnInterstitialRaisedError()");

		// Stop listening to events
		EndListeningToAdvertisementEvents();

		// Stop countdown
		countdownVideoStarted = false;

		// Deactivate loading
		reloadMissionUIController.LoadingUI.SetActive(false);
	}

	private void EndListeningToSocialEvents()
    {
		if (SocialNetworkingController.IsCreated) {
			SocialNetworkingController.MainController.FacebookSessionDidOpen -= new Action<SocialNetworkingController>(OnFacebookSessionOpened);
			SocialNetworkingController.MainController.FacebookPageLikedRequestDidComplete -= new Action<SocialNetworkingController, bool>(OnFacebookPageLikedRequestCompleted);
			SocialNetworkingController.MainController.FacebookDidRaiseError -= new Action<SocialNetworkingController, string>(OnFacebookRaisedError);
		}
		
		if (NativeToolkitManager.SharedManagerCreated) {
			NativeToolkitManager.SharedManager.FacebookLikePageDismissed -= new Action<NativeToolkitManager>(OnFacebookLikePageDismissed);
		}
	}

	private void EndListeningToAdvertisementEvents()
    {
        if (!AdvertisementController.IsCreated) {
            return;
        }

		AdvertisementController.MainController.InterstitialDidShow -= new Action<AdvertisementController, AdvertisementNetwork, AdZoneSet>(OnInterstitialShown);
		AdvertisementController.MainController.InterstitialDidDismiss -= new Action<AdvertisementController, AdvertisementNetwork, AdZoneSet>(OnInterstitialDismissed);
		AdvertisementController.MainController.InterstitialDidRaiseError -= new Action<AdvertisementController, AdvertisementNetwork, AdZoneSet>(OnInterstitialRaisedError);
	}

	private void EndListeningToPurchaseEvents()
    {
		if (!ContentStoreCoordinator.IsSharedCoordinatorCreated) {
			return;
		}

		ContentStoreCoordinator.SharedCoordinator.PurchaseCompleted -= new Action<ContentStoreCoordinator, ContentProductInfo, ContentStoreCoordinator.ValidationResult>(OnPurchaseCompleted);
		ContentStoreCoordinator.SharedCoordinator.ErrorRaised -= new Action<ContentStoreCoordinator, string>(OnPurchaseErrorRaised);
	}

    #endregion
}
