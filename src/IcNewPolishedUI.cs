using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Refining (xi lian) page of the make panel.
/// </summary>
public class IcNewPolishedUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_itemName = null;

    [SerializeField]
    private UILabel m_expLabel = null;

    private IcRole m_selRole;
    private CIsObject m_selCobj;
    private int m_iAddExp = 0;

    /// <summary>Material object id -> count added.</summary>
    private Dictionary<long, int> m_materials = new Dictionary<long, int>();

    public void UpdateInfo(IcRole pRole, CIsObject pObject)
    {
        m_selRole = pRole;
        m_selCobj = pObject;
        m_materials.Clear();
        m_iAddExp = 0;
        if (m_itemName != null)
        {
            m_itemName.text = pObject != null ? pObject.QualityName : Language.Get("TextNoStrength");
        }
        ShowExp();
    }

    /// <summary>
    /// Adds or removes a refining material; false when that is not allowed.
    /// </summary>
    public bool ChangeMaterial(CIsObject pObject, bool bAdd)
    {
        if (m_selCobj == null || pObject == null)
        {
            return false;
        }
        int iCount;
        m_materials.TryGetValue(pObject.m_oId, out iCount);
        int iExp = pObject.GetPolishedExp();
        if (bAdd)
        {
            // No more material once the item's refining experience is full.
            if (m_iAddExp >= m_selCobj.GetMaxPolishedExp())
            {
                IcMessageQueue.PushMessage(Language.Get("Text_HasNoMoreMaterial"));
                return false;
            }
            m_materials[pObject.m_oId] = iCount + 1;
            m_iAddExp += iExp;
        }
        else
        {
            if (iCount < 1)
            {
                return false;
            }
            m_materials[pObject.m_oId] = iCount - 1;
            m_iAddExp -= iExp;
        }
        ShowExp();
        return true;
    }

    public void XiLianReturn(CG_CmdPacket pPacket)
    {
        EToClientMsg eMessage = (EToClientMsg)pPacket.ReadByte();
        if (eMessage != EToClientMsg.Msg_None)
        {
            Language.ShowToClientMsg(eMessage);
            return;
        }
        UpdateInfo(m_selRole, m_selCobj);
    }

    private void ShowExp()
    {
        if (m_expLabel != null)
        {
            m_expLabel.text = m_selCobj != null ? string.Format("{0}/{1}", m_iAddExp, m_selCobj.GetMaxPolishedExp()) : string.Empty;
        }
    }
}
