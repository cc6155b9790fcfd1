// Stand-in of the game's login server: the cross-server boards (1102 with sub -74/-73, answered
// on 2004 as IcPkDataManage.RaadPkInfo reads), the promoter requests (ECmdGroup_OutMsg,
// EOutSvrCmd_Promote_*: answered on 2004 and on the scene connection's 1050), the heroes hired
// from the guild (EM_GuildSubType_HireMecenary/GetMecenary, answered on 1103) and the city war
// (EM_GuildSubType_CityInfo/CityInvite, answered on 977 as CNetReceiver.net_l2c_new_2_even and
// IcGuildDataManage read).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class LoginServer
    {
        /// <summary>The one server of the list: the server and country of every board entry.</summary>
        const int PkServerIndex = 1;
        /// <summary>Entries of a board (-74) and of the famous players (-73).</summary>
        const int PkBoardMax = 10;
        const int PkFamousMax = 20;
        /// <summary>Heroes shown per board entry.</summary>
        const int PkHeroMax = 4;
        /// <summary>Hit points (percent) of a hero just hired.</summary>
        const int MecenaryFullHp = 100;

        /// <summary>City war: guild id -> the members its leader sent (data ids).</summary>
        readonly Dictionary<int, List<int>> m_cityMembers = new Dictionary<int, List<int>>();

        // ------------------------------------------------------------------ cross-server boards

        /// <summary>
        /// A board (0 cross-server, 1 cross-country) by combat score: board, request type, the
        /// role's board and arena ranks, then the entries (mine flag, rank, server, country server,
        /// name, combat score, heroes with type and level).
        /// </summary>
        void SendPkBoard(ClientLink link, int type, int board)
        {
            RoleData me = link.Role;
            List<RoleData> roles = new List<RoleData>(m_store.AllRoles());
            roles.Sort((a, b) => Scene.FightPower(b).CompareTo(Scene.FightPower(a)));
            int myRank = roles.FindIndex(p => p.DataId == me.DataId) + 1;
            int n = Math.Min(roles.Count, type == -73 ? PkFamousMax : PkBoardMax);
            CG_CmdPacket pk = ClientLink.Reply(2004);
            pk.WriteByte(type == -73 ? SMsgEvent.EVEN_GET_VIP_PKINFO : SMsgEvent.EVEN_VIP_PKINFO);
            pk.WriteByte(board);
            pk.WriteByte(type);
            pk.WriteInt(myRank);
            // The arena ladder takes the roles in their order, as SendPvpList does, whoever asks first.
            foreach (RoleData role in m_store.AllRoles())
            {
                ArenaRank(role);
            }
            pk.WriteInt(ArenaRank(me));
            pk.WriteByte(n);
            for (int i = 0; i < n; i++)
            {
                RoleData role = roles[i];
                pk.WriteByte(role.DataId == me.DataId ? 1 : 0);
                pk.WriteShort(i + 1);
                pk.WriteShort(PkServerIndex);
                pk.WriteShort(PkServerIndex);
                pk.WriteString(role.Name);
                pk.WriteInt(Scene.FightPower(role));
                List<HeroData> heroes = role.Heroes.FindAll(p => p.ZhenIndex >= 0 && p.DataId != role.BornHeroDataId);
                int count = Math.Min(heroes.Count, PkHeroMax - 1);
                pk.WriteByte(count + 1);
                pk.WriteShort(role.TypeId);
                pk.WriteShort(role.Level);
                for (int j = 0; j < count; j++)
                {
                    pk.WriteShort(heroes[j].TypeId);
                    pk.WriteShort(heroes[j].Level);
                }
            }
            link.Send(pk);
        }

        // ------------------------------------------------------------------ promoters

        /// <summary>A role's promoter code (IcPlayer.m_strPromotionId): its data id.</summary>
        public static string PromotionCode(RoleData role)
        {
            return role.DataId.ToString();
        }

        /// <summary>Rows of promotion_a (id, item id) or promotion_b (index, level, item id).</summary>
        List<int[]> PromotionRows(string table, int columns)
        {
            List<int[]> rows = new List<int[]>();
            IcCSVFile csv = m_tables.Open("otherdata/attrres/" + table);
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return rows;
            }
            for (int i = 0; i < count; i++)
            {
                int[] row = new int[columns];
                for (int c = 0; c < columns; c++)
                {
                    if (!csv.TextGetInt(out row[c], IcCSVFile.NEXTWORD))
                    {
                        return rows;
                    }
                }
                rows.Add(row);
                csv.NextLine();
            }
            return rows;
        }

        /// <summary>EVEN_PROMOTE_B_AWARD_RET: the awards taken, a byte count then the B indexes, a
        /// byte count then the A ids.</summary>
        void SendPromoteBList(ClientLink link, RoleData me)
        {
            List<int> taken = new List<int>();
            foreach (int[] row in PromotionRows("promotion_b", 3))
            {
                if (me.Claimed.Contains("promoteB:" + row[0]))
                {
                    taken.Add(row[0]);
                }
            }
            List<int> takenA = PromotionRows("promotion_a", 2).ConvertAll(row => row[0]).FindAll(id => me.Claimed.Contains("promoteA:" + id));
            CG_CmdPacket list = ClientLink.Reply(2004);
            list.WriteByte(SMsgEvent.EVEN_PROMOTE_B_AWARD_RET);
            list.WriteByte(taken.Count);
            foreach (int index in taken)
            {
                list.WriteByte(index);
            }
            list.WriteByte(takenA.Count);
            foreach (int id in takenA)
            {
                list.WriteByte(id);
            }
            link.Send(list);
        }

        /// <summary>ECmdGroup_OutMsg promoter requests; false for a sub id not of them.</summary>
        bool OnPromotion(ClientLink link, int sub, CG_CmdPacket req)
        {
            RoleData me = link.Role;
            switch ((EOutSvrCmd)sub)
            {
                case EOutSvrCmd.EOutSvrCmd_Promote_Set:
                    {
                        string code = req.ReadString().Trim();
                        RoleData promoter = null;
                        foreach (RoleData role in m_store.AllRoles())
                        {
                            if (PromotionCode(role) == code)
                            {
                                promoter = role;
                            }
                        }
                        int status;
                        if (me.PromoterId > 0)
                        {
                            status = -2;
                        }
                        else if (promoter == null || promoter.DataId == me.DataId)
                        {
                            status = -1;
                        }
                        else
                        {
                            me.PromoterId = promoter.DataId;
                            status = 1;
                            ClientLink.Log(string.Format("login: {0} bound to promoter {1}", me.Name, promoter.Name));
                            CG_CmdPacket invite = ClientLink.Reply(1050);
                            invite.WriteByte(SMsgEvent.EVEN_PROMOTE_INVITE);
                            invite.WriteByte(1);
                            Scene.SendTo(promoter.DataId, invite);
                        }
                        CG_CmdPacket set = ClientLink.Reply(2004);
                        set.WriteByte(SMsgEvent.EVEN_PROMOTE_SET);
                        set.WriteByte(status);
                        link.Send(set);
                    }
                    return true;
                case EOutSvrCmd.EOutSvrCmd_Promote_B_List:
                    SendPromoteBList(link, me);
                    return true;
                case EOutSvrCmd.EOutSvrCmd_Promote_A_Award:
                    {
                        // An A award is the promoter's once one player is bound to him.
                        int id = req.ReadInt();
                        int[] row = PromotionRows("promotion_a", 2).Find(p => p[0] == id);
                        bool invited = false;
                        foreach (RoleData role in m_store.AllRoles())
                        {
                            invited |= role.PromoterId == me.DataId;
                        }
                        bool ok = row != null && invited && !me.Claimed.Contains("promoteA:" + id);
                        if (ok)
                        {
                            me.Claimed.Add("promoteA:" + id);
                            Scene.AddItem(me, row[1], 1, Scene.FindLink(me.DataId));
                        }
                        CG_CmdPacket award = ClientLink.Reply(1050);
                        award.WriteByte(SMsgEvent.EVEN_PROMOTE_A_AWARD);
                        award.WriteByte(ok ? 1 : 0);
                        award.WriteByte(id);
                        Scene.SendTo(me.DataId, award);
                    }
                    return true;
                case EOutSvrCmd.EOutSvrCmd_Promote_B_Award:
                    {
                        // A B award is the bound player's at its level.
                        int level = req.ReadShort();
                        int[] row = PromotionRows("promotion_b", 3).Find(p => p[1] == level);
                        bool ok = row != null && me.PromoterId > 0 && me.Level >= level && !me.Claimed.Contains("promoteB:" + row[0]);
                        if (ok)
                        {
                            me.Claimed.Add("promoteB:" + row[0]);
                            Scene.AddItem(me, row[2], 1, Scene.FindLink(me.DataId));
                        }
                        CG_CmdPacket award = ClientLink.Reply(1050);
                        award.WriteByte(SMsgEvent.EVEN_PROMOTE_B_AWARD);
                        award.WriteByte(ok ? 1 : 0);
                        award.WriteByte(row != null ? row[0] : 0);
                        Scene.SendTo(me.DataId, award);
                        SendPromoteBList(link, me);
                    }
                    return true;
            }
            return false;
        }

        // ------------------------------------------------------------------ guild: hire, city war

        /// <summary>GUILD_RESULT_MECENARY_LE_FIGHT: why a hire failed.</summary>
        static CG_CmdPacket MecenaryFail(EToClientMsg reason)
        {
            CG_CmdPacket fail = GuildReply(SMsgGuild.GUILD_RESULT_MECENARY_LE_FIGHT);
            fail.WriteByte((int)reason);
            return fail;
        }

        /// <summary>GUILD_RESULT_GET_MECENARY: the use, the hero record, its owner's name and hit points.</summary>
        void SendGetMecenary(ClientLink link, int type, RoleData owner, HeroData hero, int hp)
        {
            CG_CmdPacket got = GuildReply(SMsgGuild.GUILD_RESULT_GET_MECENARY);
            got.WriteByte(type);
            WriteMecenary(got, owner, hero);
            got.WriteString(owner.Name);
            got.WriteByte(hp);
            link.Send(got);
        }

        /// <summary>The guild sub ids of the hire and the city war; false for any other.</summary>
        bool OnGuildRanks(ClientLink link, CG_CmdPacket req, EM_GuildSubType sub, RoleData me, GuildData mine)
        {
            switch (sub)
            {
                case EM_GuildSubType.EM_GuildSubType_HireMecenary:
                case EM_GuildSubType.EM_GuildSubType_GetMecenary:
                    {
                        int heroId = req.ReadInt();
                        int type = req.ReadSByte();
                        int ownerId = 0;
                        RoleData owner = mine != null && mine.Mecenaries.TryGetValue(heroId, out ownerId) ? m_store.FindRole(ownerId) : null;
                        HeroData hero = owner != null ? owner.FindHero(heroId) : null;
                        if (hero == null || owner.DataId == me.DataId)
                        {
                            link.Send(MecenaryFail(EToClientMsg.Msg_Err_NoObject));
                            return true;
                        }
                        if (sub == EM_GuildSubType.EM_GuildSubType_GetMecenary)
                        {
                            int packed = me.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_YZMcneaty];
                            int hp = type == (int)ESelectMecenaryType.Type_YuanZheng && packed / 1000 == heroId ? packed % 1000 : MecenaryFullHp;
                            SendGetMecenary(link, type, owner, hero, hp);
                            return true;
                        }
                        int price = hero.Level * 100;
                        if (hero.Level > me.Level)
                        {
                            link.Send(MecenaryFail(EToClientMsg.Msg_Err_Lvl));
                            return true;
                        }
                        if (me.Money < price)
                        {
                            link.Send(MecenaryFail(EToClientMsg.Msg_Err_Gold));
                            return true;
                        }
                        Scene.SetSave(me, ESaveAttrIndex.ESaveAttrIndex_Tongban, me.Money - price);
                        Scene.SetSave(owner, ESaveAttrIndex.ESaveAttrIndex_Tongban, owner.Money + price);
                        if (type == (int)ESelectMecenaryType.Type_YuanZheng)
                        {
                            Scene.SetSave(me, ESaveAttrIndex.ESaveAttrIndex_YZMcneaty, heroId * 1000 + MecenaryFullHp);
                        }
                        else if (type == (int)ESelectMecenaryType.Type_ShiLian)
                        {
                            Scene.SetSave(me, ESaveAttrIndex.ESaveAttrIndex_Reserved5, heroId);
                        }
                        ClientLink.Log(string.Format("login: {0} hires {1}'s hero {2} for {3}", me.Name, owner.Name, heroId, price));
                        SendGetMecenary(link, type, owner, hero, MecenaryFullHp);
                        CG_CmdPacket info = GuildReply(SMsgGuild.GUILD_RESULT_MECENARY_LE_INFO);
                        info.WriteString(me.Name);
                        info.WriteInt(heroId);
                        info.WriteInt(price);
                        SendTo(owner.DataId, info);
                    }
                    return true;
                case EM_GuildSubType.EM_GuildSubType_CityInfo:
                    SendCityInfo(link, me, mine);
                    return true;
                case EM_GuildSubType.EM_GuildSubType_CityInvite:
                    {
                        // The leader sends a member to the city war.
                        int id = req.ReadInt();
                        RoleData member = m_store.FindRole(id);
                        if (mine == null || mine.Leader != me.DataId)
                        {
                            link.Send(GuildReply(SMsgGuild.GUILD_RESULT_WRONG_ZHIWEI));
                            return true;
                        }
                        bool ok = member != null && mine.Members.Contains(id);
                        List<int> sent = CityMembers(mine);
                        if (ok && !sent.Contains(id))
                        {
                            sent.Add(id);
                            ClientLink.Log(string.Format("login: {0} sends {1} to the city war", me.Name, member.Name));
                        }
                        CG_CmdPacket invited = ClientLink.Reply(977);
                        invited.WriteByte(SMsgNew_2_Event.EVENT_C_DUOCHENG_INVITE);
                        invited.WriteInt(id);
                        invited.WriteByte(ok ? 1 : 0);
                        link.Send(invited);
                        if (ok && member.DataId != me.DataId)
                        {
                            CG_CmdPacket told = ClientLink.Reply(977);
                            told.WriteByte(SMsgNew_2_Event.EVENT_C_DUOCHENG_INVITE);
                            told.WriteInt(me.DataId);
                            told.WriteString(me.Name);
                            SendTo(member.DataId, told);
                        }
                        SendCityMembers(link, mine);
                    }
                    return true;
            }
            return false;
        }

        List<int> CityMembers(GuildData guild)
        {
            List<int> sent;
            if (!m_cityMembers.TryGetValue(guild.Id, out sent))
            {
                sent = new List<int>();
                m_cityMembers[guild.Id] = sent;
            }
            sent.RemoveAll(p => !guild.Members.Contains(p));
            return sent;
        }

        /// <summary>
        /// The city war: EVENT_C_DUOCHENG_UPDATE_GUILD (the guilds strongest first, with their
        /// leader and members sent, then the guild the role supports), EVENT_C_DUOCHENG_SYNCH_ZHANDOU
        /// (the combat score sent by each guild) and the role's guild's members sent.
        /// </summary>
        void SendCityInfo(ClientLink link, RoleData me, GuildData mine)
        {
            List<GuildData> guilds = new List<GuildData>(m_guilds);
            guilds.Sort((a, b) => a.Level != b.Level ? b.Level.CompareTo(a.Level) : b.Members.Count.CompareTo(a.Members.Count));
            CG_CmdPacket info = ClientLink.Reply(977);
            info.WriteByte(SMsgNew_2_Event.EVENT_C_DUOCHENG_UPDATE_GUILD);
            info.WriteShort(guilds.Count);
            foreach (GuildData guild in guilds)
            {
                RoleData leader = m_store.FindRole(guild.Leader);
                info.WriteInt(guild.Id);
                info.WriteString(guild.Name);
                info.WriteShort(guild.Level);
                info.WriteByte(guild.QiZhi);
                info.WriteString(leader != null ? leader.Name : string.Empty);
                info.WriteShort(CityMembers(guild).Count);
            }
            // The guild the role supports: none (the client asks for no support).
            info.WriteInt(0);
            link.Send(info);

            CG_CmdPacket power = ClientLink.Reply(977);
            power.WriteByte(SMsgNew_2_Event.EVENT_C_DUOCHENG_SYNCH_ZHANDOU);
            power.WriteShort(guilds.Count);
            foreach (GuildData guild in guilds)
            {
                int sum = 0;
                foreach (int id in CityMembers(guild))
                {
                    RoleData member = m_store.FindRole(id);
                    sum += member != null ? Scene.FightPower(member) : 0;
                }
                power.WriteInt(guild.Id);
                power.WriteInt(sum);
            }
            link.Send(power);

            if (mine != null)
            {
                SendCityMembers(link, mine);
            }
        }

        /// <summary>EVENT_C_DUOCHENG_MEMBER_ADD: the members of the guild sent to the city war.</summary>
        void SendCityMembers(ClientLink link, GuildData guild)
        {
            List<RoleData> sent = new List<RoleData>();
            foreach (int id in CityMembers(guild))
            {
                RoleData member = m_store.FindRole(id);
                if (member != null)
                {
                    sent.Add(member);
                }
            }
            CG_CmdPacket list = ClientLink.Reply(977);
            list.WriteByte(SMsgNew_2_Event.EVENT_C_DUOCHENG_MEMBER_ADD);
            list.WriteShort(sent.Count);
            foreach (RoleData member in sent)
            {
                WriteGuildMember(list, member, guild.ZhiWei[member.DataId]);
            }
            link.Send(list);
        }
    }
}
