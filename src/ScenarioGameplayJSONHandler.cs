/*
 * Loads airstrip and glidepath configs from text assets inside coroutines. Each loader reads its
 * asset, yields one frame, decodes the JSON through
 * MissionGenericGameplayJSONHandler.DecodeConfigs and only then sets its Created flag. Callers
 * check AirstripsCreated or GlidepathsCreated before reading the lists, which stay null until
 * their loader finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the airstrips and glidepaths that missions are built from, out of
/// Resources/Mission/Airstrips and Resources/Mission/Glidepaths (JSON arrays of configs).
/// </summary>
public class ScenarioGameplayJSONHandler
{
    private const string AirstripsPath = "Mission/Airstrips";
    private const string GlidepathsPath = "Mission/Glidepaths";

    private List<AirstripConfigs> airstrips;
    private bool airstripsCreated = false;
    private List<GlidepathConfigs> glidepaths;
    private bool glidepathsCreated = false;

    public List<AirstripConfigs> Airstrips
    {
        get { return airstrips; }
    }

    public bool AirstripsCreated
    {
        get { return airstripsCreated; }
    }

    public List<GlidepathConfigs> Glidepaths
    {
        get { return glidepaths; }
    }

    public bool GlidepathsCreated
    {
        get { return glidepathsCreated; }
    }

    public IEnumerator LoadAirstrips()
    {
        // Resources.Load gives null for a missing asset, so reading .text then throws and the flag
        // never becomes true.
        string json = Resources.Load<TextAsset>(AirstripsPath).text;
        yield return null;
        airstrips = MissionGenericGameplayJSONHandler.DecodeConfigs<AirstripConfigs>(json);
        airstripsCreated = true;
    }

    public IEnumerator LoadGlidepaths()
    {
        string json = Resources.Load<TextAsset>(GlidepathsPath).text;
        yield return null;
        glidepaths = MissionGenericGameplayJSONHandler.DecodeConfigs<GlidepathConfigs>(json);
        glidepathsCreated = true;
    }
}
