/*
 * Drives the main menu's mission board. It reacts to the menu's open and close events and runs a
 * chain of pop-ups (unreachable-internet hint, license exam, rating, rank, locked license,
 * first-visit tutorial) before the board itself is shown. It then animates the board's mission
 * slots with timed Invoke calls. A fresh board fills Empty slots one by one with OnTime or Delayed
 * missions and then keeps raising Maydays; a board reopened after a mission first shows the played
 * result, clears finished slots and then refills them. Mission data lives in
 * MissionBuildingController.MainController, and every timer is cancelled by name when the board
 * closes or the component ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionCoordinator : LifecycleHandler
{
    [SerializeField] private MissionBoardUIController missionBoardUIController;
    [SerializeField] private MainMenuUIController mainMenuUIController;
    [SerializeField] private PlayerProfileUIController playerProfileUIController;
    /// <summary>
    /// Shortcut to the grid held by the board UI controller; its MissionSlots list is the one every
    /// slot method below walks.
    /// </summary>
    private MissionGridUIController MissionGridUIController { get { return this.missionBoardUIController.MissionGridUIController; } }
    
    /// <summary>
    /// Statuses that count as finished on the board; SetSlotToEmpty clears any slot whose mission
    /// status is in this list.
    /// </summary>
    [SerializeField] private List<MissionStatusSet> postMissionStatuses;

    /// <summary>
    /// Each Min/Max pair bounds a random Invoke delay in seconds, drawn as Random.value * (Max -
    /// Min) + Min; for example Min 2, Max 5 and a value of 0.4 give 0.4 * 3 + 2 = 3.2 seconds. This
    /// pair spaces one new Mayday from the next.
    /// </summary>
    [SerializeField] private float missionMaydayDelayRangeMin;
    [SerializeField] private float missionMaydayDelayRangeMax;

    /// <summary>
    /// Delay between clearing one finished slot and the next.
    /// </summary>
    [SerializeField] private float emptySlotDelayRangeMin;
    [SerializeField] private float emptySlotDelayRangeMax;

    /// <summary>
    /// Delay between filling one Empty slot with a new mission and the next.
    /// </summary>
    [SerializeField] private float missionDepartedDelayRangeMin;
    [SerializeField] private float missionDepartedDelayRangeMax;

    /// <summary>
    /// Delay before the mission just flown shows its result in its slot.
    /// </summary>
    [SerializeField] private float missionPlayedDelayRangeMin;
    [SerializeField] private float missionPlayedDelayRangeMax;
    
    /// <summary>
    /// Pause after the last Empty slot is filled before Mayday spawning starts.
    /// </summary>
    [SerializeField] private float spawningMaydayMissionsDelayRangeMin;
    [SerializeField] private float spawningMaydayMissionsDelayRangeMax;

    /// <summary>
    /// Pause after the played result is shown before finished slots start emptying.
    /// </summary>
    [SerializeField] private float spawningEmptySlotsDelayRangeMin;
    [SerializeField] private float spawningEmptySlotsDelayRangeMax;

    /// <summary>
    /// Delay between two balloon spawns.
    /// </summary>
    [SerializeField] private float spawnBalloonDelayRangeMin;
    [SerializeField] private float spawnBalloonDelayRangeMax;

    [SerializeField] private float resetBalloonMissionStatusDelayRangeMin;
    [SerializeField] private float resetBalloonMissionStatusDelayRangeMax;

    /// <summary>
    /// Result of the mission just flown, written into its slot by SetSlotToMissionPlayed; None on a
    /// fresh board.
    /// </summary>
    private MissionStatusSet playedMissionStatus = MissionStatusSet.None;

    [SerializeField] private GenericTutorialHintController tutorialMissionsController;
    [SerializeField] private GenericTutorialHintController tutorialRankController;
    [SerializeField] private GenericTutorialHintController tutorialLicenseController;

    [SerializeField] private RatingUIController ratingUIController;

    /// <summary>
    /// Status of the last non-license mission, used by SpawnBalloon to pick the balloon category
    /// until it is reset to None.
    /// </summary>
    private MissionStatusSet balloonLastMissionStatus = MissionStatusSet.None;

    /// <summary>
    /// Set on the first mission selection so later selections are ignored; cleared only in
    /// OnComponentStarted.
    /// </summary>
    private bool missionPlayed = false;

    [SerializeField] private LicenseCoordinator licenseCoordinator;

    [SerializeField] private MainMenuController mainMenuController;

    /// <summary>
    /// Localization keys of the templates used for the rank and license promotion balloon texts.
    /// </summary>
    [SerializeField] private string tutorialRankKey;
    [SerializeField] private string tutorialLicenseKey;
    [SerializeField] private string tutorialMissionsKey;
    /// <summary>
    /// True between OpenMissionBoard and CloseMissionBoard; the close handlers do nothing while it
    /// is false.
    /// </summary>
    private bool opened = false;

    [SerializeField] private MissionPackConfigsController missionPackConfigsController;
    [SerializeField] private ReloadMissionCoordinator reloadMissionCoordinator;

    /// <summary>
    /// Set once LoadMissionBoardStatus has configured the board; Update refreshes active missions
    /// only while both this and opened are true.
    /// </summary>
    private bool missionBoardSetup = false;

    [SerializeField] private PilotRankUICoordinator pilotRankUICoordinator;

    [SerializeField] private MissionPackCoordinator missionPackCoordinator;

    /// <summary>
    /// Configs of the pack being shown, set in PrepareMissionBoard; LoadMissionBoardStatus,
    /// RefreshSlots and mission generation read it, so it must be set before the board status is
    /// loaded.
    /// </summary>
    private MissionPackConfigsSet selectedMissionPackConfigs = null;

    [SerializeField] private RatingUICoordinator ratingUICoordinator;
    [SerializeField] private AudioSource ambientAudioSource;
    [SerializeField] private AudioSource genericAudioSource;

    [SerializeField] private ExtraMissionController extraMissionController;

    public InternetUnreachableUIController InternetUnreachableHint { get { return this.internetUnreachableHint; } }

    [SerializeField] private InternetUnreachableUIController internetUnreachableHint;
    
    #region LifecycleHandler
    public override void OnComponentStarted()
    {
        // Subscribes to the menu, board and tutorial events; OnComponentEnded removes the same
        // handlers.
        BeginListeningToIUEvent();

        // Per-start state is reset so a new session can select a mission and build a board again.
        missionPlayed = false;
        missionBoardSetup = false;
        selectedMissionPackConfigs = null;
    }

    public void Update()
    {
        // Refreshes active missions every frame, but only after LoadMissionBoardStatus has set the
        // board up and until it closes.
        if (opened && missionBoardSetup)
        {
            missionBoardUIController.UpdateActiveMissions();
        }
    }
    
    public override void OnComponentEnded()
    {
        EndListeningToIUEvent();

        //invoke cancels
        CancelInvoke("SetSlotToMissionMayday");
        CancelInvoke("SetSlotToEmpty");
        CancelInvoke("SetSlotToMissionDeparted");
        CancelInvoke("SetSlotToMissionPlayed");
        CancelInvoke("StartSpawningMaydayMissions");
        CancelInvoke("StartSpawningEmptySlots");
        CancelInvoke("ResetBalloonMissionStatus");
        CancelInvoke("SpawnBalloon");

        missionBoardSetup = false;
        selectedMissionPackConfigs = null;
    }

    
    #endregion

    #region MissionBoard Spawn
    /// <summary>
    /// Builds a fresh board: each slot gets a difficulty, a new mission of that difficulty appended
    /// to the shared Missions list, and a MissionIndex equal to its position, so slot i and
    /// Missions[i] correspond.
    /// </summary>
    private void LoadNewMissionPerSlot()
    {
        MissionBuildingController.MainController.Missions = null;

        List<DifficultyLevelSet> activeDifficulties = new List<DifficultyLevelSet>();
        int activesCount = MissionGridUIController.MissionSlots.Count;
        for (int i = 0; i < activesCount; i++)
        {
            MissionSlotUIController slot = MissionGridUIController.MissionSlots[i];
            // Passing the difficulties already given out keeps the first slots on distinct
            // difficulties (see GetRandomDifficulty).
            slot.DifficultyLevel = GetRandomDifficulty(activeDifficulties);

            activeDifficulties.Add(slot.DifficultyLevel);

            MissionConfigs mission = GetRandomMissionByDifficulty(slot.DifficultyLevel);
            // Overrides the OnTime or Delayed status set by GetRandomMissionByDifficulty, so a new
            // board opens with every slot Empty; SetSlotToMissionDeparted later replaces them one
            // at a time.
            mission.Status = MissionStatusSet.Empty;
            MissionBuildingController.MainController.Missions.Add(mission);

            slot.MissionIndex = i;
        }
    }

    /// <summary>
    /// Rebuilds the board after a mission: the Missions list kept from before is reused, slot i is
    /// pointed at Missions[i], and every mission is marked Landed except the one just flown, which
    /// becomes MaydayOver so SetSlotToMissionPlayed can find it. It reads MissionSelected, so it
    /// must run before LoadMissionBoardStatus clears it, and the grid needs at least as many slots
    /// as Missions has entries.
    /// </summary>
    private void LoadPreviousSlots()
    {
        int activesCount = MissionBuildingController.MainController.Missions.Count;
        for (int i = 0; i < activesCount; i++)
        {
            MissionSlotUIController slot = MissionGridUIController.MissionSlots[i];
            slot.MissionIndex = i;

            if (!slot.Mission.Equals(MissionBuildingController.MainController.MissionSelected))
            {
                slot.Mission.Status = MissionStatusSet.Landed;
            }
            else
            { // slot is the active one (last mission)
                slot.Mission.Status = MissionStatusSet.MaydayOver;
            }
        }
    }

    /// <summary>
    /// Below three used difficulties, picks uniformly among the enum values other than None, Length
    /// and those already used; from three on, repeats one already in the list, chosen uniformly.
    /// </summary>
    private DifficultyLevelSet GetRandomDifficulty(List<DifficultyLevelSet> activeDifficulties)
    {
        // activeDifficulties count is >= to all difficulties (will not happen in this project)
        if (activeDifficulties.Count >= 3)
        {
            // Random.Range with int arguments excludes the upper bound, so the index always falls
            // inside the list.
            int difficultyIndex = UnityEngine.Random.Range(0, activeDifficulties.Count);
            DifficultyLevelSet randomDiff = DifficultyLevelSet.None;
            randomDiff = activeDifficulties[difficultyIndex];
            return randomDiff;
        }
        else
        {
            List<DifficultyLevelSet> allDifficulties = new List<DifficultyLevelSet>();
            foreach (DifficultyLevelSet difficulty in Enum.GetValues(typeof(DifficultyLevelSet)))
            {
                if (!difficulty.Equals(DifficultyLevelSet.None) && !difficulty.Equals(DifficultyLevelSet.Length)
                    && !activeDifficulties.Contains(difficulty))
                {
                    allDifficulties.Add(difficulty);
                }
            }

            // Draws only from the unused ones; for example once the first slot has a difficulty,
            // the second slot draws from the rest.
            int difficultyIndex = UnityEngine.Random.Range(0, allDifficulties.Count);
            DifficultyLevelSet randomDiff = DifficultyLevelSet.None;

            randomDiff = allDifficulties[difficultyIndex];
            return randomDiff;
        }
    }
    
    #endregion

    #region Slots functions
    /// <summary>
    /// Pushes the selected pack configs into every slot and redraws it; needs
    /// selectedMissionPackConfigs set.
    /// </summary>
    private void RefreshSlots()
    {
        int activesCount = MissionGridUIController.MissionSlots.Count;
        MissionPackConfigs missionPackConfigs = selectedMissionPackConfigs.missionPackConfigs;

        for (int i = 0; i < activesCount; i++)
        {
            MissionSlotUIController slot = MissionGridUIController.MissionSlots[i];
            slot.MissionPackConfigs = missionPackConfigs;
            slot.RefreshSlot();
        }
    }

    /// <summary>
    /// Each Start method below arms one timer: it draws a delay from its Min/Max pair and cancels
    /// any pending call of the same name first, so at most one call per name is queued and
    /// re-arming restarts the wait instead of stacking calls.
    /// </summary>
    private void StartSpawningDepartedMissions()
    {
        float waitingTime = UnityEngine.Random.value * (missionDepartedDelayRangeMax - missionDepartedDelayRangeMin) + missionDepartedDelayRangeMin;
        CancelInvoke("SetSlotToMissionDeparted");
        Invoke("SetSlotToMissionDeparted", waitingTime);
    }
    
    /// <summary>
    /// Re-armed by SetSlotToMissionMayday after each new Mayday, giving a steady stream until no
    /// slot qualifies or an extra-mission pop-up opens.
    /// </summary>
    private void StartSpawningMaydayMissions()
    {
        float waitingTime = UnityEngine.Random.value * (missionMaydayDelayRangeMax - missionMaydayDelayRangeMin) + missionMaydayDelayRangeMin;
        CancelInvoke("SetSlotToMissionMayday");
        Invoke("SetSlotToMissionMayday", waitingTime);
    }

    /// <summary>
    /// Used only when the board reopens after a mission.
    /// </summary>
    private void StartSpawningPlayedMission()
    {
        float waitingTime = UnityEngine.Random.value * (missionPlayedDelayRangeMax - missionPlayedDelayRangeMin) + missionPlayedDelayRangeMin;
        CancelInvoke("SetSlotToMissionPlayed");
        Invoke("SetSlotToMissionPlayed", waitingTime);
    }

    /// <summary>
    /// Re-armed by SetSlotToEmpty after each cleared slot.
    /// </summary>
    private void StartSpawningEmptySlots()
    {
        float waitingTime = UnityEngine.Random.value * (emptySlotDelayRangeMax - emptySlotDelayRangeMin) + emptySlotDelayRangeMin;
        CancelInvoke("SetSlotToEmpty");
        Invoke("SetSlotToEmpty", waitingTime);
    }

    /// <summary>
    /// Re-armed by SpawnBalloon itself, so balloons keep coming until CloseMissionBoard or
    /// OnComponentEnded cancels the timer.
    /// </summary>
    private void StartSpawningBalloons()
    {
        float waitingTime = UnityEngine.Random.value * (spawnBalloonDelayRangeMax - spawnBalloonDelayRangeMin) + spawnBalloonDelayRangeMin;
        CancelInvoke("SpawnBalloon");
        Invoke("SpawnBalloon", waitingTime);
    }

    private void StartResetBalloonMissionStatus()
    {
        float randomWaitingTime = UnityEngine.Random.value * (resetBalloonMissionStatusDelayRangeMax - resetBalloonMissionStatusDelayRangeMin) + resetBalloonMissionStatusDelayRangeMin;
        CancelInvoke("ResetBalloonMissionStatus");
        Invoke("ResetBalloonMissionStatus", randomWaitingTime);
    }

    /// <summary>
    /// Builds a mission of the given difficulty for the selected pack, passing the experience value
    /// read for index 0 as the rating, then gives it a random punctuality: Random.value at or above
    /// 0.3 means OnTime, so roughly 70% of missions are OnTime and the rest Delayed; a value of
    /// 0.25, for example, gives Delayed.
    /// </summary>
    private MissionConfigs GetRandomMissionByDifficulty(DifficultyLevelSet difficulty)
    {
        int playerRating = PlayerStatisticsController.MainController.GetPlayerExperience(0);
        MissionConfigs mission = MissionBuildingController.MainController.ConfigureMissionByRating(selectedMissionPackConfigs, playerRating, difficulty);

        bool isOnTime = UnityEngine.Random.value >= 0.3f;
        mission.Status = isOnTime ? MissionStatusSet.OnTime : MissionStatusSet.Delayed;

        return mission;
    }

    /// <summary>
    /// Shows the result of the flown mission: the first MaydayOver slot takes playedMissionStatus,
    /// balloons start, and clearing of finished slots is scheduled after a delay from the
    /// spawningEmptySlots pair. If no slot is MaydayOver nothing is scheduled and the board stays
    /// as it is.
    /// </summary>
    private void SetSlotToMissionPlayed()
    {
        foreach (MissionSlotUIController slot in MissionGridUIController.MissionSlots)
        {
            if (slot.Mission.Status.Equals(MissionStatusSet.MaydayOver))
            {
                slot.Mission.Status = playedMissionStatus;
                slot.RefreshSlot();

                StartSpawningBalloons();

                float waitingTime = UnityEngine.Random.value * (spawningEmptySlotsDelayRangeMax - spawningEmptySlotsDelayRangeMin) + spawningEmptySlotsDelayRangeMin;
                CancelInvoke("StartSpawningEmptySlots");
                Invoke("StartSpawningEmptySlots", waitingTime);
                // Returning after the first match keeps the change to one slot per call.
                return;
            }
        }
    }
    
    /// <summary>
    /// Clears finished slots one per call: the first slot whose status is in postMissionStatuses
    /// becomes Empty and the timer is re-armed. Once none remains, the chain moves on to refilling
    /// Empty slots.
    /// </summary>
    private void SetSlotToEmpty()
    {
        int activesCount = MissionGridUIController.MissionSlots.Count;
        for (int i = 0; i < activesCount; i++)
        {
            MissionSlotUIController slot = MissionGridUIController.MissionSlots[i];
            if (postMissionStatuses.Contains(slot.Mission.Status))
            {
                slot.Mission.Status = MissionStatusSet.Empty;
                slot.RefreshSlot();
                StartSpawningEmptySlots();
                return;
            }
        }

        StartSpawningDepartedMissions();
    }

    /// <summary>
    /// Fills Empty slots one per call with a new mission of the slot's difficulty. When no mission
    /// can be played any more, TimeToRecharge opens the reload pop-up, closes the board, and the
    /// chain stops without re-arming.
    /// </summary>
    private void SetSlotToMissionDeparted()
    {
        if (TimeToRecharge())
        {
            AudioController.MainController.StopAudioSource(ambientAudioSource);
            return;
        }

        foreach (MissionSlotUIController slot in MissionGridUIController.MissionSlots)
        {
            if (slot.Mission.Status.Equals(MissionStatusSet.Empty))
            {
                // Replaces the list entry at the slot's MissionIndex; the new mission is OnTime or
                // Delayed, which makes the slot a later Mayday candidate.
                MissionBuildingController.MainController.Missions[slot.MissionIndex] = GetRandomMissionByDifficulty(slot.DifficultyLevel);
                slot.RefreshSlot();

                StartSpawningDepartedMissions();
                return;
            }
        }


        // No Empty slot left: Mayday spawning begins after its own start delay.
        float waitingTime = UnityEngine.Random.value * (spawningMaydayMissionsDelayRangeMax - spawningMaydayMissionsDelayRangeMin) + spawningMaydayMissionsDelayRangeMin;
        CancelInvoke("StartSpawningMaydayMissions");
        Invoke("StartSpawningMaydayMissions", waitingTime);
    }

    /// <summary>
    /// Turns one OnTime or Delayed slot among the first MaxActivableSlots into a Mayday, picked at
    /// random. If an extra-mission pop-up opens, or no slot qualifies, it returns without re-arming
    /// and Mayday spawning stops.
    /// </summary>
    private void SetSlotToMissionMayday()
    {
        if (TimeToExtraMission())
        {
            AudioController.MainController.StopAudioSource(ambientAudioSource);
            return;
        }

        // First pass collects difficulties that already have a Mayday; for example if slot 0 is in
        // Mayday with difficulty D, no other slot of difficulty D is picked below, so each
        // difficulty holds at most one Mayday.
        List<DifficultyLevelSet> activeMaydayDifficulties = new List<DifficultyLevelSet>();
        for (int i = 0; i < MissionGridUIController.MaxActivableSlots; i++)
        {
            MissionSlotUIController slot = MissionGridUIController.MissionSlots[i];
            if (slot.Mission.Status.Equals(MissionStatusSet.Mayday))
            {
                activeMaydayDifficulties.Add(slot.DifficultyLevel);
            }
        }

        List<MissionSlotUIController> missionSlotsToActivate = new List<MissionSlotUIController>();
        for (int i = 0; i < MissionGridUIController.MaxActivableSlots; i++)
        {
            MissionSlotUIController slot = MissionGridUIController.MissionSlots[i];
            bool isValid = slot.Mission.Status.Equals(MissionStatusSet.OnTime) || slot.Mission.Status.Equals(MissionStatusSet.Delayed);
            if (isValid && !activeMaydayDifficulties.Contains(slot.DifficultyLevel))
            {
                missionSlotsToActivate.Add(slot);
            }
        }

        if (missionSlotsToActivate.Count <= 0)
        {
            return;
        }

        int slotIndex = UnityEngine.Random.Range(0, missionSlotsToActivate.Count);
        MissionSlotUIController slotToActivate = missionSlotsToActivate[slotIndex];
        slotToActivate.Mission.Status = MissionStatusSet.Mayday;

        slotToActivate.RefreshSlot();
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MissionStatusChanged, genericAudioSource, false);

        StartSpawningMaydayMissions();
    }
    #endregion

    #region Recharge stuff
    /// <summary>
    /// Returns true when the board controller reports that no mission can be played; before
    /// returning it opens the reload pop-up for the current pack and closes the board, so callers
    /// stop their chain.
    /// </summary>
    private bool TimeToRecharge()
    {
        if (!missionBoardUIController.CanPlayMission())
        {
            MissionPackSet missionPackSet = MissionBuildingController.MainController.MissionPackSet;
            reloadMissionCoordinator.OpenPopUp(missionPackSet);

            MissionBoardClosedToRecharge();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when an extra mission may be offered and at least one locked non-bundle pack
    /// exists; a random one of those packs is offered, and the pop-up opens only if it is not
    /// already showing. With no locked packs it returns false and Mayday spawning goes on.
    /// </summary>
    private bool TimeToExtraMission()
    {

        if (missionBoardUIController.CanPlayExtraMission())
        {
            List<MissionPackSet> lockedNonBundleList = missionPackConfigsController.GetLockedMissionPacksNotBoundle();
            if (lockedNonBundleList.Count > 0)
            {
                int randomIndex = UnityEngine.Random.Range(0, lockedNonBundleList.Count);
                MissionPackSet randomMissionPackSet = lockedNonBundleList[randomIndex];

                if (!extraMissionController.IsOpened)
                {
                    extraMissionController.OpenPopUp(randomMissionPackSet);
                }

                return true;
            }
        }

        return false;
    }
    #endregion
    /// <summary>
    /// Stops the board's audio, reports a scenery start for the current pack with the mission's
    /// difficulty and license, and hands the mission to the gameplay loader.
    /// </summary>
    private void StartMission(MissionConfigs mission)
    {
        AudioController.MainController.StopAudioSource(genericAudioSource);
        AudioController.MainController.StopAudioSource(ambientAudioSource);
        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Scenery_, MissionBuildingController.MainController.MissionPackSet, AnalyticsMinorSceneryEventSet.Start, mission.DifficultyLevelSet, mission.LicenseSet);
        GameplayLoader.MainLoader.LoadMission(mission);
    }

    #region Status of Last Missions
    /// <summary>
    /// Picks the localization key describing a mission's damage. The engine counts as damaged only
    /// when both ends of its torque cooldown range, or both ends of its torque angle range, are
    /// non-zero: a cooldown range of 0 to 2 alone does not count, 1 to 2 does. The checks run in
    /// this order, so flaps are reported only when engine and gear are undamaged, and no damage
    /// gives the generic key.
    /// </summary>
    private string GetMissionStatusKey(DamageConfigs damage)
    {
        bool engineDamaged = (!Mathf.Approximately(damage.EngineTorqueCooldownRangeMin, 0.0f) && !Mathf.Approximately(damage.EngineTorqueCooldownRangeMax, 0.0f))
            || (!Mathf.Approximately(damage.EngineTorqueAngleRangeMin, 0.0f) && !Mathf.Approximately(damage.EngineTorqueAngleRangeMax, 0.0f));
        bool gearDamaged = damage.Gear;
        bool flapsDamaged = damage.Flaps;

        if (engineDamaged && gearDamaged)
        {
            return GameConstants.MainConstants.StatusGearEngineKey;
        }
        if (engineDamaged)
        {
            return GameConstants.MainConstants.StatusEngineKey;
        }
        if (gearDamaged)
        {
            return GameConstants.MainConstants.StatusGearKey;
        }
        if (flapsDamaged)
        {
            return GameConstants.MainConstants.StatusFlapsKey;
        }
        
        return GameConstants.MainConstants.StatusGenericKey;
    }
    #endregion

    #region Mission Board
    /// <summary>
    /// Entry point once a pack is chosen. The board starts hidden (alpha 0, tutorials off). A
    /// just-passed license exam comes first; otherwise the first that applies of rating pop-up,
    /// rank pop-up, locked-license pop-up, first-visit hint or the board itself is shown, and only
    /// the last branch makes the board visible. Several handlers below resume this same chain at
    /// the step after their own pop-up.
    /// </summary>
    public void OpenMissionBoard()
    {
        opened = true;

        missionBoardUIController.TutorialMissions.gameObject.SetActive(false);
        missionBoardUIController.TutorialRank.gameObject.SetActive(false);
        missionBoardUIController.TutorialLicense.gameObject.SetActive(false);

        missionBoardUIController.MissionBoard.alpha = 0f;
        missionBoardUIController.Back.alpha = 0f;

        MissionConfigs mission = MissionBuildingController.MainController.MissionSelected;
        LicenseSet lastUnlockedLicense = PlayerStatisticsController.MainController.GetPlayerStatistics(0).LastUnlockedLicense;

        // A null selection, as on a first visit, skips the exam check.
        bool isLicenseMission = (mission != null) && mission.IsLicenseMission;
        if (isLicenseMission && lastUnlockedLicense.Equals(mission.LicenseSet) && licenseCoordinator.CheckUnlockedLicense())
        {
            AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Pilot, AnalyticsMinorPilotEventSet.ExamPopUpPassed, mission.LicenseSet);
            mainMenuUIController.OpenMissionBoard();
            return;
        }
        
        if (ratingUICoordinator.CheckRatingConditions())
        {
            mainMenuUIController.OpenMissionBoard();
            // Rating button handlers are attached only while the rating pop-up is up;
            // OnRatingUICloseButtonClicked detaches them.
            BeginListeningToRatingUIEvents();
        }
        else if (pilotRankUICoordinator.CheckRank())
        {
            mainMenuUIController.OpenMissionBoard();
        }
        else if (licenseCoordinator.CheckLockedLicense())
        {
            mainMenuUIController.OpenMissionBoard();
        }
        else if (CheckFirstTimeOpened())
        {
            LoadMissionBoardHint();
            mainMenuUIController.OpenMissionBoard();
        }
        else
        {
            LoadMissionBoardStatus();
            mainMenuUIController.OpenMissionBoard();
        }
    }

    /// <summary>
    /// A stored 0 means the board has not been visited yet; LoadMissionBoardHint stores 1, so the
    /// tutorial hint shows once.
    /// </summary>
    private bool CheckFirstTimeOpened()
    {
        int firstTimeOpened = PlayerPrefsUtilities.GetInt("MissionBoardFirstTimeOpened");

        return firstTimeOpened == 0;
    }

    private void LoadMissionBoardHint()
    {
        missionBoardUIController.TutorialMissions.gameObject.SetActive(true);
        PlayerPrefsUtilities.SetInt("MissionBoardFirstTimeOpened", 1);
    }

    /// <summary>
    /// Shows the rank promotion balloon. Its UILocalize is switched off so the label keeps the text
    /// set here: the localized rank template with the localized name of the player's class filled
    /// into its placeholder by string.Format.
    /// </summary>
    private void LoadPromotionRank()
    {
        missionBoardUIController.TutorialRank.gameObject.SetActive(true);

        tutorialRankController.BalloonText.GetComponent<UILocalize>().enabled = false;

        PlayerStatistics stats = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
        string classLevel = playerProfileUIController.GetLocalizationKeyFromDriverClass(stats.Class);

        tutorialRankController.BalloonText.text = string.Format(LocalizationUtilities.GetLocalizedString(tutorialRankKey), LocalizationUtilities.GetLocalizedString(classLevel));
    }

    /// <summary>
    /// Same as LoadPromotionRank, for the license balloon and template.
    /// </summary>
    private void LoadPromotionLicense()
    {
        missionBoardUIController.TutorialLicense.gameObject.SetActive(true);

        tutorialLicenseController.BalloonText.GetComponent<UILocalize>().enabled = false;

        PlayerStatistics stats = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
        string classLevel = playerProfileUIController.GetLocalizationKeyFromDriverClass(stats.Class);

        tutorialLicenseController.BalloonText.text = string.Format(LocalizationUtilities.GetLocalizedString(tutorialLicenseKey), LocalizationUtilities.GetLocalizedString(classLevel));
    }

    /// <summary>
    /// Makes the board visible and fills it: skyline and pack name from the selected pack configs,
    /// status bar from the current pack. Then it picks a fresh board or one showing the result of
    /// the mission just flown, and only at the end clears MissionSelected, because
    /// ConfigurePreviousBoardStatus and SetupBalloonMissionStatus read it first.
    /// </summary>
    private void LoadMissionBoardStatus()
    {
        missionBoardUIController.MissionBoard.alpha = 1f;
        missionBoardUIController.Back.alpha = 1f;

        missionBoardUIController.TutorialMissions.gameObject.SetActive(false);
        missionBoardUIController.TutorialRank.gameObject.SetActive(false);
        missionBoardUIController.TutorialLicense.gameObject.SetActive(false);

        missionBoardUIController.ResetMissionBoardUI();

        MissionPackConfigs missionPackConfigs = selectedMissionPackConfigs.missionPackConfigs;

        missionBoardUIController.ScenarioSkyline.atlas = missionPackConfigs.missionPackAtlas;
        missionBoardUIController.ScenarioSkyline.spriteName = missionPackConfigs.skylineName;
        missionBoardUIController.ScenarioSkyline.width = missionPackConfigs.skylineWidth;

        LocalizationUtilities.LocalizeLabel(missionBoardUIController.ScenarioPackName, missionPackConfigs.packNameKey);

        MissionPackSet missionPack = MissionBuildingController.MainController.MissionPackSet;
        missionBoardUIController.SetupStatusBar(missionPack);

        // From here Update starts refreshing the board each frame.
        missionBoardSetup = true;
        // A license mission never shows its result on the board: if it was flown (status not None)
        // it still counts as a landing toward the extra mission, then the selection is dropped so
        // the fresh-board branch runs.
        if (MissionBuildingController.MainController.MissionSelected != null && MissionBuildingController.MainController.MissionSelected.IsLicenseMission)
        {
            if (!MissionBuildingController.MainController.MissionSelected.Status.Equals(MissionStatusSet.None))
            {
                mainMenuUIController.IncrementElapsedLandingsToExtraMission();
            }

            MissionBuildingController.MainController.MissionSelected = null;
        }

        // A null selection or one with status None means there is no result to show; a first visit
        // gives a fresh board, while returning from a flown mission takes the other branch.
        if (MissionBuildingController.MainController.MissionSelected == null || MissionBuildingController.MainController.MissionSelected.Status.Equals(MissionStatusSet.None))
        { // end a new mission Status
            ConfigureNewBoardStatus();
        }
        else
        { // here is the case when player ends a mission
            mainMenuUIController.IncrementElapsedLandingsToExtraMission();

            ConfigurePreviousBoardStatus();
        }

        // Cleared only now, after both branches above have read it.
        MissionBuildingController.MainController.MissionSelected = null;

        // Loops the board noise; it stops on close, mission start, recharge or the extra-mission
        // pop-up.
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MissionBoardNoise, ambientAudioSource, true);

        mainMenuUIController.LoadAdvertisements();
    }

    /// <summary>
    /// Fresh board: no played result, balloon category from the previous mission if any, new
    /// missions in every slot, then the fill-slots chain. LoadNewMissionPerSlot must come before
    /// RefreshSlots so slots redraw with their new missions.
    /// </summary>
    private void ConfigureNewBoardStatus()
    {
        playedMissionStatus = MissionStatusSet.None;
        SetupBalloonMissionStatus();
        StartSpawningBalloons();
        LoadNewMissionPerSlot();

        RefreshSlots();
        StartSpawningDepartedMissions();
    }
    
    /// <summary>
    /// Board after a mission: remembers the mission's result for SetSlotToMissionPlayed, reuses the
    /// previous missions and starts the chain with the played result; balloons begin only once that
    /// result is shown.
    /// </summary>
    private void ConfigurePreviousBoardStatus()
    {
        playedMissionStatus = MissionBuildingController.MainController.MissionSelected.Status;
        SetupBalloonMissionStatus();

        LoadPreviousSlots();
        RefreshSlots();
        StartSpawningPlayedMission();
    }

    /// <summary>
    /// Tears the board down: stops every timer, clears the shared selection and mission list, the
    /// played result, the pack configs, audio and balloons, and lastly marks the board closed so
    /// the close handlers ignore further calls.
    /// </summary>
    private void CloseMissionBoard()
    {
        missionBoardSetup = false;
        CancelInvoke("SetSlotToMissionMayday");
        CancelInvoke("SetSlotToEmpty");
        CancelInvoke("SetSlotToMissionDeparted");
        CancelInvoke("SetSlotToMissionPlayed");
        CancelInvoke("StartSpawningMaydayMissions");
        CancelInvoke("StartSpawningEmptySlots");
        CancelInvoke("ResetBalloonMissionStatus");
        CancelInvoke("SpawnBalloon");

        MissionBuildingController.MainController.MissionSelected = null;
        MissionBuildingController.MainController.Missions = null;

        playedMissionStatus = MissionStatusSet.None;

        selectedMissionPackConfigs = null;
        
        AudioController.MainController.StopAudioSource(genericAudioSource);
        AudioController.MainController.StopAudioSource(ambientAudioSource);

        ResetAllBalloons();

        opened = false;
    }
    #endregion

    #region Balloon
    /// <summary>
    /// Starts from None and takes the status of the mission just flown, unless it was a license
    /// mission or there was none, in which case balloons stay Casual.
    /// </summary>
    private void SetupBalloonMissionStatus()
    {
        ResetBalloonMissionStatus();

        if(MissionBuildingController.MainController.MissionSelected != null &&
            !MissionBuildingController.MainController.MissionSelected.IsLicenseMission)
        {
            balloonLastMissionStatus = MissionBuildingController.MainController.MissionSelected.Status;
        }
    }

    /// <summary>
    /// Picks the balloon category from the last mission's result: Failed gives Disaster, Completed
    /// gives Saved, anything else Casual, then re-arms itself.
    /// </summary>
    private void SpawnBalloon()
    {
        BalloonCategorySet balloonCategory = BalloonCategorySet.Casual;

        if (balloonLastMissionStatus.Equals(MissionStatusSet.Failed))
        {
            balloonCategory = BalloonCategorySet.Disaster;
        }
        else if (balloonLastMissionStatus.Equals(MissionStatusSet.Completed))
        {
            balloonCategory = BalloonCategorySet.Saved;
        }

        missionBoardUIController.SpawnBalloon(balloonCategory);
        // Whenever the spawned count reaches a multiple of three the status resets to None; if the
        // count starts at zero, the first three balloons after a Failed mission are Disaster and
        // later ones Casual.
        bool resetMissionStatus = missionBoardUIController.SpawnedBalloons % 3 == 0;
        if (resetMissionStatus)
        {
            ResetBalloonMissionStatus();
        }

        StartSpawningBalloons();
    }

    private void ResetAllBalloons()
    {
        missionBoardUIController.ResetBalloons();
    }

    private void ResetBalloonMissionStatus()
    {
        balloonLastMissionStatus = MissionStatusSet.None;
    }
    #endregion

    #region BoardEvent
    /// <summary>
    /// Pairs with EndListeningToIUEvent; both must list the same handlers so no subscription
    /// outlives the component.
    /// </summary>
    private void BeginListeningToIUEvent()
    {
        mainMenuUIController.MissionBoardDidOpen += MissionBoardOpened;
        mainMenuUIController.MissionBoardDidClose += MissionBoardClosed;
        missionBoardUIController.MissionDidSelect += OnMissionSelected;
        tutorialMissionsController.ForwardButtonPressed += OnTutorialContinueButtonPressed;
    }

    private void BeginListeningToRatingUIEvents()
    {
        ratingUIController.CommitRateButtonPressed += OnRatingUICloseButtonClicked;
        ratingUIController.CommitLaterButtonPressed += OnRatingUICloseButtonClicked;
        ratingUIController.CommitNeverButtonPressed += OnRatingUICloseButtonClicked;
    }

    /// <summary>
    /// Handles a tap on slot missionIndex. The missionPlayed flag is set before anything else so a
    /// second tap is ignored. A null from SelectMission stops here; otherwise the menu components
    /// are ended before the mission loads.
    /// </summary>
    public void OnMissionSelected(MissionBoardUIController sender, int missionIndex)
    {
        if (missionPlayed)
        {
            return;
        }

        missionPlayed = true;
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, mainMenuUIController.UIAudioSource, false);

        MissionConfigs selectedMission = MissionBuildingController.MainController.SelectMission(missionIndex);
        if(selectedMission == null)
        {
            return;
        }

        mainMenuController.EndControlledComponents();
        StartMission(selectedMission);
    }

    /// <summary>
    /// When a connection check is required, the internet is unreachable and ads should be
    /// displayed, the menu opens with the board hidden behind the unreachable-internet hint, which
    /// carries the pack and calls DeactivatePopup once the internet is reached; otherwise the board
    /// is prepared straight away.
    /// </summary>
    public void MissionBoardOpened(MainMenuUIController sender, MissionPackSet missionPackSet)
    {
        if (RemoteConfiguration.MainController.ShouldCheckConnection && !ConnectionUtilities.IsInternetReachable() && RemoteConfiguration.MainController.CurrentConfig.ShouldDisplayAds())
        {
            mainMenuUIController.OpenMissionBoard();
            missionBoardUIController.TutorialMissions.gameObject.SetActive(false);
            missionBoardUIController.TutorialRank.gameObject.SetActive(false);
            missionBoardUIController.TutorialLicense.gameObject.SetActive(false);

            missionBoardUIController.MissionBoard.alpha = 0f;
            missionBoardUIController.Back.alpha = 0f;

            InternetUnreachableHint.MissionPackSet = missionPackSet;
            InternetUnreachableHint.InternetReached += DeactivatePopup;
            InternetUnreachableHint.gameObject.SetActive(true);
        }
        else
        {
            PrepareMissionBoard(missionPackSet);
        }
    }

    /// <summary>
    /// Unsubscribes first so the handler runs once per hint display, then hides the hint and
    /// continues with the pack it carried.
    /// </summary>
    private void DeactivatePopup(MissionPackSet missionPackSet)
    {
        InternetUnreachableHint.InternetReached -= DeactivatePopup;
        InternetUnreachableHint.gameObject.SetActive(false);

        PrepareMissionBoard(missionPackSet);
    }

    /// <summary>
    /// Clears leftover balloons, records the pack in MissionBuildingController and stores its
    /// configs before OpenMissionBoard, which needs them.
    /// </summary>
    private void PrepareMissionBoard(MissionPackSet missionPackSet)
    {
        ResetAllBalloons();

        MissionPackConfigsSet misionPackConfigsSet = missionPackConfigsController.GetMissionPackConfigsSetFromSet(missionPackSet);
        MissionBuildingController.MainController.MissionPackSet = missionPackSet;
        
        selectedMissionPackConfigs = misionPackConfigsSet;
        
        OpenMissionBoard();
    }

    /// <summary>
    /// Ignored unless the board is open, so a close without a prior open reports no exit event.
    /// </summary>
    public void MissionBoardClosed(MainMenuUIController sender)
    {
        if (!opened)
        {
            return;
        }

        AnalyticsController.MainController.NotifyAnalyticEvent(AnalyticsMainEventSet.Scenery_, MissionBuildingController.MainController.MissionPackSet, AnalyticsMinorSceneryEventSet.Exit);
        CloseMissionBoard();
    }

    /// <summary>
    /// Same close without the exit analytics; called from TimeToRecharge.
    /// </summary>
    public void MissionBoardClosedToRecharge()
    {
        if (!opened)
        {
            return;
        }

        CloseMissionBoard();
    }

    /// <summary>
    /// Ignores presses until stepsOver is true, then shows the board.
    /// </summary>
    public void OnTutorialContinueButtonPressed(GenericTutorialHintController sender, bool stepsOver)
    {
        if (stepsOver)
        {
            LoadMissionBoardStatus();
            mainMenuUIController.OpenMissionBoard();
        }
    }

    /// <summary>
    /// Resumes OpenMissionBoard's chain after the locked-license pop-up, at the first-visit check.
    /// </summary>
    public void OnLicenseLockedLaterButtonClicked()
    {
        if (CheckFirstTimeOpened())
        {
            LoadMissionBoardHint();
            mainMenuUIController.OpenMissionBoard();
        }
        else
        {
            LoadMissionBoardStatus();
            mainMenuUIController.OpenMissionBoard();
        }
    }

    /// <summary>
    /// After the exam pop-up: LicenseE closes the board and opens the mission pack board instead;
    /// any other license shows the license promotion balloon.
    /// </summary>
    public void OnLicenseUnlockedOkButtonClicked()
    {
        MissionConfigs selectedMission = MissionBuildingController.MainController.MissionSelected;
        if (selectedMission != null && selectedMission.LicenseSet.Equals(LicenseSet.LicenseE)) {
            MissionBuildingController.MainController.MissionSelected = null;
            
            CloseMissionBoard();
            missionPackCoordinator.LoadMissioPackBoard(true, false, 0, new List<MissionPackSet>());
        }
        else
        {
            LoadPromotionLicense();
            mainMenuUIController.OpenMissionBoard();
        }
    }

    /// <summary>
    /// Shows the rank promotion balloon after the rank pop-up.
    /// </summary>
    public void OnRankUnlockedOkButtonClicked()
    {
        LoadPromotionRank();
        mainMenuUIController.OpenMissionBoard();
    }

    /// <summary>
    /// Resumes OpenMissionBoard's chain after the license congratulations, starting at the rating
    /// check.
    /// </summary>
    public void OnLicenzeCongratsButtonClicked()
    {
        if (ratingUICoordinator.CheckRatingConditions())
        {
            mainMenuUIController.OpenMissionBoard();
            BeginListeningToRatingUIEvents();
        }
        else if (pilotRankUICoordinator.CheckRank())
        {
            mainMenuUIController.OpenMissionBoard();
        }
        else if (licenseCoordinator.CheckLockedLicense())
        {
            mainMenuUIController.OpenMissionBoard();
        }
        else if (CheckFirstTimeOpened())
        {
            LoadMissionBoardHint();
            mainMenuUIController.OpenMissionBoard();
        }
        else
        {
            LoadMissionBoardStatus();
            mainMenuUIController.OpenMissionBoard();
        }
    }

    /// <summary>
    /// Resumes the chain after the rank congratulations, starting at the locked-license check.
    /// </summary>
    public void OnRankCongratsButtonClicked()
    {
        if (licenseCoordinator.CheckLockedLicense())
        {
            mainMenuUIController.OpenMissionBoard();
        }
        else if (CheckFirstTimeOpened())
        {
            LoadMissionBoardHint();
            mainMenuUIController.OpenMissionBoard();
        }
        else
        {
            LoadMissionBoardStatus();
            mainMenuUIController.OpenMissionBoard();
        }
    }

    /// <summary>
    /// Detaches the rating handlers first, since they were attached for one pop-up only, then
    /// resumes the chain at the rank check.
    /// </summary>
    public void OnRatingUICloseButtonClicked(RatingUIController sender)
    {
        EndListeningToRatingUIEvents();

        if (pilotRankUICoordinator.CheckRank())
        {
            mainMenuUIController.OpenMissionBoard();
        }
        else if (licenseCoordinator.CheckLockedLicense())
        {
            mainMenuUIController.OpenMissionBoard();
        }
        else if (CheckFirstTimeOpened())
        {
            LoadMissionBoardHint();
            mainMenuUIController.OpenMissionBoard();
        }
        else
        {
            LoadMissionBoardStatus();
            mainMenuUIController.OpenMissionBoard();
        }
    }

    private void EndListeningToRatingUIEvents()
    {
        ratingUIController.CommitRateButtonPressed -= OnRatingUICloseButtonClicked;
        ratingUIController.CommitLaterButtonPressed -= OnRatingUICloseButtonClicked;
        ratingUIController.CommitNeverButtonPressed -= OnRatingUICloseButtonClicked;
    }

    private void EndListeningToIUEvent()
    {
        mainMenuUIController.MissionBoardDidOpen -= MissionBoardOpened;
        mainMenuUIController.MissionBoardDidClose -= MissionBoardClosed;
        missionBoardUIController.MissionDidSelect -= OnMissionSelected;
        tutorialMissionsController.ForwardButtonPressed -= OnTutorialContinueButtonPressed;
    }
    #endregion
}
