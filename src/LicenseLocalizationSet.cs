using System;

using UnityEngine;

/*
 * Defines a localized key for a given license
 */
[Serializable] 
public class LicenseLocalizationSet 
{
    /// <summary>
    /// Maps a licence to the localization key of its letter.
    /// </summary>
    public LicenseSet LicenseSet = LicenseSet.None;
    public string letterKey = string.Empty;
}
