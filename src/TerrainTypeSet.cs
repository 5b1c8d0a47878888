/// <summary>
/// Ground type of an airstrip.
/// </summary>
public enum TerrainTypeSet {
    Asphalt,
    Dirt,
    Water,
}
