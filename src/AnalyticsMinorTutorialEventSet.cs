/// <summary>
/// Tutorial analytics events.
/// </summary>
public enum AnalyticsMinorTutorialEventSet {
    None,
    LicenseE,
    StartFlight,
    Results1,
    Results2,
    Congrats,
}
