using UnityEngine;

/// <summary>
/// One row of three hero cells in the expedition hero list.
/// </summary>
public class IcZhuZhanThree : MonoBehaviour
{
    [SerializeField] private IcActivityYuanZhengServantUI[] m_servants = new IcActivityYuanZhengServantUI[3];

    public void ClearYuanZheng()
    {
        HideAll();
    }

    public void ClearZhuZhan()
    {
        HideAll();
    }

    /// <summary>
    /// Shows the hero in cell iIndex, to be picked by a click; bYuanZheng for the expedition list,
    /// else the helper list.
    /// </summary>
    public void UpdateYuanZhengInfo(IcRole pRole, int iIndex, bool bYuanZheng)
    {
        IcActivityYuanZhengServantUI cell = GetYuanZhengServant(iIndex);
        if (cell == null)
        {
            return;
        }
        cell.gameObject.SetActive(true);
        cell.UpdateInfo(pRole, true, iIndex, bYuanZheng);
    }

    public IcActivityYuanZhengServantUI GetYuanZhengServant(int iIndex)
    {
        if (m_servants == null || iIndex < 0 || iIndex >= m_servants.Length)
        {
            return null;
        }
        return m_servants[iIndex];
    }

    private void HideAll()
    {
        for (int i = 0; i < m_servants.Length; i++)
        {
            if (m_servants[i] != null)
            {
                m_servants[i].gameObject.SetActive(false);
            }
        }
    }
}
