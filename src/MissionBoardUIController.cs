using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Mission board UI controller.
/// </summary>
public class MissionBoardUIController : MonoBehaviour {

	/// <summary>
	/// The mission grid UI.
	/// </summary>
	[SerializeField]
	private MissionGridUIController missionGridUIController;

	/// <summary>
	/// The skyline sprite.
	/// </summary>
	[SerializeField]
	private UISprite scenarioSkyline;

	/// <summary>
	/// The name of the scenario pack.
	/// </summary>
	[SerializeField]
	private UILabel scenarioPackName;

	/// <summary>
	/// The mission board sprite.
	/// </summary>
	[SerializeField]
	private UISprite missionBoard;

	/// <summary>
	/// The back sprite.
	/// </summary>
	[SerializeField]
	private UISprite back;

	/// <summary>
	/// The tutorial missions.
	/// </summary>
	[SerializeField]
	private UIWidget tutorialMissions;

	/// <summary>
	/// The tutorial rank.
	/// </summary>
	[SerializeField]
	private UIWidget tutorialRank;

	/// <summary>
	/// The tutorial license.
	/// </summary>
	[SerializeField]
	private UIWidget tutorialLicense;

	/// <summary>
	/// The mission pack status bar controller.
	/// </summary>
	[SerializeField]
	private MissionPackStatusBarController missionPackStatusBarController;

	/// <summary>
	/// The balloon spawner component.
	/// </summary>
	[SerializeField]
	private BalloonSpawner balloonSpawner;

	/// <summary>
	/// Gets the grid UI controller.
	/// </summary>
	/// <value>The mission grid UI controller.</value>
	public MissionGridUIController MissionGridUIController {
		get { return missionGridUIController; }
	}
	
	/// <summary>
	/// Gets the skyline sprite widget.
	/// </summary>
	/// <value>The scenario skyline.</value>
	public UISprite ScenarioSkyline {
		get { return scenarioSkyline; }
	}

	/// <summary>
	/// Gets the name of the scenario pack.
	/// </summary>
	/// <value>The name of the scenario pack.</value>
	public UILabel ScenarioPackName {
		get { return scenarioPackName; }
	}

	/// <summary>
	/// Gets the mission board.
	/// </summary>
	/// <value>The mission board.</value>
	public UISprite MissionBoard {
		get { return missionBoard; }
	}

	/// <summary>
	/// Gets the back sprite.
	/// </summary>
	/// <value>The back.</value>
	public UISprite Back {
		get { return back; }
	}

	/// <summary>
	/// Gets the tutorial missions.
	/// </summary>
	/// <value>The tutorial missions.</value>
	public UIWidget TutorialMissions {
		get { return tutorialMissions; }
	}

	/// <summary>
	/// Gets the tutorial rank.
	/// </summary>
	/// <value>The tutorial rank.</value>
	public UIWidget TutorialRank {
		get { return tutorialRank; }
	}

	/// <summary>
	/// Gets the tutorial license.
	/// </summary>
	/// <value>The tutorial license.</value>
	public UIWidget TutorialLicense {
		get { return tutorialLicense; }
	}

	/// <summary>
	/// Gets the spawned balloon count.
	/// </summary>
	/// <value>The spawned balloons.</value>
	public int SpawnedBalloons {
		// Throws if balloonSpawner is not assigned.
		get { return balloonSpawner.SpawnedBalloons.Count; }
	}

	/// <summary>
	/// Occurs when a mission is selected.
	/// </summary>
	public event Action<MissionBoardUIController, int> MissionDidSelect;

	/// <summary>
	/// Resets the UI.
	/// </summary>
	public void ResetMissionBoardUI() {

		scenarioPackName.text = string.Empty;

		// Every slot is cleared to an empty state: no configs, index -1, empty text and hidden
		// play button; the slots are reused, not destroyed.
		foreach (MissionSlotUIController missionSlots in missionGridUIController.MissionSlots) {

			missionSlots.MissionPackConfigs = null;
			missionSlots.MissionIndex = -1;

			missionSlots.Destination.text = string.Empty;
			foreach (UISprite missionSlotIconLicenseList in missionSlots.IconLicenseList) {
					missionSlotIconLicenseList.alpha = 0.0f;
			}

			missionSlots.IconWeather.spriteName = string.Empty;
			missionSlots.Status.text = string.Empty;
			missionSlots.StatusMayday.text = string.Empty;
			missionSlots.PlayMission.gameObject.SetActive(false);
		}

		balloonSpawner.ResetBalloons();
	}

	/// <summary>
	/// Resets the balloons.
	/// </summary>
	public void ResetBalloons() {
		balloonSpawner.ResetBalloons();
	}

	/// <summary>
	/// Spawns the balloon.
	/// </summary>
	/// <param name="balloonCategory">Balloon category.</param>
	public void SpawnBalloon(BalloonCategorySet balloonCategory) {
		balloonSpawner.SpawnBalloon(balloonCategory);
	}

	/// <summary>
	/// Called when a mission is selected.
	/// </summary>
	/// <param name="sender">Sender.</param>
	public void OnPlayMissionButtonClicked(object sender) {

		// The sender must be a UIAction whose object also has a MissionUIIndex; otherwise a
		// NullReferenceException is thrown.
		UIAction action = sender as UIAction;
		MissionUIIndex indexComponent = action.gameObject.GetComponent<MissionUIIndex>();
		EventUtilities.NotifyAction(MissionDidSelect, this, indexComponent.Index);
	}

	/// <summary>
	/// Setups the status bar.
	/// </summary>
	/// <param name="missionPack">Mission pack.</param>
	public void SetupStatusBar(MissionPackSet missionPack) {
		missionPackStatusBarController.SetupStatusBar(missionPack);
	}
	
	/// <summary>
	/// Gets the active missions.
	/// </summary>
	/// <returns>The active missions.</returns>
	private int GetActiveMissions() {
		return missionPackStatusBarController.MissionsEnabled;
	}

	/// <summary>
	/// Determines whether this instance can play mission.
	/// </summary>
	/// <returns><c>true</c> if this instance can play mission; otherwise, <c>false</c>.</returns>
	public bool CanPlayMission() {
		BusinessModelConfiguration configurations = RemoteConfiguration.MainController.CurrentConfig;
		return configurations.AreMissionsAvailable(missionPackStatusBarController.Statistics);
	}

	/// <summary>
	/// Updates the active missions.
	/// </summary>
	public void UpdateActiveMissions() {
		missionPackStatusBarController.UpdateActiveMissions();
	}

	/// <summary>
	/// Determines whether this instance can play extra mission.
	/// </summary>
	/// <returns><c>true</c> if this instance can play extra mission; otherwise, <c>false</c>.</returns>
	public bool CanPlayExtraMission() {
		BusinessModelConfiguration configurations = RemoteConfiguration.MainController.CurrentConfig;
		// Returns false when no remote config has been loaded.
		return configurations != null && configurations.CanPlayExtraMission();
	}
}
