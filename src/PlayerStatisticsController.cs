/*
 * Keeps a list of player statistics, loads it from a JSON handler on first use and writes the
 * whole list back through that handler after each change. A single shared controller is reached
 * through a lazily filled static property. If the handler has no data, one default player is
 * created and saved. The rest answers lookups over player data and the license tables in
 * GameConstants, and raises mission, license and rank events to subscribers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

    public class PlayerStatisticsController : MonoBehaviour
    {
        private static PlayerStatisticsController mainController = null;

        private PlayerStatisticsJSONHandler statisticsJSONHandler;
        private List<PlayerStatistics> players;
        
        public static PlayerStatisticsController MainController
        {
            get
            {
                // The instance is cached in the static field, so GetInstance runs only while no
                // controller is stored.
                if (mainController == null)
                {
                    mainController = SingletonUtilities.GetInstance<PlayerStatisticsController>("Prefabs/", "PlayerStatisticsController");
                }
        
                return mainController;
            }
        }
        public static bool IsCreated
        {
            get
            {
                // Checks the cached field without creating the controller, unlike MainController.
                return mainController != null;
            }
        }
        #region Properties

        private PlayerStatisticsJSONHandler StatisticsJSONHandler
        {
            // The handler is fetched on first access and then reused.
            get { return statisticsJSONHandler ?? (statisticsJSONHandler = PlayerStatisticsJSONHandler.MainHandler); }
        }

        private List<PlayerStatistics> Players
        {
            get
            {
                // Lazy load: the first read of Players, from any method, fills the list.
                if (players == null)
                {
                    CreatePlayersData();
                }

                return players;
            }
        }

        #endregion
        
        #region Data Configs       
        private void CreatePlayersData()
        {
            // Uses the list the handler reports. Only when that is null is a new one built.
            players = StatisticsJSONHandler.Players;

            if (players == null)
            {
                // With no saved data the list holds one default player at index 0, and it is
                // encoded right away so the next load finds it.
                players = new List<PlayerStatistics>();

                PlayerStatistics defaultStatistics = DefaultStatistics;
                players.Add(defaultStatistics);

                StatisticsJSONHandler.EncodePlayerStatistics(players);
            }
        }
        public void RefreshPlayerData()
        {
            // The reset runs first so that CreatePlayersData reads the handler's state after it.
            // If no players remain, a new default player is saved.
            StatisticsJSONHandler.ResetData();
            CreatePlayersData();
        }
        #endregion

        #region Default Settings
        
        private PlayerStatistics DefaultStatistics
        {
            get
            {
                // Every read builds a new object, so callers never share one default instance.
                PlayerStatistics statistics = new PlayerStatistics();

                statistics.Class = DriverClassSet.Novice;

                // Needs at least two entries in LicenseSorting. The first becomes the last
                // unlocked license and the second the only active one.
                LicenseSet default1KeyAircraft = GameConstants.MainConstants.LicenseSorting[0];
                LicenseSet default1Aircraft = GameConstants.MainConstants.LicenseSorting[1];
                statistics.LastUnlockedLicense = default1KeyAircraft;
                statistics.UnlockedLicenses = new List<LicenseSet>();
                statistics.ActiveLicenses = new List<LicenseSet>();
                statistics.ActiveLicenses.Add(default1Aircraft);

                statistics.Mission1StarCount = 0;
                statistics.Mission2StarsCount = 0;
                statistics.Mission3StarsCount = 0;
                statistics.TotalMissions = 0;
                statistics.TotalScorePoints = 0;
                statistics.TotalFlightTime = 0f;
                statistics.TotalPassengers = 0;
                statistics.SavedPassengers = 0;
                statistics.ExperiencePoints = 0;
                statistics.TutorialCompleted = false;
                statistics.WaterLandings = 0;
                statistics.PerfectLandings = 0;
                statistics.LicenseValidationMap = new Dictionary<LicenseSet, UnlockCategory>();

                return statistics;
            }
        }
        #endregion

        #region Player Stats
        

        public List<PlayerLevelConfigs> PlayerLevelConfigs
        {
            get { return playerLevelConfigs; }
        }
        public event Action<PlayerStatistics> MissionEnded;

        
        [SerializeField]
        private List<PlayerLevelConfigs> playerLevelConfigs;

        private bool isInitialized = false;
        public bool IsInitialized
        {
            get { return isInitialized; }
            
        }
        // Use this for initialization
        public void Initialize()
        {
            // A second call returns here and does not reload data.
            if (this.isInitialized)
            {
                return;
            }
            // Players may already have been loaded lazily by an earlier lookup. In that case they
            // are kept.
            if (players == null)
            {
                CreatePlayersData();
            }
            this.isInitialized = true;
        }
        
    
        public int GetPlayerExperience(int playerIndex)
        {
            // An index outside the list makes the List indexer throw ArgumentOutOfRangeException.
            // This holds for every playerIndex lookup below.
            return Players[playerIndex].ExperiencePoints;
        }

        public PlayerLevelSet GetPlayerLevel(int playerIndex)
        {
            int experiencePoints = Players[playerIndex].ExperiencePoints;
            // Both bounds are inclusive and the first matching config wins. With a range 0 to 99,
            // 99 XP matches it. If no range holds the value, the method returns None.
            foreach (PlayerLevelConfigs config in playerLevelConfigs)
            {
                if (experiencePoints >= config.levelMin && experiencePoints <= config.levelMax)
                {
                    return config.playerLevelSet;
                }
            }

            return PlayerLevelSet.None;
        }
        public PlayerStatistics GetPlayerStatistics(int playerIndex)
        {
            PlayerStatistics playerStatistics = Players[playerIndex];

            return playerStatistics;
        }
        public void UpdateStatisticsForPlayer(PlayerStatistics statistics, int playerIndex)
        {
            // Replaces the stored entry and then re-encodes the whole list, not just this player.
            Players[playerIndex] = statistics;
            StatisticsJSONHandler.EncodePlayerStatistics(Players);
        }
        public LicenseConfigs GetLicenseConfigsFromSet(LicenseSet licenseSet)
        {
            // Linear scan that returns the first entry for the set, or null if none matches. The
            // three lookups below scan the same way.
            foreach (LicenseConfigsSet configsSet in GameConstants.MainConstants.LicenseConfigsSets)
            {
                if (configsSet.licenseSet.Equals(licenseSet))
                {
                    return configsSet.licenseConfigs;
                }
            }

            return null;
        }
        public LicenseSet GetNextLicense(LicenseSet licenseSet) {
            int licenseIndex = GameConstants.MainConstants.LicenseSorting.IndexOf(licenseSet);
            // For the last license in the sorting there is no next one. With five entries, index 4
            // returns None.
            if (licenseIndex >= GameConstants.MainConstants.LicenseSorting.Count-1)
            {
                return LicenseSet.None;
            }
            
            // licenseIndex here is between -1 and Count-2, so the sum is already in range. Index 2
            // gives 3. A license not in the sorting gives IndexOf -1, which yields the first
            // license.
            int indexNewAircraft = Mathf.Clamp(licenseIndex + 1, 0, GameConstants.MainConstants.LicenseSorting.Count-1);
            LicenseSet newAircraftSet = GameConstants.MainConstants.LicenseSorting[indexNewAircraft];
            
            return newAircraftSet;
        }
        public string GetLocalizationKeyFromLicenseLetter(LicenseSet licenseSet)
        {
            foreach (LicenseConfigsSet configsSet in GameConstants.MainConstants.LicenseConfigsSets)
            {
                if (configsSet.licenseSet.Equals(licenseSet))
                {
                    return configsSet.licenseConfigs.letterKey;
                }
            }

            return null;
        }

        public string GetAircraftNameFromLicense(LicenseSet licenseSet)
        {
            foreach (LicenseConfigsSet configsSet in GameConstants.MainConstants.LicenseConfigsSets)
            {
                if (configsSet.licenseSet.Equals(licenseSet))
                {
                    return configsSet.licenseConfigs.aircraftName;
                }
            }

            return null;
        }
        public int GetLicensePointsToActivate(LicenseSet licenseSet)
        {
            foreach (LicenseConfigsSet configsSet in GameConstants.MainConstants.LicenseConfigsSets)
            {
                if (configsSet.licenseSet.Equals(licenseSet))
                {
                    return configsSet.licenseConfigs.poitsToUnlock;
                }
            }

            // 0 is returned when the set has no config.
            return 0;
        }
        
        public LicenseSet GetLastLicenseUnlockedFromList(int playerIndex)
        {
            PlayerStatistics statistics = GetPlayerStatistics(playerIndex);
            // The search starts at LicenseE's position, so the result is never earlier in the
            // sorting than LicenseE.
            int sortIndex = GameConstants.MainConstants.LicenseSorting.IndexOf(LicenseSet.LicenseE);
            foreach (LicenseSet licenseSet in statistics.UnlockedLicenses)
            {
                // The highest sorted position among unlocked licenses wins. Licenses missing from
                // the sorting give -1 and never replace the start.
                int licenseIndexSorted = GameConstants.MainConstants.LicenseSorting.IndexOf(licenseSet);
                if (licenseIndexSorted > sortIndex)
                {
                    sortIndex = licenseIndexSorted;
                }
            }

            // If LicenseE is not in the sorting and nothing higher is unlocked, sortIndex stays -1
            // and this indexer throws.
            return GameConstants.MainConstants.LicenseSorting[sortIndex];
        }
        
        public event Action<LicenseSet> LicenseUnlocked;
        public event Action<DriverClassSet> RankUnlocked;

        #endregion
        #region Notifications

        public void NotifyMissionEnded(bool completed, bool perfect, bool isOnWater)
        {
            // Sends player 0's current statistics to MissionEnded subscribers. The bool arguments
            // are not read here.
            EventUtilities.NotifyAction<PlayerStatistics>(MissionEnded, GetPlayerStatistics(0));
        }
        public void NotifyLicenseUnlocked(LicenseSet licenseUlocked)
        {
            EventUtilities.NotifyAction<LicenseSet>(LicenseUnlocked, licenseUlocked);
        }
        public void NotifyRank(DriverClassSet rank)
        {
            EventUtilities.NotifyAction<DriverClassSet>(RankUnlocked, rank);
        }

        #endregion
    }
