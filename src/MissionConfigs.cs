/*
 * Holds the settings a mission is built from as plain property bags. The one behaviour is
 * DamageConfigs.GetRandomDamageKey, which picks one of the failure keys that its settings enable.
 * MissionConfigs gathers a ScenarioConfigs, a DamageConfigs and a WeatherConfigs together with
 * per-mission numbers. LicenseMissionConfigs carries damage and weather fields side by side in one
 * flat object. DamageConfigs, WeatherConfigs and GlidepathConfigs share Rating through
 * RatingConfigs, while the per-failure and per-weather classes declare their own Rating.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// [System.Serializable] with public fields lets Unity's serializer store this pair, which it does
/// not do for auto-properties.
/// </summary>
[System.Serializable]
public class DifficultyLevelConfigsSet
{
    public DifficultyLevelSet difficulty;
    public List<DifficultyLevelSet> difficultiesWhereChoose;
}

/// <summary>
/// Every member is an auto-property with no default set here, so numbers start at zero, bools at
/// false and references at null until a caller fills them.
/// </summary>
public class MissionConfigs
{
    public ScenarioConfigs Scenario { get; set; }
    public DamageConfigs Damage { get; set; }
    public WeatherConfigs Weather { get; set; }
    public LicenseSet LicenseSet { get; set; }
    public int Passengers { get; set; }
    public int Rating { get; set; }
    public bool IsLicenseMission { get; set; }
    public bool IsRankUp { get; set; }
    public MissionStatusSet Status { get; set; }
    public MissionPackSet MissionPackSet { get; set; }

    public string DepartureCityName { get; set; }
    public float PitchFailureDelay { get; set; }
    public float RollFailureDelay { get; set; }
    public float AltitudeFailureDistance { get; set; }
    public float WindFailureDistance { get; set; }
    public float EngineFailureDistance { get; set; }
    public float FlapsDistance { get; set; }
    public float GearDistance { get; set; }
    public float PathFailureDistance { get; set; }
    public int TriggerTimes { get; set; }
    public float WindDirection { get; set; }
    public float EngineTorqueDirection { get; set; }
    public float WindMagnitudeMax { get; set; }
    public float TurbulenceMagnitudeMax { get; set; }

    public DifficultyLevelSet DifficultyLevelSet { get; set; }

    public bool IsExtraMission { get; set; }
    public int RandomTextureIndex { get; set; }

    public bool IsDebug { get; set; }
}

public class DamageConfigs : RatingConfigs
{
    public const string GearFailureKey = "CockpitAlertGearFailure";
    public const string EngineFailureKey = "CockpitAlertEngineFailure";
    public const string FlapsFailureKey = "CockpitAlertFlapsFailure";
    public const string AltitudeFailureKey = "CockpitAlertAltitudeFailure";
    public const string WindFailureKey = "CockpitAlertWindFailure";
    public const string PitchFailureKey = "CockpitAlertPitchFailure";
    public const string RollFailureKey = "CockpitAlertRollFailure";
    public const string PathFailureKey = "CockpitAlertPathFailure";

    /// <summary>
    /// Boolean flags switch a failure on directly. Engine and path failures have no flag and count
    /// as on through their Range values, as GetRandomDamageKey shows.
    /// </summary>
    public bool Gear { get; set; }
    public LicenseSet LicenseSet { get; set; }
    public float EngineTorqueAngleRangeMin { get; set; }
    public float EngineTorqueAngleRangeMax { get; set; }
    public float EngineTorqueCooldownRangeMin { get; set; }
    public float EngineTorqueCooldownRangeMax { get; set; }
    public bool Flaps { get; set; }
    public bool AltitudeIndicator { get; set; }
    public bool WindIndicator { get; set; }
    public bool PitchDisplay { get; set; }
    public bool RollDisplay { get; set; }
    public int PathTriggerRangeMin { get; set; }
    public int PathTriggerRangeMax { get; set; }
    public float PathDurationRangeMin { get; set; }
    public float PathDurationRangeMax { get; set; }

    /// <summary>
    /// Builds a fresh list of the keys whose failures are enabled, then returns one of them at
    /// random with equal chance. The order of the Add calls only decides which index maps to which
    /// key, not the odds.
    /// </summary>
    public string GetRandomDamageKey()
    {
        var ruleKeys = new List<string>();
        if (Gear) ruleKeys.Add(GearFailureKey);
        // Engine failure counts as enabled when either angle bound is above zero. With both at
        // zero or below, for example Min -5 and Max 0, it is left out.
        if (EngineTorqueAngleRangeMax > 0f || EngineTorqueAngleRangeMin > 0f) ruleKeys.Add(EngineFailureKey);
        if (Flaps) ruleKeys.Add(FlapsFailureKey);
        if (AltitudeIndicator) ruleKeys.Add(AltitudeFailureKey);
        if (WindIndicator) ruleKeys.Add(WindFailureKey);
        if (PitchDisplay) ruleKeys.Add(PitchFailureKey);
        if (RollDisplay) ruleKeys.Add(RollFailureKey);
        // Path failure uses the same rule on its integer trigger bounds, so Min 0 and Max 3
        // enables it and Min 0 and Max 0 does not.
        if (PathTriggerRangeMax > 0 || PathTriggerRangeMin > 0) ruleKeys.Add(PathFailureKey);

        var count = ruleKeys.Count;
        // The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
        // count-1. With only Gear and Flaps on, the list is [Gear, Flaps] and each comes back
        // about half the time. With no failure enabled, the empty string is returned instead of
        // indexing an empty list.
        return count == 0 ? string.Empty : ruleKeys[Random.Range(0, count)];
    }
}

public class ScenarioConfigs
{
    public string Name { get; set; }
    public string AirstripName { get; set; }
    public string GlidepathName { get; set; }
    /// <summary>
    /// These two ratings are separate ints and are not tied to RatingConfigs.Rating.
    /// </summary>
    public int AirstripRating { get; set; }
    public int GlidepathRating { get; set; }
}

/// <summary>
/// Its damage and weather fields repeat those of DamageConfigs and WeatherConfigs by name and type.
/// It derives from neither, has no Rating, and nothing in this file copies values between them.
/// </summary>
public class LicenseMissionConfigs
{
    public LicenseSet LicenseSet { get; set; }
    public string ScenarioName { get; set; }
    public string AirstripName { get; set; }
    public string GlidepathName { get; set; }

    // Damage
    public bool Gear { get; set; }
    public float EngineTorqueAngleRangeMin { get; set; }
    public float EngineTorqueAngleRangeMax { get; set; }
    public float EngineTorqueCooldownRangeMin { get; set; }
    public float EngineTorqueCooldownRangeMax { get; set; }
    public bool Flaps { get; set; }
    public bool AltitudeIndicator { get; set; }
    public bool WindIndicator { get; set; }
    public bool PitchDisplay { get; set; }
    public bool RollDisplay { get; set; }
    public int PathTriggerRangeMin { get; set; }
    public int PathTriggerRangeMax { get; set; }
    public float PathDurationRangeMin { get; set; }
    public float PathDurationRangeMax { get; set; }

    // Weather
    public float WindZoneTopRangeMin { get; set; }
    public float WindZoneTopRangeMax { get; set; }
    public float WindZoneBottomRangeMin { get; set; }
    public float WindZoneBottomRangeMax { get; set; }
    public float WindIntensityRangeMin { get; set; }
    public float WindIntensityRangeMax { get; set; }
    public float TurbulenceDelayRangeMin { get; set; }
    public float TurbulenceDelayRangeMax { get; set; }
    public float TurbulenceDurationRangeMin { get; set; }
    public float TurbulenceDurationRangeMax { get; set; }
    public float TurbulenceIntensityRangeMin { get; set; }
    public float TurbulenceIntensityRangeMax { get; set; }
    public SkySet SkySet { get; set; }
    public string WeatherIconSetName { get; set; }
    public float FogDensityRangeMin { get; set; }
    public float FogDensityRangeMax { get; set; }
    public float FogStartDistanceRangeMin { get; set; }
    public float FogStartDistanceRangeMax { get; set; }
    public float FogEndDistanceRangeMin { get; set; }
    public float FogEndDistanceRangeMax { get; set; }
    /// <summary>
    /// Color is a struct, so an unset FogColor is (0,0,0,0), transparent black.
    /// </summary>
    public Color FogColor { get; set; }
    public float RainIntensityRangeMin { get; set; }
    public float RainIntensityRangeMax { get; set; }
    public DaytimeSet DaytimeSet { get; set; }
}

/// <summary>
/// Has the weather fields of LicenseMissionConfigs plus WeatherTagSet, and inherits Rating.
/// </summary>
public class WeatherConfigs : RatingConfigs
{
    public LicenseSet LicenseSet { get; set; }
    /// <summary>
    /// Each Min/Max pair is stored as given, and nothing in this file checks that Min does not
    /// exceed Max.
    /// </summary>
    public float WindZoneTopRangeMin { get; set; }
    public float WindZoneTopRangeMax { get; set; }
    public float WindZoneBottomRangeMin { get; set; }
    public float WindZoneBottomRangeMax { get; set; }
    public float WindIntensityRangeMin { get; set; }
    public float WindIntensityRangeMax { get; set; }
    public float TurbulenceDelayRangeMin { get; set; }
    public float TurbulenceDelayRangeMax { get; set; }
    public float TurbulenceDurationRangeMin { get; set; }
    public float TurbulenceDurationRangeMax { get; set; }
    public float TurbulenceIntensityRangeMin { get; set; }
    public float TurbulenceIntensityRangeMax { get; set; }
    public SkySet SkySet { get; set; }
    public string WeatherIconSetName { get; set; }
    public float FogDensityRangeMin { get; set; }
    public float FogDensityRangeMax { get; set; }
    public float FogStartDistanceRangeMin { get; set; }
    public float FogStartDistanceRangeMax { get; set; }
    public float FogEndDistanceRangeMin { get; set; }
    public float FogEndDistanceRangeMax { get; set; }
    public Color FogColor { get; set; }
    public float RainIntensityRangeMin { get; set; }
    public float RainIntensityRangeMax { get; set; }
    public DaytimeSet DaytimeSet { get; set; }
    public WeatherTagSet WeatherTagSet { get; set; }
}

/// <summary>
/// This class and the failure and weather classes after it hold one value per setting rather than a
/// Min/Max pair. Each declares Rating itself instead of inheriting RatingConfigs.
/// </summary>
public class GearFailureConfigs
{
    public float LookAtDamping { get; set; }
    public float LookAtDelay { get; set; }
    public int Rating { get; set; }
}

public class EngineFailureConfigs
{
    public float TorqueMultiplier { get; set; }
    public float TorqueCooldown { get; set; }
    public int Rating { get; set; }
}

public class FlapsFailureConfigs
{
    public int Rating { get; set; }
}

public class TurbulenceConfigs
{
    public float Delay { get; set; }
    public float Duration { get; set; }
    public float Intensity { get; set; }
    public int Rating { get; set; }
}

public class WindConfigs
{
    public float ZoneTop { get; set; }
    public float ZoneBottom { get; set; }
    public float Intensity { get; set; }
    public int Rating { get; set; }
}

public class FogConfigs
{
    public int Rating { get; set; }
}

public class RainConfigs
{
    public int Rating { get; set; }
}

/// <summary>
/// Identifies a glidepath by its own Name alongside a scenario name and an airstrip name, and
/// inherits Rating.
/// </summary>
public class GlidepathConfigs : RatingConfigs
{
    public string ScenarioName { get; set; }
    public string AirstripName { get; set; }
    public string Name { get; set; }
}

/// <summary>
/// Base class whose only member, Rating, is shared by DamageConfigs, WeatherConfigs and
/// GlidepathConfigs.
/// </summary>
public class RatingConfigs
{
    public int Rating { get; set; }
}
