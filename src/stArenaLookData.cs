/// <summary>
/// A player looked at from the arena or the rankings: who, guild, level, hero type, rank, wins,
/// combat score and the three fighting heroes.
/// </summary>
public class stArenaLookData
{
    public int m_iDataId;
    public string m_szName = string.Empty;
    public string m_szGuildName = string.Empty;
    public int m_iLevel;
    public int m_iTypeId;
    public int m_iRank;
    public int m_iWinNum;
    public int m_iZhanLi;
    public CBaseCreature[] m_oServant = new CBaseCreature[CFormation.MAX_POS_NUM];

    /// <summary>
    /// Data id (int), name, guild name, level and hero type (shorts), rank, wins and combat score
    /// (ints), then per formation position a hero type (short, 0 for empty) followed by that
    /// hero's look record.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        m_iDataId = pPacket.ReadInt();
        m_szName = pPacket.ReadString();
        m_szGuildName = pPacket.ReadString();
        m_iLevel = pPacket.ReadShort();
        m_iTypeId = pPacket.ReadShort();
        m_iRank = pPacket.ReadInt();
        m_iWinNum = pPacket.ReadInt();
        m_iZhanLi = pPacket.ReadInt();
        for (int i = 0; i < m_oServant.Length; ++i)
        {
            m_oServant[i] = null;
            int iTypeId = pPacket.ReadShort();
            if (iTypeId < 1)
            {
                continue;
            }
            CBaseCreature pServant = new CBaseCreature();
            if (!pServant.Init(iTypeId))
            {
                return false;
            }
            pServant.InitContainer(false);
            if (!pServant.ReadLookItem(pPacket))
            {
                return false;
            }
            m_oServant[i] = pServant;
        }
        return true;
    }
}
