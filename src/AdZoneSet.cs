/// <summary>
/// Lists the ad zones that can be shown, with None as zero.
/// </summary>
public enum AdZoneSet {
    None,
    TestInterstitial,
    TestVideoReward,

    InterstitialFront,
    InterstitialBack,

    VideoReward,
    VideoRetry,
}
