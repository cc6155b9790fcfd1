using System.Collections.Generic;

/// <summary>
/// The state of each achievement of the main role: 0 under way, 1 reached (award waiting),
/// 2 award taken.
/// </summary>
public class IcChengJiuDataManage
{
    public const int STATE_FINISHED = 1;
    public const int STATE_TAKEN = 2;

    Dictionary<int, int> m_oChengJiuState = new Dictionary<int, int>();

    public bool Initialize()
    {
        ClearAllData();
        return true;
    }

    public void ClearAllData()
    {
        m_oChengJiuState.Clear();
    }

    /// <summary>
    /// Forgets the main role's progress (on leaving the role).
    /// </summary>
    public void ClearRoleChengJiuData()
    {
        m_oChengJiuState.Clear();
    }

    /// <summary>
    /// All achievements: a short count, then per achievement its id (short) and state (byte).
    /// </summary>
    public void ReadAllChengJiuInfo(CG_CmdPacket pPacket)
    {
        m_oChengJiuState.Clear();
        short iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            ReadOneChengJiuInfo(pPacket);
        }
    }

    /// <summary>
    /// One achievement: id (short) and state (byte); after taking an award the state is the taken
    /// one whatever the packet says.
    /// </summary>
    public void ReadOneChengJiuInfo(CG_CmdPacket pPacket, bool bAward = false)
    {
        int iId = pPacket.ReadShort();
        int iState = pPacket.ReadByte();
        m_oChengJiuState[iId] = bAward ? STATE_TAKEN : iState;
    }

    /// <summary>
    /// Some achievement's award waits to be taken.
    /// </summary>
    public bool IsHasFinishedChengJiu()
    {
        return m_oChengJiuState.ContainsValue(STATE_FINISHED);
    }
}
