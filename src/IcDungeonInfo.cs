/// <summary>
/// Plain data record for a dungeon: id, texts, map position and map ids.
/// </summary>
public class IcDungeonInfo
{
    public int id;
    public string name;
    public string description;
    public float posX;
    public float posY;
    public int[] maps = new int[3];

}
