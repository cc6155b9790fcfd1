// Stand-in of the game's scene server: the daily activity (1111, the achievement module). Each kind
// a role does (EHuoYueType: a dungeon cleared, a world boss felled, a strengthen, a refine) counts
// today and pays the points of its huoyue row, up to its most times a day; a point box of
// huoyuebox can be opened once today's points reach its need. Sent: ACHIEVEMENT_ACTIVE_UPDATE at
// entry (kinds and counts, points, boxes' states), ACHIEVEMENT_ACTIVE on each kind done (kind,
// count, points) and ACHIEVEMENT_ACTIVE_STATE_CHANGE (box, state) when a box is reached. The client
// holds no request to open a box, so a box stays ready.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>A new day clears the counts and the points; true when it did.</summary>
        static bool NewHuoYueDay(RoleData role)
        {
            int today = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / (24 * 3600));
            if (role.HuoYueDay == today)
            {
                return false;
            }
            role.HuoYueDay = today;
            role.HuoYue.Clear();
            role.HuoYuePoints = 0;
            return true;
        }

        void SendHuoYue(ClientLink link, RoleData role)
        {
            NewHuoYueDay(role);
            CG_CmdPacket all = ClientLink.Reply(IcOpActivityHeroHuoYue.CMD_ACHIEVEMENT);
            all.WriteByte(SMsgPlayerAchievement.ACHIEVEMENT_ACTIVE_UPDATE);
            all.WriteByte(role.HuoYue.Count);
            foreach (KeyValuePair<int, int> pair in role.HuoYue)
            {
                all.WriteByte(pair.Key);
                all.WriteShort(pair.Value);
            }
            all.WriteInt(role.HuoYuePoints);
            all.WriteByte(m_tables.HuoYueBoxes.Count);
            foreach (int[] box in m_tables.HuoYueBoxes)
            {
                all.WriteByte(role.HuoYuePoints >= box[0] ? IcHuoYueDataManage.BOX_CAN_TAKE : 0);
            }
            link.Send(all);
        }

        /// <summary>The role did a kind once more: its count, the points, and the boxes reached.</summary>
        void AddHuoYue(ClientLink link, RoleData role, EHuoYueType kind)
        {
            int[] row = m_tables.HuoYueKinds.Find(r => r.Length >= 3 && r[0] == (int)kind);
            if (row == null)
            {
                return;
            }
            if (NewHuoYueDay(role))
            {
                SendHuoYue(link, role);
            }
            int count;
            role.HuoYue.TryGetValue((int)kind, out count);
            role.HuoYue[(int)kind] = ++count;
            int before = role.HuoYuePoints;
            if (count <= row[2])
            {
                role.HuoYuePoints += row[1];
            }
            CG_CmdPacket one = ClientLink.Reply(IcOpActivityHeroHuoYue.CMD_ACHIEVEMENT);
            one.WriteByte(SMsgPlayerAchievement.ACHIEVEMENT_ACTIVE);
            one.WriteByte((int)kind);
            one.WriteShort(count);
            one.WriteInt(role.HuoYuePoints);
            link.Send(one);
            for (int i = 0; i < m_tables.HuoYueBoxes.Count; i++)
            {
                int need = m_tables.HuoYueBoxes[i][0];
                if (before < need && role.HuoYuePoints >= need)
                {
                    CG_CmdPacket state = ClientLink.Reply(IcOpActivityHeroHuoYue.CMD_ACHIEVEMENT);
                    state.WriteByte(SMsgPlayerAchievement.ACHIEVEMENT_ACTIVE_STATE_CHANGE);
                    state.WriteByte(i);
                    state.WriteByte(IcHuoYueDataManage.BOX_CAN_TAKE);
                    link.Send(state);
                }
            }
            ClientLink.Log(string.Format("scene: {0} daily activity {1} x{2}: {3} points", role.Name, kind, count, role.HuoYuePoints));
        }
    }
}
