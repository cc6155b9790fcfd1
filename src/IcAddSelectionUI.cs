using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup for adding to a selection (e.g. more purchase tries); registered with IcCommonUIManager while open.
/// </summary>
public class IcAddSelectionUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_list = null;

    [SerializeField]
    private GameObject m_template = null;

    void Awake()
    {
        IcCommonUIManager.Instance.AddSelectionUI = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.AddSelectionUI == this)
        {
            IcCommonUIManager.Instance.AddSelectionUI = null;
        }
    }

    /// <summary>
    /// Rebuilds the choice of the bag's use items (stamina, money, experience... EIS_USE_EXP to
    /// EIS_USE_FENGMOSHI) after one was used.
    /// </summary>
    public void RefreshInfo()
    {
        if (m_list == null || m_template == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_list);
        CIsContainer pBag = ((CBaseCreature)CGameWorld.MainRole()).GetBackPack();
        List<CIsObject> items = new List<CIsObject>();
        for (EIsType eType = EIsType.EIS_USE_EXP; eType <= EIsType.EIS_USE_FENGMOSHI; eType++)
        {
            items.AddRange(pBag.GetItemByIsType(eType, false));
        }
        for (int i = 0; i < items.Count; i++)
        {
            CIsObject pObj = items[i];
            IcSlot slot = CUtil.AddChild(m_list, m_template).GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = pObj;
            }
        }
    }
}
