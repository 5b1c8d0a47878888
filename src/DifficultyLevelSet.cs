/// <summary>
/// Mission difficulty; Easy..Hard are 1..3 and Length is the end sentinel.
/// </summary>
public enum DifficultyLevelSet {
    None,
    Easy,
    Normal,
    Hard,
    Length,
}
