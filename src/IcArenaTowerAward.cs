/*
 * Fills the tower award window. UpdateInfo clears old entries, then, for a floor from 1 to
 * MAX_ARENA_TOWER_COUNT, shows the floor label, that floor's award and one entry for each award in
 * the item manager's list, each cloned from the template.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 竞技塔奖励界面
/// </summary>
public class IcArenaTowerAward : MonoBehaviour
{
    [SerializeField] private GameObject m_buttonClose;
    [SerializeField] private UILabel m_nowRank;
    [SerializeField] private GameObject m_nowAward;
    [SerializeField] private GameObject m_Items;
    [SerializeField] private GameObject m_templateItem;

    void Start()
    {
        UIEventListener.Get(m_buttonClose).onClick = OnClickClose;
    }

    void OnClickClose(GameObject go)
    {
        this.gameObject.SetActive(false);
    }

    public void UpdateInfo(int iNowCeng)
    {
        Clear();
        // An out-of-range floor leaves the window cleared, with an empty label and no entries.
        if (iNowCeng < 1 || iNowCeng > IcArenaTower.MAX_ARENA_TOWER_COUNT)
        {
            return;
        }
        m_nowRank.text = string.Format(Language.Get("FormatNowArenaTowerCeng"), iNowCeng);
        stArenaTowerAward awardItem = CGameWorld.GetItemManager().GetArenaTowerAwardByRank(iNowCeng);
        if (null != awardItem)
        {
            // Only the current-floor entry has HildLabel called on it.
            IcArenaAwardLookItem item = CUtil.AddChild(m_nowAward, m_templateItem).GetComponent<IcArenaAwardLookItem>();
            if (null != item)
            {
                item.UpdateInfo(awardItem, true);
                item.HildLabel();
            }
        }

        List<stArenaTowerAward> awards = CGameWorld.GetItemManager().m_allArenaTowerAward;
        for (int i = 0; i < awards.Count; i++)
        {
            IcArenaAwardLookItem item = CUtil.AddChild(m_Items, m_templateItem).GetComponent<IcArenaAwardLookItem>();
            if (null != item)
            {
                item.UpdateInfo(awards[i], true);
            }
        }
        // Repositioned after all children are added so that the grid lays out the new entries.
        m_Items.GetComponent<UIGrid>().Reposition();
    }

    void Clear()
    {
        m_nowRank.text = string.Empty;
        CUtil.DeleteAllChildren(m_nowAward);
        CUtil.DeleteAllChildren(m_Items);
    }
}
