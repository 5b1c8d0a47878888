/// <summary>
/// Quantities whose unit the player chooses.
/// </summary>
public enum MeasurementCategorySet {
    Speed,
    Altitude,
    Wind,
}
