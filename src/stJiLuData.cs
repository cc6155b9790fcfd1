/// <summary>
/// One arena fight record: when, against whom, won or lost and the rank afterwards.
/// </summary>
public class stJiLuData
{
    public int m_iTime;
    public string m_szName = string.Empty;
    public bool m_bWin;
    public int m_iRank;

    /// <summary>
    /// Time (int), rival name, win flag (byte) and rank (int).
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        m_iTime = pPacket.ReadInt();
        m_szName = pPacket.ReadString();
        m_bWin = pPacket.ReadSByte() != 0;
        m_iRank = pPacket.ReadInt();
        return true;
    }
}
