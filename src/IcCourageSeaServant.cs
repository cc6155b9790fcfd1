/*
 * Shows one candidate in the selection list, either an owned role or a guild mercenary, with an
 * item slot, name and fighting capacity. Both UpdateInfo overloads go through UpdateInfoBase,
 * which clears the entry and stores the select UI. A click asks the select UI to add the candidate
 * to the fight list; IsFighting sets the fighting mark, and CancelFighting clears it for a
 * matching data id.
 */
using UnityEngine;

public class IcCourageSeaServant : MonoBehaviour {

    [SerializeField] private GameObject m_slot;
    [SerializeField] private GameObject m_templateSlot;
    [SerializeField] private UILabel m_name;
    [SerializeField] private UILabel m_fightingCapacity;
    [SerializeField] private GameObject m_isFight;

    private IcRole m_pNowRole;
    private IcCourageSelectUI m_pNowSelectUI;
    public stGuildMecenary m_pMecenary;

    private bool m_bIsFighting = false;

    private void Clear() {
        CUtil.DeleteAllChildren(m_slot);
        m_name.text = string.Empty;
        m_fightingCapacity.text = string.Empty;
        m_isFight.SetActive(false);
        m_pNowSelectUI = null;
        m_pNowRole = null;
        m_bIsFighting = false;
        m_pMecenary = null;
    }

    public void UpdateInfo(IcCourageSelectUI pUI, stGuildMecenary pMecenary) {
        UpdateInfoBase(pUI, pMecenary.m_pCre);
        m_pMecenary = pMecenary;

        // This runs after UpdateInfoBase has set the creature's capacity from GetZhanLi, so the
        // mercenary's listed value replaces it.
        pMecenary.m_pCre.CourageFightingCapacity = pMecenary.m_iZhanLi;
        m_fightingCapacity.text = pMecenary.m_iZhanLi.ToString();
    }

    public void UpdateInfo(IcCourageSelectUI pUI, IcRole pRole) { 
        if (null == pRole) {
            return;
        }

        UpdateInfoBase(pUI, pRole);
        m_pNowRole = pRole;
    }

    /// <summary>
    /// Returns -1 when no owned role is stored, which includes mercenary entries.
    /// </summary>
    public int DataId {
        get {
            if (null != m_pNowRole) {
                return m_pNowRole.m_iDataId;
            }

            return -1;
        }
    }

    private void UpdateInfoBase(IcCourageSelectUI pUI, CBaseCreature pRole) {
        Clear();

        if (null == pRole) {
            return;
        }

        m_pNowSelectUI = pUI;

        // The slot shows the creature but is disabled, so it does not act as an item slot.
        IcSlot pSlot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
        if (null != pSlot) {
            pSlot.ServedObj = pRole;
            pSlot.IsEnable = false;
        }

        m_name.text = pRole.GetName();
        pRole.CourageFightingCapacity = pRole.GetZhanLi();
        m_fightingCapacity.text = pRole.CourageFightingCapacity.ToString();
    }

    public void OnClick() {
        // Entries already fighting, or never filled, ignore clicks.
        if (m_bIsFighting || null == m_pNowSelectUI) {
            return;
        }

        if (null != m_pMecenary) {
            // A mercenary above the main role's level is refused before the currency check, and
            // TryUseTongBan must succeed before the mercenary goes to the select UI.
            if (m_pMecenary.m_pCre.GetAttr((int)IPD.LEVEL) > CGameWorld.MainRole().GetLevel()) {
                IcMessageQueue.PushMessage(Language.Get("TextMecenaryLvlError"));
                return;
            }

            if (!CGameWorld.MainRole().TryUseTongBan(m_pMecenary.GetGuYongMoney())) {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
                return;
            }

            m_pNowSelectUI.ChangeMecenaryToFightList(m_pMecenary);
        } else {
            // An owned role is marked as fighting only when the select UI accepts it.
            if (!m_pNowSelectUI.ChangeServantToFightList(m_pNowRole, false)) {
                return;
            }
            IsFighting();
        }
    }

    public void IsFighting() {
        this.m_isFight.SetActive(true);
        m_bIsFighting = true;
    }

    public void CancelFighting(int iDataId) {
       // The id may match either the owned role or the mercenary, so one call serves both kinds of
       // entry.
       if ((null != m_pNowRole && iDataId == m_pNowRole.m_iDataId) || 
           (null != m_pMecenary && iDataId == m_pMecenary.m_iDataId)) {
            this.m_isFight.SetActive(false);
            m_bIsFighting = false;
        }
    }
}
