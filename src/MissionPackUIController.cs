using UnityEngine;

/// <summary>
/// Mission pack UI.
/// </summary>
public class MissionPackUIController : MonoBehaviour {

	/// <summary>
	/// The mission pack ID.
	/// </summary>
	[SerializeField]
	private MissionPackID missionPackID;

	/// <summary>
	/// The play button.
	/// </summary>
	[SerializeField]
	private UIAction playButton;

	/// <summary>
	/// The skyline sprite skyline.
	/// </summary>
	[SerializeField]
	private UISprite skylineSprite;

	/// <summary>
	/// The skyline skyline.
	/// </summary>
	[SerializeField]
	private UISprite skylineSliced;

	/// <summary>
	/// The environment skyline.
	/// </summary>
	[SerializeField]
	private UISprite environment;

	/// <summary>
	/// The mission name label.
	/// </summary>
	[SerializeField]
	private UILabel nameLabel;
	
	/// <summary>
	/// The description label.
	/// </summary>
	[SerializeField]
	private UILabel descriptionLabel;
	
	/// <summary>
	/// The points value label.
	/// </summary>
	[SerializeField]
	private UILabel pointsValueLabel;
	
	/// <summary>
	/// The games value label.
	/// </summary>
	[SerializeField]
	private UILabel gamesValueLabel;
	
	/// <summary>
	/// The stars value label.
	/// </summary>
	[SerializeField]
	private UILabel starsValueLabel;

	/// <summary>
	/// The play button tween scale.
	/// </summary>
	[SerializeField]
	private TweenScale playButtonTweenScale;

	/// <summary>
	/// The standard atlas.
	/// </summary>
	[SerializeField]
	private UIAtlas standardAtlas;

	/// <summary>
	/// The grayscale atlas.
	/// </summary>
	[SerializeField]
	private UIAtlas grayscaleAtlas;

	/// <summary>
	/// The reload mission pack ID.
	/// </summary>
	[SerializeField]
	private MissionPackID reloadMissionPackID;

	/// <summary>
	/// The reload mission button.
	/// </summary>
	[SerializeField]
	private UIAction reloadMissionButton;

	/// <summary>
	/// The reload mission button tween scale.
	/// </summary>
	[SerializeField]
	private TweenScale reloadMissionButtonTweenScale;

	/// <summary>
	/// The mission pack status bar controller.
	/// </summary>
	[SerializeField]
	private MissionPackStatusBarController missionPackStatusBarController;

	/// <summary>
	/// The audio source.
	/// </summary>
	private AudioSource audioSource;

	private MissionPackConfigs missionPackConfigs;
	private float widthElapsedTime;
	private string leaderboardsID = string.Empty;
	
	/// <summary>
	/// Gets the mission pack ID.
	/// </summary>
	/// <value>The mission pack ID.</value>
	public MissionPackID MissionPackID {
		get { return missionPackID; }
	}

	/// <summary>
	/// Gets the play button.
	/// </summary>
	/// <value>The play button.</value>
	public UIAction PlayButton {
		get { return playButton; }
	}

	/// <summary>
	/// Gets the skyline sprite sprite skyline.
	/// </summary>
	/// <value>The skyline sprite skyline.</value>
	public UISprite SkylineSprite {
		get { return skylineSprite; }
	}

	/// <summary>
	/// Gets the skyline skyline.
	/// </summary>
	/// <value>The skyline skyline.</value>
	public UISprite SkylineSliced {
		get { return skylineSliced; }
	}

	/// <summary>
	/// Gets the environment skyline.
	/// </summary>
	/// <value>The skyline environment.</value>
	public UISprite Environment {
		get { return environment; }
	}
	
	/// <summary>
	/// Gets the name label.
	/// </summary>
	/// <value>The name label.</value>
	public UILabel NameLabel {
		get { return nameLabel; }
	}

	/// <summary>
	/// Gets the description label.
	/// </summary>
	/// <value>The description label.</value>
	public UILabel DescriptionLabel {
		get { return descriptionLabel; }
	}

	/// <summary>
	/// Gets the points value label.
	/// </summary>
	/// <value>The points value label.</value>
	public UILabel PointsValueLabel {
		get { return pointsValueLabel; }
	}

	/// <summary>
	/// Gets the games value label.
	/// </summary>
	/// <value>The games value label.</value>
	public UILabel GamesValueLabel {
		get { return gamesValueLabel; }
	}

	/// <summary>
	/// Gets the stars value label.
	/// </summary>
	/// <value>The stars value label.</value>
	public UILabel StarsValueLabel {
		get { return starsValueLabel; }
	}

	/// <summary>
	/// Gets the standard atlas.
	/// </summary>
	/// <value>The standard atlas.</value>
	public UIAtlas StandardAtlas {
		get { return standardAtlas; }
	}

	/// <summary>
	/// Gets the grayscale atlas.
	/// </summary>
	/// <value>The grayscale atlas.</value>
	public UIAtlas GrayscaleAtlas {
		get { return grayscaleAtlas; }
	}

	/// <summary>
	/// Gets the reload mission pack ID.
	/// </summary>
	/// <value>The reload mission pack ID.</value>
	public MissionPackID ReloadMissionPackID {
		get { return reloadMissionPackID; }
	}

	/// <summary>
	/// Gets the reload mission button.
	/// </summary>
	/// <value>The reload mission button.</value>
	public UIAction ReloadMissionButton {
		get { return reloadMissionButton; }
	}

	/// <summary>
	/// Raises the late update event.
	/// </summary>
	public void LateUpdate() {
		// The atlas is checked every frame, so the environment switches between colour and
		// grayscale as soon as mission availability changes.
		UpdateTextureMaterial();
		UpdateSkylineWidth();
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	public void OnDisable() {
		// Stops any pending UpdateMissionsUI invoke, and clearing the configs makes
		// UpdateSkylineWidth restart its delay the next time the object is enabled.
		CancelInvoke("UpdateMissionsUI");
		missionPackConfigs = null;
	}

	/// <summary>
	/// Setups the size of the widget.
	/// </summary>
	/// <param name="width">Width of the component.</param>
	public void SetupSize(int width) {
		UIWidget widget = gameObject.GetComponent<UIWidget>();
		// Scales the height to keep the aspect ratio; a widget 200 wide and 100 high set to width
		// 300 gives a ratio of 1.5 and a height of 150.
		float ratio = width / (float) widget.width;
		widget.width = width;
		widget.height = (int) (widget.height * ratio);
	}

	/// <summary>
	/// Setups the UI.
	/// </summary>
	/// <param name="configs">Configurations.</param>
	/// <param name="statistics">Statistics.</param>
	/// <param name="uiAudioSource">UI audio source.</param>
	public void SetupUI(MissionPackConfigs configs, MissionPackStatistics statistics, 
	                    AudioSource uiAudioSource) {

		skylineSprite.atlas = configs.missionPackAtlas;
		skylineSprite.spriteName = configs.skylineName;
		skylineSprite.color = configs.skylineColor;

		Color percentageColor = new Color(0.76f, 0.76f, 0.76f, 1);
		// Tints the sliced skyline to 76% of the skyline colour's RGB, leaving alpha unchanged.
		skylineSliced.color = configs.skylineColor * percentageColor;

		environment.spriteName = configs.environmentSpriteName;

		LocalizationUtilities.LocalizeLabel(nameLabel, configs.packNameKey);
		LocalizationUtilities.LocalizeLabel(descriptionLabel, configs.descriptionKey);

		pointsValueLabel.text = StringFormatUtilities.GetIntFormattedWithComma(statistics.TotalScorePoints);
		gamesValueLabel.text = statistics.MissionsCompleted.ToString();
		starsValueLabel.text = statistics.TotalStars.ToString();

		leaderboardsID = configs.leaderboardsID;
		audioSource = uiAudioSource;
		// The configs are set last; setting them is what starts the skyline width delay in
		// LateUpdate.
		missionPackConfigs = configs;
	}
	
	/// <summary>
	/// Setups the status bar.
	/// </summary>
	/// <param name="missionPack">Mission pack.</param>
	public void SetupStatusBar(MissionPackSet missionPack) {
		missionPackStatusBarController.SetupStatusBar(missionPack);
	}

	/// <summary>
	/// Updates the active missions.
	/// </summary>
	public void UpdateActiveMissions() {
		missionPackStatusBarController.UpdateActiveMissions();
		
		RemoteConfiguration remoteConfigurationController = RemoteConfiguration.MainController;
		BusinessModelConfiguration configurations = remoteConfigurationController.CurrentConfig;

		// The reload button and the play button are never both shown: reload shows exactly when no
		// missions are available.
		bool reloadMissionButtonAvailable = !configurations.AreMissionsAvailable(missionPackStatusBarController.Statistics);
		bool playButtonAvailable = !reloadMissionButtonAvailable;
		
		bool playButtonEnabled = playButton.gameObject.activeSelf;
		playButton.gameObject.SetActive(playButtonAvailable);
		// The scale tween plays only when a button goes from hidden to shown, not on every update.
		if (playButtonAvailable && !playButtonEnabled) {
			playButtonTweenScale.ResetToBeginning();
			playButtonTweenScale.Play(true);
		}

		bool reloadMissionButtonEnabled = reloadMissionButton.gameObject.activeSelf;
		reloadMissionButton.gameObject.SetActive(reloadMissionButtonAvailable);
		if (reloadMissionButtonAvailable && !reloadMissionButtonEnabled) {
			reloadMissionButtonTweenScale.ResetToBeginning();
			reloadMissionButtonTweenScale.Play(true);
		}
	}

	/// <summary>
	/// Updates the texture material.
	/// </summary>
	private void UpdateTextureMaterial() {

		RemoteConfiguration remoteConfigurationController = RemoteConfiguration.MainController;
		BusinessModelConfiguration configurations = remoteConfigurationController.CurrentConfig;

		if (environment != null 
			&& configurations != null
		    && StandardAtlas != null
		    && GrayscaleAtlas != null) 
		{
			environment.atlas = configurations.AreMissionsAvailable(missionPackStatusBarController.Statistics) 
			                    ? StandardAtlas 
			                    : GrayscaleAtlas;
		}
	}

	/// <summary>
	/// Updates the width of the sprite skyline.
	/// </summary>
	private void UpdateSkylineWidth() {
		if (missionPackConfigs != null) {
			// Waits a little over 0.1 s after the configs are set before applying the width, then
			// applies it again every frame.
			if (widthElapsedTime > 0.1f) {
				skylineSprite.width = missionPackConfigs.skylineWidth;
			} else {
				widthElapsedTime += Time.deltaTime;
			}
		} else {
			widthElapsedTime = 0f;
		}
	}

	/// <summary>
	/// Notifies the analytics leaderboard.
	/// </summary>
	private void NotifyAnalyticsLeaderboard() {
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.SceneriesMenu,
		                                                      AnalyticsMinorSceneriesMenuEventSet.Leaderboard,
		                                                      missionPackID.MissionPackSet);
	}

	/// <summary>
	/// Notifies the analytics watch replay.
	/// </summary>
	private void NotifyAnalyticsWatchReplay() {
		
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.SceneriesMenu,
		                                                      AnalyticsMinorSceneriesMenuEventSet.WatchReplay,
		                                                      missionPackID.MissionPackSet);
	}

	/// <summary>
	/// Replay button clicked event.
	/// </summary>
	public void OnReplayButtonClicked() {
		if (audioSource != null) {
			AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, audioSource);
		}
		NotifyAnalyticsWatchReplay();
		KamcordAdaptor.SharedAdaptor.ShowView();
	}
	
	/// <summary>
	/// Leaderboards button clicked event.
	/// </summary>
	public void OnLeaderboardsButtonClicked() {
		if (audioSource != null) {
			AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, audioSource);
		}
		 
		// With no leaderboard ID set, no leaderboard opens, but the analytics event is still sent.
		if(!string.IsNullOrEmpty(leaderboardsID)) {
			GameCenterCoordinator.MainCoordinator.ShowLeaderboardsWithId(leaderboardsID);
		}
		NotifyAnalyticsLeaderboard();
	}
}
