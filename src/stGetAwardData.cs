using System.Collections.Generic;

/// <summary>
/// Awards handed out after a fight: (award type or item id, count) pairs.
/// </summary>
public class stGetAwardData
{
    public List<stItemInfo> m_iItems = new List<stItemInfo>();

    /// <summary>
    /// A byte count, then per award its id and count (ints).
    /// </summary>
    public bool ReceInfo(CG_CmdPacket pPacket)
    {
        m_iItems.Clear();
        if (pPacket == null)
        {
            return false;
        }
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            int iId = pPacket.ReadInt();
            int iNum = pPacket.ReadInt();
            m_iItems.Add(new stItemInfo(iId, iNum));
        }
        return true;
    }
}
