using UnityEngine;


[System.Serializable]
public class MeasurementUnitsConfig
{
    /// <summary>
    /// Distance measurement unit.
    /// </summary>
    public MeasurementUnits MeasurementUnit;
    /// <summary>
    /// Localization key.
    /// </summary>
    public string LocalizationKey;

    /// <summary>
    /// Ratio with default (Meters) unit.
    /// </summary>
    public float RatioWithDefaultUnit;
}
