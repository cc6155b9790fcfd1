using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Challenge screen of the activity panel: the plunder list and the rune pieces.
/// </summary>
public class IcActivityTiaoZhanUI : MonoBehaviour
{
    /// <summary>
    /// One button per rune of the first page (lueduo table): plunder it.
    /// </summary>
    [SerializeField] private GameObject[] m_runeButtons;
    [SerializeField] private UILabel m_lueDuoList;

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
    /// The plunder targets came: five of them are shown.
    /// </summary>
    public void UpdateLueDuoList()
    {
        if (m_lueDuoList == null)
        {
            return;
        }
        StringBuilder sb = new StringBuilder();
        foreach (stPlunderInfo pInfo in CGameWorld.GetArenaDataManage().GetRandPlunderList())
        {
            if (sb.Length > 0)
            {
                sb.Append('\n');
            }
            sb.AppendFormat("{0} {1} {2}", pInfo.m_szName, string.Format(Language.Get("LvlFormat"), pInfo.m_iLvl), pInfo.m_iZhanLi);
        }
        m_lueDuoList.text = sb.Length > 0 ? sb.ToString() : Language.Get("TextNoLueDuoTarget");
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
