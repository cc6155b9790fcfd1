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

    /// <summary>The awakening page (IcSoulUi), shut until an item info's awaken button opens it.</summary>
    [SerializeField]
    private IcSoulUi m_soulUi = null;

    /// <summary>
    /// An item info's awaken button: the item is the target of the awakening page it opens, or a
    /// material of the page already open.
    /// </summary>
    public void ShowSoul(CIsObject cObj)
    {
        if (m_soulUi == null)
        {
            return;
        }
        if (m_soulUi.gameObject.activeSelf)
        {
            m_soulUi.AddMaterial(cObj, false);
            return;
        }
        m_soulUi.gameObject.SetActive(true);
        m_soulUi.UpdateItem(cObj);
    }

    /// <summary>The awakening page's close: the next item awakened is a target again.</summary>
    public void CloseSoul()
    {
        if (m_soulUi != null)
        {
            m_soulUi.gameObject.SetActive(false);
        }
    }
}
