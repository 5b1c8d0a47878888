/// <summary>
/// Graphics quality; values after Default support dynamic shadows.
/// </summary>
public enum QualitySet {
    Default,
    High,
}
