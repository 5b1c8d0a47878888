/*
 * Drives the opening tutorial screen. On enable it stores the build version in player prefs, shows
 * the tutorial UI after 0.1 s and listens to the hint controller's forward button. The enable and
 * every forward press each send the next analytics event from the serialized list. The first press
 * that reports the steps are over hides the tilt quad and loads the San Francisco license E
 * mission with Mayday status.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialUICoordinator : MonoBehaviour
{		
	[SerializeField]
	private GenericTutorialHintController genericTutorialHintController;
	
	[SerializeField]
	private UIWidget tutorialUIRoot;

    [SerializeField]
    private GameObject tutorialQuadRoot;

	/// <summary>
	/// Prevents loading the mission twice when later presses also report the steps are over.
	/// </summary>
	private bool missionLoaded;

    [SerializeField]
    private List<AnalyticsMinorTutorialEventSet> analyticsTutorialEventSets;

    /// <summary>
    /// Advances by one per notification and restarts at 0 on enable.
    /// </summary>
    int analyticsIndex;
		
	public void OnEnable()
	{
		string buildVersion = NativeToolkitManager.SharedManager.GetBuildVersion();
		PlayerPrefsUtilities.SetString("releaseNotesEnabled", buildVersion);

		missionLoaded = false;

        analyticsIndex = 0;

        BeginListeningToGenericTutorialEvents();
		
        CancelInvoke("EnableTutorial");
        Invoke("EnableTutorial", 0.1f);
	}


	public void OnDisable()
	{
		EndListeningToGenericTutorialEvents();

        CancelInvoke("EnableTutorial");
	}
	
	public void EnableTutorial()
	{
		tutorialUIRoot.gameObject.SetActive(true);
        NotifyTutorialAnalitics();
	}
	
	private void UIControllerButtonPressed(bool stepsOver)
	{
		if (missionLoaded == false && stepsOver)
		{
			missionLoaded = true;
			
            tutorialQuadRoot.gameObject.SetActive(false);
			
			LoadTutorialMission();
			return;	
		}
	}

	private void LoadTutorialMission()
	{
		MissionBuildingController.MainController.MissionPackSet = MissionPackSet.SanFrancisco;
		MissionConfigs missionConfigs = MissionBuildingController.MainController.ConfigureLicenseMission(MissionPackSet.SanFrancisco, LicenseSet.LicenseE);
		missionConfigs.Status = MissionStatusSet.Mayday;
		// The mission is stored as selected before loading; IngameTutorialCoordinator reads it at
		// gameplay start to decide whether the in-flight tutorial runs.
		MissionBuildingController.MainController.MissionSelected = missionConfigs;

		GameplayLoader.MainLoader.LoadMission(missionConfigs);
	}
	
	private void BeginListeningToGenericTutorialEvents()
	{
		genericTutorialHintController.ForwardButtonPressed += OnForwardButtonPressed;
	}

	public void OnForwardButtonPressed(GenericTutorialHintController sender, bool stepsOver)
	{
		UIControllerButtonPressed(stepsOver);
        NotifyTutorialAnalitics();
	}

	private void EndListeningToGenericTutorialEvents()
	{
		genericTutorialHintController.ForwardButtonPressed -= OnForwardButtonPressed;
	}

    private void NotifyTutorialAnalitics() 
    {
        // The list needs one entry for the enable plus one for each forward press, or the indexing
        // throws.
        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Tutorial, analyticsTutorialEventSets[analyticsIndex], 0);
        analyticsIndex++;
    }
}
