using System;
using System.Collections.Generic;

/*
 * Scenario configuration for weather availability
 */
[Serializable]
public class ScenarioWeatherConfigs
{
    /// <summary>
    /// Weather choices for one mission pack.
    /// </summary>
    public MissionPackSet missionPackSet = MissionPackSet.None;
    public List<WeatherTagConfigs> weatherTagConfigs = new List<WeatherTagConfigs>();
}

/*
 * Weather configuration and chance for being used in a mission
 */
[Serializable]
public class WeatherTagConfigs
{
    public WeatherTagSet weatherTagSet = WeatherTagSet.None;
    /// <summary>
    /// Relative weight among the pack's weather tags, not a percentage.
    /// </summary>
    public float weight = 0f;
}
