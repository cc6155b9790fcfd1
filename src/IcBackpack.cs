/*
 * Gathers the main role's backpack items of the new-equipment and ShiPin types, filters them by
 * quality, and can lay a given list out as rows in a grid. ShowItem clears the grid, then adds one
 * row per item from the m_itemChild template under m_itemsParent.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The backpack grid used to pick equipment by quality.
/// </summary>
public class IcBackpack : MonoBehaviour
{
    [SerializeField]
    private GameObject m_itemsParent = null;
    [SerializeField]
    private GameObject m_itemChild = null;

    /// <summary>
    /// Equipment in the backpack of that quality; with bUpTo of that quality or lower. EIS_Max
    /// takes all.
    /// </summary>
    public List<CIsObject> GetItemByQuality(EIsQuality eQuality, bool bUpTo)
    {
        // The ShiPin items are appended to this same list, after the equipment.
        List<CIsObject> equips = CGameWorld.MainRole().GetBackPack().GetItemByTheseType(null, CItemDefine.NewEquipType);
        equips.AddRange(CGameWorld.MainRole().GetBackPack().GetItemByTheseType(null, CItemDefine.ShiPinType));
        if (eQuality == EIsQuality.EIS_Max)
        {
            return equips;
        }
        // bUpTo compares qualities by their enum order, so it keeps this quality and every
        // lower-valued one.
        return equips.FindAll(p => bUpTo ? p.m_pItem.m_eQLvl <= eQuality : p.m_pItem.m_eQLvl == eQuality);
    }

    public void ShowItem(List<CIsObject> items)
    {
        if (m_itemsParent == null || m_itemChild == null)
        {
            return;
        }
        // Clears the old rows first, so repeated calls replace the rows instead of stacking them.
        CUtil.DeleteAllChildren(m_itemsParent);
        for (int i = 0; i < items.Count; ++i)
        {
            GameObject go = CUtil.AddChild(m_itemsParent, m_itemChild);
            IcEquipItem pItem = go.GetComponent<IcEquipItem>();
            if (pItem != null)
            {
                pItem.UpdateItemInfo(CGameWorld.FightRole(), items[i], false);
            }
        }
        UIGrid grid = m_itemsParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            // Lays out the rows just added.
            grid.Reposition();
        }
    }
}
