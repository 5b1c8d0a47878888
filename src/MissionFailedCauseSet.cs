/// <summary>
/// Causes of a failed mission; None means not failed.
/// </summary>
public enum MissionFailedCauseSet {
    None,
    AirplaneCrashed,
    CrashedInFlight,
    CrashedWhileLanding,
    AllPeopleDead,
    AbandonedFlightPath,
    TooFarFromRunway,
    OutOfRunway,
    LandedWithGearsUp,
    DueLandingSpeed,
    DueLandingAccident,
    DuePitchAngle,
    DueRollAngle,
}
