/// <summary>
/// Skydomes; the debug slider picks Sky01..Sky09 by number.
/// </summary>
public enum SkySet {
    Sky00,
    Sky01,
    Sky02,
    Sky03,
    Sky04,
    Sky05,
    Sky06,
    Sky07,
    Sky08,
    Sky09,
}
