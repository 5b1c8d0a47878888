/*
 * Builds mission configurations from data tables loaded through three JSON handlers, and serves as
 * a lazily created shared instance reached through MainController. Initialize starts a coroutine
 * that starts each handler's load in turn, and IsInitialized reports true only once all five
 * tables say they are created. ConfigureMissionByRating assembles a random mission: it picks a
 * license the player has unlocked, then an airstrip, a glidepath for that airstrip, a damage set
 * and a weather set. Each of those four picks goes through GetRandomConfigs, which narrows
 * candidates by rating bands looked up for the player's level and difficulty.
 * ConfigureLicenseMission and GetDebugMission fill the same structure from a license mission entry
 * or from hard-coded values, and all three draw failure timings from inspector ranges.
 * GetCopyOfMission duplicates a mission with fresh nested config objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionBuildingController : MonoBehaviour
{
    /// <summary>
    /// Holds the shared instance; in this class only the MainController getter assigns it, so it
    /// stays null until that getter first runs.
    /// </summary>
    private static MissionBuildingController mainController = null;

    /// <summary>
    /// Asks SingletonUtilities for an instance, passing a prefab folder and a name, only while the
    /// static field is null, and stores whatever comes back. If that call yields null, the next
    /// read tries again.
    /// </summary>
    public static MissionBuildingController MainController
    {
        get {
            if (!IsMainControllerCreated)
            {
                mainController = (MissionBuildingController) SingletonUtilities.GetInstance<MissionBuildingController>("Prefabs/", "MissionBuildingController");
            }
            return mainController;
        }
    }

    /// <summary>
    /// Checks the static field without creating anything, so callers can test for the controller
    /// without triggering the lookup in MainController.
    /// </summary>
    public static bool IsMainControllerCreated
    {
        get { return mainController != null; }
    }

    /// <summary>
    /// These four strings are passed to GetRandomConfigs as keys, and SearchConfigsByDifficulty
    /// compares them with Equals to choose which rating bounds apply. Their values only need to
    /// stay distinct from one another: if two were equal, both branches would run there and the
    /// later one would win.
    /// </summary>
    private string airstripParameter = "Airstrip";
    private string damageParameter = "Damage";
    private string glidepathParameter = "Glidepath";
    private string weatherParameter = "Weather";

    private List<MissionConfigs> missions;
    private MissionPackSet missionPackSet;
    /// <summary>
    /// A read never returns null: the first read after construction, or after null was assigned,
    /// creates an empty list. SelectMission indexes into this list.
    /// </summary>
    public List<MissionConfigs> Missions
    {
        get {
            if (missions == null)
                missions = new List<MissionConfigs>();
            return missions;
        }
        set {
            missions = value;
        }
    }
    public MissionPackSet MissionPackSet
    {
        get { return missionPackSet; }
        set { missionPackSet = value; }
    }

    private MissionGenericGameplayJSONHandler commonJSONHandler;
    /// <summary>
    /// Created on first use and then reused, so the damage and weather loads and their Created
    /// flags all go through the same handler object.
    /// </summary>
    public MissionGenericGameplayJSONHandler CommonJSONHandler
    {
        get {
            if (commonJSONHandler == null)
                commonJSONHandler = new MissionGenericGameplayJSONHandler();
            return commonJSONHandler;
        }
    }

    private ScenarioGameplayJSONHandler scenarioJSONHandler;
    /// <summary>
    /// Same lazy single instance, serving both the glidepath and airstrip tables.
    /// </summary>
    public ScenarioGameplayJSONHandler ScenarioJSONHandler
    {
        get {
            if (scenarioJSONHandler == null)
                scenarioJSONHandler = new ScenarioGameplayJSONHandler();
            return scenarioJSONHandler;
        }
    }

    private LicenseMissionJSONHandler licenseJSONHandler;
    /// <summary>
    /// Same lazy single instance, serving the license mission entries that ConfigureLicenseMission
    /// looks up.
    /// </summary>
    public LicenseMissionJSONHandler LicenseJSONHandler
    {
        get {
            if (licenseJSONHandler == null)
                licenseJSONHandler = new LicenseMissionJSONHandler();
            return licenseJSONHandler;
        }
    }

    private List<DamageConfigs> damages;

    /// <summary>
    /// Reads the handler's list and keeps it once it is non-null. While the handler returns null,
    /// each read asks again, so the null check in ConfigureMissionByRating sees the current handler
    /// state.
    /// </summary>
    public List<DamageConfigs> Damages
    {
        get {
            if (damages == null)
                damages = CommonJSONHandler.Damages;
            return damages;
        }
    }

    /// <summary>
    /// Defers to the handler's flag, so readiness is decided there and not by whether the cached
    /// list in this class is set.
    /// </summary>
    private bool DamagesCreated
    {
        get { return CommonJSONHandler.DamagesCreated; }
    }

    /// <summary>
    /// Runs the handler's load coroutine on this MonoBehaviour and returns at once; completion
    /// shows only through DamagesCreated. A Unity coroutine started this way stops if this object
    /// is disabled or destroyed.
    /// </summary>
    private void LoadDamages()
    {
        StartCoroutine(CommonJSONHandler.LoadDamages());
    }

    private List<WeatherConfigs> weathers;

    /// <summary>
    /// Same caching rule as Damages, reading weathers from the common handler.
    /// </summary>
    public List<WeatherConfigs> Weathers
    {
        get {
            if (weathers == null)
                weathers = CommonJSONHandler.Weathers;
            return weathers;
        }
    }

    private bool WeathersCreated
    {
        get { return CommonJSONHandler.WeathersCreated; }
    }

    private void LoadWeathers()
    {
        StartCoroutine(CommonJSONHandler.LoadWeathers());
    }

    private List<GlidepathConfigs> glidepaths;

    /// <summary>
    /// Same caching rule, reading glidepaths from the scenario handler.
    /// </summary>
    public List<GlidepathConfigs> Glidepaths
    {
        get {
            if (glidepaths == null)
                glidepaths = ScenarioJSONHandler.Glidepaths;
            return glidepaths;
        }
    }

    private bool GlidepathsCreated
    {
        get { return ScenarioJSONHandler.GlidepathsCreated; }
    }

    private void LoadGlidepaths()
    {
        StartCoroutine(ScenarioJSONHandler.LoadGlidepaths());
    }

    private List<AirstripConfigs> airstrips;

    /// <summary>
    /// Same caching rule, reading airstrips from the scenario handler.
    /// </summary>
    public List<AirstripConfigs> Airstrips
    {
        get {
            if (airstrips == null)
                airstrips = ScenarioJSONHandler.Airstrips;
            return airstrips;
        }
    }

    private bool AirstripsCreated
    {
        get { return ScenarioJSONHandler.AirstripsCreated; }
    }

    private void LoadAirstrips()
    {
        StartCoroutine(ScenarioJSONHandler.LoadAirstrips());
    }

    private List<LicenseMissionConfigs> licenseMissions;

    /// <summary>
    /// Same caching rule, reading license mission entries; GetLicenseMission iterates this list.
    /// </summary>
    public List<LicenseMissionConfigs> LicenseMissions
    {
        get {
            if (licenseMissions == null)
                licenseMissions = LicenseJSONHandler.LicenseMissions;
            return licenseMissions;
        }
    }

    private bool LicenseMissionsCreated
    {
        get { return LicenseJSONHandler.LicenseMissionsCreated; }
    }

    private void LoadLicenseMissions()
    {
        StartCoroutine(LicenseJSONHandler.LoadLicenseMissions());
    }

    /// <summary>
    /// Per-pack weight tables, set in the inspector, that GetRandomWeatherTagFromScenario walks to
    /// draw a weather tag.
    /// </summary>
    [SerializeField]
    private List<ScenarioWeatherConfigs> scenarioWeatherConfigs;
    
    private MissionConfigs missionSelected;
    /// <summary>
    /// Plain holder. SelectMission writes it, and assigning here skips SelectMission's range check.
    /// </summary>
    public MissionConfigs MissionSelected
    {
        get { return missionSelected; }
        set { missionSelected = value; }
    }

    private bool isInitialized = false;

    /// <summary>
    /// Recomputes and stores the flag on every read. Once all five loads report done, this returns
    /// true and a later Initialize call returns early.
    /// </summary>
    public bool IsInitialized
    {
        get
        {
            isInitialized = DamagesCreated && WeathersCreated && GlidepathsCreated && AirstripsCreated && LicenseMissionsCreated;
            return isInitialized;
        }
    }

    /// <summary>
    /// Skips work only if the stored flag is already true. The flag is refreshed before the
    /// coroutine starts, so the next call returns early if every table was already created. A
    /// repeat call before the loads finish starts the coroutine again, which launches only loads
    /// whose Created flag is still false.
    /// </summary>
    public void Initialize()
    {
        if (isInitialized)
            return;

        isInitialized = DamagesCreated && WeathersCreated && GlidepathsCreated && AirstripsCreated && LicenseMissionsCreated;
        StartCoroutine(LoadMissionBuildingData());
    }

    /// <summary>
    /// Starts each missing load in a fixed order: damages, weathers, glidepaths, airstrips, license
    /// missions. Each Load call returns once the handler coroutine has started, so loads can
    /// overlap; the waits only space out their starts.
    /// </summary>
    private IEnumerator LoadMissionBuildingData()
    {
        if (!DamagesCreated)
            LoadDamages();
        // WaitForSeconds uses scaled time, so this 0.1 second pause lasts longer under a slowed
        // Time.timeScale, and with timeScale at 0 the next load does not start.
        yield return new WaitForSeconds(0.1f);
        if (!WeathersCreated)
            LoadWeathers();
        yield return new WaitForSeconds(0.1f);
        if (!GlidepathsCreated)
            LoadGlidepaths();
        yield return new WaitForSeconds(0.1f);
        if (!AirstripsCreated)
            LoadAirstrips();
        yield return new WaitForSeconds(0.1f);
        if (!LicenseMissionsCreated)
            LoadLicenseMissions();
    }

    /// <summary>
    /// Negative indexes, or ones at or beyond Missions.Count, return null and leave MissionSelected
    /// unchanged. Otherwise the entry becomes the selection and is returned. With three missions,
    /// index 3 returns null and index 2 selects the last.
    /// </summary>
    public MissionConfigs SelectMission(int index)
    {
        if (index < 0 || index >= Missions.Count)
        {
            return null;
        }

        missionSelected = Missions [index];
        return missionSelected;
    }

    /// <summary>
    /// Builds a new MissionConfigs with its own Scenario, Damage and Weather objects and copies the
    /// listed fields from the template, whose Scenario, Damage and Weather must all be non-null.
    /// Changing a field on the copy's nested objects leaves the template's nested objects as they
    /// were.
    /// </summary>
    public MissionConfigs GetCopyOfMission(MissionConfigs missionTemplate)
    {
        MissionConfigs missionCopy = new MissionConfigs();

        missionCopy.Scenario = new ScenarioConfigs();
        missionCopy.Scenario.Name = missionTemplate.Scenario.Name;
        missionCopy.Scenario.GlidepathName = missionTemplate.Scenario.GlidepathName;
        missionCopy.Scenario.GlidepathRating = missionTemplate.Scenario.GlidepathRating;
        missionCopy.Scenario.AirstripName = missionTemplate.Scenario.AirstripName;
        missionCopy.Scenario.AirstripRating = missionTemplate.Scenario.AirstripRating;

        missionCopy.Damage = new DamageConfigs();
        missionCopy.Damage.LicenseSet = missionTemplate.Damage.LicenseSet;
        missionCopy.Damage.EngineTorqueCooldownRangeMin = missionTemplate.Damage.EngineTorqueCooldownRangeMin;
        missionCopy.Damage.EngineTorqueCooldownRangeMax = missionTemplate.Damage.EngineTorqueCooldownRangeMax;
        missionCopy.Damage.EngineTorqueAngleRangeMin = missionTemplate.Damage.EngineTorqueAngleRangeMin;
        missionCopy.Damage.EngineTorqueAngleRangeMax = missionTemplate.Damage.EngineTorqueAngleRangeMax;
        missionCopy.Damage.Gear = missionTemplate.Damage.Gear;
        missionCopy.Damage.PathTriggerRangeMin = missionTemplate.Damage.PathTriggerRangeMin;
        missionCopy.Damage.PathTriggerRangeMax = missionTemplate.Damage.PathTriggerRangeMax;
        missionCopy.Damage.PathDurationRangeMin = missionTemplate.Damage.PathDurationRangeMin;
        missionCopy.Damage.PathDurationRangeMax = missionTemplate.Damage.PathDurationRangeMax;
        missionCopy.Damage.Flaps = missionTemplate.Damage.Flaps;
        missionCopy.Damage.AltitudeIndicator = missionTemplate.Damage.AltitudeIndicator;
        missionCopy.Damage.WindIndicator = missionTemplate.Damage.WindIndicator;
        missionCopy.Damage.PitchDisplay = missionTemplate.Damage.PitchDisplay;
        missionCopy.Damage.RollDisplay = missionTemplate.Damage.RollDisplay;
        missionCopy.Damage.Rating = missionTemplate.Damage.Rating;

        missionCopy.Weather = new WeatherConfigs();
        missionCopy.Weather.WeatherTagSet = missionTemplate.Weather.WeatherTagSet;
        missionCopy.Weather.LicenseSet = missionTemplate.Weather.LicenseSet;
        missionCopy.Weather.FogColor = missionTemplate.Weather.FogColor;
        missionCopy.Weather.FogDensityRangeMin = missionTemplate.Weather.FogDensityRangeMin;
        missionCopy.Weather.FogDensityRangeMax = missionTemplate.Weather.FogDensityRangeMax;
        missionCopy.Weather.FogStartDistanceRangeMin = missionTemplate.Weather.FogStartDistanceRangeMin;
        missionCopy.Weather.FogStartDistanceRangeMax = missionTemplate.Weather.FogStartDistanceRangeMax;
        missionCopy.Weather.FogEndDistanceRangeMin = missionTemplate.Weather.FogEndDistanceRangeMin;
        missionCopy.Weather.FogEndDistanceRangeMax = missionTemplate.Weather.FogEndDistanceRangeMax;
        missionCopy.Weather.RainIntensityRangeMin = missionTemplate.Weather.RainIntensityRangeMin;
        missionCopy.Weather.RainIntensityRangeMax = missionTemplate.Weather.RainIntensityRangeMax;
        missionCopy.Weather.SkySet = missionTemplate.Weather.SkySet;
        missionCopy.Weather.TurbulenceDelayRangeMin = missionTemplate.Weather.TurbulenceDelayRangeMin;
        missionCopy.Weather.TurbulenceDelayRangeMax = missionTemplate.Weather.TurbulenceDelayRangeMax;
        missionCopy.Weather.TurbulenceDurationRangeMin = missionTemplate.Weather.TurbulenceDurationRangeMin;
        missionCopy.Weather.TurbulenceDurationRangeMax = missionTemplate.Weather.TurbulenceDurationRangeMax;
        missionCopy.Weather.TurbulenceIntensityRangeMin = missionTemplate.Weather.TurbulenceIntensityRangeMin;
        missionCopy.Weather.TurbulenceIntensityRangeMax = missionTemplate.Weather.TurbulenceIntensityRangeMax;
        missionCopy.Weather.WeatherIconSetName = missionTemplate.Weather.WeatherIconSetName;
        missionCopy.Weather.WindIntensityRangeMin = missionTemplate.Weather.WindIntensityRangeMin;
        missionCopy.Weather.WindIntensityRangeMax = missionTemplate.Weather.WindIntensityRangeMax;
        missionCopy.Weather.WindZoneBottomRangeMin = missionTemplate.Weather.WindZoneBottomRangeMin;
        missionCopy.Weather.WindZoneBottomRangeMax = missionTemplate.Weather.WindZoneBottomRangeMax;
        missionCopy.Weather.WindZoneTopRangeMin = missionTemplate.Weather.WindZoneTopRangeMin;
        missionCopy.Weather.WindZoneTopRangeMax = missionTemplate.Weather.WindZoneTopRangeMax;
        missionCopy.Weather.DaytimeSet = missionTemplate.Weather.DaytimeSet;
        missionCopy.Weather.Rating = missionTemplate.Weather.Rating;

        // Top-level values are assigned as they are; for any of these that is a reference type,
        // the copy and the template point to the same object.
        missionCopy.LicenseSet = missionTemplate.LicenseSet;
        missionCopy.Passengers = missionTemplate.Passengers;
        missionCopy.Rating = missionTemplate.Rating;
        missionCopy.IsLicenseMission = missionTemplate.IsLicenseMission;
        missionCopy.IsRankUp = missionTemplate.IsRankUp;
        missionCopy.Status = missionTemplate.Status;
        missionCopy.MissionPackSet = missionTemplate.MissionPackSet;
        missionCopy.DepartureCityName = missionTemplate.DepartureCityName;
        missionCopy.PitchFailureDelay = missionTemplate.PitchFailureDelay;
        missionCopy.RollFailureDelay = missionTemplate.RollFailureDelay;
        missionCopy.AltitudeFailureDistance = missionTemplate.AltitudeFailureDistance;
        missionCopy.WindFailureDistance = missionTemplate.WindFailureDistance;
        missionCopy.EngineFailureDistance = missionTemplate.EngineFailureDistance;
        missionCopy.FlapsDistance = missionTemplate.FlapsDistance;
        missionCopy.GearDistance = missionTemplate.GearDistance;
        missionCopy.PathFailureDistance = missionTemplate.PathFailureDistance;
        missionCopy.TriggerTimes = missionTemplate.TriggerTimes;
        missionCopy.WindDirection = missionTemplate.WindDirection;
        missionCopy.EngineTorqueDirection = missionTemplate.EngineTorqueDirection;
        missionCopy.WindMagnitudeMax = missionTemplate.WindMagnitudeMax;
        missionCopy.TurbulenceMagnitudeMax = missionTemplate.TurbulenceMagnitudeMax;
        missionCopy.DifficultyLevelSet = missionTemplate.DifficultyLevelSet;
        missionCopy.IsExtraMission = missionTemplate.IsExtraMission;
        missionCopy.RandomTextureIndex = missionTemplate.RandomTextureIndex;
        missionCopy.IsDebug = missionTemplate.IsDebug;

        return missionCopy;
    }

    [SerializeField]
    private float easyFactor;
    [SerializeField]
    private float normalFactor;
    [SerializeField]
    private float hardFactor;
    [SerializeField]
    private float daylightWeight;

    /// <summary>
    /// Inspector bounds for failure timings. All three mission builders draw from a pair as min +
    /// Random.value * (max - min); with min 5, max 15 and a draw of 0.3, that gives 8. If max is
    /// below min, the results still fall between the two.
    /// </summary>
    [SerializeField]
    private float pitchFailureDelayRangeMax;
    [SerializeField]
    private float pitchFailureDelayRangeMin;
    [SerializeField]
    private float rollFailureDelayRangeMax;
    [SerializeField]
    private float rollFailureDelayRangeMin;
    [SerializeField]
    private float windFailureDistanceRangeMax;
    [SerializeField]
    private float windFailureDistanceRangeMin;
    [SerializeField]
    private float altitudeFailureDistanceRangeMax;
    [SerializeField]
    private float altitudeFailureDistanceRangeMin;
    [SerializeField]
    private float engineFailureDistanceRangeMax;
    [SerializeField]
    private float engineFailureDistanceRangeMin;
    [SerializeField]
    private float flapsDistanceRangeMax;
    [SerializeField]
    private float flapsDistanceRangeMin;
    [SerializeField]
    private float gearDistanceRangeMax;
    [SerializeField]
    private float gearDistanceRangeMin;
    [SerializeField]
    private float pathFailureDistanceRangeMax;
    [SerializeField]
    private float pathFailureDistanceRangeMin;

    /// <summary>
    /// Assembles a random mission for a pack. The order matters: the license comes first because
    /// airstrips and weathers are filtered by it, and the airstrip comes before the glidepath
    /// because glidepaths must belong to the chosen airstrip. Any stage with nothing to choose
    /// makes the whole method return null, as does any of the four tables being null.
    /// </summary>
    public MissionConfigs ConfigureMissionByRating(MissionPackConfigsSet packConfigsSet, int playerLevel, DifficultyLevelSet difficulty)
    {
        // These getters ask the handlers until a non-null list arrives, so this returns null while
        // any table is absent. LicenseMissions is not read by this method.
        if (Damages == null || Weathers == null || Glidepaths == null || Airstrips == null)
            return null;

        // Airstrips and glidepaths must both name this scenario exactly, since string Equals here
        // is ordinal and case sensitive.
        string scenarioName = packConfigsSet.missionPackConfigs.scenarioName;

        //LICENSE
        LicenseSet licenseSetChoosen = GetRandomLicenseSet();
        
        MissionConfigs missionConfigs = new MissionConfigs();

        List<AirstripConfigs> airstripsCompatible = new List<AirstripConfigs>();

        // Airstrips must match both the pack's scenario and the drawn license; unlike damages,
        // there is no LicenseSet.None wildcard here.
        foreach (AirstripConfigs airstrip in Airstrips)
        {
            if (airstrip.ScenarioName.Equals(scenarioName))
            {
                if (airstrip.LicenseSet.Equals(licenseSetChoosen))
                {
                    airstripsCompatible.Add(airstrip);
                }
            }
        }

        // Returns null when no airstrip passed the filter, since GetRandomConfigs returns null for
        // an empty list.
        AirstripConfigs airstripChoosen = GetRandomConfigs<AirstripConfigs>(playerLevel, difficulty, airstripsCompatible, airstripParameter);
        if (airstripChoosen == null)
            return null;

        List<GlidepathConfigs> glidepathsCompatible = new List<GlidepathConfigs>();
        foreach (GlidepathConfigs glidepath in Glidepaths)
        {
            // Glidepaths are matched by scenario and by the chosen airstrip's name, so the
            // glidepath always belongs to the airstrip picked above.
            if (glidepath.ScenarioName.Equals(scenarioName) && glidepath.AirstripName.Equals(airstripChoosen.Name))
                glidepathsCompatible.Add(glidepath);
        }

        GlidepathConfigs glidepathChoosen = GetRandomConfigs<GlidepathConfigs>(playerLevel, difficulty, glidepathsCompatible, glidepathParameter);
        if (glidepathChoosen == null)
            return null;

        // The scenario block records names and ratings; the same ratings are summed into the
        // mission rating below.
        missionConfigs.Scenario = new ScenarioConfigs();
        missionConfigs.Scenario.Name = scenarioName;
        missionConfigs.Scenario.GlidepathName = glidepathChoosen.Name;
        missionConfigs.Scenario.GlidepathRating = glidepathChoosen.Rating;
        missionConfigs.Scenario.AirstripName = airstripChoosen.Name;
        missionConfigs.Scenario.AirstripRating = airstripChoosen.Rating;

        //DAMAGE
        List<DamageConfigs> damagesCompatible = new List<DamageConfigs>();
        foreach (DamageConfigs damage in Damages)
        {
            // A damage entry passes if it is tagged LicenseSet.None, which acts as usable for any
            // license, or if it matches the drawn license.
            if (!(damage.LicenseSet.Equals(LicenseSet.None) || damage.LicenseSet.Equals(licenseSetChoosen)))
                continue;

            damagesCompatible.Add(damage);
        }

        // Same three-stage choice as for airstrips, using the damage rating bounds.
        DamageConfigs damageChoosen = GetRandomConfigs<DamageConfigs>(playerLevel, difficulty, damagesCompatible, damageParameter);
        if (damageChoosen == null)
            return null;

        // Fields are copied into a fresh DamageConfigs, so later edits to the mission's damage do
        // not reach the table entry.
        missionConfigs.Damage = new DamageConfigs();
        missionConfigs.Damage.LicenseSet = damageChoosen.LicenseSet;
        missionConfigs.Damage.EngineTorqueCooldownRangeMin = damageChoosen.EngineTorqueCooldownRangeMin;
        missionConfigs.Damage.EngineTorqueCooldownRangeMax = damageChoosen.EngineTorqueCooldownRangeMax;
        missionConfigs.Damage.EngineTorqueAngleRangeMin = damageChoosen.EngineTorqueAngleRangeMin;
        missionConfigs.Damage.EngineTorqueAngleRangeMax = damageChoosen.EngineTorqueAngleRangeMax;
        missionConfigs.Damage.Gear = damageChoosen.Gear;
        missionConfigs.Damage.PathTriggerRangeMin = damageChoosen.PathTriggerRangeMin;
        missionConfigs.Damage.PathTriggerRangeMax = damageChoosen.PathTriggerRangeMax;
        missionConfigs.Damage.PathDurationRangeMin = damageChoosen.PathDurationRangeMin;
        missionConfigs.Damage.PathDurationRangeMax = damageChoosen.PathDurationRangeMax;
        missionConfigs.Damage.Flaps = damageChoosen.Flaps;
        missionConfigs.Damage.AltitudeIndicator = damageChoosen.AltitudeIndicator;
        missionConfigs.Damage.WindIndicator = damageChoosen.WindIndicator;
        missionConfigs.Damage.PitchDisplay = damageChoosen.PitchDisplay;
        missionConfigs.Damage.RollDisplay = damageChoosen.RollDisplay;
        missionConfigs.Damage.Rating = damageChoosen.Rating;

        //WEATHER TAG
        WeatherTagSet weatherTagChoosed = GetRandomWeatherTagFromScenario(packConfigsSet.missionPackSet);
        // The tag is drawn from the pack's weight table first, and weathers must then match both
        // that tag and the drawn license exactly. If the draw returns WeatherTagSet.None, only
        // weathers tagged None can pass.
        List<WeatherConfigs> weathersCompatible = new List<WeatherConfigs>();
        foreach (WeatherConfigs weather in Weathers)
        {
            if (!weather.LicenseSet.Equals(licenseSetChoosen))
                continue;

            if (!weather.WeatherTagSet.Equals(weatherTagChoosed))
                continue;

            weathersCompatible.Add(weather);
        }

        // Returns null when no weather has both the tag and the license.
        WeatherConfigs weatherChoosen = GetRandomConfigs<WeatherConfigs>(playerLevel, difficulty, weathersCompatible, weatherParameter);
        if (weatherChoosen == null)
            return null;

        // Again a fresh copy of the chosen table entry, so the shared entry is not modified
        // through the mission.
        missionConfigs.Weather = new WeatherConfigs();
        missionConfigs.Weather.WeatherTagSet = weatherChoosen.WeatherTagSet;
        missionConfigs.Weather.LicenseSet = weatherChoosen.LicenseSet;
        missionConfigs.Weather.FogColor = weatherChoosen.FogColor;
        missionConfigs.Weather.FogDensityRangeMin = weatherChoosen.FogDensityRangeMin;
        missionConfigs.Weather.FogDensityRangeMax = weatherChoosen.FogDensityRangeMax;
        missionConfigs.Weather.FogStartDistanceRangeMin = weatherChoosen.FogStartDistanceRangeMin;
        missionConfigs.Weather.FogStartDistanceRangeMax = weatherChoosen.FogStartDistanceRangeMax;
        missionConfigs.Weather.FogEndDistanceRangeMin = weatherChoosen.FogEndDistanceRangeMin;
        missionConfigs.Weather.FogEndDistanceRangeMax = weatherChoosen.FogEndDistanceRangeMax;
        missionConfigs.Weather.RainIntensityRangeMin = weatherChoosen.RainIntensityRangeMin;
        missionConfigs.Weather.RainIntensityRangeMax = weatherChoosen.RainIntensityRangeMax;
        missionConfigs.Weather.SkySet = weatherChoosen.SkySet;
        missionConfigs.Weather.TurbulenceDelayRangeMin = weatherChoosen.TurbulenceDelayRangeMin;
        missionConfigs.Weather.TurbulenceDelayRangeMax = weatherChoosen.TurbulenceDelayRangeMax;
        missionConfigs.Weather.TurbulenceDurationRangeMin = weatherChoosen.TurbulenceDurationRangeMin;
        missionConfigs.Weather.TurbulenceDurationRangeMax = weatherChoosen.TurbulenceDurationRangeMax;
        missionConfigs.Weather.TurbulenceIntensityRangeMin = weatherChoosen.TurbulenceIntensityRangeMin;
        missionConfigs.Weather.TurbulenceIntensityRangeMax = weatherChoosen.TurbulenceIntensityRangeMax;
        missionConfigs.Weather.WeatherIconSetName = weatherChoosen.WeatherIconSetName;
        missionConfigs.Weather.WindIntensityRangeMin = weatherChoosen.WindIntensityRangeMin;
        missionConfigs.Weather.WindIntensityRangeMax = weatherChoosen.WindIntensityRangeMax;
        missionConfigs.Weather.WindZoneBottomRangeMin = weatherChoosen.WindZoneBottomRangeMin;
        missionConfigs.Weather.WindZoneBottomRangeMax = weatherChoosen.WindZoneBottomRangeMax;
        missionConfigs.Weather.WindZoneTopRangeMin = weatherChoosen.WindZoneTopRangeMin;
        missionConfigs.Weather.WindZoneTopRangeMax = weatherChoosen.WindZoneTopRangeMax;
        missionConfigs.Weather.DaytimeSet = weatherChoosen.DaytimeSet;
        missionConfigs.Weather.Rating = weatherChoosen.Rating;

        // The drawn license is stored at the top level too; passengers and departure below are
        // looked up from it.
        missionConfigs.LicenseSet = licenseSetChoosen;

        LicenseConfigs licenseConfigs = PlayerStatisticsController.MainController.GetLicenseConfigsFromSet(missionConfigs.LicenseSet);
        // Passenger bounds come from the license's configs in PlayerStatisticsController. Integer
        // Random.Range excludes its upper bound, so the + 1 makes passengersMax reachable: min 2
        // and max 5 give Range(2, 6), which returns 2, 3, 4 or 5.
        missionConfigs.Passengers = Random.Range(licenseConfigs.passengersMin, licenseConfigs.passengersMax + 1);

        // The mission rating is the sum of the four chosen ratings; glidepath 1, airstrip 2,
        // damage 3 and weather 4 give 10. Each part was picked against its own band, and the total
        // is not checked against any band.
        missionConfigs.Rating =
            glidepathChoosen.Rating +
        airstripChoosen.Rating +
        damageChoosen.Rating +
        weatherChoosen.Rating;

        // A generated mission is neither a license nor a rank-up mission and starts with no
        // status.
        missionConfigs.IsLicenseMission = false;
        missionConfigs.IsRankUp = false;
        missionConfigs.Status = MissionStatusSet.None;
        missionConfigs.MissionPackSet = packConfigsSet.missionPackSet;
        // Can be null when no departure list exists for this license and pack.
        missionConfigs.DepartureCityName = GetRandomDepartureFromLicenseSet(licenseSetChoosen, packConfigsSet.missionPackSet);

        // Each timing is a uniform draw inside its inspector range, using the arithmetic shown at
        // the range fields.
        missionConfigs.PitchFailureDelay = pitchFailureDelayRangeMin + Random.value * (pitchFailureDelayRangeMax - pitchFailureDelayRangeMin);
        missionConfigs.RollFailureDelay = rollFailureDelayRangeMin + Random.value * (rollFailureDelayRangeMax - rollFailureDelayRangeMin);
        missionConfigs.AltitudeFailureDistance = altitudeFailureDistanceRangeMin + Random.value * (altitudeFailureDistanceRangeMax - altitudeFailureDistanceRangeMin);
        missionConfigs.WindFailureDistance = windFailureDistanceRangeMin + Random.value * (windFailureDistanceRangeMax - windFailureDistanceRangeMin);
        missionConfigs.EngineFailureDistance = engineFailureDistanceRangeMin + Random.value * (engineFailureDistanceRangeMax - engineFailureDistanceRangeMin);
        missionConfigs.FlapsDistance = flapsDistanceRangeMin + Random.value * (flapsDistanceRangeMax - flapsDistanceRangeMin);
        missionConfigs.GearDistance = gearDistanceRangeMin + Random.value * (gearDistanceRangeMax - gearDistanceRangeMin);
        missionConfigs.PathFailureDistance = pathFailureDistanceRangeMin + Random.value * (pathFailureDistanceRangeMax - pathFailureDistanceRangeMin);
        // A whole number of path triggers, drawn inclusively from the damage entry's range; with 1
        // and 3, the result is 1, 2 or 3.
        missionConfigs.TriggerTimes = Random.Range(damageChoosen.PathTriggerRangeMin, damageChoosen.PathTriggerRangeMax + 1);
        // An angle from 0 to 360, since Random.value runs from 0 to 1 inclusive.
        missionConfigs.WindDirection = Random.value * 360.0f;
        // Picks +1 or -1 with about even odds; a draw of exactly 0.5 gives +1.
        missionConfigs.EngineTorqueDirection = Random.value <= 0.5f ? 1.0f : -1.0f;
        // The wind and turbulence maxima are drawn inside the chosen weather's intensity ranges,
        // so a weather whose min equals its max gives a fixed value.
        missionConfigs.WindMagnitudeMax = weatherChoosen.WindIntensityRangeMin + Random.value * (weatherChoosen.WindIntensityRangeMax - weatherChoosen.WindIntensityRangeMin);
        missionConfigs.TurbulenceMagnitudeMax = weatherChoosen.TurbulenceIntensityRangeMin + Random.value * (weatherChoosen.TurbulenceIntensityRangeMax - weatherChoosen.TurbulenceIntensityRangeMin);

        // Stores the difficulty as requested, even when GetRandomConfigs fell back to other
        // difficulties or to the whole list.
        missionConfigs.DifficultyLevelSet = difficulty;
        
        missionConfigs.IsExtraMission = false;
        // RandomTextureIndex is set to -1 here, as in the other two builders.
        missionConfigs.RandomTextureIndex = -1;
        missionConfigs.IsDebug = false;

        return missionConfigs;
    }

    /// <summary>
    /// Builds the mission for unlocking a license from the first LicenseMissions entry with that
    /// license. Layout, damage and weather come straight from the entry and every rating is 0; only
    /// passengers, departure and failure timings are drawn at random. Returns null while the table
    /// is missing or when no entry matches.
    /// </summary>
    public MissionConfigs ConfigureLicenseMission (MissionPackSet licensePackSet, LicenseSet licenseToUnlock)
    {
        if (LicenseMissions == null)
            return null;

        LicenseMissionConfigs licenseMissionConfigs = GetLicenseMission(licenseToUnlock);
        if (licenseMissionConfigs == null)
            return null;

        string scenarioName = licenseMissionConfigs.ScenarioName;

        //LICENSE
        LicenseSet licenseSetChoosen = licenseMissionConfigs.LicenseSet;

        MissionConfigs missionConfigs = new MissionConfigs();

        // The scenario, glidepath and airstrip are taken as named in the entry; unlike in
        // ConfigureMissionByRating, they are not checked against the airstrip and glidepath
        // tables.
        missionConfigs.Scenario = new ScenarioConfigs();
        missionConfigs.Scenario.Name = scenarioName;
        missionConfigs.Scenario.GlidepathName = licenseMissionConfigs.GlidepathName;
        // Ratings stay 0 for license missions, so the Rating total below is 0 as well.
        missionConfigs.Scenario.GlidepathRating = 0;
        missionConfigs.Scenario.AirstripName = licenseMissionConfigs.AirstripName;
        missionConfigs.Scenario.AirstripRating = 0;

        //DAMAGE
        missionConfigs.Damage = new DamageConfigs();
        missionConfigs.Damage.LicenseSet = licenseSetChoosen;
        missionConfigs.Damage.EngineTorqueCooldownRangeMin = licenseMissionConfigs.EngineTorqueCooldownRangeMin;
        missionConfigs.Damage.EngineTorqueCooldownRangeMax = licenseMissionConfigs.EngineTorqueCooldownRangeMax;
        missionConfigs.Damage.EngineTorqueAngleRangeMin = licenseMissionConfigs.EngineTorqueAngleRangeMin;
        missionConfigs.Damage.EngineTorqueAngleRangeMax = licenseMissionConfigs.EngineTorqueAngleRangeMax;
        missionConfigs.Damage.Gear = licenseMissionConfigs.Gear;
        missionConfigs.Damage.PathTriggerRangeMin = licenseMissionConfigs.PathTriggerRangeMin;
        missionConfigs.Damage.PathTriggerRangeMax = licenseMissionConfigs.PathTriggerRangeMax;
        missionConfigs.Damage.PathDurationRangeMin = licenseMissionConfigs.PathDurationRangeMin;
        missionConfigs.Damage.PathDurationRangeMax = licenseMissionConfigs.PathDurationRangeMax;
        missionConfigs.Damage.Flaps = licenseMissionConfigs.Flaps;
        missionConfigs.Damage.AltitudeIndicator = licenseMissionConfigs.AltitudeIndicator;
        missionConfigs.Damage.WindIndicator = licenseMissionConfigs.WindIndicator;
        missionConfigs.Damage.PitchDisplay = licenseMissionConfigs.PitchDisplay;
        missionConfigs.Damage.RollDisplay = licenseMissionConfigs.RollDisplay;
        missionConfigs.Damage.Rating = 0;

        //WEATHER TAG
        missionConfigs.Weather = new WeatherConfigs();
        // The weather tag is fixed to Sun, whatever the entry's other weather values are.
        missionConfigs.Weather.WeatherTagSet = WeatherTagSet.Sun;
        missionConfigs.Weather.LicenseSet = licenseSetChoosen;
        missionConfigs.Weather.FogColor = licenseMissionConfigs.FogColor;
        missionConfigs.Weather.FogDensityRangeMin = licenseMissionConfigs.FogDensityRangeMin;
        missionConfigs.Weather.FogDensityRangeMax = licenseMissionConfigs.FogDensityRangeMax;
        missionConfigs.Weather.FogStartDistanceRangeMin = licenseMissionConfigs.FogStartDistanceRangeMin;
        missionConfigs.Weather.FogStartDistanceRangeMax = licenseMissionConfigs.FogStartDistanceRangeMax;
        missionConfigs.Weather.FogEndDistanceRangeMin = licenseMissionConfigs.FogEndDistanceRangeMin;
        missionConfigs.Weather.FogEndDistanceRangeMax = licenseMissionConfigs.FogEndDistanceRangeMax;
        missionConfigs.Weather.RainIntensityRangeMin = licenseMissionConfigs.RainIntensityRangeMin;
        missionConfigs.Weather.RainIntensityRangeMax = licenseMissionConfigs.RainIntensityRangeMax;
        missionConfigs.Weather.SkySet = licenseMissionConfigs.SkySet;
        missionConfigs.Weather.TurbulenceDelayRangeMin = licenseMissionConfigs.TurbulenceDelayRangeMin;
        missionConfigs.Weather.TurbulenceDelayRangeMax = licenseMissionConfigs.TurbulenceDelayRangeMax;
        missionConfigs.Weather.TurbulenceDurationRangeMin = licenseMissionConfigs.TurbulenceDurationRangeMin;
        missionConfigs.Weather.TurbulenceDurationRangeMax = licenseMissionConfigs.TurbulenceDurationRangeMax;
        missionConfigs.Weather.TurbulenceIntensityRangeMin = licenseMissionConfigs.TurbulenceIntensityRangeMin;
        missionConfigs.Weather.TurbulenceIntensityRangeMax = licenseMissionConfigs.TurbulenceIntensityRangeMax;
        missionConfigs.Weather.WeatherIconSetName = licenseMissionConfigs.WeatherIconSetName;
        missionConfigs.Weather.WindIntensityRangeMin = licenseMissionConfigs.WindIntensityRangeMin;
        missionConfigs.Weather.WindIntensityRangeMax = licenseMissionConfigs.WindIntensityRangeMax;
        missionConfigs.Weather.WindZoneBottomRangeMin = licenseMissionConfigs.WindZoneBottomRangeMin;
        missionConfigs.Weather.WindZoneBottomRangeMax = licenseMissionConfigs.WindZoneBottomRangeMax;
        missionConfigs.Weather.WindZoneTopRangeMin = licenseMissionConfigs.WindZoneTopRangeMin;
        missionConfigs.Weather.WindZoneTopRangeMax = licenseMissionConfigs.WindZoneTopRangeMax;
        missionConfigs.Weather.DaytimeSet = licenseMissionConfigs.DaytimeSet;
        missionConfigs.Weather.Rating = 0;

        // The entry's license is stored at the top level and drives the passenger and departure
        // lookups below.
        missionConfigs.LicenseSet = licenseSetChoosen;

        LicenseConfigs licenseConfigs = PlayerStatisticsController.MainController.GetLicenseConfigsFromSet(missionConfigs.LicenseSet);
        // The count is drawn from the license's bounds and includes passengersMax because of the +
        // 1.
        missionConfigs.Passengers = Random.Range(licenseConfigs.passengersMin, licenseConfigs.passengersMax + 1);

        missionConfigs.Rating = 0;

        // Marks the mission as a license mission; the pack comes from the caller rather than from
        // a rating draw.
        missionConfigs.IsLicenseMission = true;
        missionConfigs.IsRankUp = false;
        missionConfigs.Status = MissionStatusSet.None;
        missionConfigs.MissionPackSet = licensePackSet;
        missionConfigs.DepartureCityName = GetRandomDepartureFromLicenseSet(licenseSetChoosen, licensePackSet);

        missionConfigs.PitchFailureDelay = pitchFailureDelayRangeMin + Random.value * (pitchFailureDelayRangeMax - pitchFailureDelayRangeMin);
        missionConfigs.RollFailureDelay = rollFailureDelayRangeMin + Random.value * (rollFailureDelayRangeMax - rollFailureDelayRangeMin);
        missionConfigs.AltitudeFailureDistance = altitudeFailureDistanceRangeMin + Random.value * (altitudeFailureDistanceRangeMax - altitudeFailureDistanceRangeMin);
        missionConfigs.WindFailureDistance = windFailureDistanceRangeMin + Random.value * (windFailureDistanceRangeMax - windFailureDistanceRangeMin);
        missionConfigs.EngineFailureDistance = engineFailureDistanceRangeMin + Random.value * (engineFailureDistanceRangeMax - engineFailureDistanceRangeMin);
        missionConfigs.FlapsDistance = flapsDistanceRangeMin + Random.value * (flapsDistanceRangeMax - flapsDistanceRangeMin);
        missionConfigs.GearDistance = gearDistanceRangeMin + Random.value * (gearDistanceRangeMax - gearDistanceRangeMin);
        missionConfigs.PathFailureDistance = pathFailureDistanceRangeMin + Random.value * (pathFailureDistanceRangeMax - pathFailureDistanceRangeMin);
        // The trigger count is drawn inclusively from the entry's own path trigger range.
        missionConfigs.TriggerTimes = Random.Range(licenseMissionConfigs.PathTriggerRangeMin, licenseMissionConfigs.PathTriggerRangeMax + 1);
        missionConfigs.WindDirection = Random.value * 360.0f;
        missionConfigs.EngineTorqueDirection = Random.value <= 0.5f ? 1.0f : -1.0f;
        missionConfigs.WindMagnitudeMax = licenseMissionConfigs.WindIntensityRangeMin + Random.value * (licenseMissionConfigs.WindIntensityRangeMax - licenseMissionConfigs.WindIntensityRangeMin);
        missionConfigs.TurbulenceMagnitudeMax = licenseMissionConfigs.TurbulenceIntensityRangeMin + Random.value * (licenseMissionConfigs.TurbulenceIntensityRangeMax - licenseMissionConfigs.TurbulenceIntensityRangeMin);

        // License missions are set to Easy; this method takes no difficulty argument.
        missionConfigs.DifficultyLevelSet = DifficultyLevelSet.Easy;

        missionConfigs.IsExtraMission = false;
        missionConfigs.RandomTextureIndex = -1;
        missionConfigs.IsDebug = false;

        return missionConfigs;
    }

    /// <summary>
    /// Draws a weather tag for a pack by treating that pack's weights as consecutive slices of the
    /// range 0 to 1, and only the first table entry for the pack is used. With weights 0.5, 0.3 and
    /// 0.2 and a draw of 0.65: 0.65 is not below 0.5, so it drops to 0.15, which is below 0.3,
    /// giving the second tag.
    /// </summary>
    private WeatherTagSet GetRandomWeatherTagFromScenario(MissionPackSet selectedPackSet)
    {
        foreach (ScenarioWeatherConfigs scenarioWeather in scenarioWeatherConfigs)
        {
            if (scenarioWeather.missionPackSet.Equals(selectedPackSet))
            {
                // One draw per call, used up slice by slice in list order, so reordering the
                // weights changes which tag a given draw selects but not each tag's chance.
                float random = UnityEngine.Random.value;
                foreach (WeatherTagConfigs weatherConfigs in scenarioWeather.weatherTagConfigs)
                {
                    if (random < weatherConfigs.weight)
                        return weatherConfigs.weatherTagSet;
                    random -= weatherConfigs.weight;
                }
                // Reached when the weights add up to less than the draw, for example weights
                // totalling 0.8 and a draw of 0.9; the caller then filters for weathers tagged
                // None.
                return WeatherTagSet.None;
            }
        }
        // Also None when no table entry names this pack.
        return WeatherTagSet.None;
    }

    /// <summary>
    /// Searches every GameConstants license entry matching the license, and within each its
    /// departure lists, and returns a random name from the first list whose pack matches. Returns
    /// null if no such list is found.
    /// </summary>
    private string GetRandomDepartureFromLicenseSet(LicenseSet licenseSet, MissionPackSet missionPack)
    {
        foreach (LicenseConfigsSet licenseConfigsSet in GameConstants.MainConstants.LicenseConfigsSets)
        {
            if (licenseConfigsSet.licenseSet.Equals(licenseSet))
            {
                foreach (LicenseDepartureConfigs licenseDepartureConfigs in licenseConfigsSet.licenseConfigs.departures)
                {
                    if (licenseDepartureConfigs.missionPack.Equals(missionPack))
                    {
                        // Integer Range excludes its upper bound, so for a non-empty list this
                        // gives an index from 0 to Count - 1.
                        int index = UnityEngine.Random.Range(0, licenseDepartureConfigs.departures.Count);
                        return licenseDepartureConfigs.departures[index];
                    }
                }
            }
        }

        return null;
    }
	
    /// <summary>
    /// Linear search returning the first entry for the license, or null; later duplicates are never
    /// used.
    /// </summary>
    private LicenseMissionConfigs GetLicenseMission (LicenseSet licenseSet)
    {
        foreach (LicenseMissionConfigs licenseMissionConfigs in LicenseMissions)
        {
            if (licenseMissionConfigs.LicenseSet.Equals(licenseSet))
                return licenseMissionConfigs;
        }

        return null;
    }

    /// <summary>
    /// Picks one config in three stages. First, a random config rated inside the range for the
    /// requested difficulty. Failing that, the nearest-rated config from the first listed fallback
    /// difficulty that has any. Failing that, a random config from the whole list, whatever its
    /// rating. A null or empty list returns null.
    /// </summary>
    private CommonConfigs GetRandomConfigs<CommonConfigs>(int playerLevel, DifficultyLevelSet difficulty, List<CommonConfigs> completeConfigs, string parameterName)
        where CommonConfigs : RatingConfigs
    {
        // Checked first, so an empty candidate list returns null without any difficulty lookup.
        if (completeConfigs == null || completeConfigs.Count == 0)
            return null;
        
        // Stage one is a uniform pick among the configs rated inside the band for the requested
        // difficulty at the player's level. SearchConfigsByDifficulty returns null when no band is
        // found, and that also falls through to stage two.
        List<CommonConfigs> configsChoosable = SearchConfigsByDifficulty<CommonConfigs>(playerLevel, difficulty, completeConfigs, parameterName);
        if (configsChoosable != null && configsChoosable.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, configsChoosable.Count);
            return configsChoosable[randomIndex];
        }

        // The fallback order comes from GameConstants: difficultiesWhereChoose lists the other
        // difficulties to try, in order, and the first one with any candidates wins.
        DifficultyLevelConfigsSet difficultyLevelConfigsSet = GetDifficultyConfigsFromSet(difficulty);
        foreach (DifficultyLevelSet fallbackDifficulty in difficultyLevelConfigsSet.difficultiesWhereChoose)
        {
            configsChoosable = SearchConfigsByDifficulty<CommonConfigs>(playerLevel, fallbackDifficulty, completeConfigs, parameterName);
            if (configsChoosable != null && configsChoosable.Count > 0)
            {
                // Sorting works on the fresh list from SearchConfigsByDifficulty, so the caller's
                // list order is untouched; ascending order puts the lowest rating first.
                configsChoosable.Sort((CommonConfigs cc1, CommonConfigs cc2) => { return cc1.Rating.CompareTo(cc2.Rating); });
                int index = 0;
                // Enum values compare by their underlying numbers. A lower fallback takes its
                // highest-rated config and a higher fallback its lowest; asking for Hard with a
                // Normal fallback rated 2, 5 and 7 returns the 7.
                if (fallbackDifficulty < difficulty)
                {
                    index = configsChoosable.Count - 1;
                }
                return configsChoosable[index];
            }
        }

        // Stage three ignores ratings entirely; completeConfigs is non-empty here because of the
        // first check.
        int randomIndexVar = UnityEngine.Random.Range(0, completeConfigs.Count);
        return completeConfigs[randomIndexVar];
    }

    /// <summary>
    /// Returns the configs whose rating lies inside the bounds for this parameter, difficulty and
    /// player level, as a new list that may be empty. Returns null only when GetDifficultyConfig
    /// finds no band.
    /// </summary>
    private List<CommonConfigs> SearchConfigsByDifficulty<CommonConfigs>(int playerLevel, DifficultyLevelSet difficulty, List<CommonConfigs> completeConfigs, string parameterName) 
        where CommonConfigs: RatingConfigs
    {
        DifficultyConfigs difficultyConfigs = GetDifficultyConfig(playerLevel, difficulty);
        if (difficultyConfigs == null)
            return null;

        // If parameterName matches none of the four keys, the bounds stay 0 to 0 and only configs
        // rated 0 pass.
        int ratingMin = 0;
        int ratingMax = 0;

        // These are separate if statements, not else-if, so with distinct keys exactly one branch
        // sets the bounds.
        if (parameterName.Equals(airstripParameter))
        {
            ratingMin = difficultyConfigs.airstripRatingMin;
            ratingMax = difficultyConfigs.airstripRatingMax;
        }

        if (parameterName.Equals(damageParameter))
        {
            ratingMin = difficultyConfigs.damageRatingMin;
            ratingMax = difficultyConfigs.damageRatingMax;
        }

        if (parameterName.Equals(glidepathParameter))
        {
            ratingMin = difficultyConfigs.glidepathRatingMin;
            ratingMax = difficultyConfigs.glidepathRatingMax;
        }

        if (parameterName.Equals(weatherParameter))
        {
            ratingMin = difficultyConfigs.weatherRatingMin;
            ratingMax = difficultyConfigs.weatherRatingMax;
        }

        List<CommonConfigs> choosableConfigs = new List<CommonConfigs>();
        foreach (CommonConfigs config in completeConfigs)
        {
            // Both bounds are inclusive: with bounds 2 to 4, ratings 2, 3 and 4 pass.
            if (config.Rating >= ratingMin && config.Rating <= ratingMax)
            {
                choosableConfigs.Add(config);
            }
        }

        return choosableConfigs;
    }

    /// <summary>
    /// Finds the level band containing playerLevel and returns its entry for the difficulty. If the
    /// level is above every band's levelMax, the band with the highest levelMax is used, so the top
    /// band covers all higher levels. A level below all bands, or a matching band with no entry for
    /// the difficulty, gives null.
    /// </summary>
    private DifficultyConfigs GetDifficultyConfig(int playerLevel, DifficultyLevelSet difficulty)
    {
        // Because this starts at 0, a band is recorded as the top band only if its levelMax is
        // above 0.
        int max = 0;
        PlayerLevelConfigs maxConfigs = null;

        List<PlayerLevelConfigs> playerLevelConfigs = PlayerStatisticsController.MainController.PlayerLevelConfigs;
        foreach (PlayerLevelConfigs levelConfigs in playerLevelConfigs)
        {
            // Tracked before the containment test. When a band contains the level, the method
            // returns from inside the loop, so the tracked maximum only matters after a full pass
            // with no match.
            if (levelConfigs.levelMax > max)
            {
                max = levelConfigs.levelMax;
                maxConfigs = levelConfigs;
            }

            if (playerLevel >= levelConfigs.levelMin && playerLevel <= levelConfigs.levelMax)
            {
                foreach (DifficultyConfigs configs in levelConfigs.difficultyConfigs)
                {
                    if (difficulty.Equals(configs.difficulty))
                        return configs;
                }

                // A band that contains the level but lacks this difficulty ends the search with
                // null; later overlapping bands are not tried.
                return null;
            }
        }

        // With bands 1 to 10 and 11 to 20, level 25 matches neither band, max ends at 20, and the
        // entry from the 11 to 20 band is used. Level 0 fails playerLevel > max and gives null.
        if (maxConfigs != null && playerLevel > max)
        {
            foreach (DifficultyConfigs configs in maxConfigs.difficultyConfigs)
            {
                if (difficulty.Equals(configs.difficulty))
                    return configs;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first GameConstants entry for this difficulty, or null.
    /// </summary>
    private DifficultyLevelConfigsSet GetDifficultyConfigsFromSet(DifficultyLevelSet difficultySet)
    {
        foreach (DifficultyLevelConfigsSet difficultyLevelConfigsSet in GameConstants.MainConstants.DifficultyLevelConfigsSet)
        {
            if (difficultyLevelConfigsSet.difficulty.Equals(difficultySet))
                return difficultyLevelConfigsSet;
        }

        return null;
    }

    /// <summary>
    /// Draws one of player 0's unlocked licenses with equal chance.
    /// </summary>
    private LicenseSet GetRandomLicenseSet()
    {
        int playerIndex = 0;
        PlayerStatistics playerStatistics = PlayerStatisticsController.MainController.GetPlayerStatistics(playerIndex);

        // With an empty list, Range(0, 0) returns 0, which fails the bounds check and yields
        // LicenseE. With three licenses, the index is 0, 1 or 2.
        int index = Random.Range(0, playerStatistics.UnlockedLicenses.Count);
        if (index < 0 || index >= (playerStatistics.UnlockedLicenses.Count))
            return LicenseSet.LicenseE;

        return playerStatistics.UnlockedLicenses[index];
    }

    /// <summary>
    /// Returns a fixed mission for the given license, with a hard-coded scenario, airstrip,
    /// glidepath and departure, no damage, no wind or turbulence, and IsDebug set. It reads nothing
    /// from the loaded tables, but it still reads the license's passenger bounds from
    /// PlayerStatisticsController.
    /// </summary>
    public MissionConfigs GetDebugMission (LicenseSet licenseSet)
    {
        MissionConfigs missionConfigs = new MissionConfigs();

        ScenarioConfigs scenarioConfigs = new ScenarioConfigs();
        DamageConfigs damageConfig = new DamageConfigs();
        WeatherConfigs weatherConfigs = new WeatherConfigs();

        string scenarioName = "SanFrancisco";
        MissionPackSet missionPackSet = MissionPackSet.SanFrancisco;

        scenarioConfigs.Name = scenarioName;
        scenarioConfigs.AirstripName = "Runway_City_3_L";
        scenarioConfigs.GlidepathName = "Glidepath_0_easy";
        scenarioConfigs.GlidepathRating = 0;
        scenarioConfigs.AirstripRating = 0;

        missionConfigs.Scenario = scenarioConfigs;

        weatherConfigs.WeatherTagSet = WeatherTagSet.Sun;
        weatherConfigs.LicenseSet = licenseSet;
        // Each range has equal min and max, so every draw from these ranges returns that value;
        // with the wind and turbulence intensities at 0, WindMagnitudeMax and
        // TurbulenceMagnitudeMax come out 0.
        weatherConfigs.WindIntensityRangeMin = 0f;
        weatherConfigs.WindIntensityRangeMax = 0f;
        weatherConfigs.WindZoneTopRangeMin = 300f; 
        weatherConfigs.WindZoneTopRangeMax = 300f;
        weatherConfigs.WindZoneBottomRangeMin = 100f;
        weatherConfigs.WindZoneBottomRangeMax = 100f;
        weatherConfigs.TurbulenceIntensityRangeMin = 0f;
        weatherConfigs.TurbulenceIntensityRangeMax = 0f;
        weatherConfigs.TurbulenceDurationRangeMin = 0f;
        weatherConfigs.TurbulenceDurationRangeMax = 0f;
        weatherConfigs.TurbulenceDelayRangeMin = 0f;
        weatherConfigs.TurbulenceDelayRangeMax = 0f;
        weatherConfigs.SkySet = SkySet.Sky00;
        weatherConfigs.WeatherIconSetName = "Sun";
        weatherConfigs.RainIntensityRangeMin = 0f;
        weatherConfigs.RainIntensityRangeMax = 0f;
        weatherConfigs.FogColor = new Color(200f/255f, 227f/255f, 249f/255f, 1f);
        weatherConfigs.FogDensityRangeMin = 0.00001f;
        weatherConfigs.FogDensityRangeMax = 0.00001f;
        weatherConfigs.FogStartDistanceRangeMin = 2000f;
        weatherConfigs.FogStartDistanceRangeMax = 2000f;
        weatherConfigs.FogEndDistanceRangeMin = 32000f;
        weatherConfigs.FogEndDistanceRangeMax = 32000f;
        weatherConfigs.DaytimeSet = DaytimeSet.Day;
        weatherConfigs.Rating = 0;

        missionConfigs.Weather = weatherConfigs;

        damageConfig.LicenseSet = licenseSet;
        damageConfig.EngineTorqueAngleRangeMin = 0f;
        damageConfig.EngineTorqueAngleRangeMax = 0f;
        damageConfig.EngineTorqueCooldownRangeMin = 0f;
        damageConfig.EngineTorqueCooldownRangeMax = 0f;
        damageConfig.Gear = false;
        damageConfig.PathTriggerRangeMin = 0;
        damageConfig.PathTriggerRangeMax = 0;
        damageConfig.PathDurationRangeMin = 0f;
        damageConfig.PathDurationRangeMax = 0f;
        damageConfig.Flaps = false;
        damageConfig.AltitudeIndicator = false;
        damageConfig.WindIndicator = false;
        damageConfig.PitchDisplay = false;
        damageConfig.RollDisplay = false;
        damageConfig.Rating = 0;

        missionConfigs.Damage = damageConfig;

        missionConfigs.LicenseSet = licenseSet;

        LicenseConfigs licenseConfigs = PlayerStatisticsController.MainController.GetLicenseConfigsFromSet(licenseSet);
        missionConfigs.Passengers = Random.Range(licenseConfigs.passengersMin, licenseConfigs.passengersMax + 1);

        missionConfigs.Rating = 0;
        missionConfigs.IsLicenseMission = false;
        missionConfigs.IsRankUp = false;
        missionConfigs.Status = MissionStatusSet.None;
        missionConfigs.MissionPackSet = missionPackSet;
        // The departure is set directly instead of being drawn through
        // GetRandomDepartureFromLicenseSet.
        missionConfigs.DepartureCityName = "Seattle";

        // Failure timings are still drawn from the inspector ranges, so they vary between debug
        // missions.
        missionConfigs.PitchFailureDelay = pitchFailureDelayRangeMin + Random.value * (pitchFailureDelayRangeMax - pitchFailureDelayRangeMin);
        missionConfigs.RollFailureDelay = rollFailureDelayRangeMin + Random.value * (rollFailureDelayRangeMax - rollFailureDelayRangeMin);
        missionConfigs.AltitudeFailureDistance = altitudeFailureDistanceRangeMin + Random.value * (altitudeFailureDistanceRangeMax - altitudeFailureDistanceRangeMin);
        missionConfigs.WindFailureDistance = windFailureDistanceRangeMin + Random.value * (windFailureDistanceRangeMax - windFailureDistanceRangeMin);
        missionConfigs.EngineFailureDistance = engineFailureDistanceRangeMin + Random.value * (engineFailureDistanceRangeMax - engineFailureDistanceRangeMin);
        missionConfigs.FlapsDistance = flapsDistanceRangeMin + Random.value * (flapsDistanceRangeMax - flapsDistanceRangeMin);
        missionConfigs.GearDistance = gearDistanceRangeMin + Random.value * (gearDistanceRangeMax - gearDistanceRangeMin);
        missionConfigs.PathFailureDistance = pathFailureDistanceRangeMin + Random.value * (pathFailureDistanceRangeMax - pathFailureDistanceRangeMin);
        // With both trigger bounds at 0, this is Range(0, 1), which always returns 0.
        missionConfigs.TriggerTimes = Random.Range(damageConfig.PathTriggerRangeMin, damageConfig.PathTriggerRangeMax + 1);
        missionConfigs.WindDirection = Random.value * 360.0f;
        missionConfigs.EngineTorqueDirection = Random.value <= 0.5f ? 1.0f : -1.0f;
        missionConfigs.WindMagnitudeMax = weatherConfigs.WindIntensityRangeMin + Random.value * (weatherConfigs.WindIntensityRangeMax - weatherConfigs.WindIntensityRangeMin);
        missionConfigs.TurbulenceMagnitudeMax = weatherConfigs.TurbulenceIntensityRangeMin + Random.value * (weatherConfigs.TurbulenceIntensityRangeMax - weatherConfigs.TurbulenceIntensityRangeMin);

        missionConfigs.DifficultyLevelSet = DifficultyLevelSet.Easy;

        missionConfigs.IsExtraMission = false;
        missionConfigs.RandomTextureIndex = -1;
        // Marks this as the debug mission; the other builders set IsDebug to false, and
        // GetCopyOfMission carries the flag over.
        missionConfigs.IsDebug = true;

        return missionConfigs;
    }
}
