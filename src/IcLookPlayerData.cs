using System.Collections.Generic;

/// <summary>
/// The heroes of a player being looked at, first the player's own.
/// </summary>
public class IcLookPlayerData
{
    List<IcRole> m_oRoles = new List<IcRole>();

    public void Clear()
    {
        m_oRoles.Clear();
    }

    public List<IcRole> GetPlayerList()
    {
        return m_oRoles;
    }

    public IcRole GetFirstRole()
    {
        return m_oRoles.Count > 0 ? m_oRoles[0] : null;
    }

    public IcRole FindRole(int iTypeId)
    {
        for (int i = 0; i < m_oRoles.Count; ++i)
        {
            if (m_oRoles[i].GetTypeId() == iTypeId)
            {
                return m_oRoles[i];
            }
        }
        return null;
    }

    /// <summary>
    /// A byte count, then per hero its type (short) and data id (int) followed by its look record
    /// (name, stats, skills, equipment).
    /// </summary>
    public bool LoadData(CG_CmdPacket pPacket)
    {
        Clear();
        if (pPacket == null)
        {
            return false;
        }
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            int iTypeId = pPacket.ReadShort();
            int iDataId = pPacket.ReadInt();
            IcRole pRole = CGameWorld.GetRoleManager().CreateRole(iTypeId, 0, false, true, false);
            if (pRole == null)
            {
                return false;
            }
            pRole.m_iDataId = iDataId;
            if (!pRole.ReadLookItem(pPacket))
            {
                return false;
            }
            m_oRoles.Add(pRole);
        }
        return true;
    }
}
