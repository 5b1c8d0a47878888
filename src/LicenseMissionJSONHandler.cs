using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the license exam missions, one a license, out of Resources/Mission/LicenseMissions (a JSON
/// array of LicenseMissionConfigs).
/// </summary>
public class LicenseMissionJSONHandler
{
    private const string LicenseMissionsPath = "Mission/LicenseMissions";

    private List<LicenseMissionConfigs> licenseMissions;
    private bool licenseMissionsCreated = false;

    public List<LicenseMissionConfigs> LicenseMissions
    {
        get { return licenseMissions; }
    }

    public bool LicenseMissionsCreated
    {
        get { return licenseMissionsCreated; }
    }

    public IEnumerator LoadLicenseMissions()
    {
        string json = Resources.Load<TextAsset>(LicenseMissionsPath).text;
        yield return null;
        licenseMissions = MissionGenericGameplayJSONHandler.DecodeConfigs<LicenseMissionConfigs>(json);
        licenseMissionsCreated = true;
    }
}
