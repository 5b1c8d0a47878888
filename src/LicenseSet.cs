/// <summary>
/// Pilot licenses; LicenseA..LicenseE are 1..5, LicenseE being the tutorial license.
/// </summary>
public enum LicenseSet {
    None,
    LicenseA,
    LicenseB,
    LicenseC,
    LicenseD,
    LicenseE,
}
