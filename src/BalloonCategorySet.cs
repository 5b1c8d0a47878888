/// <summary>
/// Passenger balloon categories.
/// </summary>
public enum BalloonCategorySet {
    Casual,
    Disaster,
    Saved,
}
