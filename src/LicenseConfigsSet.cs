/*
 * Serializable per-license settings: icon names, a passenger range, the unlock cost and icon,
 * aircraft, scene and cockpit names, and departures grouped by mission pack. LicenseConfigsSet
 * pairs a license value with these settings, which start as null.
 */
using System;

using UnityEngine;
using System.Collections.Generic;

/*
 * Defines the additional configs for a given license
 */
[Serializable]
public class LicenseConfigs
{
    public string iconAircraftUnlockedName = string.Empty;
    public string iconAircraftLockedName = string.Empty;
    public int passengersMin = 0;
    public int passengersMax = 0;
    public string iconToUnlock = string.Empty;
    public int poitsToUnlock = 0;
    public string letterKey = string.Empty;
    public string licenseIconName = string.Empty;
    public string aircraftName = string.Empty;
    public string aircraftSceneName = string.Empty;
    public List<LicenseDepartureConfigs> departures = new List<LicenseDepartureConfigs>();
    public string cockpit = string.Empty;
}

/// <summary>
/// Groups departure names under one mission pack; LicenseConfigs holds a list of these groups.
/// </summary>
[Serializable]
public class LicenseDepartureConfigs
{
    public MissionPackSet missionPack = MissionPackSet.None;
    public List<string> departures = new List<string>();
}

[Serializable]
public class LicenseConfigsSet
{
    public LicenseSet licenseSet = LicenseSet.None;
    public LicenseConfigs licenseConfigs = null;
}
