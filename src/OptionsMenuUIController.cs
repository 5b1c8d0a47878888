/*
 * Drives the options menu: opening and closing it, switching between the main panel and the
 * measurement-units panel, and passing user actions to listeners through events. Unit selectors
 * are filled from PlayerPrefs in OnEnable, and a change is only reported through OptionChanged
 * with its prefs key and unit; this class does not store the new value itself. Opening subscribes
 * to the selectors afresh and closing unsubscribes, unless the units panel is showing, in which
 * case closing returns to the main panel. The leaderboard and achievements buttons share one short
 * lock so repeated taps open the Game Center view once. The restore button is shown only while
 * some license or mission pack is still missing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class OptionsMenuUIController : MonoBehaviour
{
    #region Delegate methods

    public event Action<OptionsMenuUIController> CalibrationOptionButtonDidClick;
    public event Action<OptionsMenuUIController> RestoreTransactionButtonDidClick;
	public event Action<OptionsMenuUIController, string, MeasurementUnits> OptionChanged;
	public event Action<OptionsMenuUIController> OptionMenuDidOpen;
	public event Action<OptionsMenuUIController> OptionMenuDidClose;

    #endregion

    #region Inspector variables

    [SerializeField]
    private GameObject optionsRoot;

    [SerializeField]
    private GameObject inputCalibrationRoot;

    [SerializeField]
    private UIWidget mainOptionsMenuContainer;

    [SerializeField]
    private UIWidget measurementUnitsMenuContainer;

	[SerializeField]
	private List<UIOptionSelector> optionSelectors;

    [SerializeField]
    private GameObject loadingUI;
    [SerializeField]
    private GameObject restoreHint;

    [SerializeField]
    private AudioSource uiAudioSource;

    [SerializeField]
    private UIButton restoreButton;
    [SerializeField]
    private UICustomButtonToggle autopilotSwitch;

    [SerializeField]
    private UIWidget buttonsPositioniCloud;

    [SerializeField]
    private UIWidget buttonsPositionNoiCloud;

    [SerializeField]
    private TweenPosition buttonsPositionTween;


    [SerializeField]
    private GameObject popUpiCloudWarningRoot;

	#endregion

	#region Local variables

    /// <summary>
    /// Maps each measurement category to the PlayerPrefs key that holds its unit; built lazily by
    /// MeasurementPrefsMap.
    /// </summary>
    private Dictionary<MeasurementCategorySet, string> measurementPrefsMap;

    /// <summary>
    /// True during the lockout after a Game Center button press; further presses are ignored until
    /// EnableGameCenterUI clears it.
    /// </summary>
    private bool gameCenterUIDisabled;

    /// <summary>
    /// Seconds the Game Center buttons stay locked after a press.
    /// </summary>
    private float gameCenterUITimeout = 0.5f;

    [SerializeField]
    private GameObject iCloudDebugUIRoot;


    [SerializeField]
    private UILabel restoreLabel;

	#endregion

	#region Query properties

    public GameObject OptionsRoot
    {
        get { return this.optionsRoot; }
    }

    public GameObject InputCalibrationRoot
    {
        get { return this.inputCalibrationRoot; }
    }

    public GameObject LoadingUI
    {
        get { return this.loadingUI; }
    }
    public GameObject RestoreHint
    {
        get { return this.restoreHint; }
    }

    public UICustomButtonToggle AutopilotSwitch
    {
        get { return this.autopilotSwitch; }
    }

    /// <summary>
    /// Counts the player's mission pack statistics whose pack is in the configured active packs;
    /// CheckRestoreNeeded compares it with the number of active packs.
    /// </summary>
    private int MissionPacksNotBoundleCount
    {
        get
        {
            int count = 0;
            foreach (MissionPackStatistics stats in MissionPackStatisticsController.MainController.MissionPacks)
            {
                bool isPackInBundle = GameConstants.MainConstants.ActiveMissionPacks.Contains(stats.MissionPack);
                if (isPackInBundle)
                {
                    count++;
                }
            }

            return count;
        }
    }

    /// <summary>
    /// Only Wind, Speed and Altitude have keys, so a selector with any other category makes the
    /// dictionary lookup throw KeyNotFoundException.
    /// </summary>
    private Dictionary<MeasurementCategorySet, string> MeasurementPrefsMap
    {
        get
        {
            if (this.measurementPrefsMap == null)
            {
                this.measurementPrefsMap = new Dictionary<MeasurementCategorySet, string>();
                this.measurementPrefsMap.Add(MeasurementCategorySet.Wind, "WindUnit");
                this.measurementPrefsMap.Add(MeasurementCategorySet.Speed, "SpeedUnit");
                this.measurementPrefsMap.Add(MeasurementCategorySet.Altitude, "AltitudeUnit");
            }

            return this.measurementPrefsMap;
        }
    }

    private bool IsInternetReachable
    {
        get
        {
            return ConnectionUtilities.IsStoreReachable();
        }
    }

	#endregion

    #region Monobehaviour

    /// <summary>
    /// Cancelling the pending unlock and clearing the flag ensure that a disable during the lockout
    /// does not leave the Game Center buttons locked.
    /// </summary>
    public void OnEnable()
    {
        this.ToggleMeasurementUnitsMenu(false);
        this.optionsRoot.SetActive(false);
        this.loadingUI.SetActive(false);
        this.CancelInvoke("EnableGameCenterUI");
        this.gameCenterUIDisabled = false;
		// Selectors show the saved unit, or their default when no value has been saved under the
		// category's key.
		this.SetupSelectors();
        this.BeginListeningToSelectorEvents();
    }

    /// <summary>
    /// Stops the pending unlock and drops selector subscriptions so no callbacks reach a disabled
    /// menu.
    /// </summary>
    public void OnDisable()
    {
        this.CancelInvoke("EnableGameCenterUI");
        this.EndListeningToSelectorEvents();
    }

    #endregion

    #region Local methods

	private void SetupSelectors()
	{
		foreach (UIOptionSelector selector in this.optionSelectors)
		{
			string prefsKey = this.MeasurementPrefsMap[selector.MeasurementCategorySet];
            int savedValue = PlayerPrefsUtilities.GetInt(prefsKey, (int)selector.DefaultValue);
			MeasurementUnits unit = (MeasurementUnits)savedValue;
			selector.SetSelectedUnit(unit);
		}
	}

	/// <summary>
	/// Adds the handler without removing it first, so callers unsubscribe before calling again to
	/// avoid duplicate OptionChanged events.
	/// </summary>
	private void BeginListeningToSelectorEvents()
	{
		foreach (UIOptionSelector selector in this.optionSelectors)
		{
			selector.NextOptionSelected += this.OnMeasurementOptionChanged;
		}
	}

    #endregion

	#region Public methods

    /// <summary>
    /// Only alpha changes: true shows the units panel and hides the main one, false does the
    /// reverse.
    /// </summary>
    public void ToggleMeasurementUnitsMenu(bool enabled)
    {
        this.mainOptionsMenuContainer.alpha = enabled ? 0f : 1f;
		this.measurementUnitsMenuContainer.alpha = enabled ? 1f : 0f;
    }

    public void OpenOptionsMenu()
    {
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource);
        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.MainMenu, AnalyticsMinorMainMenuEventSet.Options, 0f);
        this.SetupRestoreLabel();
        // Unsubscribing first keeps one handler per selector even though OnEnable has already
        // subscribed.
        this.EndListeningToSelectorEvents();
        this.BeginListeningToSelectorEvents();
        this.optionsRoot.SetActive(true);
        this.ToggleMeasurementUnitsMenu(false);
        this.CheckRestoreNeeded();

        this.AddiCloudSwitch();
        EventUtilities.NotifyAction(this.OptionMenuDidOpen, this);
    }

    public void SetupRestoreLabel()
    {
        // Black when the store is reachable, otherwise the configured no-internet color, which
        // hints that restore will not respond.
        this.restoreLabel.color = this.IsInternetReachable ? Color.black : GameConstants.MainConstants.NoInternetLabelColor;
    }

    /// <summary>
    /// For example, with 3 active packs and statistics for only 2 of them, the pack check fails and
    /// the restore button is shown.
    /// </summary>
    private void CheckRestoreNeeded()
    {
        // Reads the statistics of player 0 only.
        PlayerStatistics playerStats = PlayerStatisticsController.MainController.GetPlayerStatistics(0);

        bool allLicensesPurchased = playerStats.ActiveLicenses.Count >= GameConstants.MainConstants.ActiveLicenses.Count;
        bool allMissionPackDownloaded = this.MissionPacksNotBoundleCount >= GameConstants.MainConstants.ActiveMissionPacks.Count;
        bool restoreNeeded = (!allLicensesPurchased || !allMissionPackDownloaded);
        this.restoreButton.gameObject.SetActive(restoreNeeded);
    }

    private void AddiCloudSwitch()
    {
        // Always false here, so the iCloud debug panel is always hidden.
        bool debugiCloudSwitch = false;
        this.iCloudDebugUIRoot.SetActive(debugiCloudSwitch);

        // A nonzero autopilotDisabled pref means autopilot is off, so the switch starts in the
        // opposite state.
        bool isAutopilotDisabled = PlayerPrefs.GetInt("autopilotDisabled", 0) != 0;
        this.autopilotSwitch.SetupToggle(!isAutopilotDisabled);
        // Removing before adding keeps a single subscription across repeated opens.
        this.autopilotSwitch.ButtonToggled -= this.AutopilotButtonToggled;
        this.autopilotSwitch.ButtonToggled += this.AutopilotButtonToggled;
    }

    /// <summary>
    /// Only reports the new state to analytics; nothing here writes the autopilotDisabled pref.
    /// </summary>
    private void AutopilotButtonToggled(bool on)
    {
        AnalyticsMinorOptionsEventSet minorEvent = on ? AnalyticsMinorOptionsEventSet.AutopilotEnabled : AnalyticsMinorOptionsEventSet.AutopilotDisabled;
        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Options, minorEvent, 0f);
    }

    /// <summary>
    /// Disabling the tween and resetting it restarts the 0.1-second move each call, going from the
    /// main container's position to the no-iCloud marker's position.
    /// </summary>
    public void MoveOptionsButtons()
    {
        this.buttonsPositionTween.enabled = false;
        this.buttonsPositionTween.from = this.mainOptionsMenuContainer.gameObject.transform.localPosition;
        this.buttonsPositionTween.to = this.buttonsPositionNoiCloud.gameObject.transform.localPosition;
        this.buttonsPositionTween.duration = 0.1f;
        this.buttonsPositionTween.ResetToBeginning();
        this.buttonsPositionTween.PlayForward();
    }

    public void CloseOptionsMenu()
    {
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuBack, this.uiAudioSource);

        // Alpha is a float set to exactly 0 or 1 by ToggleMeasurementUnitsMenu, and Approximately
        // avoids a strict equality test.
        bool isMeasureUnitOptionActive = Mathf.Approximately(this.measurementUnitsMenuContainer.alpha, 1f);

        // While the units panel is showing, Back returns to the main panel and leaves the menu
        // open without raising OptionMenuDidClose.
        if (isMeasureUnitOptionActive)
        {
			this.ToggleMeasurementUnitsMenu(false);
            return;
        }

		this.EndListeningToSelectorEvents();
        this.optionsRoot.SetActive(false);


        this.autopilotSwitch.ButtonToggled -= this.AutopilotButtonToggled;
        
        EventUtilities.NotifyAction(this.OptionMenuDidClose, this);
    }

    /// <summary>
    /// Closes without sound, without the close event and without removing the autopilot handler,
    /// whichever panel is showing.
    /// </summary>
    public void CompletelyCloseOptionsMenu()
    {
        this.ToggleMeasurementUnitsMenu(false);
        this.EndListeningToSelectorEvents();
        this.optionsRoot.SetActive(false);
    }

	/// <summary>
	/// Skips null entries, for example selectors destroyed before OnDisable runs.
	/// </summary>
	private void EndListeningToSelectorEvents()
	{
		foreach (UIOptionSelector selector in this.optionSelectors)
		{
            if (selector != null)
            {
                selector.NextOptionSelected -= this.OnMeasurementOptionChanged;
            }
		}
	}

    public void EnableGameCenterUI()
    {
        this.gameCenterUIDisabled = false;
    }

    /// <summary>
    /// The first press locks both Game Center buttons for gameCenterUITimeout seconds; cancelling
    /// first keeps a single pending unlock.
    /// </summary>
    public void OnLeaderboardButtonClicked()
    {
        if (this.gameCenterUIDisabled)
        {
            return;
        }
        this.gameCenterUIDisabled = true;
        this.CancelInvoke("EnableGameCenterUI");
        this.Invoke("EnableGameCenterUI", this.gameCenterUITimeout);
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource);
        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.MainMenu, AnalyticsMinorMainMenuEventSet.Leaderboards, 0f);
        GameCenterCoordinator.MainCoordinator.ShowLeaderboards();
    }

    public void OnAchievementsButtonClicked()
    {
        if (this.gameCenterUIDisabled)
        {
            return;
        }
        this.gameCenterUIDisabled = true;
        this.CancelInvoke("EnableGameCenterUI");
        this.Invoke("EnableGameCenterUI", this.gameCenterUITimeout);
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource);
        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.MainMenu, AnalyticsMinorMainMenuEventSet.Achievements, 0f);
        GameCenterCoordinator.MainCoordinator.ShowAchievements();
    }

    public void OnCalibrationOptionButtonClicked()
    {
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource);
        
        EventUtilities.NotifyAction(this.CalibrationOptionButtonDidClick, this);
    }
    
    /// <summary>
    /// When the store is unreachable the press does nothing at all, with no sound or event.
    /// </summary>
    public void OnRestorePurchaseButtonClicked()
    {
        if (!this.IsInternetReachable)
        {
            return;
        }

        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource);
        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Options, AnalyticsMinorOptionsEventSet.Restore, 0f);

        EventUtilities.NotifyAction(this.RestoreTransactionButtonDidClick, this);
    }

    public void OnMeasurementUnitsButtonClicked()
    {
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource);
        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Options, AnalyticsMinorOptionsEventSet.Measurement, 0f);
        this.ToggleMeasurementUnitsMenu(true);
    }

	public void OnMeasurementOptionChanged(UIOptionSelector selector)
	{
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource);
		// The chosen unit is the selector's option at its selected index, reported with the
		// category's prefs key.
		MeasurementUnits unit= selector.Options[selector.SelectedOptionIndex];
        string prefsKey = this.MeasurementPrefsMap[selector.MeasurementCategorySet];
        
		EventUtilities.NotifyAction(this.OptionChanged, this, prefsKey, unit);
	}

    public void ResetRemoteData()
    {
        PlayerPrefsUtilities.DeleteRemoteData();
        GameCenterCoordinator.MainCoordinator.ResetAchievementsData();
    }

    /// <summary>
    /// Deletes every PlayerPrefs key, including the unit keys and autopilotDisabled, so later reads
    /// fall back to their defaults.
    /// </summary>
    public void ResetLocalData()
    {
        PlayerPrefs.DeleteAll();
    }

    public void ToggleServerFailure()
    {
    }
    public void ToggleDebugUI()
    {
    }

	#endregion

}
