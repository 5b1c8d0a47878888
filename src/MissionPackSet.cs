/// <summary>
/// Mission packs (sceneries); None means no pack.
/// </summary>
public enum MissionPackSet {
    None,
    SanFrancisco,
    Thailand,
}
