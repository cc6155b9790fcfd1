/*
 * Shows every tower award as a list cloned from the template and rebuilt on each UpdateInfo call.
 * Its entries pass false to UpdateInfo, where the award window passes true.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 竞技塔显示界面
/// </summary>
public class IcArenaTowerLook : MonoBehaviour {

    [SerializeField] private GameObject m_buttonClose;
    [SerializeField] private GameObject m_items;
    [SerializeField] private GameObject m_templateItem;

    void Start()
    {
        UIEventListener.Get(m_buttonClose).onClick = OnClickClose;
    }

    public void UpdateInfo()
    {
        Clear();
        List<stArenaTowerAward> awards = CGameWorld.GetItemManager().m_allArenaTowerAward;
        for(int i=0;i<awards.Count;i++)
        {
            IcArenaAwardLookItem item = CUtil.AddChild(m_items, m_templateItem).GetComponent<IcArenaAwardLookItem>();
            if (null != item)
            {
                item.UpdateInfo(awards[i], false);
            }

        }
        // Called after the loop so that the grid lays out all the added entries at once.
        m_items.GetComponent<UIGrid>().Reposition();
    }

    void Clear()
    {
        CUtil.DeleteAllChildren(m_items);
    }

    void OnClickClose(GameObject go)
    {
        this.gameObject.SetActive(false);
    }
}
