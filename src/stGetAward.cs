using System.Collections.Generic;

/// <summary>
/// Awards of one cleared trial floor: (award type, count) pairs.
/// </summary>
public class stGetAward
{
    public List<stItemInfo> m_oAwards = new List<stItemInfo>();

    /// <summary>
    /// A byte count, then per award its type and count (ints).
    /// </summary>
    public bool ReadCmd(CG_CmdPacket pPacket)
    {
        m_oAwards.Clear();
        if (pPacket == null)
        {
            return false;
        }
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            int iType = pPacket.ReadInt();
            int iNum = pPacket.ReadInt();
            m_oAwards.Add(new stItemInfo(iType, iNum));
        }
        return true;
    }

    public void AppendStringBuilder(System.Text.StringBuilder sb)
    {
        for (int i = 0; i < m_oAwards.Count; ++i)
        {
            CItemManager.AppendStringBuilder(sb, m_oAwards[i].m_iItemId, m_oAwards[i].m_iItemNum);
        }
    }
}
