/// <summary>
/// Mission packs (sceneries) and the bundle of both; None means no pack.
/// </summary>
public enum MissionPackSet {
    None,
    SanFrancisco,
    Thailand,
    Bundle,
}
