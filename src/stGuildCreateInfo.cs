/// <summary>
/// What the player typed to found a guild: name, declaration and flag.
/// </summary>
public class stGuildCreateInfo
{
    public string strName = string.Empty;
    public string strXuanYan = string.Empty;
    public int iQiZhi;
}
