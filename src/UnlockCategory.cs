/// <summary>
/// Unlock state of a pack or license; None means locked.
/// </summary>
public enum UnlockCategory {
    None,
    TemporaryLocked,
    TemporaryUnlocked,
    DemoUnlocked,
    Unlocked,
}
