/// <summary>
/// One hero activity task: how often it was done, how often it must be done, the hero fragments
/// it gives and whether they were taken.
/// </summary>
public class stHeroHuoYue
{
    public EHeroHuoYueType m_eType;
    public int m_iNum;
    public int m_iNeedNum;
    public int m_iAwardCount;
    public bool m_bTaken;
}
