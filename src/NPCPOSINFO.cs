/// <summary>
/// Where a task NPC stands: its id, its map and its position in server coordinates.
/// </summary>
public class NPCPOSINFO
{
    public int id;
    public int mapId;
    public int x;
    public int z;
}
