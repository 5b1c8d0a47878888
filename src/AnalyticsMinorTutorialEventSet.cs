/// <summary>
/// Tutorial analytics events.
/// </summary>
public enum AnalyticsMinorTutorialEventSet {
    None,
    Opened,
    Welcome,
    Pitch,
    Roll,
    Play,
    LicenseE,
    StartFlight,
    Results1,
    Results2,
    Congrats,
}
