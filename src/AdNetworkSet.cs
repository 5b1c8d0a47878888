/// <summary>
/// Lists the selectable ad networks, with none as the default zero value.
/// </summary>
public enum AdNetworkSet {
    none,
    mopub,
}
