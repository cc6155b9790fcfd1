using UnityEngine;

/// <summary>
/// The arena window: ranks, fight records and looking at a rival; registered with IcCommonUIManager while open.
/// The rivals the server offers (IcArenaDataManage.m_pLookInfo) are rows made from m_rivalTemplate
/// under m_rivals: labels "name", "rank" and "power" and a "fight" button that challenges the
/// rival. The list is asked for when the window opens and no list is kept yet.
/// </summary>
public class IcArenaPanelManage : MonoBehaviour
{
    [SerializeField] private UILabel m_myRank;
    [SerializeField] private GameObject m_rivals;
    [SerializeField] private GameObject m_rivalTemplate;
    [SerializeField] private UILabel m_records;
    [SerializeField] private UILabel m_lookPlayer;

    void Awake()
    {
        IcCommonUIManager.Instance.ArenaPanelManage = this;
    }

    void Start()
    {
        if (CGameWorld.GetArenaDataManage().OpenArenaPanel())
        {
            UpdateInfo();
        }
        if (!CGameWorld.GetArenaDataManage().ShowAllPvpJiLu())
        {
            UpdateAllJiLu();
        }
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.ArenaPanelManage == this)
        {
            IcCommonUIManager.Instance.ArenaPanelManage = null;
        }
    }

    /// <summary>
    /// Shows the main role's rank and one row per rival.
    /// </summary>
    public void UpdateInfo()
    {
        UpdatePvpRankByAwardUI();
        if (m_rivals == null || m_rivalTemplate == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_rivals);
        stArenaData[] rivals = CGameWorld.GetArenaDataManage().m_pLookInfo;
        for (int i = 0; i < rivals.Length; i++)
        {
            stArenaData pData = rivals[i];
            if (pData == null)
            {
                continue;
            }
            GameObject row = CUtil.AddChild(m_rivals, m_rivalTemplate);
            SetText(row, "name", string.Format("{0} {1}", pData.m_szName, string.Format(Language.Get("LvlFormat"), pData.m_iLevel)));
            SetText(row, "rank", pData.m_iRank.ToString());
            SetText(row, "power", pData.m_iZhanLi.ToString());
            Transform fight = row.transform.Find("fight");
            if (fight != null)
            {
                UIEventListener.Get(fight.gameObject, i).onClickIndex = OnClickFight;
            }
        }
        UIGrid grid = m_rivals.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// The main role's rank (after a fight or an award).
    /// </summary>
    public void UpdatePvpRankByAwardUI()
    {
        if (m_myRank != null)
        {
            m_myRank.text = CGameWorld.GetArenaDataManage().m_iMyRank.ToString();
        }
    }

    /// <summary>
    /// The fight records, newest first, one a line: rival, won or lost, rank.
    /// </summary>
    public void UpdateAllJiLu()
    {
        if (m_records == null)
        {
            return;
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (stJiLuData pData in CGameWorld.GetArenaDataManage().m_pAllJiLu)
        {
            if (sb.Length > 0)
            {
                sb.Append('\n');
            }
            sb.AppendFormat("{0} {1} {2}", pData.m_szName, Language.Get(pData.m_bWin ? "TextWin" : "TextLose"), pData.m_iRank);
        }
        m_records.text = sb.ToString();
    }

    /// <summary>
    /// Details of a rival looked at.
    /// </summary>
    public void ShowLookPlayerUI(stArenaLookData pData)
    {
        if (m_lookPlayer == null || pData == null)
        {
            return;
        }
        m_lookPlayer.text = string.Format("{0} {1} {2} {3}", pData.m_szName, string.Format(Language.Get("LvlFormat"), pData.m_iLevel),
            pData.m_szGuildName, pData.m_iRank);
    }

    private void OnClickFight(GameObject go, int iIndex)
    {
        stArenaData[] rivals = CGameWorld.GetArenaDataManage().m_pLookInfo;
        if (iIndex >= 0 && iIndex < rivals.Length && rivals[iIndex] != null)
        {
            CGameWorld.GetArenaDataManage().SendFightPlayerByRank(rivals[iIndex]);
        }
    }

    private static void SetText(GameObject row, string strChild, string strText)
    {
        Transform trans = row != null ? row.transform.Find(strChild) : null;
        UILabel label = trans != null ? trans.GetComponent<UILabel>() : null;
        if (label != null)
        {
            label.text = strText;
        }
    }
}
