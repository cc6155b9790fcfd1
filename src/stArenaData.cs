/// <summary>
/// An arena rival: data id, rank, name, level, hero type and combat score.
/// </summary>
public class stArenaData
{
    public int m_iDataId;
    public int m_iRank;
    public string m_szName = string.Empty;
    public int m_iLevel;
    public int m_iTypeId;
    public int m_iZhanLi;

    /// <summary>
    /// Data id and rank (ints, a data id of 0 or less ends the list), name, level and hero type
    /// (shorts) and combat score (int).
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        m_iDataId = pPacket.ReadInt();
        if (m_iDataId <= 0)
        {
            return false;
        }
        m_iRank = pPacket.ReadInt();
        m_szName = pPacket.ReadString();
        m_iLevel = pPacket.ReadShort();
        m_iTypeId = pPacket.ReadShort();
        m_iZhanLi = pPacket.ReadInt();
        return true;
    }
}
