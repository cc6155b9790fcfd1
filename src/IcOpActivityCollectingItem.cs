/*
 * Fills one exchange row from a stCollExchangeInfo. Both slot parents are emptied, then one slot
 * is made per needed item and laid out by the parent's UIGrid if it has one, and a single slot
 * shows the item given.
 */
using UnityEngine;

/// <summary>
/// One row of the collect-and-exchange activity: the items to hand in and the item given.
/// </summary>
public class IcOpActivityCollectingItem : MonoBehaviour
{
    [SerializeField] private GameObject m_needParent;
    [SerializeField] private GameObject m_giveParent;
    [SerializeField] private GameObject m_templateSlot;

    public void SetInfo(stCollExchangeInfo pInfo)
    {
        if (pInfo == null || m_templateSlot == null)
        {
            return;
        }
        if (m_needParent != null)
        {
            CUtil.DeleteAllChildren(m_needParent);
            for (int i = 0; i < pInfo.itemInfos.Length; i++)
            {
                if (pInfo.itemInfos[i] != null)
                {
                    // Null entries in itemInfos are skipped.
                    AddSlot(m_needParent, pInfo.itemInfos[i].m_iItemId, pInfo.itemInfos[i].m_iItemNum);
                }
            }
            UIGrid grid = m_needParent.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
        }
        if (m_giveParent != null)
        {
            CUtil.DeleteAllChildren(m_giveParent);
            // The given item is shown with a count of 1.
            AddSlot(m_giveParent, pInfo.iGiveItemId, 1);
        }
    }

    private void AddSlot(GameObject parent, int iItemId, int iNum)
    {
        CIsItem item = CGameWorld.GetItemManager().Search(iItemId);
        if (item == null)
        {
            // Ids not found in the item table get no slot, so the row just shows fewer items.
            return;
        }
        IcSlot slot = CUtil.AddChild(parent, m_templateSlot).GetComponent<IcSlot>();
        slot.ServedObj = item;
        slot.Num = iNum;
        slot.Name = item.QualityName;
    }
}
