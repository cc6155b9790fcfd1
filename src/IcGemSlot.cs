/*
 * Draws one part's sockets from the EquipPartGemInfo passed to setGemInfo. It also keeps that info
 * so a later click can hand it to the hero equipment panel; before any call, clicks do nothing.
 */
using UnityEngine;

/// <summary>
/// The four gem sockets of one equipment part: a lock on closed sockets, the gem's icon in filled
/// ones. A click opens the part's socket panel (IcHeroEquipManage.ShowGemPanel).
/// </summary>
public class IcGemSlot : MonoBehaviour
{
    [SerializeField]
    private UISprite[] m_gems = new UISprite[EquipPartGemInfo.SLOT_NUM];
    [SerializeField]
    private UISprite[] m_locks = new UISprite[EquipPartGemInfo.SLOT_NUM];

    /// <summary>
    /// Set only by setGemInfo with non-null info; a null call keeps the previous one.
    /// </summary>
    private EquipPartGemInfo m_info;

    void Start()
    {
        UIEventListener.Get(gameObject).onClick = OnClick;
    }

    void OnClick(GameObject go)
    {
        if (m_info != null && IcCommonUIManager.Instance.HeroEquipManage != null)
        {
            IcCommonUIManager.Instance.HeroEquipManage.ShowGemPanel(m_info);
        }
    }

    public void setGemInfo(EquipPartGemInfo info)
    {
        if (info == null)
        {
            return;
        }
        m_info = info;
        for (int i = 0; i < EquipPartGemInfo.SLOT_NUM; ++i)
        {
            RoleGemSlotInfo slotInfo = null;
            info.equipInfo.TryGetValue(i, out slotInfo);
            // A socket missing from equipInfo counts as closed, the same as GemSlotState_unOpen.
            bool bLock = slotInfo == null || slotInfo.state == GemSlotState.GemSlotState_unOpen;
            // A gem id of 0, or one the item manager cannot find, leaves the icon hidden.
            CIsItem pGem = slotInfo != null && slotInfo.gemID > 0 ? CGameWorld.GetItemManager().Search(slotInfo.gemID) : null;
            // Arrays shorter than SLOT_NUM, or with empty entries, skip those sockets.
            if (i < m_locks.Length && m_locks[i] != null)
            {
                m_locks[i].enabled = bLock;
            }
            if (i < m_gems.Length && m_gems[i] != null)
            {
                m_gems[i].enabled = pGem != null;
                if (pGem != null)
                {
                    m_gems[i].spriteName = pGem.DisplayPic;
                }
            }
        }
    }
}
