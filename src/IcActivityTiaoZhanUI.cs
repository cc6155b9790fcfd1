using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Challenge screen of the activity panel: the plunder list and the rune pieces.
/// </summary>
public class IcActivityTiaoZhanUI : MonoBehaviour
{
    /// <summary>
    /// One button per rune of the first page (lueduo table): plunder it.
    /// </summary>
    [SerializeField] private GameObject[] m_runeButtons;
    /// <summary>
    /// Parent of the target rows (an IcActivityLueDuoItem each, made from m_lueDuoItemTemplate);
    /// m_noTarget says when there is none.
    /// </summary>
    [SerializeField] private GameObject m_lueDuoList;
    [SerializeField] private GameObject m_lueDuoItemTemplate;
    [SerializeField] private UILabel m_noTarget;

    private List<stLueDuoInfo> m_runes = new List<stLueDuoInfo>();

    void Start()
    {
        m_runes = CGameWorld.GetItemManager().GetLueDuoItemListByPage(0);
        if (m_runeButtons != null)
        {
            for (int i = 0; i < m_runeButtons.Length; i++)
            {
                if (m_runeButtons[i] != null)
                {
                    m_runeButtons[i].SetActive(i < m_runes.Count);
                    UIEventListener.Get(m_runeButtons[i]).onClick = OnClickRune;
                }
            }
        }
        UpdateFuWenInfo();
    }

    /// <summary>
    /// The plunder targets came: five of them are shown, a row each with its plunder button.
    /// </summary>
    public void UpdateLueDuoList()
    {
        if (m_lueDuoList == null || m_lueDuoItemTemplate == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_lueDuoList);
        List<stPlunderInfo> targets = CGameWorld.GetArenaDataManage().GetRandPlunderList();
        foreach (stPlunderInfo pInfo in targets)
        {
            GameObject row = CUtil.AddChild(m_lueDuoList, m_lueDuoItemTemplate);
            row.GetComponent<IcActivityLueDuoItem>().UpdateInfo(pInfo, 0);
        }
        if (m_noTarget != null)
        {
            m_noTarget.text = targets.Count > 0 ? string.Empty : Language.Get("TextNoLueDuoTarget");
        }
    }

    /// <summary>
    /// Each rune button shows its rune and the pieces of it the player holds.
    /// </summary>
    public void UpdateFuWenInfo()
    {
        if (m_runeButtons == null)
        {
            return;
        }
        for (int i = 0; i < m_runeButtons.Length && i < m_runes.Count; i++)
        {
            UILabel pLabel = m_runeButtons[i] != null ? m_runeButtons[i].GetComponentInChildren<UILabel>() : null;
            CIsItem pItem = CGameWorld.GetItemManager().Search(m_runes[i].m_iItemId);
            if (pLabel != null && pItem != null)
            {
                pLabel.text = string.Format("{0} ({1})", pItem.Name, CGameWorld.GetDebrisManage().GetDebrisCount(pItem.m_iItemID));
            }
        }
    }

    private void OnClickRune(GameObject go)
    {
        int iIndex = System.Array.IndexOf(m_runeButtons, go);
        if (iIndex >= 0 && iIndex < m_runes.Count)
        {
            CGameWorld.GetArenaDataManage().SendGetPlunderList(m_runes[iIndex].m_iId);
        }
    }
}
