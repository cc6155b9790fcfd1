using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero decompose screen: its list follows the main role's heroes.
/// </summary>
public class IcGetPreParManager : MonoBehaviour
{
    [SerializeField]
    private GameObject m_list = null;

    [SerializeField]
    private GameObject m_templateItem = null;

    [SerializeField]
    private IcFenJieUI m_fenJieUI = null;

    [SerializeField]
    private UILabel m_emptyLabel = null;

    /// <summary>
    /// Rebuilds the hero list after heroes were decomposed or returned.
    /// </summary>
    public void UpdateAllServant()
    {
        if (m_list == null || m_templateItem == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_list);
        if (m_fenJieUI != null)
        {
            m_fenJieUI.Clear();
        }
        // Heroes in the formation cannot be decomposed, so only the others are listed.
        List<IcRole> pList = CGameWorld.MainRole().GetAllServantListNoZhen();
        for (int i = 0; i < pList.Count; i++)
        {
            IcFenJieServantUI pItem = CUtil.AddChild(m_list, m_templateItem).GetComponent<IcFenJieServantUI>();
            if (pItem != null && pList[i] != null)
            {
                pItem.UpdatServantInfo(pList[i], false, m_fenJieUI);
            }
        }
        if (m_emptyLabel != null)
        {
            m_emptyLabel.text = pList.Count == 0 ? Language.Get("TextNoServant") : string.Empty;
        }
    }
}
