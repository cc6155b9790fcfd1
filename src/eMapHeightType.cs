/// <summary>
/// Map height types; raycast, with the value 0, is its one member.
/// </summary>
public enum eMapHeightType
{
    raycast,
}
