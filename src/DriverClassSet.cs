/// <summary>
/// Pilot ranks; Novice..SuperHero are 1..6.
/// </summary>
public enum DriverClassSet {
    None,
    Novice,
    RegionalPilot,
    NationalPilot,
    Captain,
    Hero,
    SuperHero,
}
