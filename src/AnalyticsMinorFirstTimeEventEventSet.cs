/// <summary>
/// Lists the one-off first-time actions logged as analytics events, with None first.
/// </summary>
public enum AnalyticsMinorFirstTimeEventEventSet {
    None,
    Calibrate,
    BuyLicense,
    BuyScenery,
    BuyRecharge,
    ReplayShare,
    PerfectLanding,
    PushConfirm,
}
