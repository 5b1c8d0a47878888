/// <summary>
/// Unlock scenery popup analytics events.
/// </summary>
public enum AnalyticsMinorUnlockSceneryPopupVersionEventSet {
    None,
    View,
    Choose_All,
    Choose_Video,
    Choose_Facebook,
    Choose_ChangeAirport,
    Buy_All,
    Buy_Video,
    Buy_Facebook,
    Exit,
}
