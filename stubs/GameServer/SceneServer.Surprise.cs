// Stand-in of the game's scene server: the surprise event (IcGodGiveSurprise). It runs for
// SurpriseDays (the [Surprise] days of the settings) from the role's first entry. Its state goes
// out on 1050 / EVENT_GIVE_SURPRISE (end time, 0 = not drawn / 1 = drawn / 2 = taken, the
// diamonds to hold, the diamonds got). 1030 / -82 spins the wheel once: a row of huodong_jiaona
// (give, get, weight) drawn by weight, answered by EVENT_UPDATE_GOD_STATE (the row, or -1).
// 1030 / -83 takes it while the event runs and the role holds the row's give: the role gets the
// row's get for it, answered by EVENT_GET_SURPRISE_DIAMON (Msg_Succes or the error).
using System;

namespace GameServer
{
    public partial class SceneServer
    {
        public int SurpriseDays;

        int SurpriseEnd(RoleData role)
        {
            return SurpriseDays > 0 ? role.FirstEntry + SurpriseDays * 24 * 3600 : 0;
        }

        void SendSurpriseState(ClientLink link, RoleData role)
        {
            int[] row = role.SurpriseRow >= 0 ? m_tables.Surprises[role.SurpriseRow] : null;
            CG_CmdPacket state = ClientLink.Reply(1050);
            state.WriteByte(SMsgEvent.EVENT_GIVE_SURPRISE);
            state.WriteInt(SurpriseEnd(role));
            state.WriteByte(role.SurpriseState);
            state.WriteInt(row != null ? row[0] : 0);
            state.WriteInt(row != null ? row[1] : 0);
            link.Send(state);
        }

        void OnSurprise(ClientLink link, RoleData role, int sub)
        {
            bool running = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() <= SurpriseEnd(role);
            CG_CmdPacket ret = ClientLink.Reply(1050);
            if (sub == -82)
            {
                int total = 0;
                foreach (int[] r in m_tables.Surprises)
                {
                    total += r[2];
                }
                int pick = -1;
                if (running && role.SurpriseState == 0 && total > 0)
                {
                    int roll = m_random.Next(total);
                    for (pick = 0; roll >= m_tables.Surprises[pick][2]; pick++)
                    {
                        roll -= m_tables.Surprises[pick][2];
                    }
                    role.SurpriseRow = pick;
                    role.SurpriseState = 1;
                }
                ret.WriteByte(SMsgEvent.EVENT_UPDATE_GOD_STATE);
                ret.WriteByte(pick);
                link.Send(ret);
                return;
            }
            int[] row = role.SurpriseRow >= 0 ? m_tables.Surprises[role.SurpriseRow] : null;
            EToClientMsg err = !running || row == null ? EToClientMsg.Msg_Err_Time
                : role.SurpriseState != 1 ? EToClientMsg.Msg_Err_IsAlreadyGet
                : role.VipMoney < row[0] ? EToClientMsg.Msg_Err_Gem : EToClientMsg.Msg_Succes;
            if (err == EToClientMsg.Msg_Succes)
            {
                role.SurpriseState = 2;
                role.VipMoney += row[1] - row[0];
                SendVipMoney(link, role);
            }
            ret.WriteByte(SMsgEvent.EVENT_GET_SURPRISE_DIAMON);
            ret.WriteByte((int)err);
            link.Send(ret);
            ClientLink.Log(string.Format("scene: {0} takes the surprise: {1}, {2} diamonds", role.Name, err, role.VipMoney));
        }
    }
}
