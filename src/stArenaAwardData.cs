/// <summary>
/// Result of an arena fight: won or lost, the ranks before and after and the awards.
/// </summary>
public class stArenaAwardData : stGetAwardData
{
    public bool m_bWin;
    public int m_iOldRank;
    public int m_iNewRank;

    /// <summary>
    /// Win flag (byte), old and new rank (ints), then the awards.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        m_bWin = pPacket.ReadSByte() != 0;
        m_iOldRank = pPacket.ReadInt();
        m_iNewRank = pPacket.ReadInt();
        return ReceInfo(pPacket);
    }
}
