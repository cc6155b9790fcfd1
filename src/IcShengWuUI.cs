/*
 * Shows the holy item chosen for a role, with its name and strength level, and sends a request to
 * strengthen it. SetInfo must run first, because it stores the role and item that OnClickStrength
 * puts in the packet. SetStrengthSuccess runs SetInfo again with the stored role, then posts a
 * message with the levels gained.
 */
using UnityEngine;

/// <summary>
/// Holy item (sheng wu) page of the make panel.
/// </summary>
public class IcShengWuUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_itemName = null;

    [SerializeField]
    private UILabel m_itemStrengthLvl = null;

    [SerializeField]
    private GameObject m_strengthButton = null;

    private IcRole m_selRole;
    private CIsObject m_selCobj;

    void Start()
    {
        if (m_strengthButton != null)
        {
            // The click handler is set once here, so it always reads the latest item stored by
            // SetInfo.
            UIEventListener.Get(m_strengthButton, -1).onClick = OnClickStrength;
        }
    }

    public void SetInfo(IcRole pRole, CIsObject pObject)
    {
        m_selRole = pRole;
        m_selCobj = pObject;
        if (m_itemName != null)
        {
            // With no item, the name shows a localized placeholder and the level label is emptied.
            m_itemName.text = pObject != null ? pObject.QualityName : Language.Get("TextNoShengWu");
        }
        if (m_itemStrengthLvl != null)
        {
            // Attribute 1 of the item data is shown with a leading plus, as IcSlot shows its
            // strength level.
            m_itemStrengthLvl.text = pObject != null ? string.Format("+{0}", pObject.QueryData().GetAttr(1)) : string.Empty;
        }
    }

    /// <summary>
    /// The item was strengthened by iAddLvl levels.
    /// </summary>
    public void SetStrengthSuccess(CIsObject pObject, int iAddLvl)
    {
        if (pObject == null)
        {
            return;
        }
        // The new object replaces the stored one, so a later click sends the refreshed item.
        SetInfo(m_selRole, pObject);
        IcMessageQueue.PushMessage(string.Format("{0} +{1}", pObject.QualityName, iAddLvl));
    }

    /// <summary>
    /// Strengthens the holy item by one level, in the layout of the strength page.
    /// </summary>
    private void OnClickStrength(GameObject go)
    {
        // Without a selected item, the click sends nothing.
        if (m_selCobj == null)
        {
            return;
        }
        CNet net = CGameWorld.GetApp().MapNet;
        CG_CmdPacket packet = net != null ? net.BeginWrite() : null;
        if (packet == null)
        {
            return;
        }
        packet.WriteShort((short)ECGmdType.CMDT_ProUI_Message);
        packet.WriteByte((sbyte)EProUIMsg.PUIM_NewStrength);
        packet.WriteInt((int)m_selCobj.m_oId);
        // The role's data id goes out only when the role, cast to CBaseCreature, converts to true;
        // otherwise 0 is written.
        packet.WriteInt((bool)(CBaseCreature)m_selRole ? (int)m_selRole.m_iDataId : 0);
        packet.WriteShort(1);
        // BeginWait runs only after a successful send, and only while the make panel exists.
        if (net.Send(packet) && IcCommonUIManager.Instance.MakePanelManage != null)
        {
            IcCommonUIManager.Instance.MakePanelManage.BeginWait();
        }
    }
}
