/*
 * Runs the in-flight tutorial only in the license E mission; in any other mission it deactivates
 * itself and the tutorial controller when gameplay starts. In the tutorial mission it resets the
 * controller and subscribes to airplane, landing and score events. After 1 s, Update asks the
 * controller to show the next queued hint every frame while gameplay runs unpaused outside the end
 * phase. Each event maps to a message, and ShowMessage forwards it only while it is still in
 * tutorialMessages. OnGameplayEnded cancels the start, resets the controller and unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;

public class IngameTutorialCoordinator : GameplayComponent
{
    [SerializeField]
    private List<InGameMessageSet> tutorialMessages;

    /// <summary>
    /// Set by StartTutorial one second after gameplay starts; Update shows nothing until then.
    /// </summary>
    bool tutorialStarted;
	
	public IngameTutorialController TutorialController
	{
		get
		{
			return Controller.IngameTutorialController;
		}
	}

	public override void OnGameplayStarted()
	{
        tutorialStarted = false;
        MissionConfigs missionConfigs = MissionBuildingController.MainController.MissionSelected;
        bool isTutorialMission = missionConfigs.IsLicenseMission && missionConfigs.LicenseSet.Equals(LicenseSet.LicenseE);
        if (isTutorialMission == false)
        {
            TutorialController.gameObject.SetActive(false);
            gameObject.SetActive(false);
            return;
        }
		TutorialController.ResetTutorial();
		BeginListeningToTutorialEvents();
		CancelInvoke("StartTutorial");
		Invoke("StartTutorial", 1);
	}

    public void Update()
    {
        if (tutorialStarted == false || IsGameplayStarted == false || IsGameplayPaused == true)
        {
            return;
        }
        
        // In the end phase the pending start is cancelled and no more hints are shown.
        if (IsEndGamePhase == true)
        {
            CancelInvoke("StartTutorial");
            return;
        }

        TutorialController.ShowTutorial();
    }

	public override void OnGameplayEnded()
	{
		CancelInvoke("StartTutorial");
        tutorialStarted = false;
        TutorialController.ResetTutorial();
		EndListeningToTutorialEvents();
	}

	public void StartTutorial()
	{
        tutorialStarted = true;
	}
	
	private void BeginListeningToTutorialEvents()
	{
        Controller.AirplaneController.GroundDidReach += GroundDidReach;
		Controller.LandingCoordinator.AirplaneOutOfHeight += AirplaneOutOfHeight;
		Controller.LandingCoordinator.AirplaneOutOfSpeed += AirplaneOutOfSpeed;
		
		Controller.LandingCoordinator.FlapsReady += FlapsReady;
		Controller.LandingCoordinator.GearReady += GearReady;
		
		Controller.ScoreCoordinator.PanicRed += PanicRed;
	}

    private void GroundDidReach(AirplaneController sender)
    {
        // Replacing the list with an empty one means ShowMessage forwards nothing afterwards. The
        // brake hint is queued directly instead.
        tutorialMessages = new List<InGameMessageSet>();
        TutorialController.AddTutorialMessage(InGameMessageSet.InFlightTutorialTutorialBrakeRev);
    }

	private void AirplaneOutOfHeight(LandingCoordinator sender, bool up)
    {
        InGameMessageSet message = up ? InGameMessageSet.InFlightTutorialTutorialAltitudeP : InGameMessageSet.InFlightTutorialTutorialAltitudeN;

        ShowMessage(message);
    }

	private void AirplaneOutOfSpeed(LandingCoordinator sender, bool up)
	{
        InGameMessageSet message = up ? InGameMessageSet.InFlightTutorialTutorialThrottleP : InGameMessageSet.InFlightTutorialTutorialThrottleN;

        ShowMessage(message);
	}

	private void GearReady(LandingCoordinator sender)
	{
        ShowMessage(InGameMessageSet.InFlightTutorialTutorialGear);
	}

	private void FlapsReady(LandingCoordinator sender)
	{
        ShowMessage(InGameMessageSet.InFlightTutorialTutorialFlaps);
	}

	private void PanicRed(ScoreCoordinator sender)
	{
        ShowMessage(InGameMessageSet.InFlightTutorialTutorialPassengers);
	}
	
	private void EndListeningToTutorialEvents()
	{
		// Each part is checked for null so that unsubscribing still works when the controller or
		// any of its parts is null.
		if (Controller == null)
		{
			return;
		}
		
		if (Controller.AirplaneController != null)
		{
            Controller.AirplaneController.GroundDidReach -= GroundDidReach;
		}

		if (Controller.LandingCoordinator != null)
		{
			Controller.LandingCoordinator.AirplaneOutOfHeight -= AirplaneOutOfHeight;
			Controller.LandingCoordinator.AirplaneOutOfSpeed -= AirplaneOutOfSpeed;
			Controller.LandingCoordinator.FlapsReady -= FlapsReady;
			Controller.LandingCoordinator.GearReady -= GearReady;
		}
		
		if (Controller.ScoreCoordinator != null)
		{
			Controller.ScoreCoordinator.PanicRed -= PanicRed;
		}
	}

    private void ShowMessage(InGameMessageSet message)
    {
        // Works as a once-only filter. A message that is missing from the serialized list, or has
        // already been forwarded and removed, is ignored.
        if (tutorialMessages.Contains(message) == false)
        {
            return;
        }

        tutorialMessages.Remove(message);
        TutorialController.AddTutorialMessage(message);
    }
}
