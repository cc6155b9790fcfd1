// Stand-in of the game's scene server: the courage sea (CG_SHENGYUAN_ACTION / EAT_Courage_Restart,
// 1 = bought). A restart sets the current stage (ESaveAttrIndex_CourageInfo % 1000) back to 0 and
// keeps the highest (/ 1000); the first is free (it sets ESaveAttrState_CourageSea), later ones cost
// 50 diamonds doubled for each bought before. Answered on 977
// EVENT_CHALLENGE_SEA_DUNGEON_FREE_RESET_VALUE (0 or an error code).
using System;

namespace GameServer
{
    public partial class SceneServer
    {
        const int CourageRestartCost = 50;

        void OnShengYuan(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null)
            {
                return;
            }
            int sub = req.ReadSByte();
            if (sub != (int)ActivityActionType.EAT_Courage_Restart)
            {
                ClientLink.Log(string.Format("scene: courage sea request {0} not handled", sub));
                return;
            }
            bool buy = req.ReadSByte() == 1;
            CG_CmdPacket ret = ClientLink.Reply(977);
            ret.WriteByte(SMsgNew_2_Event.EVENT_CHALLENGE_SEA_DUNGEON_FREE_RESET_VALUE);
            int info = role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_CourageInfo];
            int state = role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_State_Save];
            bool freeUsed = (state & (int)ESaveAttrStateType.ESaveAttrState_CourageSea) != 0;
            int cost = CourageRestartCost << Math.Min(role.CourageBuyRestarts, 20);
            EToClientMsg error = EToClientMsg.Msg_Succes;
            if (info % 1000 < 1)
            {
                error = EToClientMsg.Msg_Err_NeverRestart;
            }
            else if (freeUsed && !buy)
            {
                error = EToClientMsg.Msg_Err_DayNoNum;
            }
            else if (freeUsed && role.VipMoney < cost)
            {
                error = EToClientMsg.Msg_Err_Gem;
            }
            if (error != EToClientMsg.Msg_Succes)
            {
                ret.WriteByte((int)error);
                link.Send(ret);
                return;
            }
            if (freeUsed)
            {
                role.VipMoney -= cost;
                role.CourageBuyRestarts++;
                SendVipMoney(link, role);
            }
            else
            {
                role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_State_Save] = state | (int)ESaveAttrStateType.ESaveAttrState_CourageSea;
                SendSaveAttr(link, role, ESaveAttrIndex.ESaveAttrIndex_State_Save);
            }
            role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_CourageInfo] = info / 1000 * 1000;
            SendSaveAttr(link, role, ESaveAttrIndex.ESaveAttrIndex_CourageInfo);
            ret.WriteByte((int)EToClientMsg.Msg_Succes);
            link.Send(ret);
        }
    }
}
