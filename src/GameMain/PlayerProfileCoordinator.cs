/*
 * Drives the pilot profile board of the main menu. It fills the career statistics labels and shows
 * one flight license at a time from the constant license ordering. Each license gets one of three
 * views: unlocked, locked with a store purchase offered, or locked with a play shortcut. Opening
 * the board (raised by the main menu controller) picks the focused license, draws it and
 * subscribes to the shared store coordinator; closing unsubscribes. The forward and backward
 * buttons move the shared licenseIndex and redraw. A purchase started from the buy button shows a
 * loading overlay that the store's completion or error handler hides, and store initialization
 * sets a flag that Update consumes to redraw the focused license once.
 */
using GameMain;
using UnityEngine;

namespace GameMain
{
	/// <summary>
	/// Player profile coordinator.
	/// This class handles all the player profile functionality and issues using it, showing and validating licenses with instructions from the store, unlocking and handling each license route.
	/// </summary>
	public class PlayerProfileCoordinator : LifecycleHandler
	{

		#region Properties
        
        // The player profile ui controller of the game.
        [SerializeField]
        private PlayerProfileUIController playerProfileUIController = null;

		// The main menu ui controller of the game.
		[SerializeField]
		private MainMenuUIController mainMenuUIController = null;
	    
		// The shop ui controller of the game.
		[SerializeField]
		private ShopUICoordinator shopUICoordinator = null;

        // Purchase error ui.
        [SerializeField]
        private UIWidget purchaseErrorUI = null;
	    
		// Controls wether the board is already opened.
		private bool opened = false;
        
        // Controls if the license content should be refreshed.
        private bool contentRefresh = false;
        
        // Index of the license being shown.
        private int licenseIndex = 1;
        
        /// <summary>
        /// Exposes the purchase error widget; ShowPurchaseErrorUI activates it through this
        /// property.
        /// </summary>
        public UIWidget PurchaseErrorUI { get { return this.purchaseErrorUI; } }
	    
		// Calculates the missions packs owned in the shop
		private int UnlockedMissionPacksNotBoundleCount 
        { 
            // Counts mission packs that are unlocked under the current remote business
            // configuration, skipping any pack listed in the active bundle packs; returns 0 when
            // either the remote configuration controller or its current configuration is missing.
            get 
            { 
                RemoteConfiguration remoteConfiguration = RemoteConfiguration.MainController;
                if (remoteConfiguration == null) { return 0; }
                BusinessModelConfiguration businessModelConfiguration = remoteConfiguration.CurrentConfig;
                if (businessModelConfiguration == null) { return 0;}
                
				System.Collections.Generic.List<MissionPackStatistics> missionPackStatisticsList = MissionPackStatisticsController.MainController.MissionPacks;
                int count = 0;
				foreach(MissionPackStatistics missionPackStatistics in missionPackStatisticsList)
				{
					// Bundle packs are excluded, so only individual packs count toward the
					// "unlocked/total" label built in SetupPlayerProfile.
					bool isBundle = GameConstants.MainConstants.ActiveBoundlePacks.Contains(missionPackStatistics.MissionPack);
                    if(!isBundle && businessModelConfiguration.IsMissionPackUnlocked(missionPackStatistics))
					{
						count++;
					}
				}
                
                return count;
            }
        }

	    /// <summary>
	    /// Re-queried on every read; both the buy button guard and the price label colors depend on
	    /// it.
	    /// </summary>
	    private bool IsInternetReachable { get { return ConnectionUtilities.IsStoreReachable(); } }
	    
		#endregion

		#region LifecycleHandler methods delegates handling
	
		/// <summary>
		/// Subscriptions to the main menu open and close events are made here and removed in
		/// OnComponentEnded, so the coordinator reacts to the board only between these two
		/// lifecycle calls.
		/// </summary>
		public override void OnComponentStarted()
		{
			this.BeginListeningToUIEvents();
            this.playerProfileUIController.ResetUI();
		}

        
        public void Update()
        {
	        // The redraw is deferred: ContentStoreInitializationCompleted only sets
	        // contentRefresh, and the focused license is redrawn here on a later frame while the
	        // board is open. The flag is then cleared, so each signal causes one redraw.
	        if (!opened || !contentRefresh)
	        {
		        return;
	        }

	        this.RefreshFocusedLicense();
	        this.contentRefresh = false;
        }
        
        public override void OnComponentEnded()
		{
			this.EndListeningToUIEvents();

		}

		#endregion

		#region PlayerProfile flow 
		
        /// <summary>
        /// Fills the statistics labels from the statistics stored at index 0; it runs every time
        /// the board opens, so the numbers reflect the latest results.
        /// </summary>
        private void SetupPlayerProfile()
        {
            PlayerStatistics playerStatistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
            
            string localizationKey = playerProfileUIController.GetLocalizationKeyFromDriverClass(playerStatistics.Class);
            LocalizationUtilities.LocalizeLabel(playerProfileUIController.ClassStatusLabel, localizationKey);
            
            playerProfileUIController.PointsStatusLabel.text = StringFormatUtilities.GetIntFormattedWithComma(playerStatistics.TotalScorePoints);
            
            // Stars are weighted by mission rating, the same sum as PlayerStatistics.StarCount: 4
            // one-star, 2 two-star and 1 three-star missions give 4 + 4 + 3 = 11.
            int totalStars = playerStatistics.Mission1StarCount + playerStatistics.Mission2StarsCount * 2 + playerStatistics.Mission3StarsCount * 3;
            playerProfileUIController.StarsStatusLabel.text = totalStars.ToString();

            float flightTotalSeconds = playerStatistics.TotalFlightTime;
            // Seconds are rounded up and turned into ticks (10,000,000 per second). For example,
            // 3725.2 s becomes 3726 s, which gives 1 hour, 62 - 60 = 2 minutes and 3726 - 62 * 60
            // = 6 seconds, shown as "01:02:06". Hours are not wrapped at 24.
            System.TimeSpan flightTotalTimeSpan = new System.TimeSpan(Mathf.CeilToInt(flightTotalSeconds) * 10000000L);// convert sec to ticks
            int flightTotalHours = (int)flightTotalTimeSpan.TotalHours;
            int flightTotalMinutes = (int)flightTotalTimeSpan.TotalMinutes - flightTotalHours * 60;
            int flightTotalSecondsMod60 = (int)flightTotalTimeSpan.TotalSeconds - (int)flightTotalTimeSpan.TotalMinutes * 60;
            playerProfileUIController.FlightTotalTimeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", flightTotalHours, flightTotalMinutes, flightTotalSecondsMod60);
            
            playerProfileUIController.MissionsTotalLabel.text = playerStatistics.TotalMissions.ToString();
            playerProfileUIController.MissionsPassedLabel.text = playerStatistics.MissionsPassed.ToString();
            playerProfileUIController.MissionsFailedLabel.text = playerStatistics.MissionsFailed.ToString();
            
            // Shown as "unlocked/total": 3 individual packs unlocked out of 8 active packs gives
            // "3/8".
            int unlockedPacks = this.UnlockedMissionPacksNotBoundleCount;
            int totalPacks = GameConstants.MainConstants.ActiveMissionPacks.Count;
            playerProfileUIController.UnlockedPacksLabel.text = string.Format("{0}/{1}", unlockedPacks, totalPacks);
            
            int passengersSaved = playerStatistics.SavedPassengers;
            int passengersTotal = playerStatistics.TotalPassengers;
            // The percentage is rounded to the nearest integer and is 0 when no passengers were
            // carried, which avoids a division by zero. For example, 7 saved of 9 gives 77.8,
            // rounded to 78 and shown as "78%" above "7/9".
            int passengersSavedPercent = passengersTotal > 0 ? Mathf.RoundToInt((float)passengersSaved / (float)passengersTotal * 100) : 0;
            playerProfileUIController.PassengersSavedLabel.text = string.Format("{0}%\n{1}/{2}", passengersSavedPercent, passengersSaved, passengersTotal);
            
            playerProfileUIController.SetupPhoto(playerStatistics.Class);
        }

        /// <summary>
        /// Draws the focused license. Every caller passes LicenseSorting[licenseIndex], which
        /// matters because the unlocked test below compares licenseIndex rather than the licenseSet
        /// argument. Passing None draws nothing.
        /// </summary>
        private void SetupFlightLicense(LicenseSet licenseSet)
        {
            if (licenseSet.Equals(LicenseSet.None))
            {
                return;
            }
            
            PlayerStatistics playerStatistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);

            // Every airplane sprite and every element of the next-license badge is hidden first,
            // so each branch below only has to turn on what its view needs.
            foreach (var sprite in playerProfileUIController.LicenseAirplaneNextList)
            {
                sprite.alpha = 0;
            }

            foreach (var sprite in playerProfileUIController.LicenseAirplaneList)
            {
                sprite.alpha = 0;
            }

            playerProfileUIController.LicenseLetterNext.gameObject.SetActive(false);
            playerProfileUIController.LicenseNextPointsValue.gameObject.SetActive(false);
            playerProfileUIController.LicenseNextPointsPoints.gameObject.SetActive(false);
            playerProfileUIController.LicenseLetterBackgroundNext.gameObject.SetActive(false);
            playerProfileUIController.LicenseNextPoints.gameObject.SetActive(false);
            
            LicenseConfigs configs = PlayerStatisticsController.MainController.GetLicenseConfigsFromSet(licenseSet);

            // Licenses at or before the last unlocked one in the sorting order get the unlocked
            // view. With the last unlocked license at position 3, indices 1 to 3 show as unlocked
            // and 4 onward as locked. If the last unlocked license is not in the sorting, IndexOf
            // gives -1 and every index shows as locked.
            int lastOrderLicense = GameConstants.MainConstants.LicenseSorting.IndexOf(playerStatistics.LastUnlockedLicense);
            if (licenseIndex <= lastOrderLicense)
            {
                this.SetupUnlockedFlightLicense(licenseSet, configs);
                this.SetupIconFlightLicense(licenseSet, configs, playerStatistics, true, false);
            }
            else
            {
                // Finds the active license that comes last in the sorting order; only the license
                // after it can be offered for purchase.
                LicenseSet lastActiveLicense = LicenseSet.None;
                foreach (LicenseSet license in GameConstants.MainConstants.LicenseSorting)
                {
                    if (playerStatistics.ActiveLicenses.Contains(license))
                    {
                        lastActiveLicense = license;
                    }
                }
                LicenseSet nextLicense = PlayerStatisticsController.MainController.GetNextLicense(lastActiveLicense);
                // A locked license is either the next purchasable one, or already active and
                // therefore playable. Purchasable takes precedence, so no license is both. If
                // neither holds, neither button branch of SetupLockedFlightLicense runs.
                bool isReadyForPurchase = !nextLicense.Equals(LicenseSet.None) && nextLicense.Equals(licenseSet);
                bool isReadyForPlay = playerStatistics.ActiveLicenses.Contains(licenseSet) && !isReadyForPurchase;
                
                this.SetupLockedFlightLicense(licenseSet, configs, isReadyForPurchase, isReadyForPlay);
                this.SetupIconFlightLicense(licenseSet, configs, playerStatistics, false, isReadyForPlay);
            }
        }
        
        /// <summary>
        /// Fills the next-license badge with the letter, the target airplane icon and the points
        /// needed. For an unlocked license, or one that is active and waiting to be played, the
        /// points are hidden and the caption switches to the active or waiting text.
        /// </summary>
        private void SetupIconFlightLicense(LicenseSet licenseSet, LicenseConfigs configs, PlayerStatistics statistics, bool unlocked, bool readyToPlay)
        {
            playerProfileUIController.LicenseLetterBackgroundNext.gameObject.SetActive(true);
            
            foreach (var sprite in playerProfileUIController.LicenseAirplaneNextList)
            {
                // Alpha is 1 only for the sprite named by iconToUnlock and only while the license
                // is locked, so an unlocked license shows no target icon.
                sprite.alpha = sprite.spriteName.Equals(configs.iconToUnlock) && !unlocked ? 1 : 0;
            }
            playerProfileUIController.LicenseLetterNext.gameObject.SetActive(true);
            playerProfileUIController.LicenseNextPoints.gameObject.SetActive(true);
            playerProfileUIController.LicenseNextPointsValue.gameObject.SetActive(true);
            playerProfileUIController.LicenseNextPointsPoints.gameObject.SetActive(true);
            string localizationKey = PlayerStatisticsController.MainController.GetLocalizationKeyFromLicenseLetter(licenseSet);
            LocalizationUtilities.LocalizeLabel(playerProfileUIController.LicenseLetterNext, localizationKey);
            // The default caption and points value describe what it takes to unlock; the branches
            // below replace them.
            int poitns = configs.poitsToUnlock;
            playerProfileUIController.LicenseNextPointsValue.text = StringFormatUtilities.GetIntFormattedWithComma(poitns);
            LocalizationUtilities.LocalizeLabel(playerProfileUIController.LicenseNextPoints, playerProfileUIController.LicenseIconToUnlockKey);
            if (unlocked)
            {
                playerProfileUIController.LicenseNextPointsValue.gameObject.SetActive(false);
                playerProfileUIController.LicenseNextPointsPoints.gameObject.SetActive(false);
                LocalizationUtilities.LocalizeLabel(playerProfileUIController.LicenseNextPoints, playerProfileUIController.LicenseIconActiveKey);
            }
            else if (readyToPlay)
            {
                playerProfileUIController.LicenseNextPointsValue.gameObject.SetActive(false);
                playerProfileUIController.LicenseNextPointsPoints.gameObject.SetActive(false);
                LocalizationUtilities.LocalizeLabel(playerProfileUIController.LicenseNextPoints, playerProfileUIController.LicenseIconWatingKey);
            }
            
            
            
        }

        /// <summary>
        /// Unlocked view: the airplane is drawn in white on the unlocked background with its name
        /// and passenger range, and the points-remaining and buy elements are hidden.
        /// </summary>
        private void SetupUnlockedFlightLicense(LicenseSet licenseSet, LicenseConfigs configs)
        {
            foreach (var label in playerProfileUIController.LicenseSelectedPointsRemaining)
            {
                label.gameObject.SetActive(false);
            }
            playerProfileUIController.LicenseSelectedPointsRemainingValue.gameObject.SetActive(false);
            
            playerProfileUIController.LicenseSelectedAirplaneName.gameObject.SetActive(true);
            playerProfileUIController.LicenseBackground.gameObject.SetActive(true);
            foreach (var sprite in playerProfileUIController.LicenseAirplaneList)
            {
                bool isCorrectSprite = sprite.spriteName.Equals(configs.iconAircraftUnlockedName);
                sprite.color = Color.white;
                sprite.alpha = isCorrectSprite ? 1 : 0;
            }
            playerProfileUIController.LicenseLetterSelected.gameObject.SetActive(true);
            foreach (var label in playerProfileUIController.LicenseSelectedPassengers)
            {
                label.gameObject.SetActive(true);
            }
            playerProfileUIController.LicenseSelectedPassengersValue.gameObject.SetActive(true);
            foreach (var label in playerProfileUIController.LicenseSelectedPointsRemaining)
            {
                label.gameObject.SetActive(false);
            }
            playerProfileUIController.LicenseSelectedPointsRemainingValue.gameObject.SetActive(false);
            playerProfileUIController.LicenseBuyButtonSkin.gameObject.SetActive(false);
            playerProfileUIController.LicenseBackground.spriteName = GameConstants.MainConstants.LicenseBackgroundUnlocked;
            string localizationKey = PlayerStatisticsController.MainController.GetLocalizationKeyFromLicenseLetter(licenseSet);
            LocalizationUtilities.LocalizeLabel(playerProfileUIController.LicenseLetterSelected, localizationKey);
            // The parent sprite of the next-license letter is made invisible here and visible
            // again in SetupLockedFlightLicense.
            playerProfileUIController.LicenseLetterNext.transform.parent.GetComponent<UISprite>().alpha = 0;
            string aircraftName = PlayerStatisticsController.MainController.GetAircraftNameFromLicense(licenseSet);
            playerProfileUIController.LicenseSelectedAirplaneName.text = aircraftName;
            // The passenger range reads "min - max"; passengersMin 50 and passengersMax 120 give
            // "50 - 120".
            playerProfileUIController.LicenseSelectedPassengersValue.text = StringFormatUtilities.GetIntFormattedWithComma(configs.passengersMin) + " - " + StringFormatUtilities.GetIntFormattedWithComma(configs.passengersMax);
        }
        
        /// <summary>
        /// Locked view: the same airplane sprite is tinted black on the locked background, with
        /// name and passengers hidden. readyForPurchase shows the buy button with the store price,
        /// and readyToPlay shows the play button; both use the shared button skin in different
        /// colors.
        /// </summary>
        private void SetupLockedFlightLicense(LicenseSet licenseSet, LicenseConfigs configs, bool readyForPurchase, bool readyToPlay)
        {
            foreach (var label in playerProfileUIController.LicenseSelectedPointsRemaining)
            {          
                label.gameObject.SetActive(false);
            }
            playerProfileUIController.LicenseSelectedPointsRemainingValue.gameObject.SetActive(false);
            playerProfileUIController.LicenseSelectedAirplaneName.gameObject.SetActive(false);
            playerProfileUIController.LicenseBackground.gameObject.SetActive(true);
            foreach (var sprite in playerProfileUIController.LicenseAirplaneList)
            {
                bool isCorrectSprite = sprite.spriteName.Equals(configs.iconAircraftUnlockedName);
                
                sprite.color = Color.black;
                sprite.alpha = isCorrectSprite ? 1 : 0;
                
            }
            playerProfileUIController.LicenseLetterSelected.gameObject.SetActive(true);
            foreach (var label in playerProfileUIController.LicenseSelectedPassengers)
            {
                label.gameObject.SetActive(false);
            }
            playerProfileUIController.LicenseSelectedPassengersValue.gameObject.SetActive(false);
            playerProfileUIController.LicenseBuyButtonSkin.gameObject.SetActive(false);
            
            if (readyForPurchase)
            {
                playerProfileUIController.LicenseBuyButtonSkin.color = playerProfileUIController.BuyLicenseButtonColor;
                // LocalizeLabel puts the localized description into the label, which is then used
                // as a format string with the store price inserted. When no product info is found,
                // the price is an empty string.
                LocalizationUtilities.LocalizeLabel(playerProfileUIController.LicenseBuyPrice, playerProfileUIController.LicenseBuyDescriptionKey);

                ContentProductInfo productInfo = ContentUnlockController.MainController.GetProductInfoFromLicenseSet(licenseSet);
                string productFormattedPrice = productInfo == null ? string.Empty : productInfo.FormattedPrice;
                playerProfileUIController.LicenseBuyPrice.text = string.Format(playerProfileUIController.LicenseBuyPrice.text, productFormattedPrice);
                
                // Disables the UILocalize component on the label so the formatted text with the
                // price is kept rather than replaced by the plain localized string.
                playerProfileUIController.LicenseBuyPrice.GetComponent<UILocalize>().enabled = false;
                // The price text takes the no-internet color when the store is unreachable, which
                // matches OnLicenseBuyButtonClicked ignoring clicks in that state.
                playerProfileUIController.LicenseBuyPrice.color = this.IsInternetReachable ? Color.white : GameConstants.MainConstants.NoInternetLabelColor;
                playerProfileUIController.LicensePlayButton.gameObject.SetActive(false);
                playerProfileUIController.LicenseBuyButtonSkin.gameObject.SetActive(true);
                playerProfileUIController.LicenseBuyButton.gameObject.SetActive(true);
                playerProfileUIController.LicenseBuyPrice.gameObject.SetActive(true);
                playerProfileUIController.LicenseBuyPriceThaiLeft.gameObject.SetActive(false);
                playerProfileUIController.LicenseBuyPriceThaiRight.gameObject.SetActive(false);
                // For Thai, the single price label is swapped for two labels: the left one holds
                // the description formatted with an empty price, and the right one holds the price
                // alone. Each is colored by reachability the same way.
                if (LocalizationUtilities.IsThai)
                {
                    playerProfileUIController.LicenseBuyPrice.gameObject.SetActive(false);
                    playerProfileUIController.LicenseBuyPriceThaiLeft.gameObject.SetActive(true);
                    playerProfileUIController.LicenseBuyPriceThaiRight.gameObject.SetActive(true);
                    string localizedString = LocalizationUtilities.GetLocalizedString(playerProfileUIController.LicenseBuyDescriptionKey);
                    playerProfileUIController.LicenseBuyPriceThaiLeft.text = string.Format(localizedString, string.Empty);
                    playerProfileUIController.LicenseBuyPriceThaiLeft.color = this.IsInternetReachable ? Color.white : GameConstants.MainConstants.NoInternetLabelColor;
                    playerProfileUIController.LicenseBuyPriceThaiRight.text = productFormattedPrice;
                    playerProfileUIController.LicenseBuyPriceThaiRight.color = this.IsInternetReachable ? Color.white : GameConstants.MainConstants.NoInternetLabelColor;
                }
            }
            else if (readyToPlay)
            {
                // Play state: the button skin takes the play color and the label the play
                // description, while the buy button itself is hidden.
                playerProfileUIController.LicensePlayButton.gameObject.SetActive(true);
                playerProfileUIController.LicenseBuyButtonSkin.gameObject.SetActive(true);
                playerProfileUIController.LicenseBuyButton.gameObject.SetActive(false);
                playerProfileUIController.LicenseBuyPrice.gameObject.SetActive(true);
                playerProfileUIController.LicenseBuyPriceThaiLeft.gameObject.SetActive(false);
                playerProfileUIController.LicenseBuyPriceThaiRight.gameObject.SetActive(false);
                
                playerProfileUIController.LicenseBuyButtonSkin.color = playerProfileUIController.PlayLicenseButtonColor;
                LocalizationUtilities.LocalizeLabel(playerProfileUIController.LicenseBuyPrice, playerProfileUIController.LicensePlayDescriptionKey);
            }
            
            // Runs for every locked state, including when neither button branch applied.
            playerProfileUIController.LicenseBackground.spriteName = GameConstants.MainConstants.LicenseBackgroundLocked;
            string localizationKey = PlayerStatisticsController.MainController.GetLocalizationKeyFromLicenseLetter(licenseSet);
            LocalizationUtilities.LocalizeLabel(playerProfileUIController.LicenseLetterSelected, localizationKey);
            playerProfileUIController.LicenseLetterNext.transform.parent.GetComponent<UISprite>().alpha = 1;
        }

        /// <summary>
        /// Redraws the license at licenseIndex, doing nothing if the index lies outside
        /// LicenseSorting.
        /// </summary>
        private void RefreshFocusedLicense()
        {
            if (this.licenseIndex < 0 || this.licenseIndex >= GameConstants.MainConstants.LicenseSorting.Count)
            {
                return;
            }
            LicenseSet focusedLicense = GameConstants.MainConstants.LicenseSorting[this.licenseIndex];
            this.SetupFlightLicense(focusedLicense);
        }
        
        #endregion
        
        #region Player profile UI events

        /// <summary>
        /// Advances licenseIndex with wrap-around through the modulo; ScrollLicensePositionMark
        /// hides the forward button on the last entry.
        /// </summary>
        public void OnLicenseForwardButtonPressed()
        {
            AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.mainMenuUIController.UIAudioSource, false);

			System.Collections.Generic.List<LicenseSet> licenseList = GameConstants.MainConstants.LicenseSorting;
            int preViewIndex = this.licenseIndex;
            // With 6 sorted licenses, index 2 becomes 3.
            this.licenseIndex = (this.licenseIndex + 1) % licenseList.Count;
            LicenseSet focusedLicense = licenseList[this.licenseIndex];
            this.SetupFlightLicense(focusedLicense);
            this.ScrollLicensePositionMark(focusedLicense, preViewIndex != this.licenseIndex);
        }

        public void OnLicenseBackwardButtonPressed()
        {
            AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.mainMenuUIController.UIAudioSource, false);
			
            System.Collections.Generic.List<LicenseSet> licenseList = GameConstants.MainConstants.LicenseSorting;
            int preViewIndex = this.licenseIndex;
            // Index 1 is treated as the start of the list and wraps to the last entry, so stepping
            // backward never lands on index 0. With 6 licenses, 1 becomes 5 and 4 becomes 3. The
            // prefix decrement writes the field before the assignment, which stores the same
            // value.
            this.licenseIndex = (this.licenseIndex == 1) ? licenseList.Count - 1 : --this.licenseIndex;
            LicenseSet focusedLicense = licenseList[this.licenseIndex];
            this.SetupFlightLicense(focusedLicense);
            this.ScrollLicensePositionMark(focusedLicense, preViewIndex != this.licenseIndex);
        }
        
        /// <summary>
        /// Updates the arrows and the position text for licenseIndex, and sends a view analytics
        /// event only when the index actually changed.
        /// </summary>
        private void ScrollLicensePositionMark(LicenseSet licenseViewed, bool updated)
        {
			System.Collections.Generic.List<LicenseSet> licenseList = GameConstants.MainConstants.LicenseSorting;
	    
            // Forward is hidden on the last index and backward on index 1 or lower, matching
            // navigation that starts at index 1.
            playerProfileUIController.ForwardButton.gameObject.SetActive(this.licenseIndex + 1 >= licenseList.Count ? false : true);
            playerProfileUIController.BackwardButton.gameObject.SetActive(this.licenseIndex - 1 >= 1);
			int displayedLicenseIndex = Mathf.Clamp(this.licenseIndex, 0, licenseList.Count - 1);
            // The position is counted against Count - 1, the entries from index 1 onward: with 6
            // licenses, index 3 shows "3 / 5".
            playerProfileUIController.LicenseScrollPosition.text = displayedLicenseIndex + " / " + (licenseList.Count - 1);

            if (updated)
            {
                AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Pilot, AnalyticsMinorPilotEventSet.View, licenseViewed, 0f);
            }
        }
        
		#endregion
        
        #region LifecycleHandler private methods
	
		// This methods tells the object to listen to the needed events.
		private void BeginListeningToUIEvents()
		{
			// Paired with EndListeningToUIEvents, which removes the same method groups.
			this.mainMenuUIController.PlayerProfileDidOpen += OnPlayerProfileBoardOpened;
			this.mainMenuUIController.PlayerProfileDidClose += OnPlayerProfileBoardClosed;
		}
        
		// This method tells the object to listen to the needed store events
		private void BeginListeningToStoreEvents()
		{
            // Subscribed each time the board opens and removed by EndListeningToStoreEvents on
            // close, so only an open board reacts to store results.
            ContentStoreCoordinator.SharedCoordinator.InitializationCompleted += ContentStoreInitializationCompleted;
            ContentStoreCoordinator.SharedCoordinator.PurchaseCompleted += ContentStorePurchaseCompleted;
			ContentStoreCoordinator.SharedCoordinator.ErrorRaised += ContentStoreCoordinatorErrorRaised;
		}
		
		#endregion

        #region PlayerProfile get of the UI events
        
        /// <summary>
        /// Opening order: fill the statistics labels, focus on the license after the last unlocked
        /// one, and draw it and the position mark without a view event. It then subscribes to store
        /// events, asks the menu to show the board and marks it opened. A pending refresh flag is
        /// dropped because the license is drawn fresh here.
        /// </summary>
        public void OnPlayerProfileBoardOpened(MainMenuUIController sender)
        {
            this.contentRefresh = false;
            this.SetupPlayerProfile();
            PlayerStatistics playerStatistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
            LicenseSet lastLicense = playerStatistics.LastUnlockedLicense;
            int lastLicenseIndex = this.GetLicenseIndex(lastLicense);
            // A last unlocked license at index 2 focuses index 3. A license not in the sorting
            // gives -1 + 1 = 0, which the clamp raises to 1. The upper bound is the count of
            // active licenses from the constants.
            this.licenseIndex = Mathf.Clamp(lastLicenseIndex + 1, 1, GameConstants.MainConstants.ActiveLicenses.Count);
            LicenseSet focusedLicense = GameConstants.MainConstants.LicenseSorting[this.licenseIndex];
            this.SetupFlightLicense(focusedLicense);
            this.ScrollLicensePositionMark(focusedLicense, false);
            this.BeginListeningToStoreEvents();
			this.mainMenuUIController.OpenPlayerProfileBoard();
            
            this.opened = true;
        }
		
		/// <summary>
		/// Store events are removed and the exit event is sent only if the board was open, so
		/// repeated close notifications do not unsubscribe or report twice.
		/// </summary>
		public void OnPlayerProfileBoardClosed(MainMenuUIController sender)
		{
			if (this.opened)
			{
				this.EndListeningToStoreEvents();
                AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Pilot, AnalyticsMinorPilotEventSet.Exit, 0f);
			}
            this.contentRefresh = false;
			this.opened = false;
		}
        
        private int GetLicenseIndex(LicenseSet license)
        {
            return GameConstants.MainConstants.LicenseSorting.IndexOf(license);
        }
        
        /// <summary>
        /// Starts a store purchase for the focused license. Clicks are ignored when the store is
        /// unreachable (with no click sound), not initialized, or already running a purchase. The
        /// loading overlay shown here stays up until ContentStorePurchaseCompleted or
        /// ContentStoreCoordinatorErrorRaised hides it, or is hidden at once when no product
        /// matches the license.
        /// </summary>
        public void OnLicenseBuyButtonClicked()
        {
            if (!this.IsInternetReachable)
            {
                return;
            }
            AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.mainMenuUIController.UIAudioSource, false);
            if (!ContentStoreCoordinator.SharedCoordinator.IsStoreInitialized || ContentStoreCoordinator.SharedCoordinator.PurchaseInProgress)
            {
                return;
            }
            this.playerProfileUIController.LoadingGUI.SetActive(true);
            // licenseIndex is the focused license, the same one drawn with the buy button.
            LicenseSet licenseSet = GameConstants.MainConstants.LicenseSorting[this.licenseIndex];
            
            AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Pilot, AnalyticsMinorPilotEventSet.Choose, licenseSet, 0f);
           
            var productInfo = ContentUnlockController.MainController.GetProductInfoFromLicenseSet(licenseSet);
            if (productInfo != null)
            {
                ContentStoreCoordinator.SharedCoordinator.Purchase(productInfo);
            }
            else
            {
                this.playerProfileUIController.LoadingGUI.SetActive(false);
            }
        }
        
        /// <summary>
        /// Opens the mission board for the SanFrancisco pack, then closes this board through the
        /// same handler the menu uses, so store events are unsubscribed and the exit event is sent.
        /// </summary>
        public void OnLicensePlayButtonClicked()
        {
            AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.mainMenuUIController.UIAudioSource, false);
            
            this.mainMenuUIController.NotifyMissionBoardOpenedExternal(MissionPackSet.SanFrancisco);
            AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Pilot, AnalyticsMinorPilotEventSet.ExamShortcut, GameConstants.MainConstants.LicenseSorting[this.licenseIndex], 0f);
            this.OnPlayerProfileBoardClosed(this.mainMenuUIController);
        }
        
        #endregion
        
        #region Store events handlers
        
        /// <summary>
        /// Handles the store initialization by marking the focused license content to be refreshed.
        /// </summary>
        /// <param name="storeCoordinator">Store coordinator.</param>
        private void ContentStoreInitializationCompleted(ContentStoreCoordinator storeCoordinator)
        {
            DebugLog.ForceLog("M2 [PlayerProfileCoordinator]: ContentStoreInitializationCompleted");
            this.contentRefresh = true;
        }

        /// <summary>
        /// Reacts to a finished store transaction; a product that maps to no license only hides the
        /// overlay. Otherwise the error widget is shown for an Invalid result, the validation is
        /// handed to ContentUnlockController, and the statistics at index 0 are updated. If the
        /// license then counts as bought, it is redrawn as locked but ready to play, and purchase
        /// analytics and the push tag are sent.
        /// </summary>
        private void ContentStorePurchaseCompleted(ContentStoreCoordinator storeCoordinator,
            ContentProductInfo productInfo, ContentStoreCoordinator.ValidationResult validationResult)
        {
            DebugLog.ForceLog("M2 [PlayerProfileCoordinator]: ContentStorePurchaseCompleted");
            
            LicenseSet licenseSet = ContentUnlockController.MainController.GetLicenseFromProductInfo(productInfo);
            if (licenseSet.Equals(LicenseSet.None))
            {
                this.playerProfileUIController.LoadingGUI.SetActive(false);
                return;
            }
            
            // Runs before validation handling, so an Invalid result is reported even when the
            // method later returns because the license is not bought.
            this.ShowPurchaseErrorUI(validationResult);
            
            ContentUnlockController.MainController.HandleLicenseValidation(licenseSet, validationResult);
            PlayerStatistics playerStatistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
            PlayerStatisticsController.MainController.UpdateStatisticsForPlayer(playerStatistics, 0);
            if (!playerStatistics.isLicenseBought(licenseSet))
            {
                this.playerProfileUIController.LoadingGUI.SetActive(false);
                return;
            }
            LicenseConfigs configs = PlayerStatisticsController.MainController.GetLicenseConfigsFromSet(licenseSet);
            // Drawn directly in the locked, ready-to-play state rather than through
            // SetupFlightLicense, regardless of licenseIndex.
            this.SetupLockedFlightLicense(licenseSet, configs, false, true);
            this.SetupIconFlightLicense(licenseSet, configs, playerStatistics, false, true);

            AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Pilot, AnalyticsMinorPilotEventSet.Buy, licenseSet, 0f);
            AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.FirstTimeEvent, AnalyticsMinorFirstTimeEventEventSet.BuyLicense, 0f);
            // The currency code and price value come from the product info reported by the store.
            AnalyticsController.MainController.NotifyAnalyticBusinessLicenseEvent(licenseSet, productInfo.PriceCurrencyCode, productInfo.PriceValue);
            GameThriveController.MainController.SendTag(GameThriveTagSet.PurchaseLicense, licenseSet);

			this.playerProfileUIController.LoadingGUI.SetActive(false);
        }

        /// <summary>
        /// Only an Invalid validation result opens the error widget and sends the purchase-error
        /// event; any other result does nothing.
        /// </summary>
        private void ShowPurchaseErrorUI(ContentStoreCoordinator.ValidationResult validationResult)
        {
            if (validationResult != ContentStoreCoordinator.ValidationResult.Invalid)
            {
                return;
            }
            this.PurchaseErrorUI.gameObject.SetActive(true);
            AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.PurchaseError, 0f);
        }
        
        /// <summary>
        /// Any store error hides the loading overlay and is shown to the player the same way as an
        /// invalid purchase.
        /// </summary>
        private void ContentStoreCoordinatorErrorRaised(ContentStoreCoordinator storeCoordinator, string reason)
        {
            DebugLog.Log("M2 [PlayerProfileCoordinator]: ContentStoreCoordnatorErrorRaised: " + reason);
            this.playerProfileUIController.LoadingGUI.SetActive(false);
            this.ShowPurchaseErrorUI(ContentStoreCoordinator.ValidationResult.Invalid);
        }
        
        #endregion
        
		#region LifecycleHandler Private methods
		
		// Asks the object to stop listening to ah the events it was registered to.
		private void EndListeningToUIEvents()
		{
			this.mainMenuUIController.PlayerProfileDidOpen -= OnPlayerProfileBoardOpened;
			this.mainMenuUIController.PlayerProfileDidClose -= OnPlayerProfileBoardClosed;
		}
		
		// Asks the object to stop listening to ah the store events it was registered to.
		private void EndListeningToStoreEvents()
		{
            // Skips unsubscribing when no shared coordinator has been created.
            if (!ContentStoreCoordinator.IsSharedCoordinatorCreated)
            {
                return;
            }
			ContentStoreCoordinator.SharedCoordinator.InitializationCompleted -= ContentStoreInitializationCompleted;
            ContentStoreCoordinator.SharedCoordinator.PurchaseCompleted -= ContentStorePurchaseCompleted;
			ContentStoreCoordinator.SharedCoordinator.ErrorRaised -= ContentStoreCoordinatorErrorRaised;
		}
		
		#endregion
	}
}
