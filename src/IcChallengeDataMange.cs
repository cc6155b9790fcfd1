using System.Collections.Generic;

/// <summary>
/// The challenge (single fight) mode: which of the player's servants have fallen in the current
/// challenge, the choice of the next one, and the server's challenge replies.
/// </summary>
public class IcChallengeDataMange
{
    /// <summary>
    /// Data ids of the servants that died in the current challenge.
    /// </summary>
    private List<int> m_deadRoles = new List<int>();

    /// <summary>
    /// Whether the next fighter is chosen automatically.
    /// </summary>
    private bool m_bAutoSelect = false;

    /// <summary>
    /// The player's servants still standing in this challenge, strongest first.
    /// </summary>
    public List<IcRole> GetServantListByZhanLi()
    {
        List<IcRole> list = CGameWorld.MainRole().GetServantListByMDateId(false, false);
        list.RemoveAll(role => role == null || m_deadRoles.Contains(role.m_iDataId));
        list.Sort((a, b) => b.GetZhanLi().CompareTo(a.GetZhanLi()));
        return list;
    }

    public void OnBattleRoleDead(int iDataId)
    {
        if (!m_deadRoles.Contains(iDataId))
        {
            m_deadRoles.Add(iDataId);
        }
    }

    /// <summary>
    /// Stops choosing the next fighter automatically.
    /// </summary>
    public void EndAutoSelect()
    {
        m_bAutoSelect = false;
    }

    /// <summary>
    /// Sends the servant chosen to fight next.
    /// </summary>
    public void SendSelectRole(int iDataId)
    {
        throw new System.NotImplementedException();
    }

    public bool ReadCmd(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }
}
