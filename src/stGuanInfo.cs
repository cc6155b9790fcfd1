/// <summary>
/// Progress of one stage (guan) for the main role: its best star rating and its win count.
/// </summary>
public class stGuanInfo
{
    public int m_iStar;
    public int m_WinNum;
}
