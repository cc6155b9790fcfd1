using UnityEngine;

/// <summary>
/// One row of the arena ranking awards: the rank range and its rewards.
/// </summary>
public class IcArenaAward : MonoBehaviour
{
    [SerializeField] private UILabel m_rank;
    [SerializeField] private GameObject m_awardParent;
    [SerializeField] private GameObject m_awardSlot;

    /// <summary>
    /// The rank range as shown, e.g. "3" or "11-20".
    /// </summary>
    public string StringRank { get; private set; }

    /// <summary>
    /// bMine is set for the player's own row, whose rank is shown by the panel instead.
    /// </summary>
    public void UpdateInfo(stPvpAwardInfo pInfo, bool bMine)
    {
        if (pInfo == null)
        {
            return;
        }
        StringRank = pInfo.m_iRank.Min == pInfo.m_iRank.Max ? pInfo.m_iRank.Min.ToString()
            : string.Format("{0}-{1}", pInfo.m_iRank.Min, pInfo.m_iRank.Max);
        if (m_rank != null)
        {
            m_rank.text = StringRank;
            m_rank.gameObject.SetActive(!bMine);
        }

        if (m_awardParent == null || m_awardSlot == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_awardParent);
        AddAward(EAwardType.eAward_YuanBao, pInfo.m_iVipMoney);
        AddAward(EAwardType.eAward_Money, pInfo.m_iMoney);
        AddAward(EAwardType.eAward_RongYu, pInfo.m_iPvpMoney);
        for (int i = 0; i < pInfo.m_Item.Length; i++)
        {
            CIsItem item = CGameWorld.GetItemManager().Search(pInfo.m_Item[i].m_iItemId);
            if (item != null)
            {
                IcSlot slot = CUtil.AddChild(m_awardParent, m_awardSlot).GetComponent<IcSlot>();
                slot.ServedObj = item;
                slot.Num = pInfo.m_Item[i].m_iItemNum;
            }
        }
        UIGrid grid = m_awardParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    private void AddAward(EAwardType eType, int iValue)
    {
        if (iValue != 0)
        {
            IcSlot slot = CUtil.AddChild(m_awardParent, m_awardSlot).GetComponent<IcSlot>();
            slot.SetAwardSlot(eType, iValue, true);
        }
    }
}
