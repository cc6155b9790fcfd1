using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hero trial screen of the activity panel. SetBaseInfo picks the trial: 0 the physical
/// trial, 1 the magic trial. Heroes chosen for the fight are kept in order.
/// </summary>
public class IcActivityHeroUI : MonoBehaviour
{
    private int m_iType = 0;
    private List<IcRole> m_fightRoles = new List<IcRole>();

    public void SetBaseInfo(int iType)
    {
        m_iType = iType;
        m_fightRoles.Clear();
    }

    public void AddRoleToFightList(IcRole pRole)
    {
        if (pRole != null && !m_fightRoles.Contains(pRole))
        {
            m_fightRoles.Add(pRole);
        }
    }
}
