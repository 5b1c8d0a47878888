/// <summary>
/// Lists the answers recorded for the push prompt event, with None first.
/// </summary>
public enum AnalyticsMinorPushEventSet {
    None,
    OK,
    No
}
