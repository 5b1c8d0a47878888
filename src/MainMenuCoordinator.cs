/*
 * Runs the main menu flow once the late start lifecycle call arrives. It restores the saved sound
 * setting, chooses which screen to show from the mission already selected in the building
 * controller, and wires the sound, release notes and Android back key events. The event
 * subscriptions are delayed by 0.1 seconds through Invoke and are removed when the component ends.
 * allowCloseDialog gates the back key: a chosen screen sets it true, and the exit prompt clears it
 * until the alert is answered.
 */
using UnityEngine;
using System;

/// <summary>
/// Main menu coordinator is responsible for managing the flow of the main menu
/// </summary>
public class MainMenuCoordinator : LifecycleHandler
{
		#region Design Time Setup

		[SerializeField]
		private MainMenuUIController mainMenuUIController;

		[SerializeField]
		private MissionCoordinator missionCoordinator;

		[SerializeField]
		private ShopUICoordinator shopUICoordinator;

		#endregion

		#region Lifecycle Methods

		public override void OnComponentLateStarted()
    {
	        base.OnComponentLateStarted();
            // Sound defaults to on: a missing SoundOnOff value reads as 1, and any value above 0
            // counts as enabled.
            this.soundEnabled = PlayerPrefsUtilities.GetInt("SoundOnOff", 1) > 0 ? true : false;
            AudioController.MainController.ToggleAudio(this.soundEnabled);
            this.SetupUI();
        
			// Invoke finds these handlers by method name, so renaming the methods stops the
			// delayed subscription without any compile error.
			this.Invoke("BeginListeningToAndroidNativeEvents", 0.1f);
			this.Invoke("BeginListeningToUIEvents", 0.1f);
    }

	  	public override void OnComponentEnded()
    {
	  		base.OnComponentEnded();
			this.EndListeningToUIEvents();
			this.EndListeningToAndroidNativeEvents();
    }

	#endregion

	#region UI Configuarion

	private void SetupUI()
	{
      this.mainMenuUIController.ResetPanels();
      this.mainMenuUIController.ToggleSoundButtonSprite(this.soundEnabled);
      this.mainMenuUIController.ShakeAirplane.enabled = true;
      // The back key stays ignored until a branch below allows it; the extra mission branch leaves
      // it false.
      this.allowCloseDialog = false;
      
      //Promo window if app is opened from promo mission
      if(MissionBuildingController.MainController.MissionSelected != null)
      {
        MissionConfigs selectedMission = MissionBuildingController.MainController.MissionSelected;

        // An extra mission with any status other than None opens its pack in the shop, and the
        // selection is cleared so that it is handled only once.
        if(selectedMission.IsExtraMission && !selectedMission.Status.Equals(MissionStatusSet.None))
        {
          this.OpenShop(selectedMission.MissionPackSet, false);

          MissionBuildingController.MainController.MissionSelected = null;
        }
        else
        {
          PlayerStatistics playerStatistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
          bool licenseE = selectedMission.IsLicenseMission && selectedMission.LicenseSet.Equals(LicenseSet.LicenseE);

          // A LicenseE mission before the tutorial is completed returns to the main screen. Any
          // other selected mission reopens the mission board for the building controller's current
          // pack.
          if(licenseE && !playerStatistics.TutorialCompleted)
          {
            this.mainMenuUIController.PlayButtonTweensPosition();
            this.mainMenuUIController.NotifyMainScreenOpened();
            this.allowCloseDialog = true;
          }
          else
          {
            MissionPackSet packSetSelectedFromBuildingController = MissionBuildingController.MainController.MissionPackSet;
            this.missionCoordinator.MissionBoardOpened(this.mainMenuUIController, packSetSelectedFromBuildingController);
            this.allowCloseDialog = true;
          }
        }
      }
      else
      {
        this.mainMenuUIController.PlayButtonTweensPosition();
        this.mainMenuUIController.NotifyMainScreenOpened();
        this.allowCloseDialog = true;
      }
                
	}
    
    public void OpenShop(MissionPackSet missionPackSet, bool popupDisabled)
    {
      this.shopUICoordinator.OnShopBoardOpenedFromExtraMission(missionPackSet, popupDisabled);
    }

	#endregion

	#region Event Handlers

	private void BeginListeningToUIEvents()
	{
		this.mainMenuUIController.SoundToggled += SoundButtonToggled;
        this.mainMenuUIController.ReleaseNotesHintDidClose += MainMenuReleaseNotesHintDidClose;
    }
    
    private void SoundButtonToggled(MainMenuUIController sender)
    {
      // The stored 1 or 0 is the value OnComponentLateStarted reads back the next time the menu
      // starts, and the sprite is redrawn from the same flag.
      this.soundEnabled = !this.soundEnabled;

      PlayerPrefsUtilities.SetInt("SoundOnOff", this.soundEnabled ? 1 : 0);
      AudioController.MainController.ToggleAudio(this.soundEnabled);
      
      AnalyticsMinorMainMenuEventSet minorEvent = this.soundEnabled ? AnalyticsMinorMainMenuEventSet.SoundOn : AnalyticsMinorMainMenuEventSet.SoundOff;
      AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.MainMenu, minorEvent, 0f);
      
      sender.ToggleSoundButtonSprite(this.soundEnabled);
    }
    
    private void MainMenuReleaseNotesHintDidClose(MainMenuUIController mainMenuUIController)
    {
        // Closing the release notes hint opens the shop with its popup disabled.
        this.OpenShop(MissionPackSet.Thailand, true);
    }
    
    private void EndListeningToUIEvents()
    {
      this.mainMenuUIController.SoundToggled -= SoundButtonToggled;
      this.mainMenuUIController.ReleaseNotesHintDidClose -= MainMenuReleaseNotesHintDidClose;
    } 

	private void BeginListeningToAndroidNativeEvents()
	{
		NativeToolkitManager.SharedManager.KeyBackPressed += AndroidKeyBackPressed;
	}

  // HARDWARE BACK BUTTON
  public void AndroidKeyBackPressed()
  {
  	// The back key is ignored while closing is not allowed, the UI controller is missing, the
  	// store coordinator is not created yet or a purchase is running. Otherwise it steps back one
  	// level: the main panel prompts to exit, the mission pack panel returns to the main screen,
  	// and any other panel returns to the mission packs.
  	if(!this.allowCloseDialog || this.mainMenuUIController == null || !ContentStoreCoordinator.IsSharedCoordinatorCreated || ContentStoreCoordinator.SharedCoordinator.PurchaseInProgress)
		{
			return;
		}
			
			if(this.mainMenuUIController.IsMainPanelActive)
			{
        // Clearing the flag blocks repeat presses until the alert is answered, and CancelInvoke
        // keeps at most one prompt pending.
        this.allowCloseDialog = false;
        
        this.CancelInvoke("PromptApplicationExit");
				this.Invoke("PromptApplicationExit", 0.2f);
				return;
			}
		
			if(this.mainMenuUIController.IsMissionPackPanelActive)
			{
				this.mainMenuUIController.OnMainScreenButtonClicked();
				return;
			}
		
			this.mainMenuUIController.OnMissionPackButtonClicked();
    }
    
    private void PromptApplicationExit()
    {
        this.CancelInvoke("PromptApplicationExit");
        
        // The alert handler is attached for each prompt and detaches itself when a button is
        // pressed, so each alert gets a single response.
        NativeToolkitManager.SharedManager.AlertButtonClicked += AndroidAlertButtonPressed;
        
        NativeToolkitManager.SharedManager.ShowQuestionAlertView(LocalizationUtilities.GetLocalizedString("MainMenuTitle1") + " - " + 
                                                                 LocalizationUtilities.GetLocalizedString("MainMenuTitle2"),
                                                                 LocalizationUtilities.GetLocalizedString("AndroidQuitGame"),
                                                                 LocalizationUtilities.GetLocalizedString("AndroidYes"),
                                                                 LocalizationUtilities.GetLocalizedString("AndroidBack"));
    }

    private void AndroidAlertButtonPressed(string buttonIndex)
    {
      // Button index "1" quits. Any other answer just detaches the handler and allows the back key
      // again.
      if(buttonIndex.Equals("1"))
      {
      	Application.Quit();
      }

      NativeToolkitManager.SharedManager.AlertButtonClicked -= AndroidAlertButtonPressed;
      this.allowCloseDialog = true;
    }

	  private void EndListeningToAndroidNativeEvents()
  	{
      // Unsubscribing happens only while the shared native manager exists.
      if(!NativeToolkitManager.SharedManagerCreated)
      {
        return;
      }
         
	    NativeToolkitManager.SharedManager.KeyBackPressed -= AndroidKeyBackPressed;
	}

	#endregion

  #region Cached and internal variables
    
    private bool soundEnabled = true;
            
	private bool allowCloseDialog;

	#endregion
}
