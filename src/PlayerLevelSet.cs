/// <summary>
/// Player levels by experience; None is outside every range.
/// </summary>
public enum PlayerLevelSet {
    None,
    Level1,
    Level2,
}
