/// <summary>
/// Weather icons, parsed by name from WeatherConfigs.WeatherIconSetName.
/// </summary>
public enum WeatherIconSet {
    Sun,
    Rain,
}
