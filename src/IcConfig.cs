/// <summary>
/// Resource paths of fixed game data.
/// </summary>
public static class IcConfig
{
    /// <summary>Setting of the arena tower's add-on map.</summary>
    public const string PathArenaTower = "otherdata/attrres/map/arena_tower";
}
