using System;

using UnityEngine;

/*
 * Defines a localized key for a driver class
 */
[Serializable]
public class DriverClassLocalizationSet
{
    /// <summary>
    /// Maps a driver class to its localization key.
    /// </summary>
    public DriverClassSet driverClassSet = DriverClassSet.None;
    public string driverClassKey = string.Empty;
}
