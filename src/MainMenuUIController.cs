using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Main menu UI controller.
/// </summary>
public class MainMenuUIController : MonoBehaviour {

	/// <summary>
	/// The main screen panel.
	/// </summary>
	[SerializeField]
	private UIPanel mainScreenPanel;

	/// <summary>
	/// The player profile panel.
	/// </summary>
	[SerializeField]
	private UIPanel playerProfilePanel;

	/// <summary>
	/// The mission pack panel.
	/// </summary>
	[SerializeField]
	private UIPanel missionPackPanel;

	/// <summary>
	/// The store panel.
	/// </summary>
	[SerializeField]
	private UIPanel storePanel;
	
	/// <summary>
	/// The mission board.
	/// </summary>
	[SerializeField]
	private UIPanel missionBoardPanel;
	
	/// <summary>
	/// The buttons list to play tween position.
	/// </summary>
	[SerializeField]
	private List<UISprite> buttonTweensPosition;

	/// <summary>
	/// The main menu UI root.
	/// </summary>
	[SerializeField]
	private UIRoot uiRootMainMenu;
	
	/// <summary>
	/// The sound toggle button.
	/// </summary>
	[SerializeField]
	private UIToggle soundToggle;
	
	/// <summary>
	/// The name of the sound on sprite.
	/// </summary>
	[SerializeField]
	private string soundOnSprite;
	
	/// <summary>
	/// The name of the sound off sprite.
	/// </summary>
	[SerializeField]
	private string soundOffSprite;

	/// <summary>
	/// The airplane shake script.
	/// </summary>
	[SerializeField]
	private ShakeTransform shakeAirplane;

	/// <summary>
	/// The ui audio source.
	/// </summary>
	[SerializeField]
	private AudioSource uiAudioSource;

	/// <summary>
	/// The ambient audio source00.
	/// </summary>
	[SerializeField]
	private AudioSource ambientAudioSource00;

	/// <summary>
	/// The ambient audio source01.
	/// </summary>
	[SerializeField]
	private AudioSource ambientAudioSource01;

	/// <summary>
	/// Flag to refresh pack view.
	/// </summary>
	private bool needToRefreshPackView;

	/// <summary>
	/// Gets the store panel.
	/// </summary>
	/// <value>The store panel.</value>
	public UIPanel StorePanel {
		get { return storePanel; }
	}

	/// <summary>
	/// Gets the buttons list for tween position.
	/// </summary>
	/// <value>The buttons tween position.</value>
	public List<UISprite> ButtonTweensPosition {
		get { return buttonTweensPosition; }
	}

	/// <summary>
	/// Gets the sound toggle.
	/// </summary>
	/// <value>The sound toggle.</value>
	public UIToggle SoundToggle {
		get { return soundToggle; }
	}

	/// <summary>
	/// Gets or sets the shake airplane.
	/// </summary>
	/// <value>The shake airplane.</value>
	public ShakeTransform ShakeAirplane {
		get { return shakeAirplane; }
		set { shakeAirplane = value; }
	}
	
	/// <summary>
	/// Gets a value indicating whether the main panel is active.
	/// </summary>
	/// <value><c>true</c> if this instance is main panel active; otherwise, <c>false</c>.</value>
	public bool IsMainPanelActive {
		// The main screen counts as active only while its panel alpha is 1; OpenMainScreen and the
		// other Open methods set alphas to exactly 0 or 1, so a panel partway through a fade reads
		// as inactive.
		get { return Mathf.Approximately(mainScreenPanel.alpha, 1.0f); }
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance is mission pack panel active.
	/// </summary>
	/// <value><c>true</c> if this instance is mission pack panel active; otherwise, <c>false</c>.</value>
	public bool IsMissionPackPanelActive {
		// The same alpha test as IsMainPanelActive, applied to the mission pack panel.
		get { return Mathf.Approximately(missionPackPanel.alpha, 1.0f); }
	}

	/// <summary>
	/// Gets the UI audio source.
	/// </summary>
	/// <value>The UI audio source.</value>
	public AudioSource UIAudioSource {
		get { return uiAudioSource; }
	}

	/// <summary>
	/// Gets the ambient audio source00.
	/// </summary>
	/// <value>The ambient audio source00.</value>
	public AudioSource AmbientAudioSource00 {
		get { return ambientAudioSource00; }
	}
	
	/// <summary>
	/// Gets the ambient audio source01.
	/// </summary>
	/// <value>The ambient audio source01.</value>
	public AudioSource AmbientAudioSource01 {
		get { return ambientAudioSource01; }
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="MainMenuUIController"/> needs to refresh pack view.
	/// </summary>
	/// <value><c>true</c> if need to refresh pack view; otherwise, <c>false</c>.</value>
	public bool NeedToRefreshPackView {
		get { return needToRefreshPackView; }
		set { needToRefreshPackView = value; }
	}

	/// <summary>
	/// Occurs when the mission board opens.
	/// </summary>
	public event Action<MainMenuUIController, MissionPackSet> MissionBoardDidOpen;

	/// <summary>
	/// Occurs when the mission board closes.
	/// </summary>
	public event Action<MainMenuUIController> MissionBoardDidClose;

	/// <summary>
	/// Occurs when the player profile opens.
	/// </summary>
	public event Action<MainMenuUIController> PlayerProfileDidOpen;

	/// <summary>
	/// Occurs when the player profile closes.
	/// </summary>
	public event Action<MainMenuUIController> PlayerProfileDidClose;

	/// <summary>
	/// Occurs when the mission pack board opens.
	/// </summary>
	public event Action<MainMenuUIController, bool, int, List<MissionPackSet>> MissionPackBoardDidOpen;

	/// <summary>
	/// Occurs when the mission pacak board from mission board opens.
	/// </summary>
	public event Action<MainMenuUIController> MissionPackBoardFromMissionBoardDidOpen;

	/// <summary>
	/// Occurs when the mission pack board closes.
	/// </summary>
	public event Action<MainMenuUIController> MissionPackBoardDidClose;

	/// <summary>
	/// Occurs when the shop board opens.
	/// </summary>
	public event Action<MainMenuUIController> ShopBoardDidOpen;

	/// <summary>
	/// Occurs when the shop board closes.
	/// </summary>
	public event Action<MainMenuUIController> ShopBoardDidClose;

	/// <summary>
	/// Occurs when the sound toggle button is pressed.
	/// </summary>
	public event Action<MainMenuUIController> SoundToggled;

	/// <summary>
	/// Occurs when the main menu screen opens.
	/// </summary>
	public event Action<MainMenuUIController> MainMenuScreenDidOpen;
	
	/// <summary>
	/// Occurs when the main menu screen closes.
	/// </summary>
	public event Action<MainMenuUIController> MainMenuScreenDidClose;

	/// <summary>
	/// Occurs when the release notes hint closes.
	/// </summary>
	public event Action<MainMenuUIController> ReleaseNotesHintDidClose;

	/// <summary>
	/// Resets the panels.
	/// </summary>
	public void ResetPanels() {
		// A reset always lands on the main screen, which also restarts its music and turns
		// autorotation back on.
		OpenMainScreen();
	}

	/// <summary>
	/// Opens the main screen.
	/// </summary>
	public void OpenMainScreen() {
		
		// Exactly one panel is given alpha 1 and the rest 0; IsMainPanelActive and
		// IsMissionPackPanelActive depend on these exact values.
		mainScreenPanel.alpha = 1f;
		playerProfilePanel.alpha = 0f;
		missionPackPanel.alpha = 0f;
		storePanel.alpha = 0f;
		missionBoardPanel.alpha = 0f;

		// The main screen and the mission board play MainThemeLoop on source 01; the profile,
		// store and pack screens play MainThemeLoop2 on source 00, so moving between these two
		// groups cross-fades the music.
		PlayLoopAudio(AudioSampleSet.MainThemeLoop, 
				      AudioSampleSet.MainThemeLoop2,
				      ambientAudioSource00,
				      ambientAudioSource01);

		// Only this screen turns landscape autorotation on; the other Open methods leave the
		// setting unchanged.
		EnableScreenAutorotation();
	}

	/// <summary>
	/// Enables the screen autorotation.
	/// </summary>
	private void EnableScreenAutorotation() {
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
	}

	/// <summary>
	/// Opens the player profile board.
	/// </summary>
	public void OpenPlayerProfileBoard() {

		mainScreenPanel.alpha = 0;
		playerProfilePanel.alpha = 1;
		missionPackPanel.alpha = 0;
		storePanel.alpha = 0;
		missionBoardPanel.alpha = 0;

		// The argument order is the reverse of OpenMainScreen's: the loop on source 01 fades out
		// and MainThemeLoop2 on source 00 fades in.
		PlayLoopAudio(AudioSampleSet.MainThemeLoop2, 
				      AudioSampleSet.MainThemeLoop,
				      ambientAudioSource01,
				      ambientAudioSource00);
	}

	/// <summary>
	/// Opens the store board.
	/// </summary>
	public void OpenStoreBoard() {
		mainScreenPanel.alpha = 0;
		playerProfilePanel.alpha = 0;
		missionPackPanel.alpha = 0;
		storePanel.alpha = 1;
		missionBoardPanel.alpha = 0;
		
		PlayLoopAudio(AudioSampleSet.MainThemeLoop2, 
				      AudioSampleSet.MainThemeLoop,
				      ambientAudioSource01,
				      ambientAudioSource00);
	}

	/// <summary>
	/// Opens the mission pack board.
	/// </summary>
	public void OpenMissionPackBoard() {

		mainScreenPanel.alpha = 0;
		playerProfilePanel.alpha = 0;
		missionPackPanel.alpha = 1;
		storePanel.alpha = 0;
		missionBoardPanel.alpha = 0;

		PlayLoopAudio(AudioSampleSet.MainThemeLoop2, 
				      AudioSampleSet.MainThemeLoop,
				      ambientAudioSource01,
				      ambientAudioSource00);
	}

	/// <summary>
	/// Opens the mission board.
	/// </summary>
	public void OpenMissionBoard() {

		mainScreenPanel.alpha = 0f;
		playerProfilePanel.alpha = 0f;
		missionPackPanel.alpha = 0f;
		storePanel.alpha = 0f;
		missionBoardPanel.alpha = 1f;

		PlayLoopAudio(AudioSampleSet.MainThemeLoop, 
				      AudioSampleSet.MainThemeLoop2,
				      ambientAudioSource00,
				      ambientAudioSource01);
	}

	/// <summary>
	/// Plays the loop audio.
	/// </summary>
	/// <param name="sampleOff">Sample off.</param>
	/// <param name="sampleOn">Sample on.</param>
	/// <param name="sourceOff">Source off.</param>
	/// <param name="sourceOn">Source on.</param>
	private void PlayLoopAudio(AudioSampleSet sampleOff, AudioSampleSet sampleOn,
	                           AudioSource sourceOff, AudioSource sourceOn) {

		// If the outgoing source is playing, the music cross-fades over 1 second each way; if not,
		// and the incoming source is silent, the new loop starts directly; if the incoming source
		// is already playing, nothing happens, so reopening a screen in the same group never
		// restarts its music.
		if (AudioController.MainController.IsPlayingAudioSource(sourceOff)) {
			// The sources are passed in the order (on, off), the reverse of this method's
			// parameters; keep that order if the call is edited.
			AudioController.MainController.PlayAudioSampleWithCrossFade(sampleOff, sampleOn, 
			                                                            sourceOn, sourceOff, 
			                                                            1f, 1f, true);
		} else if (!AudioController.MainController.IsPlayingAudioSource(sourceOn)) {
			AudioController.MainController.PlayAudioSample(sampleOn, sourceOn, true);
		}
	}

	/// <summary>
	/// Plays the button tweens position.
	/// </summary>
	public void PlayButtonTweensPosition() {

		// The 2 seconds is spread across the buttons; with 4 buttons each tween lasts 0.5 s and
		// starts 0.1 s after the one before it (i × 0.5 × 0.2).
		float overallAnimationDuration = 2f;
		// An empty list plays nothing; a null list throws.
		for (int i = 0; i < buttonTweensPosition.Count; i++) {

			UISprite buttonTweenElement = buttonTweensPosition[i] as UISprite;
			Vector3 buttonTweenElementPosition = buttonTweenElement.transform.localPosition;
			TweenPosition tweenElement = buttonTweenElement.GetComponent<TweenPosition>();

			// Each tween's length depends on the number of buttons, so adding buttons shortens
			// every tween.
			tweenElement.duration = overallAnimationDuration / buttonTweensPosition.Count;
			tweenElement.delay = i * (overallAnimationDuration / buttonTweensPosition.Count) * 0.2f;

			// Each button starts one UI root manual height below the origin, which puts it off
			// screen, and rises to the local position it has in the scene.
			tweenElement.from = new Vector3(buttonTweenElementPosition.x, 
			                                (-uiRootMainMenu.manualHeight), 
			                                0);
			// The target is read from the button's current position, so calling this again while a
			// tween is still running would take a mid-flight position as the target.
			tweenElement.to = new Vector3(buttonTweenElementPosition.x, 
			                              buttonTweenElementPosition.y,
			                              0);

			// Resetting first makes a repeat call replay the tween from the start.
			tweenElement.ResetToBeginning();
			tweenElement.PlayForward();
		}
	}
	
	/// <summary>
	/// Notifies the main menu screen opening.
	/// </summary>
	public void NotifyMainScreenOpened() {
		EventUtilities.NotifyAction(MainMenuScreenDidOpen, this);
	}
	
	/// <summary>
	/// Toggles the sound button sprite.
	/// </summary>
	/// <param name="soundEnabled">If set to <c>true</c> sound enabled.</param>
	public void ToggleSoundButtonSprite(bool soundEnabled) {
		// This changes only the sprite; the toggle state and the real sound setting are handled by
		// whoever listens to SoundToggled.
		soundToggle.GetComponent<UISprite>().spriteName = (soundEnabled) ? soundOnSprite : soundOffSprite;
	}

	/// <summary>
	/// Increments the elapsed landings to extra mission.
	/// </summary>
	public void IncrementElapsedLandingsToExtraMission() {
		// The landing count is stored in PlayerPrefs under this key, so it survives restarts; a
		// missing key counts as 0.
		int elapsedLandings = PlayerPrefsUtilities.GetInt(
			"LandingsElapsedToExtraMission",
			0
		);
		
		// Nothing caps the count here; any limit on landings before an extra mission is enforced
		// elsewhere.
		PlayerPrefsUtilities.SetInt("LandingsElapsedToExtraMission", elapsedLandings + 1);
	}

	/// <summary>
	/// Resets the elapsed landings to extra mission.
	/// </summary>
	public void ResetElapsedLandingsToExtraMission() {
		// The counter and the AnyExtraMissionPlayed flag are cleared together, so the next extra
		// mission is counted from zero.
		PlayerPrefsUtilities.SetInt("LandingsElapsedToExtraMission", 
		                            0);
		RemoteConfiguration.MainController.AnyExtraMissionPlayed = false;
	}
	
	/// <summary>
	/// Called when the main screen button clicked.
	/// </summary>
	public void OnMainScreenButtonClicked() {
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuBack, 
		                                               uiAudioSource);
		// All other boards are told to close before OpenMainScreen resets the panels, and
		// MainMenuScreenDidOpen fires last, after the panel and music state is set.
		EventUtilities.NotifyAction(MissionBoardDidClose, this);
		EventUtilities.NotifyAction(MissionPackBoardDidClose, this);
		EventUtilities.NotifyAction(ShopBoardDidClose, this);
		EventUtilities.NotifyAction(PlayerProfileDidClose, this);
		OpenMainScreen();	

		EventUtilities.NotifyAction(MainMenuScreenDidOpen, this);
	}

	/// <summary>
	/// Called when the player profile button clicked.
	/// </summary>
	public void OnPlayerProfileButtonClicked() {
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, 
		                                               uiAudioSource);
		// Opening a board is done only through events, with no panel alpha set here; listeners are
		// expected to call the matching Open method.
		EventUtilities.NotifyAction(MissionBoardDidClose, this);
		EventUtilities.NotifyAction(MissionPackBoardDidClose, this);
		EventUtilities.NotifyAction(PlayerProfileDidOpen, this);
		EventUtilities.NotifyAction(ShopBoardDidClose, this);
		EventUtilities.NotifyAction(MainMenuScreenDidClose, this);
		
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.SceneriesMenu,
		                                                      AnalyticsMinorSceneriesMenuEventSet.Pilot);
	}

	/// <summary>
	/// Called when the store button clicked.
	/// </summary>
	public void OnStoreButtonClicked() {
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, 
		                                               uiAudioSource);
		// The store can also be opened from outside this class through NotifyOpenShopBoard,
		// without playing the click sound.
		NotifyOpenShopBoard();
	}

	/// <summary>
	/// Notifies the open shop board.
	/// </summary>
	public void NotifyOpenShopBoard() {
		EventUtilities.NotifyAction(MissionBoardDidClose, this);
		EventUtilities.NotifyAction(MissionPackBoardDidClose, this);
		EventUtilities.NotifyAction(ShopBoardDidOpen, this);
		EventUtilities.NotifyAction(PlayerProfileDidClose, this);
		EventUtilities.NotifyAction(MainMenuScreenDidClose, this);
		
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.SceneriesMenu,
		                                                      AnalyticsMinorSceneriesMenuEventSet.Store);
	}

	/// <summary>
	/// Called when the more missions button clicked.
	/// </summary>
	public void OnMoreMissionsButtonClicked() {
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, 
		                                               uiAudioSource);
		
		EventUtilities.NotifyAction(MissionBoardDidClose, this);
		EventUtilities.NotifyAction(MissionPackBoardDidClose, this);
		// This opens the store, the same as the store button, and differs only in the analytics
		// event.
		EventUtilities.NotifyAction(ShopBoardDidOpen, this);
		EventUtilities.NotifyAction(PlayerProfileDidClose, this);
		EventUtilities.NotifyAction(MainMenuScreenDidClose, this);
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.SceneriesMenu,
		                                                      AnalyticsMinorSceneriesMenuEventSet.More);
	}

	/// <summary>
	/// Called when the mission pack button clicked.
	/// </summary>
	public void OnMissionPackButtonClicked() {
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuBack, 
		                                               uiAudioSource);
		
		EventUtilities.NotifyAction(MissionBoardDidClose, this);
		// Opening the pack board from the menu passes no purchase, zero extra purchases and an
		// empty list, unlike OnMissionPackOpenedExternally.
		EventUtilities.NotifyAction(MissionPackBoardDidOpen, this, false, 0, new List<MissionPackSet>());
		EventUtilities.NotifyAction(ShopBoardDidClose, this);
		EventUtilities.NotifyAction(PlayerProfileDidClose, this);
		EventUtilities.NotifyAction(MainMenuScreenDidClose, this);
	}
	
	/// <summary>
	/// Called when the mission pack from mission board button clicked.
	/// </summary>
	public void OnMissionPackFromMissionBoardButtonClicked() {
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuBack, 
		                                               uiAudioSource);
		
		EventUtilities.NotifyAction(MissionBoardDidClose, this);
		EventUtilities.NotifyAction(MissionPackBoardFromMissionBoardDidOpen, this);
		EventUtilities.NotifyAction(ShopBoardDidClose, this);
		EventUtilities.NotifyAction(PlayerProfileDidClose, this);
		EventUtilities.NotifyAction(MainMenuScreenDidClose, this);
	}
	
	/// <summary>
	/// Called when the mission pack opened externally.
	/// </summary>
	/// <param name="buyTransaction">If set to <c>true</c> buy transaction.</param>
	/// <param name="extraPurchases">Extra purchases.</param>
	public void OnMissionPackOpenedExternally(bool buyTransaction, int extraPurchases, 
	                                          List<MissionPackSet> missionPackSetList) {

		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuBack, 
		                                               uiAudioSource);
		
		EventUtilities.NotifyAction(MissionBoardDidClose, this);
		EventUtilities.NotifyAction(MissionPackBoardDidOpen, this, buyTransaction, extraPurchases, 
		                            missionPackSetList);
		EventUtilities.NotifyAction(ShopBoardDidClose, this);
		EventUtilities.NotifyAction(PlayerProfileDidClose, this);
		EventUtilities.NotifyAction(MainMenuScreenDidClose, this);
	}

	/// <summary>
	/// Called when the mission board button clicked.
	/// </summary>
	/// <param name="missionPackSet">Mission pack set.</param>
	public void OnMissionBoardButtonClicked(MissionPackSet missionPackSet) {
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, 
		                                               uiAudioSource);
		EventUtilities.NotifyAction(MissionPackBoardDidClose, this);
		EventUtilities.NotifyAction(ShopBoardDidClose, this);
		EventUtilities.NotifyAction(PlayerProfileDidClose, this);
		EventUtilities.NotifyAction(MainMenuScreenDidClose, this);
		// MissionBoardDidOpen fires last, after the close events, so listeners to the close events
		// cannot reset the board after it has been set up.
		EventUtilities.NotifyAction(MissionBoardDidOpen, this, missionPackSet);
	}
	
	/// <summary>
	/// Notifies the mission board opened externally.
	/// </summary>
	/// <param name="missionPackSet">Mission pack set.</param>
	public void NotifyMissionBoardOpenedExternal(MissionPackSet missionPackSet) {
		// This sends only the open event, with no sound and no close events for the other boards.
		EventUtilities.NotifyAction(MissionBoardDidOpen, this, missionPackSet);
	}

	/// <summary>
	/// Called when the sound toggled.
	/// </summary>
	public void OnSoundToggled() {
		EventUtilities.NotifyAction(SoundToggled, this);
	}

	/// <summary>
	/// Raises the start button clicked event.
	/// </summary>
	public void OnStartButtonClicked() {
		
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, 
		                                               uiAudioSource);

		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.MainMenu,
		                                                      AnalyticsMinorMainMenuEventSet.Start);

		EventUtilities.NotifyAction(MainMenuScreenDidClose, this);
		// Statistics are read for slot 0 only.
		PlayerStatistics playerStatistics = PlayerStatisticsController.MainController.
			GetPlayerStatistics(0);

		// A player who has not finished the tutorial goes straight to the tutorial scene; everyone
		// else gets the pack board.
		if (!playerStatistics.TutorialCompleted) {
			// The progression event is sent from DriverClassSet.None to the player's current class
			// before the scene load, since loading a scene destroys this object.
			AnalyticsController.MainController.NotifyAnalyticsProgression(DriverClassSet.None,
			                                                              playerStatistics.Class);
			
			SceneManager.LoadScene(GameConstants.MainConstants.TutorialSceneName);
		} else {
			EventUtilities.NotifyAction(MissionPackBoardDidOpen, this, false, 0, new List<MissionPackSet>());
		}
	}

	/// <summary>
	/// Main menu calibrate save button clicked event.
	/// </summary>
	public void OnMainMenuCalibrateSaveButtonClicked() {
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Options,
		                                                      AnalyticsMinorOptionsEventSet.CalibrateSave);
	}
	
	/// <summary>
	/// Main menu calibrate exit button clicked event.
	/// </summary>
	public void OnMainMenuCalibrateExitButtonClicked() {
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Options,
		                                                      AnalyticsMinorOptionsEventSet.CalibrateExit);
	}

	/// <summary>
	/// Raises the release notes hint closed event.
	/// </summary>
	public void OnReleaseNotesHintClosed() {
		EventUtilities.NotifyAction(ReleaseNotesHintDidClose, this);
	}

	/// <summary>
	/// Loads the advertisements.
	/// </summary>
	public void LoadAdvertisements() {
	
		AdvertisementController advertisementController = AdvertisementController.MainController;

		// Interstitials and the retry video load only when ads are shown; the recharge reward
		// video always loads.
		if (ShouldDisplayAds()) {

			InterstitialPlacementSet placement = RemoteConfiguration.MainController.InterstitialPlacement;
			
			// Each zone is loaded only if it is not already loaded, so calling this again does not
			// reload ads.
			if (!advertisementController.IsAdLoaded(AdGameZoneSet.LoadingFront, AdZoneSet.InterstitialFront)) {
				if (placement.Equals(InterstitialPlacementSet.front) 
				    || placement.Equals(InterstitialPlacementSet.both)) {
					// A frequency of 0 or less turns the front interstitial off even when the
					// placement allows it.
					if (RemoteConfiguration.MainController.InterstitialFrequencyFront > 0) {
						advertisementController.LoadAd(AdGameZoneSet.LoadingFront, 
						                               AdZoneSet.InterstitialFront);
					}
				}
			}
			
			if (!advertisementController.IsAdLoaded(AdGameZoneSet.LoadingBack, AdZoneSet.InterstitialBack)) {
				if (placement.Equals(InterstitialPlacementSet.back) 
				    || placement.Equals(InterstitialPlacementSet.both)) {
					// The same frequency rule as the front interstitial, applied to the back one.
					if (RemoteConfiguration.MainController.InterstitialFrequencyBack > 0) {
						advertisementController.LoadAd(AdGameZoneSet.LoadingBack, AdZoneSet.InterstitialBack);
					}
				}
			}

			if (!advertisementController.IsAdLoaded(AdGameZoneSet.LoadingRetry, AdZoneSet.VideoRetry)) {
				advertisementController.LoadAd(AdGameZoneSet.LoadingRetry, AdZoneSet.VideoRetry);
			}
		}

		if (!advertisementController.IsAdLoaded(AdGameZoneSet.Recharge, AdZoneSet.VideoReward)) {
			advertisementController.LoadAd(AdGameZoneSet.Recharge, AdZoneSet.VideoReward);
		}
	}

	/// <summary>
	/// Shoulds the ads be displayed.
	/// </summary>
	/// <returns><c>true</c>, if ads should be displayed, <c>false</c> otherwise.</returns>
	private bool ShouldDisplayAds() {
		// Has no null check on CurrentConfig, unlike CanPlayExtraMission.
		return RemoteConfiguration.MainController.CurrentConfig.ShouldDisplayAds();
	}
}
