// Stand-in of the game's scene server: the world bosses (maps 501-503, entered as dungeons). A
// boss felled counts its hit points as the damage of the role that felled it; each boss map keeps
// its damage ranking (a boss map is entered only in its hours), sent to that role on 1051 (CMD_INFO) as BOSS_PAIHANGBANG (the best ten)
// and BOSS_PAIHANGBANG_MYSELF (its place and damage), as IcBossDpsRankUI reads them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class SceneServer
    {
        const int BossRankShown = 10;

        /// <summary>Each boss map's damage by role data id.</summary>
        readonly Dictionary<int, Dictionary<int, int>> m_bossDamage = new Dictionary<int, Dictionary<int, int>>();

        /// <summary>A boss map's boss is awake now: its first two award columns hold its daily hours (hhmm, from
        /// and to), as the world boss window reads them.</summary>
        static bool BossAwake(MapInfo map)
        {
            int now = DateTime.Now.Hour * 100 + DateTime.Now.Minute;
            return map.AwardItems.Length > 1 && map.AwardItems[0] <= now && now <= map.AwardItems[1];
        }

        void AddBossDamage(ClientLink link, RoleData role, int mapId, int bossType)
        {
            Dictionary<int, int> damage;
            if (!m_bossDamage.TryGetValue(mapId, out damage))
            {
                damage = new Dictionary<int, int>();
                m_bossDamage[mapId] = damage;
            }
            int hp;
            m_tables.RoleHps.TryGetValue(bossType, out hp);
            int done;
            damage.TryGetValue(role.DataId, out done);
            damage[role.DataId] = done + hp;
            ClientLink.Log(string.Format("scene: {0} fells boss {1} on map {2}: damage {3}", role.Name, bossType, mapId, done + hp));

            List<KeyValuePair<int, int>> ranks = damage.OrderByDescending(p => p.Value).ToList();
            List<KeyValuePair<int, int>> shown = ranks.Take(BossRankShown).ToList();
            CG_CmdPacket list = ClientLink.Reply(1051);
            list.WriteByte(SMsgSystemData.BOSS_PAIHANGBANG);
            list.WriteByte(shown.Count);
            foreach (KeyValuePair<int, int> rank in shown)
            {
                RoleData who = m_store.FindRole(rank.Key);
                list.WriteString(who != null ? who.Name : "?");
                list.WriteInt(rank.Value);
            }
            link.Send(list);

            CG_CmdPacket mine = ClientLink.Reply(1051);
            mine.WriteByte(SMsgSystemData.BOSS_PAIHANGBANG_MYSELF);
            mine.WriteShort(ranks.FindIndex(p => p.Key == role.DataId) + 1);
            mine.WriteInt(damage[role.DataId]);
            link.Send(mine);
        }
    }
}
