using UnityEngine;

/// <summary>
/// Opens the info of a role named in the chat: asks the server for the player's info by data
/// id; the reply opens the look panel.
/// </summary>
public class IcUIRoleInfo
{
    private int m_iDataId = 0;

    public void SetRole(int iDataId, string strName)
    {
        m_iDataId = iDataId;

        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
        {
            return;
        }
        CG_CmdPacket packet = net.BeginWrite();
        if (packet != null)
        {
            packet.WriteShort((int)GameProtocols.ENCP_QUERY);
            packet.WriteByte((int)EPRM_QuerySubCmdType.EPRM_PlayerInfo);
            packet.WriteInt(m_iDataId);
            net.Send(packet);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookPlayer);
        }
    }
}
