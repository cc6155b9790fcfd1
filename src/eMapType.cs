/// <summary>Kind of a map. 0 is the main city (the chat code tests the map type against 0).</summary>
public enum eMapType
{
    MAP_TYPE_CITY = 0,
    eMapType_dungeon = 1,
    eMapType_dungeon_team = 2,
    WorldMap = 3,
    MAP_LOGIN = 4,
}
