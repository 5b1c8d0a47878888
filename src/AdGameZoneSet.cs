/// <summary>
/// Lists the ad placements a game flow can request, with None as zero.
/// </summary>
public enum AdGameZoneSet {
    None,
    TestInterstitial,
    TestVideoReward,

    LoadingFront,
    LoadingBack,

    Recharge,

    LoadingRetry,
}
