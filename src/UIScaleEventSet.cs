/// <summary>
/// Flight events that rescale the HUD.
/// </summary>
public enum UIScaleEventSet {
    FlapsOut,
    GroundReached,
}
