using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game helper (aidepanel, the city's xiaozhushou button): a tab for each EAideType, listing
/// the tips of that category from the game_aide table.
/// </summary>
public class IcAidePanel : IcUIPanelInfoManager
{
    [SerializeField] private GameObject[] m_tabs = new GameObject[(int)EAideType.MAX_EAT_NUM];
    [SerializeField] private UIGrid m_grid;
    [SerializeField] private GameObject m_itemPrefab;
    [SerializeField] private GameObject m_closeButton;

    void Awake()
    {
        for (int i = 0; i < m_tabs.Length; i++)
        {
            if (m_tabs[i] != null)
            {
                UIEventListener.Get(m_tabs[i], i).onClickIndex += OnClickTab;
            }
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    void Start()
    {
        ShowCategory((int)EAideType.EAT_ViaExp);
    }

    void OnClickTab(GameObject go, int iIndex)
    {
        ShowCategory(iIndex);
    }

    /// <summary>
    /// Lists the tips of one category: name, stars and text; a tip above the role's level says
    /// the level it opens at.
    /// </summary>
    void ShowCategory(int iCategory)
    {
        if (m_grid == null || m_itemPrefab == null)
        {
            return;
        }
        foreach (Transform child in m_grid.transform)
        {
            Destroy(child.gameObject);
        }
        int iLvl = CGameWorld.MainRole().GetLevel();
        List<stAideInfo> aides = CGameWorld.GetItemManager().GetCategoryAides(iCategory);
        for (int i = 0; i < aides.Count; i++)
        {
            GameObject item = NGUITools.AddChild(m_grid.gameObject, m_itemPrefab);
            SetLabel(item, "name", aides[i].m_strName);
            SetLabel(item, "star", new string('*', aides[i].m_iStar));
            SetLabel(item, "info", iLvl < aides[i].m_iOpenLvl ? string.Format(Language.Get("FormatAideOpenLvl"), aides[i].m_iOpenLvl) : aides[i].m_strInfo);
        }
        m_grid.Reposition();
    }

    static void SetLabel(GameObject item, string strName, string strText)
    {
        Transform t = item.transform.Find(strName);
        if (t != null && t.GetComponent<UILabel>() != null)
        {
            t.GetComponent<UILabel>().text = strText;
        }
    }

    void OnClickClose(GameObject go)
    {
        ClosePanel("aidepanel");
    }
}
