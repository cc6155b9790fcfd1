using UnityEngine;

public partial class IcHeroEquipManage
{
    /// <summary>
    /// Until a hero's head is picked the screen is the fighting hero's: Start builds the bag for
    /// m_NowRole before it selects a head.
    /// </summary>
    void Awake()
    {
        m_NowRole = CGameWorld.FightRole();
    }

    /// <summary>
    /// Experience items were used on the hero: the hero's info and the item counts are shown
    /// again.
    /// </summary>
    public void RefreshUseExpItem()
    {
        UpdateRoleInfo(m_NowRole);
        RefreshItemBackNum();
    }

    /// <summary>The hero picker of an experience item (IcSpecialItemUseUI).</summary>
    [SerializeField]
    private GameObject m_useExpPrefab = null;

    /// <summary>
    /// An experience item's Use: the picker of the heroes it may go to opens in the second level.
    /// </summary>
    public void ShowUseExpPanel(CIsObject cObj)
    {
        if (m_levelTwoParent == null || m_useExpPrefab == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_levelTwoParent);
        IcSpecialItemUseUI pUseUI = CUtil.AddChild(m_levelTwoParent, m_useExpPrefab).GetComponent<IcSpecialItemUseUI>();
        if (pUseUI != null)
        {
            pUseUI.UpdateServantData(cObj);
        }
    }
}
