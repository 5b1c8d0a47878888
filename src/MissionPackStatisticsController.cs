using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// A class to store, handle and control the player's mission pack statistics
/// </summary>
public class MissionPackStatisticsController : MonoBehaviour {

	// member variables ******************************************************************************************** member
	//
	// This is setup via PlayerPrefs or DefaultSetup
	private MissionPackStatisticsJSONHandler statisticsJSONHandler;


	// This is setup via PlayerPrefs or DefaultSetup
	private List<MissionPackStatistics> missionPacks;	

	/// <summary>
	/// Set at the end of Initialize; a second call returns early, so listeners are only bound once.
	/// </summary>
	private bool isInitialized;
	
	// member variables ************************************************************************** member singleton

	// This holds our static reference to the singleton (the shared instance)
	private static MissionPackStatisticsController mainController = null;
	
	/// <summary>
	/// Gets the singleton instance for this class
	/// </summary>
	public static MissionPackStatisticsController MainController {
		get {
			// Built lazily on first access through the prefab, so any caller can create the
			// controller; IsCreated checks without creating.
			if (mainController == null) {
				// The single instance controller is derived from a shared method from SingletonUtilities class
				mainController = SingletonUtilities.GetInstance<MissionPackStatisticsController>("Prefabs/", "MissionPackStatisticsController");
			}

			return mainController;
		}
	}
	
	/// <summary>
	/// Determines if the instance has been created or not.
	/// </summary>
	/// <value>
	/// <c>true</c> if is created; otherwise, <c>false</c>.
	/// </value>
	public static bool IsCreated {
		get {
			// Checks the field directly, so asking never loads the prefab.
			return (mainController != null);
		}
	}
	
	// member variables ********************************************************************************* MissionPackStatisticsController

	/// <summary>
	/// Gets the statistics handler (JSON).
	/// </summary>
	/// <value>
	/// The statistics handler (MissionPackStatisticsJSONHandler).
	/// </value>
	private MissionPackStatisticsJSONHandler StatisticsJSONHandler {
		
		get {
			// Cached after the first access; the shared handler is fetched only once per
			// controller.
			if (statisticsJSONHandler == null) {
				
                statisticsJSONHandler = MissionPackStatisticsJSONHandler.MainHandler;
			}

			return statisticsJSONHandler;
		}		
	}
	
	/// <summary>
	/// Gets all mission packs played data, including mission pack ranking and unlocked status.
	/// </summary>
	/// <value>
	/// All mission packs.
	/// </value>
	public List<MissionPackStatistics> MissionPacks {
		
		get {
			
			// Lazy load, so any accessor can be called before Initialize and still sees data.
			if (missionPacks == null) {
			
				CreateMissionPacksData();
			}
			
			return missionPacks;
		}		
	}

	/// <summary>
	/// Method to fetch player statictics
	/// </summary>
	private void CreateMissionPacksData() {

		// A null list from storage means nothing was saved, which is treated as a new player.
		missionPacks = StatisticsJSONHandler.MissionPacks;
		
		// New player
		if (missionPacks == null) {

            // New player: seed from the remote defaults and save at once, so the next read finds
            // stored data.
            missionPacks = RemoteConfiguration.MainController.CurrentConfig.GetDefaultMissionPacks(this);

            // Loaded data skips the default seeding and only has its landing limits brought up to
            // the current maximum.
            StatisticsJSONHandler.EncodeMissionPackStatistics(missionPacks);
        } 
        else {

            // Clamp max landings
            ClampActiveLandings();
        }
    }

	/// <summary>
	/// Refreshs the mission pack data. Used mostly for debug and editor purposes. Forcing the game to reread data from file.
	/// </summary>
	public void RefreshMissionPackData() {
		
		// Reset storage
		StatisticsJSONHandler.ResetData();
		
		// Create data from anew
		CreateMissionPacksData();
	}

	/// <summary>
	/// Gets the defalut statistics setup for a new mission pack
	/// </summary>
	/// <value>
	/// The default statistics for the demo pack
	/// </value>
	public MissionPackStatistics DefaultStatistics {
		get {
			MissionPackStatistics mps = new MissionPackStatistics();
			
			mps.MissionPack = MissionPackSet.SanFrancisco;
			mps.TotalScorePoints = 0;			
			mps.MissionsCompleted = 0;						
			mps.MissionsFailed = 0;
			mps.TotalStars = 0;
			// Starts with the configured maximum number of landings unlocked, unlike a new pack,
			// which also sets MaxLandingsUnlocked to zero first.
			mps.LandingsUnlocked = RemoteConfiguration.MainController.GetLandingsMax(mps);
			mps.CountdownStartTime = TimeRef.SharedRef.Now;
			mps.UnlockCategorySelf = UnlockCategory.DemoUnlocked;
			mps.UnlockCategoryBundle = UnlockCategory.DemoUnlocked;

			// Runs last so the remote config can override any field set above.
			RemoteConfiguration.MainController.CurrentConfig.SetupPackStatistics(mps);

			return mps;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance is initialized. This means - that the object is ready
	/// to share statistics data.
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance is initialized; otherwise, <c>false</c>.
	/// </value>
	public bool IsInitialized {
		get {
			return isInitialized;
		}
	}
	
	/// <summary>
	/// Occurs when a mission ends. Notifies listeners of mission result.
	/// </summary>
	public event Action<MissionPackSet> MissionEnded;

	/// <summary>
	/// Initializes this instance.
	/// </summary>
	public void Initialize() {

        // Already initialized.
        if (isInitialized) {
			return;
		}		
		
		// If none of the statistics are yet created, create them
		if (missionPacks == null) {			
			// Loads only if nothing was loaded yet; if a getter already loaded the data, it is not
			// read again.
			CreateMissionPacksData();
		}

        // Begin to listen to TimeRef (singleton) app started events. We need this to fix Timebased unlocks.
        BeginListeningToTimeRefEvents();

        // We are ready to go
        isInitialized = true;
	}
	
	/// <summary>
	/// Called when object destoryed. Handle event UNbinds.
	/// </summary>
	public void OnDestroy() {
		
        // Stop listening to TimeRef (singleton) app started events.
        EndListeningToTimeRefEvents();
    }

	/// <summary>
	/// Gets the index of mission pack statistics from mission pack set.
	/// </summary>
	/// <returns>
	/// The mission pack index.
	/// </returns>
	/// <param name='missionPackSet'>
	/// Mission pack set.
	/// </param>
	private int GetMissionPackStatisticsIndex(MissionPackSet missionPackSet) {

		foreach (MissionPackStatistics missionPack in this.MissionPacks) {
		
			if (missionPack.MissionPack.Equals(missionPackSet)) {
				// IndexOf does a second search. The result is -1 when nothing matches, and callers
				// treat that as "not stored".
				return MissionPacks.IndexOf(missionPack);
			}
		}

		return -1;
	}
	
	/// <summary>
	/// Gets the mission pack statistics from index
	/// </summary>
	/// <returns>
	/// The mission pack statistics.
	/// </returns>
	/// <param name='missionPackIndex'>
	/// The mission pack index
	/// </param>
	public MissionPackStatistics GetMissionPackStatistics(int missionPackIndex) {

		// Throws if the index is outside the list; there is no -1 check here.
		MissionPackStatistics missionPack = this.MissionPacks[missionPackIndex];

		return missionPack;
	}
	
	/// <summary>
	/// Gets the mission pack statistics from set.
	/// </summary>
	/// <returns>
	/// The mission pack statistics from set.
	/// </returns>
	/// <param name='missionPackSet'>
	/// Mission pack set.
	/// </param>
	public MissionPackStatistics GetMissionPackStatisticsFromSet(MissionPackSet missionPackSet) {

		foreach (MissionPackStatistics missionPack in this.MissionPacks) {
		
			if (missionPack.MissionPack.Equals(missionPackSet)) {
				return missionPack;
			}
		}

		return null;
	}

	/// <summary>
	/// Gets the mission pack from set. If not, create the new set.
	/// </summary>
	/// <returns>
	/// The mission pack statistics from set.
    /// </returns>
	/// <param name='missionPackSet'>
	/// Mission pack set.
	/// </param>
	public MissionPackStatistics GetMissionPackStatisticsOrNewFromSet(MissionPackSet missionPackSet) {

		// Iterate through saved mission packs
		foreach (MissionPackStatistics missionPack in this.MissionPacks) {
		
			if (missionPack.MissionPack.Equals(missionPackSet)) {
				return missionPack;
			}
		}

        // A bundle pack, or None, is never made here, so callers must handle null. Other unknown
        // sets get a new record, but it is not added to the list.
        bool isBundlesPack = GameConstants.MainConstants.ActiveBoundlePacks.Contains(missionPackSet);

        if (!isBundlesPack && !missionPackSet.Equals(MissionPackSet.None)) {

            return GetNewMissionPack(missionPackSet);
        }

        // Bundle pack or no pack
        return null;
	}

	/// <summary>
	/// Updates the statistics for mission pack.
	/// </summary>
	/// <param name='statistics'>
	/// Updated statistics.
	/// </param>
	/// <param name='missionPackSet'>
	/// Updated mission pack.
	/// </param>
	public void UpdateStatisticsForMissionPack(MissionPackStatistics statistics, MissionPackSet missionPackSet) {

		int index = GetMissionPackStatisticsIndex(missionPackSet);

		// If the "replacing" set was not successfuly fetched,
		if (index < 0) {
			// We are adding a new object to the list
			AddMissionPack(statistics);
		}
		else {
			
			// Replace old statistics with updated statistics.
			MissionPacks[index] = statistics;			
		}		
		
		// Runs after the list is updated. If fewer landings are unlocked than the maximum,
		// MaxLandingsUnlocked is raised; at or above it, the value is left as is.
		int maxLandings = RemoteConfiguration.MainController.GetLandingsMax(statistics);
		bool isCapped = statistics.LandingsUnlocked >= maxLandings;

		if (!isCapped) {
			statistics.MaxLandingsUnlocked = maxLandings;
		}
		
		// Saves the whole list on every update, not just the changed pack.
		StatisticsJSONHandler.EncodeMissionPackStatistics(MissionPacks);
	}

	/// <summary>
	/// Adds the new mission pack.
	/// </summary>
	/// <param name='missionPack'>
	/// Mission pack to add.
	/// </param>
	public void AddNewMissionPack(MissionPackStatistics missionPack) {

		// Only add if mission was not played previously
		MissionPackStatistics missionPackStatistics = GetMissionPackStatisticsFromSet(missionPack.MissionPack);
		// A pack already in the list is kept, so existing progress is never overwritten here.
		if (missionPackStatistics != null) {			
            return;
        }

		AddMissionPack(missionPack);
	}
	
	private void AddMissionPack(MissionPackStatistics missionPack) {
		
		// Bundle packs go to the front of the list, and all others are appended, so list order is
		// not insertion order.
		bool playedBoundle = GameConstants.MainConstants.ActiveBoundlePacks.Contains(missionPack.MissionPack);
		
		// If this played pack is one of the bundle packs, add it to the front
		if (playedBoundle) {
			MissionPacks.Insert(0, missionPack);
		}
		else {
			MissionPacks.Add(missionPack);
		}
	}

	/// <summary>
	/// Stores all mission packs - use it for forced hard store when preparing for sending types of events.
	/// </summary>
	public void StoreMissionPacks() {

		StatisticsJSONHandler.EncodeMissionPackStatistics(this.MissionPacks);
	}

	/// <summary>
	/// Handles improperly unlocked packset
	/// </summary>
	/// <returns>
	/// The new or not bought mission pack.
	/// </returns>
	/// <param name='missionPackSet'>
	/// Mission pack set.
	/// </param>
	public MissionPackStatistics GetNewOrNotBoughtMissionPack(MissionPackSet missionPackSet) {

		// Iterate through saved mission packs
		foreach (MissionPackStatistics missionPack in this.MissionPacks) {
		
			if (missionPack.MissionPack.Equals(missionPackSet)) {
				return missionPack;
			}
		}
		
		// Unlike GetMissionPackStatisticsOrNewFromSet, this makes a record even for bundle packs
		// and None.
		return GetNewMissionPack(missionPackSet);
	}
	
	/// <summary>
	/// Gets the new mission pack.
	/// </summary>
	/// <returns>
	/// The new mission pack.
	/// </returns>
	/// <param name='missionPackSet'>
	/// Mission pack set.
	/// </param>
	public MissionPackStatistics GetNewMissionPack(MissionPackSet missionPackSet) {
		
		MissionPackStatistics missionPackStatistics = new MissionPackStatistics();
		
		missionPackStatistics.MissionPack = missionPackSet;
		missionPackStatistics.MissionsCompleted = 0;
		missionPackStatistics.MissionsFailed = 0;
		missionPackStatistics.TotalScorePoints = 0;
		missionPackStatistics.TotalStars = 0;
		missionPackStatistics.MaxLandingsUnlocked = 0;
		// Reads the max after MissionPack is set, since the max depends on the pack.
		missionPackStatistics.LandingsUnlocked = RemoteConfiguration.MainController.GetLandingsMax(missionPackStatistics);
		missionPackStatistics.CountdownStartTime = TimeRef.SharedRef.Now;
		missionPackStatistics.UnlockCategorySelf  = UnlockCategory.None;
		missionPackStatistics.UnlockCategoryBundle  = UnlockCategory.None;

		RemoteConfiguration.MainController.CurrentConfig.SetupPackStatistics(missionPackStatistics);

		return missionPackStatistics;		
	}

	/// <summary>
	/// Notifies the mission ended w/ mission pack.
	/// </summary>
	/// <param name='pack'>
	/// Mission pack
	/// </param>
	public void NotifyMissionEnded(MissionPackSet pack) {

		EventUtilities.NotifyAction<MissionPackSet>(this.MissionEnded, pack);
	}

	/// <summary>
	/// Correct landings in case max has changed e.g. coming from sf pack. Something went wrong (version change?)
	/// </summary>
	private void ClampActiveLandings() {

		// Uses the field, not the property, because it runs from inside CreateMissionPacksData
		// while the list is being set up.
		foreach (MissionPackStatistics pack in this.missionPacks) {

			int max = RemoteConfiguration.MainController.GetLandingsMax(pack);

			// Only MaxLandingsUnlocked is raised; LandingsUnlocked stays as it is.
			if (pack.LandingsUnlocked < max) {
				pack.MaxLandingsUnlocked = max;
			}
		}
	}
	
	/// <summary>
	/// Gets the boundle & price configs from mission pack set.
	/// </summary>
	/// <returns>
	/// The boundle configs from set or <c>null</c> if currently not bought
	/// </returns>
	/// <param name='boundle'>
	/// Boundle.
	/// </param>
	public StoreBoundleConfigs GetBoundleConfigsFromSet(MissionPackSet boundle) {
		
		// Returns the first match; null means no config exists for that set.
		foreach (StoreBoundleConfigs bc in GameConstants.MainConstants.StoreBoundleConfigs) {
			
			if (bc.boundle.Equals(boundle)) {
				return bc;
			}
		}
		
		return null;
	}

    /// <summary>
    /// Makes this class start listening to TimeRef's events.
    /// </summary>
    private void BeginListeningToTimeRefEvents() {

        TimeRef timeRef = TimeRef.SharedRef;

        // If TimeRef is not available yet, nothing is bound and timed unlocks stay as they are
        // until a later start.
        if (timeRef == null) {
            return;
        }

        timeRef.AppStartTimeWasSet += TimeRefAppStartTimeWasSet;
    }

    /// <summary>
    /// Handles TimeRef's events.
    /// </summary>
    /// <param name="timeRef"></param>
    public void TimeRefAppStartTimeWasSet(TimeRef timeRef) {

        // For each mission,
        foreach (MissionPackStatistics missionPack in new List<MissionPackStatistics>(MissionPacks)) {

            SetCountdownStartTimeIfNeeded(missionPack, timeRef);
        }
    }

    /// <summary>
    /// If needed & possible, sets countdown time for unlocking the next packs that have timebased unlock.
    /// </summary>
    /// <param name="missionPack"></param>
    /// <param name="timeRef"></param>
    private void SetCountdownStartTimeIfNeeded(MissionPackStatistics missionPack, TimeRef timeRef) {

        // Only playable packs whose countdown time is not yet valid are updated; packs already
        // valid keep their start time.
        if (missionPack == null || !missionPack.IsPlayable || missionPack.CountdownStartTimeValid || timeRef == null) {
            return;
        }
                         
        // The time only counts as valid once the app start time is set; otherwise the pack is
        // tried again on the next event.
        missionPack.CountdownStartTimeValid = timeRef.IsAppStartTimeSet;
        missionPack.CountdownStartTime = timeRef.Now;
        // Saves right away, which also saves every other pack.
        UpdateStatisticsForMissionPack(missionPack, missionPack.MissionPack);
    }

    /// <summary>
    /// Makes this class stop listening to TimeRef's events.
    /// </summary>
    private void EndListeningToTimeRefEvents() {

        // Checks SharedRefCreated so that teardown does not create TimeRef.
        if (!TimeRef.SharedRefCreated) {
            return;
        }

        TimeRef.SharedRef.AppStartTimeWasSet -= TimeRefAppStartTimeWasSet;
    }
}
