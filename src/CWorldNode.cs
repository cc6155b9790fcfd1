/// <summary>
/// A land node on the world map, found by its land id.
/// </summary>
public class CWorldNode
{
    public int id;
    public string name = string.Empty;
}
