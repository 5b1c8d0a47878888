/*
 * Holds the game's fixed settings in one lazily created shared instance: scene names, supported
 * languages, the license ladder with its passengers and unlock points, mission packs and the store
 * bundle, mission status colours, difficulty alternatives, rank star thresholds, measurement units
 * and a few flight and save values. Every setting is a public mutable field, so a change made
 * through MainConstants is seen by every later reader. The license and status tables are built by
 * the two static helpers at the end, which derive localization keys and scene names from a letter
 * or an enum name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's settings: scene names, languages, licenses, mission packs, ranks, units and the
/// numeric constants, as the designer set them. Art names (sprites) are left blank.
/// </summary>
public class GameConstants
{
    #region Singleton

    /// <summary>
    /// Stays null until MainConstants is first read; AreMainConstantsCreated reports that state
    /// without creating anything.
    /// </summary>
    private static GameConstants mainConstants = null;

    public static GameConstants MainConstants
    {
        get {
            // The first read builds the instance and every later read returns that same object, so
            // all callers share one set of values.
            if (!AreMainConstantsCreated)
            {
                mainConstants = new GameConstants();
            }
            return mainConstants;
        }
    }

    public static bool AreMainConstantsCreated
    {
        get { return mainConstants != null; }
    }

    #endregion

    #region Scenes

    public string MainMenuSceneName = "MainMenu";
    public string TutorialSceneName = "Tutorial";
    public string BriefingSceneName = "Briefing";
    public string GameplaySceneName = "Gameplay";
    public string DebriefingSceneName = "Debriefing";

    #endregion

    #region Languages

    public List<string> SupportedLanguages = new List<string> { "English", "Italian", "Thai" };

    /// <summary>
    /// One message config per supported language, in the same order as SupportedLanguages; a
    /// language added to SupportedLanguages gets no entry here unless one is added by hand.
    /// </summary>
    public List<LanguageMessageConfigs> LanguageMessageConfigs = new List<LanguageMessageConfigs> {
        new LanguageMessageConfigs { language = "English", charFactor = 1f },
        new LanguageMessageConfigs { language = "Italian", charFactor = 1f },
        new LanguageMessageConfigs { language = "Thai", charFactor = 1f },
    };

    #endregion

    #region Licenses

    // Index 0 is the placeholder "nothing unlocked yet" that a new player records as last
    // unlocked; index 1, the tutorial license E, is the first active one. Then D up to A.
    public List<LicenseSet> LicenseSorting = new List<LicenseSet> {
        LicenseSet.None, LicenseSet.LicenseE, LicenseSet.LicenseD, LicenseSet.LicenseC, LicenseSet.LicenseB, LicenseSet.LicenseA
    };

    /// <summary>
    /// Same order as LicenseSorting, without its None placeholder at index 0.
    /// </summary>
    public List<LicenseSet> ActiveLicenses = new List<LicenseSet> {
        LicenseSet.LicenseE, LicenseSet.LicenseD, LicenseSet.LicenseC, LicenseSet.LicenseB, LicenseSet.LicenseA
    };

    /// <summary>
    /// Each call gives letter, aircraft name, minimum and maximum passengers and points to unlock;
    /// for D the helper makes letterKey "LicenseD" and aircraftSceneName "AircraftD", with 4 to 9
    /// passengers and 10000 points, while E, the tutorial license, needs 0 points.
    /// </summary>
    public List<LicenseConfigsSet> LicenseConfigsSets = new List<LicenseConfigsSet> {
        License(LicenseSet.LicenseE, "E", "Trainer", 2, 4, 0),
        License(LicenseSet.LicenseD, "D", "Seaplane", 4, 9, 10000),
        License(LicenseSet.LicenseC, "C", "Turboprop", 10, 30, 30000),
        License(LicenseSet.LicenseB, "B", "Regional Jet", 50, 120, 60000),
        License(LicenseSet.LicenseA, "A", "Airliner", 150, 300, 100000),
    };

    public string LicenseBackgroundLocked = string.Empty;
    public string LicenseBackgroundUnlocked = string.Empty;

    #endregion

    #region Mission Packs

    /// <summary>
    /// Only the two playable packs; Bundle appears just in the store order, in ActiveBoundlePacks
    /// and as the key of the bundle config.
    /// </summary>
    public List<MissionPackSet> ActiveMissionPacks = new List<MissionPackSet> { MissionPackSet.SanFrancisco, MissionPackSet.Thailand };
    public List<MissionPackSet> StorePacksSorting = new List<MissionPackSet> { MissionPackSet.Bundle, MissionPackSet.SanFrancisco, MissionPackSet.Thailand };
    public List<MissionPackSet> ActiveBoundlePacks = new List<MissionPackSet> { MissionPackSet.Bundle };
    /// <summary>
    /// Maps the Bundle pack to both playable packs, SanFrancisco and Thailand.
    /// </summary>
    public List<StoreBoundleConfigs> StoreBoundleConfigs = new List<StoreBoundleConfigs> {
        new StoreBoundleConfigs { boundle = MissionPackSet.Bundle, boundlePacks = new List<MissionPackSet> { MissionPackSet.SanFrancisco, MissionPackSet.Thailand } },
    };

    /// <summary>
    /// Per-pack name key and leaderboard IDs; both leaderboard IDs equal the pack name here, and
    /// both packs are flagged to combine into the global leaderboard.
    /// </summary>
    public List<MissionPackGenericConfigs> MissionPackGenericConfigs = new List<MissionPackGenericConfigs> {
        new MissionPackGenericConfigs { missionPackSet = MissionPackSet.SanFrancisco, missionPackNameKey = "MissionPackSanFrancisco",
            leaderboardID = "SanFrancisco", googlePlayLeaderboardID = "SanFrancisco", combineIntoGlobalLeaderboard = true },
        new MissionPackGenericConfigs { missionPackSet = MissionPackSet.Thailand, missionPackNameKey = "MissionPackThailand",
            leaderboardID = "Thailand", googlePlayLeaderboardID = "Thailand", combineIntoGlobalLeaderboard = true },
    };

    #endregion

    #region Missions

    /// <summary>
    /// statusKey is "Status" plus the enum name, so OnTime gives "StatusOnTime"; only OnTime,
    /// Delayed and Mayday are marked active, so MaydayOver shares Mayday's red but is not an active
    /// mission.
    /// </summary>
    public List<MissionStatusConfigsSet> MissionStatusConfigsSets = new List<MissionStatusConfigsSet> {
        Status(MissionStatusSet.None, Color.white, false),
        Status(MissionStatusSet.Empty, Color.white, false),
        Status(MissionStatusSet.OnTime, new Color(0f, 1f, 0f, 1f), true),
        Status(MissionStatusSet.Delayed, new Color(1f, 0.92f, 0.016f, 1f), true),
        Status(MissionStatusSet.Mayday, new Color(1f, 0f, 0f, 1f), true),
        Status(MissionStatusSet.MaydayOver, new Color(1f, 0f, 0f, 1f), false),
        Status(MissionStatusSet.Landed, Color.white, false),
        Status(MissionStatusSet.Completed, new Color(0f, 1f, 0f, 1f), false),
        Status(MissionStatusSet.Failed, new Color(1f, 0f, 0f, 1f), false),
    };

    /// <summary>
    /// Each difficulty lists the other two as its alternatives, never itself.
    /// </summary>
    public List<DifficultyLevelConfigsSet> DifficultyLevelConfigsSet = new List<DifficultyLevelConfigsSet> {
        new DifficultyLevelConfigsSet { difficulty = DifficultyLevelSet.Easy,
            difficultiesWhereChoose = new List<DifficultyLevelSet> { DifficultyLevelSet.Normal, DifficultyLevelSet.Hard } },
        new DifficultyLevelConfigsSet { difficulty = DifficultyLevelSet.Normal,
            difficultiesWhereChoose = new List<DifficultyLevelSet> { DifficultyLevelSet.Easy, DifficultyLevelSet.Hard } },
        new DifficultyLevelConfigsSet { difficulty = DifficultyLevelSet.Hard,
            difficultiesWhereChoose = new List<DifficultyLevelSet> { DifficultyLevelSet.Normal, DifficultyLevelSet.Easy } },
    };

    public string StatusGenericKey = "StatusGeneric";
    public string StatusEngineKey = "StatusEngine";
    public string StatusGearKey = "StatusGear";
    public string StatusGearEngineKey = "StatusGearEngine";
    public string StatusFlapsKey = "StatusFlaps";

    #endregion

    #region Ranks

    /// <summary>
    /// rankStars is the threshold as an int and nextRankStars the next rank's threshold as text, so
    /// Captain has 60 and "100"; SuperHero, the last, has an empty next value.
    /// </summary>
    public List<RankConfigs> RankConfigs = new List<RankConfigs> {
        new RankConfigs { rankSet = DriverClassSet.Novice, rankNameKey = "RankNovice", rankStars = 0, nextRankStars = "10" },
        new RankConfigs { rankSet = DriverClassSet.RegionalPilot, rankNameKey = "RankRegionalPilot", rankStars = 10, nextRankStars = "30" },
        new RankConfigs { rankSet = DriverClassSet.NationalPilot, rankNameKey = "RankNationalPilot", rankStars = 30, nextRankStars = "60" },
        new RankConfigs { rankSet = DriverClassSet.Captain, rankNameKey = "RankCaptain", rankStars = 60, nextRankStars = "100" },
        new RankConfigs { rankSet = DriverClassSet.Hero, rankNameKey = "RankHero", rankStars = 100, nextRankStars = "150" },
        new RankConfigs { rankSet = DriverClassSet.SuperHero, rankNameKey = "RankSuperHero", rankStars = 150, nextRankStars = string.Empty },
    };

    #endregion

    #region Units and Flight

    // Ratios convert from the default units, km/h for speed and wind, metres for altitude.
    public List<MeasurementUnitsConfig> MeasurementUnits = new List<MeasurementUnitsConfig> {
        new MeasurementUnitsConfig { MeasurementUnit = global::MeasurementUnits.KMH, LocalizationKey = "OptionsUnitsKmh", RatioWithDefaultUnit = 1f },
        new MeasurementUnitsConfig { MeasurementUnit = global::MeasurementUnits.MPH, LocalizationKey = "OptionsUnitsMph", RatioWithDefaultUnit = 0.621371f },
        new MeasurementUnitsConfig { MeasurementUnit = global::MeasurementUnits.KN, LocalizationKey = "OptionsUnitsKn", RatioWithDefaultUnit = 0.539957f },
        new MeasurementUnitsConfig { MeasurementUnit = global::MeasurementUnits.M, LocalizationKey = "OptionsUnitsMt", RatioWithDefaultUnit = 1f },
        new MeasurementUnitsConfig { MeasurementUnit = global::MeasurementUnits.FT, LocalizationKey = "OptionsUnitsFt", RatioWithDefaultUnit = 3.28084f },
    };

    // Device pitch in degrees (0..360) taken as level: 180 is flat, 135 a 45 degree hold.
    public float NeutralPitchAngleValue = 135f;
    public float GlidepathTriangleHintDistance = 50f;
    public float CheckPointDistance = 100f;

    #endregion

    #region Others

    public Color NoInternetLabelColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    public int SaveDataVersionValue = 1;

    #endregion

    #region Builders

    /// <summary>
    /// Builds one license entry: letterKey is "License" plus the letter and aircraftSceneName is
    /// "Aircraft" plus the letter, so passing "C" gives "LicenseC" and "AircraftC".
    /// </summary>
    private static LicenseConfigsSet License(LicenseSet licenseSet, string letter, string aircraftName, int passengersMin, int passengersMax, int pointsToUnlock)
    {
        // A fresh departures list on every call, so the five licenses hold equal but separate
        // lists and editing one leaves the others unchanged.
        List<LicenseDepartureConfigs> departures = new List<LicenseDepartureConfigs> {
            new LicenseDepartureConfigs { missionPack = MissionPackSet.SanFrancisco, departures = new List<string> { "Seattle", "LosAngeles" } },
            new LicenseDepartureConfigs { missionPack = MissionPackSet.Thailand, departures = new List<string> { "Bangkok", "Phuket" } },
        };
        LicenseConfigs configs = new LicenseConfigs {
            passengersMin = passengersMin, passengersMax = passengersMax, poitsToUnlock = pointsToUnlock,
            letterKey = "License" + letter, aircraftName = aircraftName, aircraftSceneName = "Aircraft" + letter, departures = departures
        };
        return new LicenseConfigsSet { licenseSet = licenseSet, licenseConfigs = configs };
    }

    private static MissionStatusConfigsSet Status(MissionStatusSet status, Color color, bool isActiveMission)
    {
        // The key is built from the enum value's name, so renaming a MissionStatusSet value
        // changes its statusKey too.
        return new MissionStatusConfigsSet { missionStatusSet = status, statusKey = "Status" + status, statusColor = color, isActiveMission = isActiveMission };
    }

    #endregion
}
