/// <summary>
/// Glidepath hint colours.
/// </summary>
public enum GlidepathColorSet {
    Green,
    Yellow,
    Red,
}
