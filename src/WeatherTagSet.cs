/// <summary>
/// Weather tags a pack picks its weather from; None means no tag.
/// </summary>
public enum WeatherTagSet {
    None,
    Sun,
    Rain,
}
