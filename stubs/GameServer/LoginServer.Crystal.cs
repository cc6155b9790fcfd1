// Stand-in of the game's login and scene servers: the crystal war (tuanzhan row 103, map 531). A
// role enters the crystal's map only in a guild (Msg_Err_NoGuild); the guild of the role that
// breaks the crystal holds it and scores one. The former holder's members online are told who
// took it (977 EVENT_C_SHOW_CHENGZHU); the ranking is asked with EM_GuildSubType_CrystalRank and
// answered by GUILD_RESULT_MATE_CHOOSE_BACK as IcGuildDataManage.ReadCrystalRank reads it.
using System.Collections.Generic;

namespace GameServer
{
    public partial class LoginServer
    {
        public const int CrystalMap = 531;

        /// <summary>The guild that holds the crystal (0 none) and each guild's score.</summary>
        int m_crystalGuild;
        readonly Dictionary<int, int> m_crystalScores = new Dictionary<int, int>();

        bool OnGuildCrystal(ClientLink link, EM_GuildSubType sub)
        {
            if (sub != EM_GuildSubType.EM_GuildSubType_CrystalRank)
            {
                return false;
            }
            List<GuildData> guilds = m_guilds.FindAll(p => m_crystalScores.ContainsKey(p.Id));
            guilds.Sort((a, b) => m_crystalScores[b.Id].CompareTo(m_crystalScores[a.Id]));
            CG_CmdPacket rank = GuildReply(SMsgGuild.GUILD_RESULT_MATE_CHOOSE_BACK);
            rank.WriteShort(guilds.Count);
            foreach (GuildData guild in guilds)
            {
                rank.WriteInt(guild.Id);
                rank.WriteString(guild.Name);
                rank.WriteShort(guild.Level);
                rank.WriteByte(guild.QiZhi);
                rank.WriteInt(m_crystalScores[guild.Id]);
            }
            link.Send(rank);
            return true;
        }

        /// <summary>The role broke the crystal: its guild holds it.</summary>
        public void TakeCrystal(RoleData role)
        {
            GuildData guild = FindGuild(role.GuildId);
            if (guild == null)
            {
                return;
            }
            int score;
            m_crystalScores.TryGetValue(guild.Id, out score);
            m_crystalScores[guild.Id] = score + 1;
            GuildData former = FindGuild(m_crystalGuild);
            m_crystalGuild = guild.Id;
            ClientLink.Log(string.Format("login: {0} breaks the crystal, {1} holds it (score {2})", role.Name, guild.Name, score + 1));
            if (former == null || former == guild)
            {
                return;
            }
            foreach (int member in former.Members)
            {
                CG_CmdPacket taken = ClientLink.Reply(977);
                taken.WriteByte(SMsgNew_2_Event.EVENT_C_SHOW_CHENGZHU);
                taken.WriteInt(role.DataId);
                taken.WriteInt(guild.Id);
                taken.WriteString(guild.Name);
                SendTo(member, taken);
            }
        }
    }
}
