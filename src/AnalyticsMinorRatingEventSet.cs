/// <summary>
/// Rating popup answers for analytics.
/// </summary>
public enum AnalyticsMinorRatingEventSet {
    None,
    OK,
    Later,
    No,
}
