/// <summary>
/// Sceneries menu analytics events.
/// </summary>
public enum AnalyticsMinorSceneriesMenuEventSet {
    None,
    Start,
    Store,
    Pilot,
    Leaderboard,
    More,
    Unlock,
    PopUpSpecialMission,
    PushView,
    WatchReplay,
    Exit,
}
