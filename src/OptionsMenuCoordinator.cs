/*
 * Coordinates the options menu, its input calibration panel and purchase restoring by adding and
 * removing event handlers in layers. Main screen handlers live for the component's lifetime.
 * Opening the main screen adds option menu handlers, and opening the options menu adds button and
 * store handlers, which closing it removes again. Calibration and restore each take over by
 * removing the button handlers and adding their own, then hand control back when they finish.
 * Restored products unlock licenses or mission packs and adjust player 0's statistics, which are
 * saved once the restore is judged done.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionsMenuCoordinator : LifecycleHandler 
{
	[SerializeField]
	private OptionsMenuUIController optionsMenuUIController = null;
	[SerializeField]
	private InputCalibrationUIController inputCalibrationUIController = null;
	[SerializeField]
	private PlayerProfileUIController playerProfileUIController = null;
	[SerializeField]
	private MissionPackConfigsController missionPackConfigsController = null;
	[SerializeField]
	private MainMenuUIController mainMenuUIController = null;	
    [SerializeField]
    private ShopUICoordinator shopUICoordinator = null;
    [SerializeField]
    private UIWidget purchaseErrorUI = null;

    /// <summary>
    /// Set when any restored product fails validation and cleared when each restore starts. It
    /// makes FinishRestore show the error UI even when the restore completes.
    /// </summary>
    private bool anyValidationError = false;    
    /// <summary>
    /// Guards against adding the option menu handlers twice, since a second += would make each
    /// handler run twice per event.
    /// </summary>
    private bool opened = false;

    #region Public Properties

    public UIWidget PurchaseErrorUI
    {
        get { return this.purchaseErrorUI; }
    }

    #endregion

    #region LifecycleHandler Methods

    /// <summary>
    /// Cancels a restore completion still pending from earlier and hides the calibration and
    /// loading panels. Only main screen handlers are added here; the other layers follow from open
    /// events.
    /// </summary>
    public override void OnComponentStarted()
	{
        this.CancelInvoke("OnRestoreCompleted");
        this.opened = false;
		this.BeginListeningToMainScreenEvents ();
		this.optionsMenuUIController.InputCalibrationRoot.SetActive(false);
		this.optionsMenuUIController.LoadingUI.SetActive(false);
		this.inputCalibrationUIController.StopBehaviour();
	}

	/// <summary>
	/// Removing a handler that is not subscribed does nothing, so every group is removed whether or
	/// not it is active.
	/// </summary>
	public override void OnComponentEnded()
	{
        this.CancelInvoke("OnRestoreCompleted");
        this.EndListeningToMainScreenEvents();
        this.EndListeningToOptionButtonEvents();
        this.EndListeningToContentStoreEvents();
        this.EndListeningToUIEvents();
        this.EndListeningToCalibrationEvents();
	}
		
	#endregion	

	#region Helper Methods

	#region Event Registration, Unregistration

	private void BeginListeningToMainScreenEvents()
	{
		this.mainMenuUIController.MainMenuScreenDidOpen += OnMainMenuScreenOpened;
        this.mainMenuUIController.MainMenuScreenDidClose += OnMainMenuScreenClosed;     
	}

    private void BeginListeningToOptionButtonEvents()
    {
        this.optionsMenuUIController.OptionMenuDidOpen += OnOptionMenuOpened;
        this.optionsMenuUIController.OptionMenuDidClose += OnOptionMenuClosed;        
    }

	/// <summary>
	/// These button handlers are removed while calibration or a restore runs, so the options
	/// underneath stop responding until they are re-added.
	/// </summary>
	private void BeginListeningToUIEvents()
	{
		this.optionsMenuUIController.CalibrationOptionButtonDidClick += OnCalibrationOptionButtonClicked;		
		this.optionsMenuUIController.RestoreTransactionButtonDidClick += OnRestoreTransactionButtonClicked;
		this.optionsMenuUIController.OptionChanged += OnMeasurementOptionChanged;
	}

	private void BeginListeningToCalibrationEvents()
	{
		this.inputCalibrationUIController.InputCalibrationButtonDidClick += OnInputCalibrationButtonClicked;
		this.inputCalibrationUIController.BackButtonPressed += OnCalibrationBackButtonClicked;
	}    

    private void BeginListeningToContentStoreEvents()
    {
        ContentStoreCoordinator.SharedCoordinator.InitializationCompleted += ContentStoreInitializationCompleted;
    }

	/// <summary>
	/// Adds option menu handlers once per opening of the main screen; OnMainMenuScreenClosed clears
	/// the flag again.
	/// </summary>
	private void OnMainMenuScreenOpened(MainMenuUIController sender) 
	{
        if (this.opened)
            return;
        this.opened = true;
        this.BeginListeningToOptionButtonEvents();
	}   

    /// <summary>
    /// The store handler lets the restore label be set up once the store finishes initializing
    /// while the menu is open.
    /// </summary>
    private void OnOptionMenuOpened(OptionsMenuUIController sender)
    {
        this.BeginListeningToContentStoreEvents();
        this.BeginListeningToUIEvents();       
    }

    private void ContentStoreInitializationCompleted(ContentStoreCoordinator sender)
    {
        if (this.optionsMenuUIController == null)
            return;

        this.optionsMenuUIController.SetupRestoreLabel();
    }

    private void OnOptionMenuClosed(OptionsMenuUIController sender)
    {
        this.EndListeningToContentStoreEvents();
        this.EndListeningToUIEvents();
    }

    /// <summary>
    /// Removes every handler layer except the main screen handlers and fully closes the options
    /// menu. Ignored if the screen is not marked open.
    /// </summary>
    private void OnMainMenuScreenClosed(MainMenuUIController sender)
    {
        if (!this.opened)
            return;      
        this.opened = false;
        this.EndListeningToOptionButtonEvents();
        this.EndListeningToContentStoreEvents();
        this.EndListeningToUIEvents();
        this.EndListeningToCalibrationEvents();

        if (this.optionsMenuUIController != null)
            this.optionsMenuUIController.CompletelyCloseOptionsMenu();
    }

	/// <summary>
	/// Ignored while the store is uninitialized or a purchase is running. Otherwise it closes the
	/// units menu and removes the button handlers, so nothing else starts until the restore
	/// finishes and re-adds them.
	/// </summary>
	private void OnRestoreTransactionButtonClicked(OptionsMenuUIController sender)
	{
        if ((!ContentStoreCoordinator.SharedCoordinator.IsStoreInitialized) || (ContentStoreCoordinator.SharedCoordinator.PurchaseInProgress))
            return;
        
        this.optionsMenuUIController.ToggleMeasurementUnitsMenu(false);
		this.EndListeningToUIEvents();
		this.RestorePurchases();
	}

	/// <summary>
	/// Saves the chosen unit as its integer enum value under the option's key.
	/// </summary>
	private void OnMeasurementOptionChanged(OptionsMenuUIController sender, string optionKey, MeasurementUnits measurementUnit)
	{
		PlayerPrefsUtilities.SetInt(optionKey, (int)measurementUnit);
	}    

	/// <summary>
	/// Swaps the button handlers for calibration handlers before showing the panel and starting
	/// calibration.
	/// </summary>
	public void OnCalibrationOptionButtonClicked(OptionsMenuUIController sender)
	{
		this.optionsMenuUIController.ToggleMeasurementUnitsMenu(false);
		this.EndListeningToUIEvents();
		this.BeginListeningToCalibrationEvents();
		this.optionsMenuUIController.InputCalibrationRoot.SetActive(true);
		this.inputCalibrationUIController.StartBehaviour();
	}
		
	/// <summary>
	/// Closes calibration and hands control back to the option buttons, reversing the steps of
	/// OnCalibrationOptionButtonClicked.
	/// </summary>
	public void OnInputCalibrationButtonClicked(InputCalibrationUIController sender, float accelerationYZero)
	{		
		this.optionsMenuUIController.InputCalibrationRoot.SetActive(false);
		this.inputCalibrationUIController.StopBehaviour();
		this.EndListeningToCalibrationEvents();
		this.BeginListeningToUIEvents();
	}

	/// <summary>
	/// Does the same as OnInputCalibrationButtonClicked, plus playing the back sound.
	/// </summary>
	public void OnCalibrationBackButtonClicked(InputCalibrationUIController sender)
	{			
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuBack, this.mainMenuUIController.UIAudioSource);	
		this.optionsMenuUIController.InputCalibrationRoot.SetActive(false);
		this.inputCalibrationUIController.StopBehaviour();
		this.EndListeningToCalibrationEvents();
		this.BeginListeningToUIEvents();
	}

	#endregion

	#region Event Unregistration

    private void EndListeningToContentStoreEvents()
    {
        ContentStoreCoordinator.SharedCoordinator.InitializationCompleted -= ContentStoreInitializationCompleted;
    }

	private void EndListeningToUIEvents()
	{
		this.optionsMenuUIController.CalibrationOptionButtonDidClick -= OnCalibrationOptionButtonClicked;		
		this.optionsMenuUIController.RestoreTransactionButtonDidClick -= OnRestoreTransactionButtonClicked;
		this.optionsMenuUIController.OptionChanged -= OnMeasurementOptionChanged;
	}

	private void EndListeningToCalibrationEvents()
	{
		this.inputCalibrationUIController.InputCalibrationButtonDidClick -= OnInputCalibrationButtonClicked;
		this.inputCalibrationUIController.BackButtonPressed -= OnCalibrationBackButtonClicked;
	}     

    private void EndListeningToOptionButtonEvents()
    {
        this.optionsMenuUIController.OptionMenuDidOpen -= OnOptionMenuOpened;
        this.optionsMenuUIController.OptionMenuDidClose -= OnOptionMenuClosed;
    }

	private void EndListeningToMainScreenEvents()
	{
		this.mainMenuUIController.MainMenuScreenDidOpen -= OnMainMenuScreenOpened;
        this.mainMenuUIController.MainMenuScreenDidClose -= OnMainMenuScreenClosed;
	}   

    #endregion

    #region Purchase Restore

    /// <summary>
    /// Shows the loading UI, resets the error flag and subscribes before starting the restore, so
    /// the handlers are in place before any restore event arrives.
    /// </summary>
    private void RestorePurchases()
    {
        this.optionsMenuUIController.LoadingUI.SetActive(true);
        this.anyValidationError = false;
        this.BeginListeningToRestoreEvents();
        ContentStoreCoordinator.SharedCoordinator.RestorePurchases();
    }

    /// <summary>
    /// Passes the validation result to the unlock controller. If player 0 now owns the license, it
    /// restores the tutorial license, adds this license and those sorted below it to the unlocked
    /// list, and recomputes the last unlocked license from that list.
    /// </summary>
    private void RestoreLicense(LicenseSet license, ContentStoreCoordinator.ValidationResult validationResult)
    {
        ContentUnlockController.MainController.HandleLicenseValidation(license, validationResult);
        // update the player statistics
        PlayerStatistics player = PlayerStatisticsController.MainController.GetPlayerStatistics(0);

        // check if the license is bought to update the player information as well
        if (player.isLicenseBought(license))
        {
            this.RestoreTutorialIfNeeded();
            if (!player.UnlockedLicenses.Contains(license)) // we might miscalculate the licenses            
                player.UnlockedLicenses.Add(license);

            // Fix inconsistences with Player Statistics. Update other available licenses
            this.RestorePreviousLicenses(license);               

            // update the last unlocked license
            player.LastUnlockedLicense = PlayerStatisticsController.MainController.GetLastLicenseUnlockedFromList(0);
        }
    }

    /// <summary>
    /// Adds each license sorted below lastLicense to the unlocked list, walking down to index 1.
    /// For example, lastLicense at index 3 gives maxIndex 2 and adds indices 2 and 1; at index 0 or
    /// 1 the loop adds nothing.
    /// </summary>
    private void RestorePreviousLicenses(LicenseSet lastLicense)
    {
        // A license missing from the sorting is ignored, since it has no index to count down from.
        List<LicenseSet> licenseSorting = GameConstants.MainConstants.LicenseSorting;
        if (!licenseSorting.Contains(lastLicense))
            return;

        PlayerStatistics playerStatistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);

        int licenseIndex = licenseSorting.IndexOf(lastLicense);
        int maxIndex = Mathf.Clamp(licenseIndex - 1, 0, licenseSorting.Count - 1);

        for (int i = maxIndex; i > 0; i--)
        {
            LicenseSet licenseSet = licenseSorting[i];
            if (!playerStatistics.UnlockedLicenses.Contains(licenseSet))
                playerStatistics.UnlockedLicenses.Add(licenseSet);
        }       
    }

    /// <summary>
    /// Makes sure LicenseE is active and unlocked. Only when it was not yet unlocked does it also
    /// become the last unlocked license and mark the tutorial completed.
    /// </summary>
    private void RestoreTutorialIfNeeded()
    {
        // before updating the player statistics (which would replace License E = tutorial with the latest acquired license)
        PlayerStatistics playerStatistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
        if (!playerStatistics.ActiveLicenses.Contains(LicenseSet.LicenseE)) // check if scenario E is already unlocked. If not, restore tutorial completed
            playerStatistics.ActiveLicenses.Add(LicenseSet.LicenseE);

        if (!playerStatistics.UnlockedLicenses.Contains(LicenseSet.LicenseE)) // mark tutorial as completed (scenario E)
        {
            playerStatistics.LastUnlockedLicense = LicenseSet.LicenseE;
            playerStatistics.UnlockedLicenses.Add(LicenseSet.LicenseE);
            playerStatistics.TutorialCompleted = true;
        }
    }

    /// <summary>
    /// Hands the validation result to the unlock controller, then restores LicenseE the same way a
    /// license restore does.
    /// </summary>
    private void RestoreMissionPack(MissionPackSet missionPack, ContentStoreCoordinator.ValidationResult validationResult)
    {        
        ContentUnlockController.MainController.HandleMissionPackValidation(missionPack, validationResult);
        // we are restoring also the mission pack = scenario E, so we need to unlock its content as well
        this.RestoreTutorialIfNeeded();
    }

    /// <summary>
    /// Removes the restore handlers first so late events cannot run completion again. On success it
    /// saves player 0 and the mission packs, flags the pack view for refresh and shows the hint
    /// only if no product was invalid. A failure or any invalid product shows the error UI and
    /// sends an analytics event. The loading UI is hidden in every case.
    /// </summary>
    private void FinishRestore(bool completed)
    {
        this.EndListeningToRestoreEvents();
        if (completed)
        {          
            PlayerStatistics playerStatistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
            PlayerStatisticsController.MainController.UpdateStatisticsForPlayer(playerStatistics, 0);

            MissionPackStatisticsController.MainController.StoreMissionPacks();
            this.mainMenuUIController.NeedToRefreshPackView = true;

            if (!this.anyValidationError)
                this.optionsMenuUIController.RestoreHint.SetActive(true);
        }

        if ((!completed) || (this.anyValidationError))
        {
            this.PurchaseErrorUI.gameObject.SetActive(true);
            AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.PurchaseError);
        }

        this.optionsMenuUIController.LoadingUI.SetActive(false);
    }

    /// <summary>
    /// Three events feed completion: the process-completed event and each restored product schedule
    /// OnRestoreCompleted, while an error finishes the restore at once.
    /// </summary>
    private void BeginListeningToRestoreEvents()
    {
        ContentStoreCoordinator.SharedCoordinator.RestoreProcessCompleted += OnRestoreProcessCompleted;
        ContentStoreCoordinator.SharedCoordinator.RestoreCompleted += OnRestorePurchaseCompleted;
        ContentStoreCoordinator.SharedCoordinator.ErrorRaised += OnRestoreErrorRaised; 
    }

    // Rapidfire is sending restore ended event before restore started event. we need a delay to make sure we don't miss the event
    public void OnRestoreProcessCompleted(ContentStoreCoordinator sender)
    {
        // Schedules completion 5 seconds out. A product arriving later moves it to 3 seconds after
        // that product, so completion waits until events stop arriving.
        this.CancelInvoke("OnRestoreCompleted");
        this.Invoke("OnRestoreCompleted", 5.0f);
    }
	
    /// <summary>
    /// Each restored product pushes completion back. An Invalid result marks the restore as failed,
    /// but the product is still passed on. The product is tried as a license first, and only when
    /// it maps to no license is it tried as a mission pack.
    /// </summary>
    public void OnRestorePurchaseCompleted(ContentStoreCoordinator sender, ContentProductInfo product, ContentStoreCoordinator.ValidationResult validationResult)
    {
        this.CancelInvoke("OnRestoreCompleted");
        this.Invoke("OnRestoreCompleted", 3.0f);

        if (validationResult == ContentStoreCoordinator.ValidationResult.Invalid)
            this.anyValidationError = true;

        LicenseSet license = ContentUnlockController.MainController.GetLicenseFromProductInfo(product);
        if (!license.Equals(LicenseSet.None))
        {
            this.RestoreLicense(license, validationResult);
            return;
        }

        MissionPackSet missionPack = ContentUnlockController.MainController.GetMissionPackFromProductInfo(product);
        if (!missionPack.Equals(MissionPackSet.None))
            this.RestoreMissionPack(missionPack, validationResult);    
    }

    /// <summary>
    /// Returns without rescheduling while the store still has queued or running requests, so
    /// completion then waits for the next restore event to schedule it again. The button handlers
    /// are re-added after finishing.
    /// </summary>
    private void OnRestoreCompleted()
    {
        ContentStoreCoordinator sharedCoordinator = ContentStoreCoordinator.SharedCoordinator;
        if ((sharedCoordinator.EnqueuedRequests.Count > 0) || (sharedCoordinator.CurrentRequest != null))
            return;
        this.FinishRestore(true);
        this.BeginListeningToUIEvents();
    }

    /// <summary>
    /// Finishes as failed right away, without checking for queued requests, and hands control back
    /// to the buttons.
    /// </summary>
    public void OnRestoreErrorRaised(ContentStoreCoordinator sender, string error)
    {
        this.FinishRestore(false);
        this.BeginListeningToUIEvents();  
    }    

    private void EndListeningToRestoreEvents()
    {
        ContentStoreCoordinator.SharedCoordinator.RestoreProcessCompleted -= OnRestoreProcessCompleted;
        ContentStoreCoordinator.SharedCoordinator.RestoreCompleted -= OnRestorePurchaseCompleted;
        ContentStoreCoordinator.SharedCoordinator.ErrorRaised -= OnRestoreErrorRaised;
    }

    #endregion

    #endregion
} 
