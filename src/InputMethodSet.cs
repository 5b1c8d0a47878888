/// <summary>
/// Input sources; None means unset.
/// </summary>
public enum InputMethodSet {
    None,
    UI,
    Acceleration,
    Keyboard,
    Gamepad,
}
