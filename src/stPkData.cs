/// <summary>
/// One entry of the cross-server ranking: rank, server, country, name, combat score and the
/// fighting heroes.
/// </summary>
public class stPkData
{
    /// <summary>
    /// A hero of the entry.
    /// </summary>
    public class stPkJiang
    {
        public int iTypeId;
        public int iLvl;
    }

    public int isMy;
    public int m_iRankIndex;
    public int m_iServerIndex;
    public int m_iGuoJiaServer;
    public string m_iName = string.Empty;
    public int m_iZhanLi;
    public stPkJiang[] m_iPkJiangInfo = new stPkJiang[] { new stPkJiang() };
}
