/// <summary>
/// One monster to spawn: its creature type id and its spawn point in server coordinates.
/// </summary>
public class stMonsterData
{
    public int typeId;
    public int x;
    public int z;
}
