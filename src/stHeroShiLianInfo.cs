/// <summary>
/// One hero trial stage: page type, difficulty, opening level and map.
/// </summary>
public class stHeroShiLianInfo
{
    public int m_iId;
    public int m_iType;
    public int m_iDifficulty;
    public int m_iOpenLvl;
    public int m_iMapId;
}
