/// <summary>
/// Font sizes from extra small to extra large; None means unset.
/// </summary>
public enum FontSizeSet {
    None,
    XS,
    S,
    SM,
    M,
    ML,
    L,
    XL,
}
