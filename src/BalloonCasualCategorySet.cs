/// <summary>
/// Mood of a casual passenger balloon.
/// </summary>
public enum BalloonCasualCategorySet {
    Generic,
    Unhappy,
    Angry,
}
