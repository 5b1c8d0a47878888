/// <summary>
/// Measurement units, stored as int in prefs.
/// </summary>
public enum MeasurementUnits {
    KMH,
    M,
    MPH,
    KN,
    FT,
}
