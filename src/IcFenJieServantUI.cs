/*
 * A servant entry in a selection list shows a name, a stats line and a freshly built slot.
 * Clicking it toggles selection, shows or hides the highlight sprite and reports each change
 * through IcCommonUIManager.Instance.OnObjSel. New selections are allowed only when the attached
 * IcFenJieUI says a slot is free or, without one, when SetCanAdd has not turned adding off.
 * UpdatServantInfo must run first to supply the role that clicks report.
 */
using UnityEngine;

public class IcFenJieServantUI : MonoBehaviour {
    [SerializeField]
    private UILabel    m_servantName;
    [SerializeField]
    private UILabel    m_servantFight;
    [SerializeField]
    private GameObject m_servantSlotParent;
    [SerializeField]
    private GameObject m_servantSlot;

    private IcRole m_role;
    
    private IcFenJieUI m_fenjieUI;

    [SerializeField]
    private UISprite m_effect;

    private bool m_isClick = true;

    private bool m_bCanAdd = true;
    
    private string ServantName
    {
        set
        {
            if (m_servantName != null)
            {
                m_servantName.text = value;
            }
        }
    }
    
    private string ServantFight
    {
        set
        {
            if (m_servantFight != null)
            {
                m_servantFight.text = value;
            }
        }
    }

    /// <summary>
    /// Resets the entry for a role: a preselected entry starts with its highlight on, and its next
    /// click deselects it. The old slot child is deleted before a new one is added, so repeated
    /// calls never stack slots.
    /// </summary>
    public void  UpdatServantInfo(IcRole servant, bool selected = false, IcFenJieUI pfenjie=null)
    {
        m_isClick = !selected;
        Effect = selected;
        m_fenjieUI = pfenjie;
        m_role = servant;
        
        ServantName = servant.GetName();
        if (m_servantSlotParent != null && m_servantSlot != null)
        {
            CUtil.DeleteAllChildren(m_servantSlotParent);
            GameObject childObj = CUtil.AddChild(m_servantSlotParent, m_servantSlot);
			childObj.transform.localPosition = new Vector3(-58, 0, -1);
            
            IcServantSlot slot = childObj.GetComponent<IcServantSlot>();
            if (slot != null)
            {
                slot.InitData(m_role);
            }
        }

        // Without an IcFenJieUI the stats line shows the level (for example "Lvl 12"); with one it
        // shows the GetZhanLi value.
        if (null == pfenjie)
        {
            ServantFight = string.Format("Lvl {0}", servant.GetAttr((int)IPD.LEVEL));
        }
        else
        {
            ServantFight = servant.GetZhanLi().ToString();
        }
    }
    
    bool Effect
    {
        set
        {
            if (null != m_effect)
            {
                m_effect.enabled = value;
            }
        }
    }

    /// <summary>
    /// Alternates select and deselect: only a selecting click runs the capacity checks. Example:
    /// entry set up unselected, so m_isClick is true; the first click shows the effect, reports
    /// (role, true) and sets m_isClick false; the second click skips the checks, hides the effect
    /// and reports (role, false).
    /// </summary>
    void OnClick()
    {
        if (m_isClick)
        {
            if (null != m_fenjieUI)
            {
                // 出战槽已满不可选择
                if (!m_fenjieUI.CanAddServant())
                    return;
            }
            else
            {
                if (!m_bCanAdd)
                {
                    IcMessageQueue.PushMessage(Language.Get("TextCanAdvance"));
                    return;
                }
            }
        }

        Effect = m_isClick;
        if (IcCommonUIManager.Instance.OnObjSel != null)
        {
            IcCommonUIManager.Instance.OnObjSel(m_role, m_isClick);
        }
        m_isClick = !m_isClick;      
    }

    public void SetCanAdd(bool bCanAdd)
    {
        m_bCanAdd = bCanAdd;
    }
}
