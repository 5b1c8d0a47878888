/// <summary>
/// Store analytics events.
/// </summary>
public enum AnalyticsMinorStoreEventSet {
    None,
    View,
    Choose,
    Buy,
    ViewVideo,
}
