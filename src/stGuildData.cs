/// <summary>
/// A guild: id, name, level and banner (flag 0-3) as the guild list shows it; the main role's own
/// guild also has its leader, members, declaration, notice and the main role's contribution.
/// </summary>
public class stGuildData
{
    public int m_iDataId;
    public string m_iStrName = string.Empty;
    public int m_iLvl;
    public int m_iFlag;
    public string m_strHuiZhang = string.Empty;
    public int m_iMemberNum;
    public int m_iMaxMemberNum;
    public string m_strXuanYan = string.Empty;
    public string m_strGongGao = string.Empty;
    public int m_iJuanXian;
}
