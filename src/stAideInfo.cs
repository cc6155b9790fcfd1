/// <summary>
/// One game assistant tip: category, name, stars, opening level and text.
/// </summary>
public class stAideInfo
{
    public int m_iId;
    public int m_iCategory;
    public string m_strName;
    public int m_iStar;
    public int m_iOpenLvl;
    public string m_strInfo;
}
