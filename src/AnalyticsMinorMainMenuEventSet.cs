/// <summary>
/// Lists the main menu actions logged as analytics events, with None first.
/// </summary>
public enum AnalyticsMinorMainMenuEventSet {
    None,
    Start,
    Options,
    SoundOn,
    SoundOff,
    Leaderboards,
    Achievements,
    Config
}
