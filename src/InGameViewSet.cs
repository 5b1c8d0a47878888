/// <summary>
/// In-flight camera views, cycled 1..3: Full is the cockpit with the full HUD, Minimal the cockpit with the reduced HUD, External the outside view.
/// </summary>
public enum InGameViewSet {
    None,
    Full,
    Minimal,
    External,
}
