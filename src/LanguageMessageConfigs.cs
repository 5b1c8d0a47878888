#region Includes
using System;

using UnityEngine;
#endregion

/// <summary>
/// Message configs for specific language.
/// </summary>
[Serializable]
public class LanguageMessageConfigs {
    /// <summary>
    /// Language this config applies to.
    /// </summary>
    public string language;
    /// <summary>
    /// Per-language character factor for message sizing.
    /// </summary>
    public float charFactor;
}
