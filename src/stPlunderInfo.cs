/// <summary>
/// A player who can be plundered: data id, name, level, hero type, combat score and position.
/// </summary>
public class stPlunderInfo
{
    public int m_iDataId;
    public string m_szName = string.Empty;
    public int m_iLvl;
    public int m_iTypeId;
    public int m_iZhanLi;
    public int m_iIndex;

    /// <summary>
    /// Data id (int, 0 or less ends the list), name, level and hero type (shorts), combat score
    /// (int) and position (byte).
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
        m_szName = pPacket.ReadString();
        m_iLvl = pPacket.ReadShort();
        m_iTypeId = pPacket.ReadShort();
        m_iZhanLi = pPacket.ReadInt();
        m_iIndex = pPacket.ReadSByte();
        return true;
    }

    /// <summary>
    /// Higher combat score first.
    /// </summary>
    public static int Compare(stPlunderInfo x, stPlunderInfo y)
    {
        return y.m_iZhanLi.CompareTo(x.m_iZhanLi);
    }
}
