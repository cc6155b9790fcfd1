// The guild melee (the guild league's fight) of the login server stand-in. The league's fight is
// the server's to start (GUILD_RESULT_LEAGUE_LE_FIGHTINFO, server -> client): a game master starts
// it at once with /league. Its result (1091) earns the guild contribution of a win
// (GUILD_RESULT_LEAGUE_LK_FINAL_REWARD).
using System.Collections.Generic;

namespace GameServer
{
    public partial class LoginServer
    {
        /// <summary>The guild contribution a melee won earns.</summary>
        const int LUANZHAN_GONGXIAN = 10;

        /// <summary>Roles (data ids) in a melee the server started and that is not settled yet.</summary>
        readonly HashSet<int> m_luanZhan = new HashSet<int>();

        /// <summary>
        /// Starts the melee of the role's guild against the leader of another guild: the rival team
        /// as the arena sends it. Returns what happened, for the game master.
        /// </summary>
        public string StartLuanZhan(RoleData me)
        {
            GuildData guild = FindGuild(me.GuildId);
            if (guild == null)
            {
                return "not in a guild";
            }
            GuildData rival = m_guilds.Find(p => p != guild && m_store.FindRole(p.Leader) != null);
            if (rival == null)
            {
                return "no other guild to fight";
            }
            RoleData leader = m_store.FindRole(rival.Leader);
            CG_CmdPacket fight = GuildReply(SMsgGuild.GUILD_RESULT_LEAGUE_LE_FIGHTINFO);
            fight.WriteByte((int)EToClientMsg.Msg_None);
            Scene.WriteFightTeam(fight, leader);
            m_luanZhan.Add(me.DataId);
            SendTo(me.DataId, fight);
            return string.Format("guild melee against {0} ({1})", rival.Name, leader.Name);
        }

        /// <summary>
        /// 1091 (DB_RESET_LUANZHAN_RANK, won): the melee's end. A win earns the guild contribution,
        /// a loss none (GUILD_RESULT_LEAGUE_LK_FINAL_REWARD: won, contribution); a result of no melee
        /// under way is refused.
        /// </summary>
        void OnLuanZhan(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            if (link.Role == null)
            {
                return;
            }
            req.ReadSByte();
            bool win = req.ReadSByte() != 0;
            RoleData me = link.Role;
            if (!m_luanZhan.Remove(me.DataId))
            {
                ClientLink.Log("login: " + me.Name + " has no guild melee under way");
                return;
            }
            GuildData guild = FindGuild(me.GuildId);
            int gongXian = win && guild != null ? LUANZHAN_GONGXIAN : 0;
            if (gongXian > 0)
            {
                int had;
                guild.JuanXian.TryGetValue(me.DataId, out had);
                guild.JuanXian[me.DataId] = had + gongXian;
            }
            ClientLink.Log(string.Format("login: {0} {1} the guild melee (+{2} contribution)", me.Name, win ? "won" : "lost", gongXian));
            CG_CmdPacket ret = GuildReply(SMsgGuild.GUILD_RESULT_LEAGUE_LK_FINAL_REWARD);
            ret.WriteByte(win ? 1 : 0);
            ret.WriteByte(gongXian);
            link.Send(ret);
        }
    }
}
