/// <summary>
/// Status of a mission slot on the board; None means unset.
/// </summary>
public enum MissionStatusSet {
    None,
    Empty,
    OnTime,
    Delayed,
    Mayday,
    MaydayOver,
    Landed,
    Completed,
    Failed,
}
