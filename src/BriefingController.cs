/*
 * Drives the pre-flight briefing panel: on enable it shows a loading state, makes only the
 * aircraft sprite for the selected mission's license visible and fills the labels. MissionLoaded
 * swaps the loading widgets for the start button. OnPlayButtonClicked then plays a sound, sends
 * the tutorial analytics event when needed and starts the in-game phase. The missionLoaded and
 * missionEnabled flags make that click act only after loading, and only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BriefingController : MonoBehaviour 
{
	[SerializeField]
	private UILabel topLabel;
	[SerializeField]
	private UILabel bottomLabel;
	[SerializeField]
	private UILabel passengersValueLabel;
	[SerializeField]
	private List<UISprite> airplaneSprites;
	[SerializeField]
	private UISprite loadingIcon;
	[SerializeField]
	private UILabel loadingLabel;
	[SerializeField]
	private UIButton startButton;
	
	[SerializeField]
	private string topMissionLabelKey;
	
	[SerializeField]
	private string bottomMissionLabelKey;
	
	[SerializeField]
	private string topTutorialLabelKey;
	
	[SerializeField]
	private string bottomTutorialLabelKey;
	
	[SerializeField]
	private string topLicenseLabelKey;
	
	[SerializeField]
	private string bottomLicenseLabelKey;
	
	/// <summary>
	/// Both flags are reset in OnEnable, so reopening the briefing needs a new MissionLoaded call
	/// before play works.
	/// </summary>
	private bool missionLoaded;
	private bool missionEnabled;

	[SerializeField]
	private AudioSource uiAudioSource;

	public void OnEnable()
	{
		this.missionLoaded = false;
		this.missionEnabled = false;
		this.SetupUI();
	}
	
	private void SetupUI()
	{
		this.loadingIcon.gameObject.SetActive(true);
		this.loadingLabel.gameObject.SetActive(true);
		this.startButton.gameObject.SetActive(false);
		
		MissionConfigs currentMission = MissionBuildingController.MainController.MissionSelected;
		LicenseConfigs licenseConfigSet = PlayerStatisticsController.MainController.GetLicenseConfigsFromSet(currentMission.LicenseSet);
		
		this.SetupAirplaneSprite(licenseConfigSet);
		this.SetupInfoLabel(currentMission, licenseConfigSet);
	}
	
	/// <summary>
	/// Sprites are hidden through alpha 0 rather than deactivated; only those whose name equals the
	/// license's unlocked aircraft icon stay visible.
	/// </summary>
	private void SetupAirplaneSprite(LicenseConfigs licenseConfigSet)
	{
		foreach(UISprite sprite in this.airplaneSprites)
		{
			bool isAirplaneValid = sprite.spriteName.Equals(licenseConfigSet.iconAircraftUnlockedName);
			
			sprite.alpha = isAirplaneValid ? 1f : 0f;
		}
	}
	
	/// <summary>
	/// The passengers label's UILocalize is turned off first so it doesn't replace the number or
	/// empty text set here. It is turned back on only in the branch that shows a license letter
	/// key.
	/// </summary>
	private void SetupInfoLabel(MissionConfigs mission, LicenseConfigs licenseConfigSet)
	{
		this.passengersValueLabel.GetComponent<UILocalize>().enabled = false;
		
		//LicenseMissions won't have a Passenger Label, instead we just show mission instructions
		if(mission.IsLicenseMission)
		{
			// LicenseE missions get the tutorial texts and an empty passenger value; other license
			// missions show the license letter in its place.
			if(mission.LicenseSet.Equals(LicenseSet.LicenseE))
			{
				LocalizationUtilities.LocalizeLabel(this.topLabel, this.topTutorialLabelKey);
				LocalizationUtilities.LocalizeLabel(this.bottomLabel, this.bottomTutorialLabelKey);
				this.passengersValueLabel.text = string.Empty;
			}
			else
			{
				this.passengersValueLabel.GetComponent<UILocalize>().enabled = true;
				LocalizationUtilities.LocalizeLabel(this.topLabel, this.topLicenseLabelKey);
				LocalizationUtilities.LocalizeLabel(this.passengersValueLabel, licenseConfigSet.letterKey);
				LocalizationUtilities.LocalizeLabel(this.bottomLabel, this.bottomLicenseLabelKey);
			}
		}
		else
		{
			LocalizationUtilities.LocalizeLabel(this.topLabel, this.topMissionLabelKey);
    		this.passengersValueLabel.text = mission.Passengers.ToString();
			LocalizationUtilities.LocalizeLabel(this.bottomLabel, this.bottomMissionLabelKey);
		}
	}
	
	public void MissionLoaded()
	{
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MissionReady, this.uiAudioSource, false);

		this.loadingIcon.gameObject.SetActive(false);
		this.loadingLabel.gameObject.SetActive(false);
		this.startButton.gameObject.SetActive(true);
		this.missionLoaded = true;
	}
    
	/// <summary>
	/// Sends the tutorial StartFlight event only for a LicenseE license mission; the null check
	/// covers having no mission selected.
	/// </summary>
	private void NotifyAnalyticsTutorialIfNeeded()
	{
		MissionConfigs missionConfigs = MissionBuildingController.MainController.MissionSelected;
		if(missionConfigs != null && missionConfigs.IsLicenseMission)
		{
			if(missionConfigs.LicenseSet.Equals(LicenseSet.LicenseE))
			{
				AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Tutorial, AnalyticsMinorTutorialEventSet.StartFlight, 0);
			}
		}
	}
	
	/// <summary>
	/// missionEnabled is set before the phase switch, so repeated clicks are ignored.
	/// </summary>
	public void OnPlayButtonClicked()
	{
		if(!this.missionLoaded || this.missionEnabled)
		{
			return;
		}
		
		this.missionEnabled = true;
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource, false);
		this.NotifyAnalyticsTutorialIfNeeded();
		GameplayLoader.MainLoader.EnableInGamePhase();
	}
}
