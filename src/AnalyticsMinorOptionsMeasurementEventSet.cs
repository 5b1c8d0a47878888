/// <summary>
/// Lists the measurement options logged as analytics events: speed, altitude and wind.
/// </summary>
public enum AnalyticsMinorOptionsMeasurementEventSet {
    None,
    Speed,
    Altitude,
    Wind
}
