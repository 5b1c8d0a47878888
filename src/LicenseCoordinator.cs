/*
 * Shows a license popup in one of two modes: an unlocked view after a completed license mission,
 * and a locked view that offers the exam for the next license. Callers run CheckUnlockedLicense or
 * CheckLockedLicense. Each first hides the popup and both modes, then either turns one mode on and
 * returns true, or returns false with everything hidden. CheckLockedLicense also builds the exam
 * mission and keeps it in missionSelected, and the Play handler later passes it to the building
 * controller and the gameplay loader. Button handlers are attached in OnEnable and detached in
 * OnDisable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LicenseCoordinator : MonoBehaviour
{
    [SerializeField]
    private LicenseUIController licenseUIController;

    [SerializeField]
    private AudioSource uiAudioSource;
    
    /// <summary>
    /// Exam mission prepared by CheckLockedLicense. It is null whenever no locked popup is offering
    /// a mission, and the Play handler does nothing while it is null.
    /// </summary>
    private MissionConfigs missionSelected;

    /// <summary>
    /// Each enabled period starts with no prepared mission, so Play cannot load a mission left over
    /// from a popup shown before the component was disabled.
    /// </summary>
    public void OnEnable()
    {
        missionSelected = null;

        BeginListeningToUIEvents();
    }

    public void OnDisable()
    {
        EndListeningToUIEvents();

        missionSelected = null;
    }

    private void ToggleLicenseUI(bool enabled)
    {
        licenseUIController.LicenseUIRoot.gameObject.SetActive(enabled);
    }

    /// <summary>
    /// Shows only the sprite whose spriteName equals spriteName, at alpha 1, and hides the rest at
    /// alpha 0. The locked flag tints every sprite black, otherwise white. A name that matches no
    /// sprite hides them all.
    /// </summary>
    private void ToggleAircraftSprite(bool locked, string spriteName)
    {
        foreach(UISprite sprite in licenseUIController.SpriteAirplaneList)
        {
            bool same = sprite.spriteName.Equals(spriteName);

            sprite.color = locked ? Color.black : Color.white;
            sprite.alpha = same ? 1 : 0;
        }
    }

    /// <summary>
    /// Same name matching as ToggleAircraftSprite, but the tint is left unchanged.
    /// </summary>
    private void ToggleAircraftNextSprite(string spriteName)
    {
        foreach(UISprite sprite in licenseUIController.SpriteAirplaneNextList)
        {
            bool same = sprite.spriteName.Equals(spriteName);
            
            sprite.alpha = same ? 1 : 0;
        }
    }

    /// <summary>
    /// Switches the locked-mode widgets on or off. The two points labels are always switched off
    /// first and are only turned back on below when the player has enough points. Passing false
    /// returns right after hiding, so the reset calls do no statistics lookups.
    /// </summary>
    private void ToggleLockedLicenseUI(bool enabled)
    {
        licenseUIController.BtnPlay.gameObject.SetActive(enabled);
        licenseUIController.BtnLater.gameObject.SetActive(enabled);
        licenseUIController.ContainerTextLocked.gameObject.SetActive(enabled);
        licenseUIController.LabelTitleLocked.gameObject.SetActive(enabled);
        licenseUIController.LabelPointsAreAvailable.gameObject.SetActive(false);        
        licenseUIController.LabelTextLockedPoints.gameObject.SetActive(false);
        licenseUIController.LabelLicenseRatingSmall.transform.parent.gameObject.SetActive(enabled);

        if(!enabled)
        {
          return;
        }

        // Moves the license card to the locked layout anchor; the unlocked mode uses its own
        // anchor.
        licenseUIController.LicenseContainer.gameObject.transform.position = licenseUIController.LockedPosition.gameObject.transform.position;
        
        PlayerStatistics playerStatistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
        // The next license after the last unlocked one; None means there is nothing left to
        // unlock.
        LicenseSet nextLicense = PlayerStatisticsController.MainController.GetNextLicense(playerStatistics.LastUnlockedLicense);

        // With no next license, the buttons and texts shown above are hidden again and no
        // next-aircraft sprite is shown. The small rating parent keeps the state set above.
        if(nextLicense.Equals(LicenseSet.None))
        {
          licenseUIController.BtnPlay.gameObject.SetActive(false);
          licenseUIController.BtnLater.gameObject.SetActive(false);
          licenseUIController.ContainerTextLocked.gameObject.SetActive(false);
          licenseUIController.LabelTitleLocked.gameObject.SetActive(false);
          licenseUIController.LabelPointsAreAvailable.gameObject.SetActive(false);
          licenseUIController.LabelTextLockedPoints.gameObject.SetActive(false);

          ToggleAircraftNextSprite(string.Empty);
          
          return;
        }

        LicenseConfigs nextLicenseConfigs = PlayerStatisticsController.MainController.GetLicenseConfigsFromSet(nextLicense);
        string rating = PlayerStatisticsController.MainController.GetLocalizationKeyFromLicenseLetter(nextLicense);
        string points = StringFormatUtilities.GetIntFormattedWithComma(playerStatistics.TotalScorePoints);        
        
        // Example: with 12000 total points and poitsToUnlock of 10000 both points labels are
        // shown; with 9999 points they stay hidden.
        bool pointsEnough = playerStatistics.TotalScorePoints >= nextLicenseConfigs.poitsToUnlock;

        licenseUIController.LabelTextLockedPoints.gameObject.SetActive(pointsEnough);
        licenseUIController.LabelPointsAreAvailable.gameObject.SetActive(pointsEnough);
        licenseUIController.LabelLicenseTitle.gameObject.SetActive(false);

        // UILocalize on this label is switched off before the text is set by hand, so the label
        // shows the formatted string with the point total rather than text driven by that
        // component.
        licenseUIController.LabelTextLockedPoints.gameObject.GetComponent<UILocalize>().enabled = false;
        // The localized pattern receives the comma-formatted point total as argument 0.
        licenseUIController.LabelTextLockedPoints.text = string.Format(
                                                            LocalizationUtilities.GetLocalizedString(licenseUIController.LabelLicensePointsLockedKey),
                                                            points);

        licenseUIController.SpriteLicense.spriteName = GameConstants.MainConstants.LicenseBackgroundLocked;


        LocalizationUtilities.LocalizeLabel(licenseUIController.LabelLicenseRatingBig, rating);
        // The big card shows the next license's aircraft tinted black, and the small badge shows
        // that license's unlock icon.
        ToggleAircraftSprite(true, nextLicenseConfigs.iconAircraftUnlockedName);

        LocalizationUtilities.LocalizeLabel(licenseUIController.LabelLicenseRatingSmall, rating);
        ToggleAircraftNextSprite(nextLicenseConfigs.iconToUnlock);
    }

    /// <summary>
    /// The counterpart of the locked mode, for the license just earned. On true it fills the card
    /// from LastUnlockedLicense and plays the promotion jingle; on false it only hides the unlocked
    /// widgets.
    /// </summary>
    private void ToggleUnlockedLicenseUI(bool enabled)
    {
        licenseUIController.BtnOK.gameObject.SetActive(enabled);
        licenseUIController.LabelTitleUnlocked.gameObject.SetActive(enabled);
        licenseUIController.LabelScope.gameObject.SetActive(enabled);
        licenseUIController.LabelAirplaneName.gameObject.SetActive(enabled);
        licenseUIController.LabelLicenseRatingSmall.transform.parent.gameObject.SetActive(enabled);

        if(!enabled)
        {
          return;
        }

        licenseUIController.LicenseContainer.gameObject.transform.position = licenseUIController.UnlockedPosition.gameObject.transform.position;
        
        PlayerStatistics playerStatistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
        LicenseSet lastUnlockedLicense = playerStatistics.LastUnlockedLicense;
        LicenseConfigs licenseConfigs = PlayerStatisticsController.MainController.GetLicenseConfigsFromSet(lastUnlockedLicense);
        string rating = PlayerStatisticsController.MainController.GetLocalizationKeyFromLicenseLetter(lastUnlockedLicense);
        string aircraftId = PlayerStatisticsController.MainController.GetAircraftNameFromLicense(playerStatistics.LastUnlockedLicense);
        

        LocalizationUtilities.LocalizeLabel(licenseUIController.LabelLicenseRatingBig, rating);
        licenseUIController.LabelAirplaneName.text = aircraftId;
        licenseUIController.LabelPassengersNumber.text = String.Format("{0}", licenseConfigs.passengersMax);

        licenseUIController.SpriteLicense.spriteName = GameConstants.MainConstants.LicenseBackgroundUnlocked;

        LocalizationUtilities.LocalizeLabel(licenseUIController.LabelLicenseTitle, licenseUIController.LabelLicenseTitleUnlockedKey);


        // The aircraft is shown untinted. The small rating parent, switched on above, and all
        // next-aircraft sprites end up hidden in this mode.
        ToggleAircraftSprite(false, licenseConfigs.iconAircraftUnlockedName);
        licenseUIController.LabelLicenseRatingSmall.transform.parent.gameObject.SetActive(false);
        ToggleAircraftNextSprite(string.Empty);

        // The jingle plays each time this mode is turned on.
        AudioController.MainController.PlayAudioSample(AudioSampleSet.JinglePromotion, uiAudioSource, false);
    }

    /// <summary>
    /// Shows the unlocked mode and returns true only when the building controller's selected
    /// mission is a completed license mission. Otherwise the popup stays hidden and the method
    /// returns false. missionSelected is cleared because this mode offers no mission to play.
    /// </summary>
    public bool CheckUnlockedLicense()
    {
        missionSelected = null;

        ToggleLicenseUI(false);
        ToggleLockedLicenseUI(false);
        ToggleUnlockedLicenseUI(false);

        MissionConfigs missionSelectedFromBuildingController = MissionBuildingController.MainController.MissionSelected;
        
        if(missionSelectedFromBuildingController != null)
        {
            if(missionSelectedFromBuildingController.Status.Equals(MissionStatusSet.Completed) &&
              missionSelectedFromBuildingController.IsLicenseMission)
            {
                ToggleLicenseUI(true);
                ToggleUnlockedLicenseUI(true);
                return true;
            }
        }        

        return false;
    }

    /// <summary>
    /// Offers the next license's exam only when that license comes after the last unlocked one in
    /// LicenseSorting, is in ActiveLicenses and is not yet in UnlockedLicenses. Example: with the
    /// last unlocked license at index 2 and the next at index 3, the order test passes. A next
    /// license missing from LicenseSorting gives IndexOf -1 and never passes.
    /// </summary>
    public bool CheckLockedLicense()
    {
        missionSelected = null;

        ToggleLicenseUI(false);
        ToggleLockedLicenseUI(false);
        ToggleUnlockedLicenseUI(false);

        PlayerStatistics playerStatistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
        List<LicenseSet> sorting = GameConstants.MainConstants.LicenseSorting;
        LicenseSet nextLicense = PlayerStatisticsController.MainController.GetNextLicense(playerStatistics.LastUnlockedLicense);

        if(nextLicense.Equals(LicenseSet.None))
        {
          return false;
        }

        int lastUnlockedLicenseIndex = sorting.IndexOf(playerStatistics.LastUnlockedLicense);
        int nextLicenseIndex = sorting.IndexOf(nextLicense);

        if(nextLicenseIndex > lastUnlockedLicenseIndex && playerStatistics.ActiveLicenses.Contains(nextLicense) && !playerStatistics.UnlockedLicenses.Contains(nextLicense))
        {
            // The exam mission is built before the popup opens, so Play has a mission to load.
            missionSelected = GetLicenseMission(MissionPackSet.SanFrancisco, nextLicense);

            ToggleLicenseUI(true);
            ToggleLockedLicenseUI(true);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds the license mission through the building controller and sets its status to Mayday
    /// before returning it.
    /// </summary>
    private MissionConfigs GetLicenseMission(MissionPackSet licensePackSet, LicenseSet licenseSet)
    {
        MissionConfigs licenseMission = MissionBuildingController.MainController.ConfigureLicenseMission(licensePackSet, licenseSet);
        licenseMission.Status = MissionStatusSet.Mayday;

        return licenseMission;
    }

    /// <summary>
    /// Sends the LicenseE tutorial event only when the building controller's selected mission is a
    /// license mission for LicenseE. Any other mission, or no mission, sends nothing.
    /// </summary>
    private void NotifyAnalyticsTutorialIfNeeded()
    {
        MissionConfigs missionSelectedFromBuildingController = MissionBuildingController.MainController.MissionSelected;
        if(missionSelectedFromBuildingController != null)
        {
            if(missionSelectedFromBuildingController.IsLicenseMission)
            {
                if(missionSelectedFromBuildingController.LicenseSet.Equals(LicenseSet.LicenseE))
                {
                    AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Tutorial, AnalyticsMinorTutorialEventSet.LicenseE, 0);
                }
            }
        }        
    }

    #region Event Handlers

    /// <summary>
    /// Paired with EndListeningToUIEvents through OnEnable and OnDisable, so each handler is
    /// attached once per enabled period.
    /// </summary>
    private void BeginListeningToUIEvents()
    {
        licenseUIController.OKButtonDidPress += OKButtonPressed;
        licenseUIController.LaterButtonDidPress += LaterButtonPressed;
        licenseUIController.PlayButtonDidPress += PlayButtonPressed;
    }
 
    /// <summary>
    /// Ignored unless CheckLockedLicense prepared a mission. The pack set and mission are written
    /// to the building controller before LoadMission. missionSelected is then cleared, so a second
    /// press does nothing.
    /// </summary>
    private void PlayButtonPressed(LicenseUIController sender)
    {
        if(missionSelected == null)
        {
          return;
        }

        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, uiAudioSource, false);        
        
        MissionBuildingController.MainController.MissionPackSet = MissionPackSet.SanFrancisco;
        MissionBuildingController.MainController.MissionSelected = missionSelected;

        GameplayLoader.MainLoader.LoadMission(missionSelected);
        missionSelected = null;
        // The analytics event reads the next license again, after the load call.
        PlayerStatistics playerStatistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
        LicenseSet nextLicense = PlayerStatisticsController.MainController.GetNextLicense(playerStatistics.LastUnlockedLicense);
        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Pilot, AnalyticsMinorPilotEventSet.ExamPopUpView, nextLicense, AnalyticsMinorExamPopUpViewEventSet.OK, 0);
    }

    /// <summary>
    /// Closes every mode, drops the prepared mission and reports the Later choice together with the
    /// next license.
    /// </summary>
    private void LaterButtonPressed(LicenseUIController sender)
    {
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuBack, uiAudioSource, false);

        missionSelected = null;
        ToggleLicenseUI(false);
        ToggleLockedLicenseUI(false);
        ToggleUnlockedLicenseUI(false);

        PlayerStatistics playerStatistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
        LicenseSet nextLicense = PlayerStatisticsController.MainController.GetNextLicense(playerStatistics.LastUnlockedLicense);
        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Pilot, AnalyticsMinorPilotEventSet.ExamPopUpView, nextLicense, AnalyticsMinorExamPopUpViewEventSet.Later, 0);
    }

    /// <summary>
    /// Closes the unlocked popup. The tutorial analytics check reads the building controller's
    /// selection, not missionSelected, which this mode never sets.
    /// </summary>
    private void OKButtonPressed(LicenseUIController sender)
    {
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, uiAudioSource, false);

        missionSelected = null;
        ToggleLicenseUI(false);
        ToggleLockedLicenseUI(false);
        ToggleUnlockedLicenseUI(false);
        NotifyAnalyticsTutorialIfNeeded();
    }

    private void EndListeningToUIEvents()
    {
        licenseUIController.OKButtonDidPress -= OKButtonPressed;
        licenseUIController.LaterButtonDidPress -= LaterButtonPressed;
        licenseUIController.PlayButtonDidPress -= PlayButtonPressed;
    }

    #endregion

}
