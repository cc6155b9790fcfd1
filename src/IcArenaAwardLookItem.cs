/*
 * Fills one reward row: the floor range label, then a slot for each nonzero money or courage
 * amount and for each item the item manager finds. bWeek picks the weekly or the daily set of
 * fields. The old slots are deleted first, so calling UpdateInfo again replaces the row.
 */
using UnityEngine;

/// <summary>
/// One row of the arena tower rewards: the floor range and its rewards, the daily ones or,
/// with bWeek, the weekly ones.
/// </summary>
public class IcArenaAwardLookItem : MonoBehaviour
{
    [SerializeField] private UILabel m_rank;
    [SerializeField] private GameObject m_awardParent;
    [SerializeField] private GameObject m_awardSlot;

    public void UpdateInfo(stArenaTowerAward pInfo, bool bWeek)
    {
        if (pInfo == null)
        {
            return;
        }
        if (m_rank != null)
        {
            // Example: a range of 5 to 5 shows "5", and 11 to 20 shows "11-20".
            m_rank.text = pInfo.m_range.Min == pInfo.m_range.Max ? pInfo.m_range.Min.ToString()
                : string.Format("{0}-{1}", pInfo.m_range.Min, pInfo.m_range.Max);
        }

        if (m_awardParent == null || m_awardSlot == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_awardParent);
        AddAward(EAwardType.eAward_Money, bWeek ? pInfo.m_iWeekMoney : pInfo.m_iMoney);
        AddAward(EAwardType.eAward_Courage, bWeek ? pInfo.m_iWeekCourage : pInfo.m_iCourage);
        stItemInfo[] items = bWeek ? pInfo.m_WeekItem : pInfo.m_Item;
        for (int i = 0; i < items.Length; i++)
        {
            CIsItem item = CGameWorld.GetItemManager().Search(items[i].m_iItemId);
            // Item ids the item manager cannot find are skipped without a slot.
            if (item != null)
            {
                IcSlot slot = CUtil.AddChild(m_awardParent, m_awardSlot).GetComponent<IcSlot>();
                slot.ServedObj = item;
                slot.Num = items[i].m_iItemNum;
                slot.Name = item.QualityName;
            }
        }
        UIGrid grid = m_awardParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            // The grid lays out the newly added slots only when Reposition is called.
            grid.Reposition();
        }
    }

    /// <summary>
    /// Hides the floor label (for the row of the current floor).
    /// </summary>
    public void HildLabel()
    {
        if (m_rank != null)
        {
            m_rank.gameObject.SetActive(false);
        }
    }

    private void AddAward(EAwardType eType, int iValue)
    {
        // A zero amount adds no slot, so a row can show fewer awards than it has fields.
        if (iValue != 0)
        {
            IcSlot slot = CUtil.AddChild(m_awardParent, m_awardSlot).GetComponent<IcSlot>();
            slot.SetAwardSlot(eType, iValue, true);
        }
    }
}
