/// <summary>
/// Unlock scenery analytics events; None means unset.
/// </summary>
public enum AnalyticsMinorUnlockSceneryEventSet {
    None,
    AllPopup,
}
