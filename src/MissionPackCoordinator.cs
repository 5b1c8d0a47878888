/*
 * Builds and maintains the scrollable list of mission pack entries on the main menu board. It
 * listens to the menu controller's board open and close events. On open it rebuilds the entries
 * from the player's pack statistics when needed, can scroll to a just-bought pack, and can show
 * the release notes hint. It then sets a flag that makes Update refresh each entry's active
 * missions every frame until the board closes. Each entry's play and reload buttons route back
 * here by method name; those handlers read the pack set from the clicked button and pass it to the
 * menu or reload coordinator.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class MissionPackCoordinator : LifecycleHandler
{
	#region Exposed Variables

	[SerializeField] private MainMenuUIController mainMenuUIController;
	[SerializeField] private UITable missionPacksTable;
	[SerializeField] private UIWidget missionPacksTablePlaceHolder;
	[SerializeField] private UIPanel missionPacksScrollPanel;
	[SerializeField] private UIScrollView missionPacksScrollView;
	[SerializeField] private UITable missionPacksScrollTable;
	/// <summary>
	/// Counts packs skipped during the current layout, so skipped packs leave no gaps in the
	/// vertical positions.
	/// </summary>
	private int packIdexOffset;
	[SerializeField] private GameObject missionPackPrefab;
	[SerializeField] private GameObject newMissionsPackPrefab;
	[SerializeField] private UIWidget tutorialPassedUI;
	[SerializeField] private GenericTutorialHintController tutorialPassedController;
	[SerializeField] private string tutorialPassedKey;
	[SerializeField] PlayerProfileUIController playerProfileUIController;
	[SerializeField] private float paddingHeight = 20;
	/// <summary>
	/// When true, Update refreshes every entry's active missions each frame; it is set after the
	/// board UI loads and cleared on close.
	/// </summary>
	private bool missoinPacksCreated;
	private float missionPackWidth;
	private float missionPackHeight;
	/// <summary>
	/// Guards OnMissionPackBoardClosed so the created flag is only cleared after an open handled
	/// here.
	/// </summary>
	private bool opened;
	[SerializeField] private MissionPackConfigsController missionPackConfigsController;
	[SerializeField] private ReloadMissionCoordinator reloadMissionCoordinator;
	[SerializeField] private PushNotificationUIController pushNotificationUIController;
	[SerializeField] private GameObject missionPackPurchasedHint;
	[SerializeField] private ReleaseNotesUIController releaseNotesHint;

	#endregion

	#region Properties

	public ReleaseNotesUIController ReleaseNotesHint
	{
		get
		{
			return releaseNotesHint;
		}
	}

	#endregion
	#region LifecycleHandler implementation

	public override void OnComponentStarted()
	{
		// Subscribes to board events; OnComponentEnded removes them, so the two must stay paired
		// to avoid duplicate handlers.
		BeginListeningToUIEvents();
		missoinPacksCreated = false;
	}

	#endregion

	#region Public Methods

	public override void OnComponentEnded()
	{
		EndListeningToUIEvents();
	}

	public void Update()
	{
		if (missoinPacksCreated)
		{
			UpdateMissionPackMissions();
		}
	}

	/// <summary>
	/// Rebuilds from scratch: it clears old entries, resets the skip counter, snaps the table to
	/// its placeholder, lays out one entry per statistics record and appends the new-missions entry
	/// last.
	/// </summary>
	private void LoadUnlockedPacks()
	{
		packIdexOffset = 0;
		CleanPackList();

		List<MissionPackStatistics> missionPacks = MissionPackStatisticsController.MainController.MissionPacks;

		missionPacksTable.gameObject.transform.position = missionPacksTablePlaceHolder.gameObject.transform.position;
		int i = 0;
		for (; i < missionPacks.Count; i++)
		{
			SetupMissionPack(missionPacks[i], i);
		}

		// i equals missionPacks.Count here, so the new-missions entry lands directly after the
		// last visible pack.
		SetupNewMissionsPack(i);
	}

	private void SetupMissionPack(MissionPackStatistics missionPackStatistics, int index)
	{
		bool comesFromBundle = GameConstants.MainConstants.ActiveBoundlePacks.Contains(missionPackStatistics.MissionPack);
		// Bundle packs and non-playable packs get no entry, and bumping the offset pulls later
		// packs up one slot.
		if (comesFromBundle || !missionPackStatistics.IsPlayable)
		{
			packIdexOffset += 1;
			return;
		}

		GameObject missionPack = (GameObject)GameObject.Instantiate(missionPackPrefab, Vector3.zero, Quaternion.identity);
		missionPack.name = "MissionPackUIController";
		missionPack.transform.parent = missionPacksTable.transform;
		// Visible slot index. For packs that are playable, bundle and playable at indices 0, 1 and
		// 2, the third gets slot 1; with a widget height of 180 and padding of 20 it sits at y =
		// -200.
		int currentIndex = index - packIdexOffset;

		MissionPackUIController missionPackUIController = missionPack.GetComponent<MissionPackUIController>();
		// Size is set before the widget's width and height are read, because the position below
		// uses those dimensions.
		missionPackUIController.SetupSize((int)missionPacksScrollPanel.width);

		missionPackWidth = missionPackUIController.gameObject.GetComponent<UIWidget>().width;
		missionPackHeight = missionPackUIController.gameObject.GetComponent<UIWidget>().height + paddingHeight;
		// Offsets x by half the entry width and steps each slot down by entry height plus padding.
		missionPack.transform.localPosition = new Vector3(missionPackWidth * 0.5f, -(missionPackHeight * currentIndex), 0);
		missionPack.transform.localScale = Vector3.one;

		MissionPackConfigsSet missionPackConfigSet = missionPackConfigsController.GetMissionPackConfigsSetFromSet(missionPackStatistics.MissionPack);

		// Requires every playable non-bundle pack to have a configuration entry, since the lookup
		// returns null otherwise.
		missionPackUIController.SetupUI(missionPackConfigSet.missionPackConfigs, missionPackStatistics, mainMenuUIController.UIAudioSource);

		missionPackUIController.MissionPackID.MissionPackSet = missionPackStatistics.MissionPack;
		// Targets are named by string, so these must match OnPlayMissionPackButtonClicked and
		// OnReloadMissionsButtonClicked; the IDs set here are what those handlers read back.
		missionPackUIController.PlayButton.AddTarget(this.gameObject, "OnPlayMissionPackButtonClicked", UIAction.UIEventCategory.Click);
		missionPackUIController.ReloadMissionPackID.MissionPackSet = missionPackStatistics.MissionPack;
		missionPackUIController.ReloadMissionButton.AddTarget(this.gameObject, "OnReloadMissionsButtonClicked", UIAction.UIEventCategory.Click);
		missionPackUIController.SetupStatusBar(missionPackStatistics.MissionPack);
	}

	private void SetupNewMissionsPack(int index)
	{
		GameObject newMissionsPack = (GameObject)GameObject.Instantiate(newMissionsPackPrefab, Vector3.zero, Quaternion.identity);
		newMissionsPack.name = "NewMissionsPackUIController";
		newMissionsPack.transform.parent = missionPacksTable.transform;
		int currentIndex = index - packIdexOffset;

		NewMissionsPackUIController newMissionsPackUIController = newMissionsPack.GetComponent<NewMissionsPackUIController>();
		newMissionsPackUIController.UpdatePackUISize((int)missionPacksScrollPanel.width);

		float newMissionPackWidth = newMissionsPackUIController.gameObject.GetComponent<UIWidget>().width;
		float newMissionPackHeight = newMissionsPackUIController.gameObject.GetComponent<UIWidget>().height + paddingHeight;
		newMissionsPack.transform.localPosition = new Vector3(newMissionPackWidth * 0.5f, -(newMissionPackHeight * currentIndex), 0);
		newMissionsPack.transform.localScale = Vector3.one;
		newMissionsPackUIController.StoreButton.
			AddTarget(mainMenuUIController.gameObject, "OnMoreMissionsButtonClicked", UIAction.UIEventCategory.Click);
	}

	private void CleanPackList()
	{
		// Children are copied first because destroying them while enumerating the transform would
		// change the collection being iterated; DestroyImmediate removes them before new entries
		// are parented.
		List<Transform> children = new List<Transform>();
		foreach (Transform child in missionPacksTable.transform) 
		{
			children.Add(child);
		}
		foreach (Transform child in children) 
		{
			GameObject.DestroyImmediate(child.gameObject);
		}
	}

	private void UpdateMissionPackMissions()
	{
		foreach (Transform missionPackTransform in missionPacksTable.transform)
		{
			MissionPackUIController missionPackUIController = missionPackTransform.GetComponent<MissionPackUIController>();
			// Any child without a MissionPackUIController ends the loop; LoadUnlockedPacks parents
			// the new-missions entry last, so every pack entry before it is still updated.
			if (missionPackUIController == null)
			{
				//Adding this patch to avoid transform.GetComponent sandstorm. 
				//Sorry. 
				return;
			}
			missionPackUIController.UpdateActiveMissions();
		}
	}

	public void LoadMissioPackBoard(bool tutorialPassed, bool buyTransaction, int extraPurchases, List<MissionPackSet> missionPackSetList)
	{
		// When requested, the tutorial-passed hint is shown before the board UI loads.
		if (tutorialPassed)
		{
			LoadTutorialPassed();
		}

		LoadBoardUI(buyTransaction, extraPurchases, missionPackSetList);
	}

	private void LoadBoardUI(bool buyTransaction, int extraPurchases, List<MissionPackSet> missionPackSetList)
	{
		// Rebuilds only when the table is empty, after a purchase, or when the menu controller
		// flagged a refresh; the flag is cleared once the rebuild is done.
		if (missionPacksTable.transform.childCount <= 0 || buyTransaction || mainMenuUIController.NeedToRefreshPackView)
		{
			LoadUnlockedPacks();
			mainMenuUIController.NeedToRefreshPackView = false;
		}
		if (buyTransaction)
		{
			// Scrolls after the rebuild so it finds the newly created entries.
			ScrollToFirstBoughtPack(extraPurchases, missionPackSetList);
		}

		mainMenuUIController.OpenMissionPackBoard();
		missoinPacksCreated = true;
	}

	private void ScrollToFirstBoughtPack(int extraPurchases, List<MissionPackSet> missionPackSetList)
	{
		List<MissionPackUIController> missionPackUIControllerList =
			missionPacksScrollTable.GetComponentsInChildren<MissionPackUIController>().ToList();
		MissionPackUIController missionPackUIController = null;
		foreach(MissionPackUIController currentMissionPackUIController in missionPackUIControllerList)
		{
			// With several bought sets, the first entry in child order whose set is in the list
			// wins; with one set, the entry matching that set is chosen.
			if (missionPackSetList.Count > 1)
			{
				if (missionPackSetList.Contains(currentMissionPackUIController.GetComponentInChildren<MissionPackID>().MissionPackSet))
				{
					missionPackUIController = currentMissionPackUIController;
					break;
				}
			}
			else
			{
				if (currentMissionPackUIController.GetComponentInChildren<MissionPackID>().MissionPackSet.Equals(missionPackSetList[0]))
				{
					missionPackUIController = currentMissionPackUIController;
					break;
				}
			}
		}

		// Moves the table by the entry's offset: an entry at local y -400 with the table at y 0
		// puts the table at 400, bringing that entry to the table's origin.
		Vector3 missionPackItemPosition = new Vector3
			(
				missionPacksScrollTable.gameObject.transform.localPosition.x,
				missionPacksScrollTable.gameObject.transform.localPosition.y
					- missionPackUIController.gameObject.transform.localPosition.y,
				missionPacksScrollTable.gameObject.transform.localPosition.z
			);
		missionPacksScrollTable.gameObject.transform.localPosition = missionPackItemPosition;
	}

	private void LoadTutorialPassed()
	{
		tutorialPassedUI.gameObject.SetActive(true);
		// The label's localization component is switched off first so it does not overwrite the
		// formatted text assigned below.
		tutorialPassedController.BalloonText.gameObject.GetComponent<UILocalize>().enabled = false;
		PlayerStatistics playerStatistics = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
		string driverNameKey = playerProfileUIController.GetLocalizationKeyFromDriverClass(playerStatistics.Class);
		// Fills the localized template with the localized name of the first player's driver class.
		tutorialPassedController.BalloonText.text = String.Format(LocalizationUtilities.GetLocalizedString(tutorialPassedKey), LocalizationUtilities.GetLocalizedString(driverNameKey));
		mainMenuUIController.IncrementElapsedLandingsToExtraMission();
	}

	private void LoadPushNotificationUI()
	{
		// A missing preference reads as 0, so notifications start the first time this runs and the
		// stored 1 prevents repeats.
		bool pushNotificationEnabled = PlayerPrefsUtilities.GetInt("PushNotificationEnabled", 0) > 0;
		if (!pushNotificationEnabled)
		{
			ConfirmPushNotification();
		}
	}

	private void OnConfirmNotificationButtonClicked()
	{
		// Detaches itself first, so the handler fires once per subscription.
		pushNotificationUIController.OnConfirmNotificationButtonClicked -= OnConfirmNotificationButtonClicked;
		ConfirmPushNotification();
	}

	private void ConfirmPushNotification()
	{
		GameThriveController.MainController.StartPushNotifications();
		PlayerPrefsUtilities.SetInt("PushNotificationEnabled", 1);
	}

	private void NotifyAnalyticsUnlock(MissionPackSet missionPackUnlock)
	{
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.SceneriesMenu,
			AnalyticsMinorSceneriesMenuEventSet.Unlock, missionPackUnlock, 0);
	}

	private void OpenReleaseNotesHint()
	{
		// Each release-notes helper returns early when no hint is assigned, so the hint is
		// optional.
		if (ReleaseNotesHint == null)
		{
			return;
		}
		ReleaseNotesHint.PlayerProfileUIController = playerProfileUIController;
		ReleaseNotesHint.gameObject.SetActive(true);
	}

	private void BeginListeningToReleaseNotesUIEvents()
	{
		if (ReleaseNotesHint == null)
		{
			return;
		}
		ReleaseNotesHint.ConfirmButtonClicked += ReleaseNotesConfirmButtonClicked;
	}

	private void ReleaseNotesConfirmButtonClicked()
	{
		CloseReleaseNotesHint();
	}

	private void CloseReleaseNotesHint()
	{
		if (ReleaseNotesHint == null)
		{
			return;
		}
		ReleaseNotesHint.gameObject.SetActive(false);
		mainMenuUIController.OnReleaseNotesHintClosed();
	}

	private void EndListeningToReleaseNotesUIEvents()
	{
		if (ReleaseNotesHint == null)
		{
			return;
		}
		ReleaseNotesHint.ConfirmButtonClicked -= ReleaseNotesConfirmButtonClicked;
	}

	#endregion

	#region Listening Methods

	private void BeginListeningToUIEvents()
	{
		mainMenuUIController.MissionPackBoardDidOpen += OnMissionPackBoardOpened;
		mainMenuUIController.MissionPackBoardFromMissionBoardDidOpen += OnOpenedFromMissionBoard;
		mainMenuUIController.MissionPackBoardDidClose += OnMissionPackBoardClosed;
		BeginListeningToReleaseNotesUIEvents();
	}

	public void OnMissionPackBoardOpened(MainMenuUIController sender, bool buyTransaction, int extraPurchases, 
		List<MissionPackSet> missionPackSetList)
	{
		// Cleared before loading; SetupMissionPack recomputes them for each entry it creates.
		missionPackWidth = 0;
		missionPackHeight = 0;

		LoadMissioPackBoard(false, buyTransaction, extraPurchases, missionPackSetList);
		if (buyTransaction)
		{
			missionPackPurchasedHint.SetActive(true);
		}
		string lastVersion = "1.3.0";
		string releaseNotesEnabled = PlayerPrefsUtilities.GetString("releaseNotesEnabled", "0");
		// Shows release notes when the stored version is below the threshold; the default "0"
		// makes a first run compare 0 against 1 and open them.
		if (IsVersionLessThan(releaseNotesEnabled, lastVersion))
		{
			OpenReleaseNotesHint();
		}
		string currentBuildVersion = NativeToolkitManager.SharedManager.GetBuildVersion();
		// Stores the current build version after the check, so the hint stays closed on later
		// opens once a build at or above the threshold is recorded.
		PlayerPrefsUtilities.SetString("releaseNotesEnabled", currentBuildVersion);

		mainMenuUIController.LoadAdvertisements();

		opened = true;
	}

	/// <summary>
	/// Compares dot-separated numeric parts from left to right over the shorter length. "1.2.9"
	/// against "1.3.0" gives 1 = 1, then 2 &lt; 3, so true; "1.3" against "1.3.0" ties on both
	/// compared parts and returns false. Null or empty input returns false.
	/// </summary>
	public bool IsVersionLessThan(string version, string otherVersion)
	{
		if (string.IsNullOrEmpty(version) || string.IsNullOrEmpty(otherVersion))
		{
			return false;
		}
		string[] parts = version.Split(new char[] { '.' },
                              StringSplitOptions.RemoveEmptyEntries);
		string[] otherParts = otherVersion.Split(new char[] { '.' },
                              StringSplitOptions.RemoveEmptyEntries);
		int maxPartsLenghts = Mathf.Min(parts.Length, otherParts.Length);
		for (int i = 0; i < maxPartsLenghts; i++)
		{
			int part = 0;
			int otherPart = 0;
			string partString = parts[i];
			string otherPartString = otherParts[i];
			if (!string.IsNullOrEmpty(partString) && !string.IsNullOrEmpty(otherPartString))
			{
				System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex("\\D");
				// Strips non-digits so a part like "2b" reads as 2; a part with no digits fails
				// TryParse, and the whole comparison returns false.
				partString = rgx.Replace(partString, string.Empty);
				otherPartString = rgx.Replace(otherPartString, string.Empty);
				if (!int.TryParse(partString, out part) || !int.TryParse(otherPartString, out otherPart))
				{
					return false;
				}
				if (part < otherPart)
				{
					return true;
				}
				else if (part > otherPart)
				{
					return false;
				}
			}
		}
		return false;
	}

	public void OnOpenedFromMissionBoard(MainMenuUIController sender)
	{
		missionPackWidth = 0;
		missionPackHeight = 0;

		// Opening from the mission board also starts push notifications the first time, then loads
		// the board without a purchase.
		LoadPushNotificationUI();

		LoadBoardUI(false, 0, new List<MissionPackSet>());
		mainMenuUIController.LoadAdvertisements();

		opened = true;
	}

	public void OnMissionPackBoardClosed(MainMenuUIController sender)
	{
		if(opened)
		{
			// Clearing the flag stops Update from polling entries while the board is closed.
			missoinPacksCreated = false;
		}
		opened = false;
	}

	public void OnMissionPackBoardCloseButtonClicked()
	{
		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.SceneriesMenu,
			AnalyticsMinorSceneriesMenuEventSet.Exit, 0);
	}

	public void OnPlayMissionPackButtonClicked(object sender)
	{
		// The sender is the clicked UIAction, and its GameObject must carry the MissionPackID that
		// SetupMissionPack filled in.
		UIAction clickedAction = sender as UIAction;
		MissionPackID missionPackID = clickedAction.GetComponent<MissionPackID>();
		mainMenuUIController.OnMissionBoardButtonClicked(missionPackID.MissionPackSet);

		AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.SceneriesMenu,
			AnalyticsMinorSceneriesMenuEventSet.Start, missionPackID.MissionPackSet, 0);
	}

	public void OnReloadMissionsButtonClicked(object sender)
	{
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, mainMenuUIController.UIAudioSource);
		UIAction clickedAction = sender as UIAction;
		MissionPackID missionPackID = clickedAction.GetComponent<MissionPackID>();
		// Reports an unlock analytics event before opening the reload popup for that pack.
		NotifyAnalyticsUnlock(missionPackID.MissionPackSet);
		reloadMissionCoordinator.OpenPopUp(missionPackID.MissionPackSet);
	}

	private void EndListeningToUIEvents()
	{
		mainMenuUIController.MissionPackBoardDidOpen -= OnMissionPackBoardOpened;
		mainMenuUIController.MissionPackBoardFromMissionBoardDidOpen -= OnOpenedFromMissionBoard;
		mainMenuUIController.MissionPackBoardDidClose -= OnMissionPackBoardClosed;
		EndListeningToReleaseNotesUIEvents();
	}

	#endregion
}
