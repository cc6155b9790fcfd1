/// <summary>
/// A member of the main role's guild: data id, name, level, hero type and combat score.
/// </summary>
public class stGuildMemberData
{
    public long m_iDataId;
    public string m_iName = string.Empty;
    public int m_iLevel;
    public int m_iType;
    public int m_iZhanLi;
}
