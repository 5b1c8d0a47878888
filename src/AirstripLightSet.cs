/// <summary>
/// Lists the kinds of airstrip light, grouped by ground, middle and tall heights.
/// </summary>
public enum AirstripLightSet {
    None,

    GroundRedLight,
    GroundYellowLight,
    GroundGreenLight,

    MiddleYellowLight,

    TallYellowLight,
    TallRedLight,
}
