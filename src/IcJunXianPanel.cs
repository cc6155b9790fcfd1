using UnityEngine;

/// <summary>
/// Military rank (jun xian) window with its rank skills.
/// </summary>
public class IcJunXianPanel : MonoBehaviour
{
    /// <summary>The level label of each rank skill, in skill order.</summary>
    [SerializeField]
    private UILabel[] m_skillLvls = new UILabel[4];

    [SerializeField]
    private UILabel m_rankName;
    [SerializeField]
    private UILabel m_rankInfo;
    [SerializeField]
    private UILabel m_nextRank;
    [SerializeField]
    private GameObject m_closeButton;

    /// <summary>
    /// Shows the main role's rank of the junxian table, the rank its reputation (credits) reaches
    /// and the levels of the rank's skills.
    /// </summary>
    void Start()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = ClosePanel;
        }
        IcPlayer pPlayer = CGameWorld.MainRole();
        stJunXianInfo pNow = CGameWorld.GetRoleManager().FindJunXian(pPlayer.m_iJunXianId);
        if (pNow != null)
        {
            m_rankName.text = pNow.strName;
            m_rankInfo.text = pNow.strInfo;
        }
        long iFame = pPlayer.GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Credits);
        stJunXianInfo pNext = CGameWorld.GetRoleManager().FindJunXian(pPlayer.m_iJunXianId + 1);
        if (pNext != null)
        {
            m_nextRank.text = string.Format("{0}: {1}/{2}", pNext.strName, iFame, pNext.iNeedShengWang);
        }
        for (int i = 0; i < m_skillLvls.Length; i++)
        {
            UpdateReturn(i);
        }
    }

    void ClosePanel(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("junxianPanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    /// <summary>
    /// The rank skill at that index was upgraded.
    /// </summary>
    public void UpdateReturn(int iIndex)
    {
        // The level comes from the military level save value, already sent by the server.
        if (iIndex >= 0 && iIndex < m_skillLvls.Length && m_skillLvls[iIndex] != null)
        {
            m_skillLvls[iIndex].text = string.Format("Lv.{0}", CGameWorld.MainRole().GetJunXianSkillLvl(iIndex));
        }
    }
}
