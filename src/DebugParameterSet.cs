/// <summary>
/// Panic system parameters tuned from the debug panel.
/// </summary>
public enum DebugParameterSet {
    UpDown,
    LeftRight,
    JerkFactor,
    TimeToIncrease,
    TimeToCalmDown,
}
