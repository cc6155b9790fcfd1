/*
 * Shows one slot of the fight list. When cleared it shows an empty look; once UpdateInfo fills it,
 * it shows a role's level, fighting capacity, icon and a mercenary marker. The select UI passed to
 * UpdateInfo is kept so that a click can hand the role back to it for removal, after which the
 * slot clears itself.
 */
using UnityEngine;

public class IcCourageSeaFightServant : MonoBehaviour {

    [SerializeField] private GameObject m_noHaveObjs;
    [SerializeField] private GameObject m_haveObjs;
    [SerializeField] private UILabel m_level;
    [SerializeField] private UILabel m_fightingCapacity;
    [SerializeField] private UISprite m_icon;
    [SerializeField] private UISprite m_mecenary;

    public IcRole m_pNowRole;
    public int m_iFightingCapacity = 0;
    private IcCourageSelectUI m_pSelectUI;

    public void Clear() {
        m_noHaveObjs.SetActive(true);
        m_haveObjs.SetActive(false);

        m_pSelectUI = null;
        m_pNowRole = null;
        m_mecenary.enabled = false;
        m_iFightingCapacity = 0;
    }

    /// <summary>
    /// Emptiness is judged by the stored select UI, not the role. A null role leaves the slot empty
    /// because UpdateInfo clears it and returns false before storing the UI.
    /// </summary>
    public bool IsEmpty() {
        return (null == m_pSelectUI);
    }

    public bool UpdateInfo(IcCourageSelectUI pSelectUI, IcRole pRole, bool bIsMecenary) {
        Clear();
        if (null == pRole) {
            return false;
        }

        m_pNowRole = pRole;
        m_pSelectUI = pSelectUI;

        m_haveObjs.SetActive(true);
        m_noHaveObjs.SetActive(false);
        m_level.text = string.Format("Lv{0}", pRole.GetAttr((int)IPD.LEVEL));

        m_iFightingCapacity = pRole.CourageFightingCapacity;
        m_fightingCapacity.text = m_iFightingCapacity.ToString();

        m_icon.spriteName = pRole.IconSprite;
        m_mecenary.enabled = bIsMecenary;

        return true;
    }

    private void OnClick() {
        if (null == m_pSelectUI) {
            return;
        }

        m_iFightingCapacity = 0;
        // The mercenary flag is read from the marker's enabled state, so it has to be passed here
        // before Clear switches the marker off.
        m_pSelectUI.RemoveServantFromFightList(m_pNowRole.m_iDataId, m_mecenary.enabled);
        Clear();
    }
}
