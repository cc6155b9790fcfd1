using System.Collections.Generic;

/// <summary>
/// Team invitations received and not yet answered, oldest first.
/// </summary>
public class IcTeamInvit
{
    List<IcInvitData> m_oInvits = new List<IcInvitData>();

    /// <summary>
    /// A new invitation from a friend replaces the friend's earlier one.
    /// </summary>
    public void AddInvit(int iFriendId, int iFightId, CBigBossBaseInfo pInfo)
    {
        m_oInvits.RemoveAll(p => p.m_iFriendId == iFriendId);
        IcInvitData pData = new IcInvitData();
        pData.m_iFriendId = iFriendId;
        pData.m_iFightId = iFightId;
        pData.m_pInfo = pInfo;
        m_oInvits.Add(pData);
    }

    /// <summary>
    /// The invitation to answer next, or null.
    /// </summary>
    public IcInvitData GetInvitData()
    {
        return m_oInvits.Count > 0 ? m_oInvits[0] : null;
    }

    /// <summary>
    /// Drops the invitation just answered.
    /// </summary>
    public void RemoveInvit()
    {
        if (m_oInvits.Count > 0)
        {
            m_oInvits.RemoveAt(0);
        }
    }
}
