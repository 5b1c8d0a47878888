    /*
     * Holds one player's career statistics and license state as settable properties. It adds two
     * derived results: a weighted star total, and whether a license counts as bought according to
     * LicenseValidationMap.
     */
    using System.Collections.Generic;

    public class PlayerStatistics
    {
        public DriverClassSet Class { get; set; }

        public int TotalScorePoints { get; set; }
        public float TotalFlightTime { get; set; }
        
        public int TotalMissions { get; set; }
        public int MissionsPassed { get; set; }
        public int MissionsFailed { get; set; }
        
        public int Mission3StarsCount { get; set; } 
        public int Mission2StarsCount { get; set; } 
        public int Mission1StarCount { get; set; }
        /// <summary>
        /// Each mission counts its star rating: 3 one-star, 1 two-star and 2 three-star missions
        /// give 3 + 2 + 6 = 11.
        /// </summary>
        public int StarCount { get{ return 
                    this.Mission1StarCount + 
                    this.Mission2StarsCount * 2 + 
                    this.Mission3StarsCount * 3;
            } }
        
        public LicenseSet LastUnlockedLicense { get; set; }
        public List<LicenseSet> UnlockedLicenses { get; set; }
        public List<LicenseSet> ActiveLicenses { get; set; }
        
        public int TotalPassengers { get; set; }
        public int SavedPassengers { get; set; }
        
        public int ExperiencePoints { get; set; }
        public bool TutorialCompleted { get; set; }

        public int WaterLandings { get; set; }
        public int PerfectLandings { get; set; }

        public Dictionary<LicenseSet, UnlockCategory> LicenseValidationMap { get; set; }
            
        /// <summary>
        /// Returns true if the license passed as parameter is unlocked or temporarily unlocked
        /// </summary>
        /// <param name="licenseSet">The license set to test</param>
        public bool isLicenseBought(LicenseSet licenseSet)
        {
            // Returns false when the license has no entry in the map; only the Unlocked and
            // TemporaryUnlocked categories count as bought. The map must be assigned before this
            // is called, since it is dereferenced directly.
            return this.LicenseValidationMap.ContainsKey(licenseSet) 
                && (this.LicenseValidationMap[licenseSet].Equals(UnlockCategory.Unlocked) || this.LicenseValidationMap[licenseSet].Equals(UnlockCategory.TemporaryUnlocked));
            
        }
    }
