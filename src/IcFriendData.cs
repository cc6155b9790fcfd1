/// <summary>
/// A friend, a black-listed player or a player found by a search: who, level, hero type, combat
/// score, the line they are on (0 offline) and the relation (2 black list).
/// </summary>
public class IcFriendData
{
    public int m_iDataId;
    public string m_strName = string.Empty;
    public int m_iLevel;
    public int m_iTypeId;
    public int m_iZhanLi;
    public int m_iLine;
    public int m_iState;

    /// <summary>
    /// Data id (int, 0 or less ends a list), name, level and hero type (shorts), combat score
    /// (int) and line (byte); with bState the relation (byte) follows.
    /// </summary>
    public bool ReadCmd(CG_CmdPacket pPacket, bool bState)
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
        m_strName = pPacket.ReadString();
        m_iLevel = pPacket.ReadShort();
        m_iTypeId = pPacket.ReadShort();
        m_iZhanLi = pPacket.ReadInt();
        m_iLine = pPacket.ReadSByte();
        if (bState)
        {
            m_iState = pPacket.ReadSByte();
        }
        return true;
    }
}
