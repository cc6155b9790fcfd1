using System.Collections.Generic;

/// <summary>
/// The challenge (single fight) mode: which of the player's servants have fallen in the current
/// challenge, the choice of the next one, and the server's challenge replies.
/// </summary>
public class IcChallengeDataMange
{
    /// <summary>
    /// Data ids of the servants that died in the current challenge.
    /// </summary>
    private List<int> m_deadRoles = new List<int>();

    /// <summary>
    /// Whether the next fighter is chosen automatically.
    /// </summary>
    private bool m_bAutoSelect = false;

    /// <summary>
    /// Sub ids of the challenge reply (1116).
    /// </summary>
    private const int CHALLENGE_SELECT = 1;
    private const int CHALLENGE_END = 2;

    /// <summary>
    /// The player's servants still standing in this challenge, strongest first.
    /// </summary>
    public List<IcRole> GetServantListByZhanLi()
    {
        List<IcRole> list = CGameWorld.MainRole().GetServantListByMDateId(false, false);
        list.RemoveAll(role => role == null || m_deadRoles.Contains(role.m_iDataId));
        list.Sort((a, b) => b.GetZhanLi().CompareTo(a.GetZhanLi()));
        return list;
    }

    public void OnBattleRoleDead(int iDataId)
    {
        if (!m_deadRoles.Contains(iDataId))
        {
            m_deadRoles.Add(iDataId);
        }
    }

    /// <summary>
    /// Stops choosing the next fighter automatically.
    /// </summary>
    public void EndAutoSelect()
    {
        m_bAutoSelect = false;
    }

    /// <summary>
    /// Sends the servant chosen to fight next.
    /// </summary>
    public void SendSelectRole(int iDataId)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
        {
            return;
        }
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteShort((short)MsgDefine.CG_DUNGEON_OPERATION);
        packet.WriteByte((sbyte)cg_dungeon_opcode.Code_ChallengeSelectReq);
        packet.WriteInt(iDataId);
        net.SendNew(packet, EWaitType.EWaitTypeChallenge);
    }

    /// <summary>
    /// The challenge replies: CHALLENGE_SELECT (result, then the data id of the servant that
    /// fights now) and CHALLENGE_END (won or not; the player goes back to the city).
    /// </summary>
    public bool ReadCmd(CG_CmdPacket pPacket)
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeChallenge);
        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case CHALLENGE_SELECT:
                {
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    if (eMsg != EToClientMsg.Msg_Succes)
                    {
                        Language.ShowToClientMsg(eMsg);
                        break;
                    }
                    IcRole servant = CGameWorld.MainRole().GetServantByDataId(pPacket.ReadInt());
                    if (CGameWorld.TrySetFightRole(servant))
                    {
                        CGameWorld.SetFightRole(servant);
                    }
                }
                break;
            case CHALLENGE_END:
                {
                    bool bWin = pPacket.ReadSByte() != 0;
                    m_deadRoles.Clear();
                    EndAutoSelect();
                    IcCommonUIManager.Instance.IsWin = bWin;
                    IcMessageBox.ShowMessage(Language.Get(bWin ? "TextFightWin" : "TextFightLose"), Language.Get("OK"), string.Empty, OnEndOk);
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled challenge command = {0}", cmd));
                break;
        }
        return true;
    }

    private void OnEndOk(object[] args)
    {
        CGameWorld.GetSceneManager().ReturnToCity();
    }
}
