/// <summary>
/// A guild in the guild list: id, name, level and flag.
/// </summary>
public class stGuildData
{
    public int m_iDataId;
    public string m_iStrName = string.Empty;
    public int m_iLvl;
    public int m_iFlag;
}
