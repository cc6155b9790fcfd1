/// <summary>
/// A member of the main role's guild (or a player asking to join): data id, name, level, hero
/// type, combat score, position (EGuildPowerType) and whether he is online (line, 0 offline).
/// </summary>
public class stGuildMemberData
{
    public long m_iDataId;
    public string m_iName = string.Empty;
    public int m_iLevel;
    public int m_iType;
    public int m_iZhanLi;
    public int m_iZhiWei;
    public int m_iLine;
}
