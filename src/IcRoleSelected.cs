using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The role choice screen: the account's role slots with name and level.
/// </summary>
public class IcRoleSelected : MonoBehaviour
{
    /// <summary>
    /// One label per role slot.
    /// </summary>
    [SerializeField] UILabel[] m_roleLabels;

    void Start()
    {
        IcCommonUIManager.Instance.RoleSelectedManage = this;
        Refresh();
    }

    /// <summary>
    /// Shows the role slots again (after a role was made or deleted).
    /// </summary>
    public void Refresh()
    {
        if (m_roleLabels == null || CGameWorld.GetGameHandler() == null)
        {
            return;
        }
        List<IcLoginRoleInfo> roles = new List<IcLoginRoleInfo>();
        CGameWorld.GetGameHandler().GetLoginRoleInfo(roles);
        for (int i = 0; i < m_roleLabels.Length; ++i)
        {
            if (m_roleLabels[i] == null)
            {
                continue;
            }
            IcLoginRoleInfo info = i < roles.Count ? roles[i] : null;
            m_roleLabels[i].text = info != null && info.m_iDataId != 0
                ? string.Format("{0} Lv.{1}", info.m_strName, info.m_iLevel)
                : string.Empty;
        }
    }

    /// <summary>
    /// Asks the login server to delete the role in slot index (CG_LOGON / Code_DeleteReq).
    /// </summary>
    public static void DeleteRole(int index)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        CG_CmdPacket packet = net != null ? net.BeginWrite() : null;
        if (packet == null)
        {
            return;
        }
        packet.WriteShort((short)MsgDefine.CG_LOGON);
        packet.WriteByte((sbyte)cg_logon_protocol.Code_DeleteReq);
        packet.WriteByte((sbyte)index);
        net.Send(packet);
    }
}
