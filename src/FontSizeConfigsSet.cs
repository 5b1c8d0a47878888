/*
 * Serializable pair that maps one FontSizeSet value to a point size in fontSizeValue, so it can be
 * edited as a list entry in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class FontSizeConfigsSet
{
    #region Public Variables

    public FontSizeSet fontSizeSet;

    public int fontSizeValue;

    #endregion

}
