/// <summary>
/// Options menu analytics events.
/// </summary>
public enum AnalyticsMinorOptionsEventSet {
    None,
    AutopilotEnabled,
    AutopilotDisabled,
    CalibrateSave,
    CalibrateExit,
    Measurement,
    Restore,
}
