/// <summary>
/// Lists the runway types, from big to emergency, with None as zero.
/// </summary>
public enum AirstripTypeSet {
    None,

    RunwayBig,
    RunwayMiddle,
    RunwaySmall,
    RunwayEmergency,
}
