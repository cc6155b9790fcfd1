// Stand-in of the game's scene server: the daily spending award (EAppMsgType_OperationActivity /
// SOT_DayConsume, row index of consumelibao). The diamonds a role spends count toward today's
// spending (player variable EVarIndex.DayConsumeAwardVar); a row is taken once a day (its bit in
// player variable 5) when today's spending reaches the row's need. Answered by 1050 /
// EVENT_DAILY_CONSUME: 1 and the row, or 0. Player variables go out by EVENT_UPDATE_VALUE.
using System;

namespace GameServer
{
    public partial class SceneServer
    {
        const int DayConsumeTakenVar = 5;

        /// <summary>Counts the diamonds gone since the balance was last sent as spent today.</summary>
        void CountSpending(ClientLink link, RoleData role)
        {
            int spent = role.VipMoneySent - role.VipMoney;
            role.VipMoneySent = role.VipMoney;
            if (spent > 0 && link != null)
            {
                NewSpendingDay(link, role);
                SetVar(link, role, (int)EVarIndex.DayConsumeAwardVar, role.Vars[(int)EVarIndex.DayConsumeAwardVar] + spent);
            }
        }

        /// <summary>A new day clears today's spending and the awards taken.</summary>
        void NewSpendingDay(ClientLink link, RoleData role)
        {
            int today = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / (24 * 3600));
            if (role.SpendingDay != today)
            {
                role.SpendingDay = today;
                SetVar(link, role, (int)EVarIndex.DayConsumeAwardVar, 0);
                SetVar(link, role, DayConsumeTakenVar, 0);
            }
        }

        void SetVar(ClientLink link, RoleData role, int index, int value)
        {
            role.Vars[index] = value;
            CG_CmdPacket var = ClientLink.Reply(1050);
            var.WriteByte(SMsgEvent.EVENT_UPDATE_VALUE);
            var.WriteByte(index);
            var.WriteInt(value);
            link.Send(var);
        }

        void OnDayConsume(ClientLink link, RoleData role, CG_CmdPacket req)
        {
            int index = req.ReadSByte();
            NewSpendingDay(link, role);
            int bit = 1 << (index & 31);
            int[] row = index >= 0 && index < m_tables.ConsumeAwards.Count ? m_tables.ConsumeAwards[index] : null;
            bool ok = row != null && (role.Vars[DayConsumeTakenVar] & bit) == 0
                && role.Vars[(int)EVarIndex.DayConsumeAwardVar] >= row[row.Length - 1];
            CG_CmdPacket ret = ClientLink.Reply(1050);
            ret.WriteByte(SMsgEvent.EVENT_DAILY_CONSUME);
            ret.WriteByte(ok ? 1 : 0);
            if (ok)
            {
                SetVar(link, role, DayConsumeTakenVar, role.Vars[DayConsumeTakenVar] | bit);
                for (int i = 0; i + 1 < row.Length - 1; i += 2)
                {
                    if (row[i] != 0)
                    {
                        GiveAward(link, role, row[i], row[i + 1]);
                    }
                }
                ret.WriteByte(index);
            }
            link.Send(ret);
            ClientLink.Log(string.Format("scene: {0} {1} daily spending award {2} (spent today {3})", role.Name, ok ? "takes" : "is refused",
                index, role.Vars[(int)EVarIndex.DayConsumeAwardVar]));
        }
    }
}
