/// <summary>
/// Where an interstitial ad is shown around a scene change, in lowercase.
/// </summary>
public enum InterstitialPlacementSet {
    front,
    back,
    both,
}
