/// <summary>
/// Time of day of a mission.
/// </summary>
public enum DaytimeSet {
    Day,
    Night,
}
