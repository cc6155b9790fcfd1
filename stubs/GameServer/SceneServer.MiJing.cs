// Stand-in of the game's scene server: the secret realms (table mijing: a chapter's realm of five fights, the last its
// boss). Exploring (977 ERoleCmdEx_MijingMessage / ERoleTypeSub_Mijing_Look with the realm id) needs the chapter's
// stars and two endurance, and names a fight (977 EVENT_C_MIJING_REQ / EVENT_C_MIJING_REQ_INFO_END): the next one not
// won yet, or one won before. A fight won on its map (ERoleTypeSub_Mijing_Result) is marked (EVENT_C_MIJING_REQ_REWARD:
// realm, the fight's bit); one won before is fought again by the server (1217 ECS_Logic / ECL_Instance /
// ECLInstance_MiJing: realm, fight). Either pays the fight map's gold, and the realm's two awards with its boss, on
// EVENT_C_MIJING_QUICK_REWARD: realm, 0, gold, diamonds, drops, cleared, the two awards.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        const int MiJingFights = 5;
        const int MiJingEndurance = 2;
        /// <summary>The columns of a mijing row: chapter, stars needed, the first fight's map (then every second
        /// column), the first award's type (then value, type, value).</summary>
        const int MiJingLand = 2, MiJingStars = 3, MiJingFirstMap = 5, MiJingFirstAward = 14;

        /// <summary>Each role's realms: the fights won as bits, by realm id.</summary>
        readonly Dictionary<int, Dictionary<int, int>> m_miJingWon = new Dictionary<int, Dictionary<int, int>>();
        /// <summary>Each role's fight named by the last exploring: realm id and fight.</summary>
        readonly Dictionary<int, int[]> m_miJingNamed = new Dictionary<int, int[]>();
        readonly Random m_miJingRandom = new Random();

        void OnMiJing(ClientLink link, RoleData role, CG_CmdPacket req)
        {
            int sub = req.ReadSByte();
            int id = req.ReadShort();
            int[] row = m_tables.MiJings.Find(p => p[0] == id);
            Dictionary<int, int> won;
            if (!m_miJingWon.TryGetValue(role.DataId, out won))
            {
                won = m_miJingWon[role.DataId] = new Dictionary<int, int>();
            }
            int state;
            won.TryGetValue(id, out state);
            CG_CmdPacket ret = ClientLink.Reply(977);
            ret.WriteByte(SMsgNew_2_Event.EVENT_C_MIJING_REQ);
            if (sub == (int)ERoleTypeEx.ERoleTypeSub_Mijing_Look)
            {
                ret.WriteByte(SMsgNew_2_Event.EVENT_C_MIJING_REQ_INFO_END);
                EToClientMsg err = EToClientMsg.Msg_Succes;
                if (row == null)
                {
                    err = EToClientMsg.Msg_Err_NoObject;
                }
                else if ((state & (1 << (MiJingFights - 1))) != 0)
                {
                    err = EToClientMsg.Msg_Err_Mijng_All_End;
                }
                else if (ChapterStars(role, row[MiJingLand]) < row[MiJingStars])
                {
                    err = EToClientMsg.Msg_Err_ChapterStar;
                }
                else if (!TakeEndurance(role, MiJingEndurance))
                {
                    err = EToClientMsg.Msg_Err_NaiLi;
                }
                ret.WriteByte((int)err);
                if (err == EToClientMsg.Msg_Succes)
                {
                    int next = 0;
                    while ((state & (1 << next)) != 0)
                    {
                        next++;
                    }
                    int fight = m_miJingRandom.Next(next + 1);
                    m_miJingNamed[role.DataId] = new int[] { id, fight };
                    ret.WriteByte(fight);
                }
                link.Send(ret);
                return;
            }
            int[] named;
            m_miJingNamed.TryGetValue(role.DataId, out named);
            ret.WriteByte(SMsgNew_2_Event.EVENT_C_MIJING_REQ_REWARD);
            if (row == null || named == null || named[0] != id || (state & (1 << named[1])) != 0)
            {
                ret.WriteByte((int)EToClientMsg.Msg_Err_NoObject);
                link.Send(ret);
                return;
            }
            m_miJingNamed.Remove(role.DataId);
            won[id] = state | (1 << named[1]);
            ret.WriteByte((int)EToClientMsg.Msg_Succes);
            ret.WriteShort(id);
            ret.WriteShort(1 << named[1]);
            link.Send(ret);
            ClientLink.Log(string.Format("scene: {0} wins secret realm {1} fight {2}", role.Name, id, named[1]));
            PayMiJingFight(link, role, row, named[1]);
        }

        /// <summary>1217 ECS_Logic / ECL_Instance / ECLInstance_MiJing: the named fight, won before, is fought again.</summary>
        void OnLogicInstance(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            int kind = req.ReadSByte();
            int instance = req.ReadSByte();
            int id = req.ReadShort();
            int fight = req.ReadSByte();
            int[] named;
            m_miJingNamed.TryGetValue(role.DataId, out named);
            int[] row = m_tables.MiJings.Find(p => p[0] == id);
            Dictionary<int, int> won;
            int state = 0;
            if (m_miJingWon.TryGetValue(role.DataId, out won))
            {
                won.TryGetValue(id, out state);
            }
            if (kind != (int)ECL.ECL_Instance || instance != (int)ECLInstance.ECLInstance_MiJing || row == null
                || named == null || named[0] != id || named[1] != fight || (state & (1 << fight)) == 0)
            {
                CG_CmdPacket ret = ClientLink.Reply(977);
                ret.WriteByte(SMsgNew_2_Event.EVENT_C_MIJING_REQ);
                ret.WriteByte(SMsgNew_2_Event.EVENT_C_MIJING_FIGHT_BACK);
                ret.WriteByte((int)EToClientMsg.Msg_Err_NoObject);
                link.Send(ret);
                return;
            }
            m_miJingNamed.Remove(role.DataId);
            ClientLink.Log(string.Format("scene: {0} fights secret realm {1} fight {2} again", role.Name, id, fight));
            PayMiJingFight(link, role, row, fight);
        }

        /// <summary>A realm fight won: the gold of its map, and the realm's awards with its boss.</summary>
        void PayMiJingFight(ClientLink link, RoleData role, int[] row, int fight)
        {
            MapInfo map = m_tables.FindMap(row[MiJingFirstMap + fight * 2]);
            int gold = map != null ? map.AwardMoney : 0;
            GiveMoney(role, gold);
            CG_CmdPacket award = ClientLink.Reply(977);
            award.WriteByte(SMsgNew_2_Event.EVENT_C_MIJING_REQ);
            award.WriteByte(SMsgNew_2_Event.EVENT_C_MIJING_QUICK_REWARD);
            award.WriteShort(row[0]);
            award.WriteByte(0);
            award.WriteInt(gold);
            award.WriteInt(0);
            award.WriteByte(0);
            bool boss = fight == MiJingFights - 1;
            award.WriteByte(boss ? 1 : 0);
            for (int i = 0; boss && i < 2; i++)
            {
                int type = row[MiJingFirstAward + i * 2];
                award.WriteShort(type);
                if (type != 0)
                {
                    award.WriteShort(row[MiJingFirstAward + i * 2 + 1]);
                    GiveAward(link, role, type, row[MiJingFirstAward + i * 2 + 1]);
                }
            }
            link.Send(award);
        }

        /// <summary>The stars won on the maps of a chapter.</summary>
        int ChapterStars(RoleData role, int land)
        {
            int stars = 0;
            List<int> maps;
            if (m_tables.Dungeons.Chapters.TryGetValue(land, out maps))
            {
                foreach (int map in maps)
                {
                    int won;
                    role.Dungeons.TryGetValue(map, out won);
                    stars += won;
                }
            }
            return stars;
        }
    }
}
