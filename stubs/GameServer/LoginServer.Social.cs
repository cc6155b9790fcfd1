// Stand-in of the game's login server: the social requests. Friends (ENetModule_Main_Friend past
// the search: requests, answers, deleting, the black list, stamina gifts; answered on 1104 as
// IcSocialityData.ReceFriendData reads) and guilds (ENetModule_Main_Guild, EM_GuildSubType;
// answered on 1103 as CNetReceiver.net_l2c_guild_command and IcGuildDataManage read, the guild id
// of a role on the scene connection's 1103 GUILD_GET_ID_BACK).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GameServer
{
    /// <summary>A guild: its leader, members with their positions, requests and heroes for hire.</summary>
    public class GuildData
    {
        public int Id;
        public string Name = string.Empty;
        public string XuanYan = string.Empty;
        public string GongGao = string.Empty;
        public int QiZhi;
        public int Level = 1;
        /// <summary>Members (role data ids) in the order they came; the first is the founder.</summary>
        public List<int> Members = new List<int>();
        /// <summary>Member data id -> EGuildPowerType.</summary>
        public Dictionary<int, int> ZhiWei = new Dictionary<int, int>();
        public Dictionary<int, int> JuanXian = new Dictionary<int, int>();
        /// <summary>Data ids of the players asking to join.</summary>
        public List<int> Requests = new List<int>();
        /// <summary>Heroes up for hire: hero data id -> owner's data id.</summary>
        public Dictionary<int, int> Mecenaries = new Dictionary<int, int>();

        public int MaxMembers
        {
            get { return 20 + Level * 5; }
        }

        public int Leader
        {
            get
            {
                foreach (KeyValuePair<int, int> kv in ZhiWei)
                {
                    if (kv.Value == (int)EGuildPowerType.EPT_HuiZhang)
                    {
                        return kv.Key;
                    }
                }
                return 0;
            }
        }
    }

    public partial class LoginServer
    {
        const int MaxFriends = 50;
        const int MaxBlacks = 10;
        /// <summary>Stamina gifts a day, given and taken (IcSocialityPanelManage counts 10 each).</summary>
        const int MaxTiLiGifts = 10;
        /// <summary>Stamina one gift brings.</summary>
        const int TiLiGift = 2;
        const int GuildNameMax = 14;

        readonly List<GuildData> m_guilds = new List<GuildData>();
        int m_nextGuildId = 1;
        /// <summary>Stamina gifts waiting: receiver -> givers.</summary>
        readonly Dictionary<int, List<int>> m_tiLiGifts = new Dictionary<int, List<int>>();

        // ------------------------------------------------------------------ friends

        static string Today
        {
            get { return DateTime.Now.ToString("yyyyMMdd"); }
        }

        static int CountClaims(RoleData role, string prefix)
        {
            int n = 0;
            foreach (string key in role.Claimed)
            {
                if (key.StartsWith(prefix, StringComparison.Ordinal))
                {
                    n++;
                }
            }
            return n;
        }

        int GivenToday(RoleData role)
        {
            return CountClaims(role, "tiligive" + Today + ":");
        }

        int TakenToday(RoleData role)
        {
            return CountClaims(role, "tilitake" + Today + ":");
        }

        List<int> Gifts(int roleDataId)
        {
            List<int> gifts;
            if (!m_tiLiGifts.TryGetValue(roleDataId, out gifts))
            {
                gifts = new List<int>();
                m_tiLiGifts[roleDataId] = gifts;
            }
            return gifts;
        }

        static CG_CmdPacket FriendReply(EM_FriendSubType sub)
        {
            CG_CmdPacket reply = ClientLink.Reply(1104);
            reply.WriteByte((int)sub);
            return reply;
        }

        void FriendResult(ClientLink link, EToClientMsg msg)
        {
            CG_CmdPacket result = FriendReply(EM_FriendSubType.EM_FriendSubType_Result);
            result.WriteByte((int)msg);
            link.Send(result);
        }

        /// <summary>
        /// EM_FriendSubType_FriendList to a role if online: today's stamina given and taken, then
        /// the friends (relation 1) and the black list (relation 2), ended by a data id of 0.
        /// </summary>
        public void SendFriendList(RoleData role)
        {
            ClientLink link = FindLink(role.DataId);
            if (link == null)
            {
                return;
            }
            CG_CmdPacket list = FriendReply(EM_FriendSubType.EM_FriendSubType_FriendList);
            list.WriteByte(GivenToday(role));
            list.WriteByte(TakenToday(role));
            foreach (int id in role.Friends)
            {
                RoleData other = m_store.FindRole(id);
                if (other != null)
                {
                    WriteFriend(list, other);
                    list.WriteByte(1);
                }
            }
            foreach (int id in role.Blacks)
            {
                RoleData other = m_store.FindRole(id);
                if (other != null)
                {
                    WriteFriend(list, other);
                    list.WriteByte(IcSocialityData.STATE_BLACK);
                }
            }
            list.WriteInt(0);
            link.Send(list);
        }

        /// <summary>EM_FriendSubType_FriendMsg: kind, sender, text and time.</summary>
        void SendFriendMsg(int toDataId, EFriendMsgType type, RoleData from, string text)
        {
            CG_CmdPacket msg = FriendReply(EM_FriendSubType.EM_FriendSubType_FriendMsg);
            msg.WriteByte((int)type);
            msg.WriteInt(from.DataId);
            msg.WriteString(text);
            msg.WriteInt((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            SendTo(toDataId, msg);
        }

        static string InviteText(RoleData from)
        {
            return string.Format("{0} (Lv.{1}) asks to be your friend.", from.Name, from.Level);
        }

        static string TiLiText(RoleData from)
        {
            return string.Format("{0} sent you stamina.", from.Name);
        }

        /// <summary>
        /// What a role finds on entering the game: the friend list, the friend requests and the
        /// stamina gifts waiting.
        /// </summary>
        public void SendFriendData(RoleData role)
        {
            SendFriendList(role);
            foreach (int id in role.FriendRequests)
            {
                RoleData from = m_store.FindRole(id);
                if (from != null)
                {
                    SendFriendMsg(role.DataId, EFriendMsgType.FriendMsg_SomeOneInviteFriend, from, InviteText(from));
                }
            }
            foreach (int id in Gifts(role.DataId))
            {
                RoleData from = m_store.FindRole(id);
                if (from != null)
                {
                    SendFriendMsg(role.DataId, EFriendMsgType.FriendMsg_SomeOneAddTiLi, from, TiLiText(from));
                }
            }
        }

        static void Unfriend(RoleData a, RoleData b)
        {
            a.Friends.Remove(b.DataId);
            b.Friends.Remove(a.DataId);
        }

        /// <summary>The friend requests past the search (EM_FriendSubType 3 to 8).</summary>
        void OnFriendChange(ClientLink link, CG_CmdPacket req, EM_FriendSubType sub)
        {
            RoleData me = link.Role;
            switch (sub)
            {
                case EM_FriendSubType.EM_FriendSubType_QingQiuAdd:
                    {
                        // Data id, name (empty when the id is known).
                        int id = req.ReadInt();
                        string name = req.ReadString();
                        RoleData target = m_store.FindRole(id) ?? m_store.FindRoleByName(name);
                        if (target == null || target == me)
                        {
                            FriendResult(link, EToClientMsg.Msg_Err_NoObject);
                        }
                        else if (me.Friends.Contains(target.DataId))
                        {
                            FriendResult(link, EToClientMsg.Msg_Err_Already);
                        }
                        else if (me.Friends.Count >= MaxFriends || target.Friends.Count >= MaxFriends)
                        {
                            FriendResult(link, EToClientMsg.Msg_Fail);
                        }
                        else
                        {
                            // A player on the target's black list asks in vain, unknowingly.
                            if (!target.Blacks.Contains(me.DataId) && !target.FriendRequests.Contains(me.DataId))
                            {
                                target.FriendRequests.Add(me.DataId);
                                SendFriendMsg(target.DataId, EFriendMsgType.FriendMsg_SomeOneInviteFriend, me, InviteText(me));
                            }
                            FriendResult(link, EToClientMsg.Msg_Succes);
                        }
                    }
                    break;
                case EM_FriendSubType.EM_FriendSubType_QingQiuReplay:
                    {
                        // Data id of the asker, 1 agree / 0 refuse.
                        int id = req.ReadInt();
                        bool agree = req.ReadSByte() != 0;
                        RoleData from = m_store.FindRole(id);
                        if (!me.FriendRequests.Remove(id) || from == null)
                        {
                            FriendResult(link, EToClientMsg.Msg_Err_NoObject);
                            break;
                        }
                        if (!agree)
                        {
                            break;
                        }
                        if (me.Friends.Count >= MaxFriends || from.Friends.Count >= MaxFriends)
                        {
                            FriendResult(link, EToClientMsg.Msg_Fail);
                            break;
                        }
                        if (!me.Friends.Contains(id))
                        {
                            me.Friends.Add(id);
                        }
                        if (!from.Friends.Contains(me.DataId))
                        {
                            from.Friends.Add(me.DataId);
                        }
                        me.Blacks.Remove(id);
                        from.Blacks.Remove(me.DataId);
                        from.FriendRequests.Remove(me.DataId);
                        SendFriendList(me);
                        SendFriendList(from);
                    }
                    break;
                case EM_FriendSubType.EM_FriendSubType_DeleteFriend:
                    {
                        RoleData other = m_store.FindRole(req.ReadInt());
                        if (other == null || !me.Friends.Contains(other.DataId))
                        {
                            FriendResult(link, EToClientMsg.Msg_Err_NoHaveFriend);
                            break;
                        }
                        Unfriend(me, other);
                        SendFriendList(me);
                        SendFriendList(other);
                    }
                    break;
                case EM_FriendSubType.EM_FriendSubType_BlackFriend:
                    {
                        // Data id, name, 1 add / 0 take off.
                        int id = req.ReadInt();
                        string name = req.ReadString();
                        bool add = req.ReadSByte() != 0;
                        RoleData other = m_store.FindRole(id) ?? m_store.FindRoleByName(name);
                        if (other == null || other == me)
                        {
                            FriendResult(link, EToClientMsg.Msg_Err_NoObject);
                            break;
                        }
                        if (add)
                        {
                            if (me.Blacks.Count >= MaxBlacks)
                            {
                                FriendResult(link, EToClientMsg.Msg_Err_Already);
                                break;
                            }
                            if (!me.Blacks.Contains(other.DataId))
                            {
                                me.Blacks.Add(other.DataId);
                            }
                            me.FriendRequests.Remove(other.DataId);
                            if (me.Friends.Contains(other.DataId))
                            {
                                Unfriend(me, other);
                                SendFriendList(other);
                            }
                        }
                        else
                        {
                            me.Blacks.Remove(other.DataId);
                        }
                        SendFriendList(me);
                    }
                    break;
                case EM_FriendSubType.EM_FriendSubType_AddTiLi:
                    {
                        RoleData other = m_store.FindRole(req.ReadInt());
                        if (other == null || !me.Friends.Contains(other.DataId))
                        {
                            FriendResult(link, EToClientMsg.Msg_Err_NoHaveFriend);
                            break;
                        }
                        string key = "tiligive" + Today + ":" + other.DataId;
                        if (me.Claimed.Contains(key))
                        {
                            FriendResult(link, EToClientMsg.Msg_Err_IsGiveTiLi);
                            break;
                        }
                        if (GivenToday(me) >= MaxTiLiGifts)
                        {
                            FriendResult(link, EToClientMsg.Msg_Err_IsMaxGiveTili);
                            break;
                        }
                        me.Claimed.Add(key);
                        List<int> gifts = Gifts(other.DataId);
                        if (!gifts.Contains(me.DataId))
                        {
                            gifts.Add(me.DataId);
                            SendFriendMsg(other.DataId, EFriendMsgType.FriendMsg_SomeOneAddTiLi, me, TiLiText(me));
                        }
                        CG_CmdPacket given = FriendReply(EM_FriendSubType.EM_FriendSubType_AddTiLi);
                        given.WriteInt(other.DataId);
                        given.WriteByte(GivenToday(me));
                        link.Send(given);
                    }
                    break;
                case EM_FriendSubType.EM_FriendSubType_GetTiLi:
                    {
                        // A giver's data id, 0 for all.
                        int id = req.ReadInt();
                        List<int> gifts = Gifts(me.DataId);
                        List<int> taken = new List<int>();
                        foreach (int from in gifts.ToArray())
                        {
                            if ((id != 0 && from != id) || TakenToday(me) >= MaxTiLiGifts)
                            {
                                continue;
                            }
                            me.Claimed.Add("tilitake" + Today + ":" + from);
                            gifts.Remove(from);
                            taken.Add(from);
                        }
                        if (taken.Count == 0)
                        {
                            FriendResult(link, gifts.Count == 0 ? EToClientMsg.Msg_Err_NoGiveTiLi : EToClientMsg.Msg_Err_IsMaxGetTili);
                            break;
                        }
                        Scene.AddTiLi(me, taken.Count * TiLiGift);
                        CG_CmdPacket got = FriendReply(EM_FriendSubType.EM_FriendSubType_GetTiLi);
                        got.WriteByte(TakenToday(me));
                        got.WriteByte(taken.Count);
                        foreach (int from in taken)
                        {
                            got.WriteInt(from);
                        }
                        link.Send(got);
                    }
                    break;
                default:
                    ClientLink.Log(string.Format("login: unknown friend request {0}", (int)sub));
                    break;
            }
        }

        // ------------------------------------------------------------------ guilds

        public GuildData FindGuild(int guildId)
        {
            return guildId == 0 ? null : m_guilds.Find(p => p.Id == guildId);
        }

        public string GuildNameOf(RoleData role)
        {
            GuildData guild = FindGuild(role.GuildId);
            return guild != null ? guild.Name : string.Empty;
        }

        static CG_CmdPacket GuildReply(int sub)
        {
            CG_CmdPacket reply = ClientLink.Reply(1103);
            reply.WriteByte(sub);
            return reply;
        }

        void SendToGuild(GuildData guild, CG_CmdPacket packet)
        {
            foreach (int id in guild.Members)
            {
                SendTo(id, packet);
            }
        }

        /// <summary>
        /// GUILD_GET_ID_BACK on the scene connection: data id, guild id, position, then (in a
        /// guild) its name and banner.
        /// </summary>
        public void SendGuildId(RoleData role)
        {
            ClientLink scene = Scene.FindLink(role.DataId);
            if (scene == null)
            {
                return;
            }
            GuildData guild = FindGuild(role.GuildId);
            CG_CmdPacket id = GuildReply(SMsgGuild.GUILD_GET_ID_BACK);
            id.WriteInt(role.DataId);
            id.WriteInt(guild != null ? guild.Id : 0);
            int zhiWei = 0;
            if (guild != null)
            {
                guild.ZhiWei.TryGetValue(role.DataId, out zhiWei);
            }
            id.WriteByte(zhiWei);
            if (zhiWei > 0)
            {
                id.WriteString(guild.Name);
                id.WriteByte(guild.QiZhi);
            }
            scene.Send(id);
        }

        bool GuildNameOk(string name)
        {
            if (!CForbidName.CheckNameOk(name) || CUtil.GetServerEncodingLength(name) > GuildNameMax
                || m_tables.ForbidNames.Exists(p => Regex.IsMatch(name, p, RegexOptions.IgnoreCase)))
            {
                return false;
            }
            return m_guilds.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) == null;
        }

        /// <summary>One member record: data id, name, level, type, combat score, position, online.</summary>
        void WriteGuildMember(CG_CmdPacket packet, RoleData role, int zhiWei)
        {
            packet.WriteInt(role.DataId);
            packet.WriteString(role.Name);
            packet.WriteShort(role.Level);
            packet.WriteShort(role.TypeId);
            packet.WriteInt(Scene.FightPower(role));
            packet.WriteByte(zhiWei);
            packet.WriteByte(FindLink(role.DataId) != null ? 1 : 0);
        }

        /// <summary>One hero for hire: hero data id, owner, combat score, price, type, level.</summary>
        void WriteMecenary(CG_CmdPacket packet, RoleData owner, HeroData hero)
        {
            packet.WriteInt(hero.DataId);
            packet.WriteInt(owner.DataId);
            packet.WriteInt(hero.Level * 100 + hero.Star * 500 + hero.Quality * 200);
            packet.WriteInt(hero.Level * 100);
            packet.WriteShort(hero.TypeId);
            packet.WriteShort(hero.Level);
        }

        void SendMyGuild(ClientLink link, GuildData guild)
        {
            RoleData me = link.Role;
            RoleData leader = m_store.FindRole(guild.Leader);
            int zhiWei;
            int juanXian;
            guild.ZhiWei.TryGetValue(me.DataId, out zhiWei);
            guild.JuanXian.TryGetValue(me.DataId, out juanXian);
            CG_CmdPacket detail = GuildReply(SMsgGuild.GUILD_RESULT_DETAIL);
            detail.WriteInt(guild.Id);
            detail.WriteString(guild.Name);
            detail.WriteShort(guild.Level);
            detail.WriteByte(guild.QiZhi);
            detail.WriteString(leader != null ? leader.Name : string.Empty);
            detail.WriteShort(guild.Members.Count);
            detail.WriteShort(guild.MaxMembers);
            detail.WriteString(guild.XuanYan);
            detail.WriteString(guild.GongGao);
            detail.WriteByte(zhiWei);
            detail.WriteInt(juanXian);
            link.Send(detail);
        }

        void SendMembers(ClientLink link, GuildData guild)
        {
            CG_CmdPacket list = GuildReply(SMsgGuild.GUILD_RESULT_MEMBER_LIST);
            List<RoleData> members = new List<RoleData>();
            foreach (int id in guild.Members)
            {
                RoleData member = m_store.FindRole(id);
                if (member != null)
                {
                    members.Add(member);
                }
            }
            list.WriteShort(members.Count);
            foreach (RoleData member in members)
            {
                WriteGuildMember(list, member, guild.ZhiWei[member.DataId]);
            }
            link.Send(list);
        }

        void SendRequests(ClientLink link, GuildData guild)
        {
            CG_CmdPacket list = GuildReply(SMsgGuild.GUILD_RESULT_REQUEST_LIST);
            List<RoleData> askers = new List<RoleData>();
            foreach (int id in guild.Requests)
            {
                RoleData asker = m_store.FindRole(id);
                if (asker != null)
                {
                    askers.Add(asker);
                }
            }
            list.WriteShort(askers.Count);
            foreach (RoleData asker in askers)
            {
                WriteGuildMember(list, asker, 0);
            }
            link.Send(list);
        }

        /// <summary>A role enters a guild at a position: its requests elsewhere end.</summary>
        void EnterGuild(GuildData guild, RoleData role, EGuildPowerType zhiWei)
        {
            foreach (GuildData other in m_guilds)
            {
                other.Requests.Remove(role.DataId);
            }
            guild.Members.Add(role.DataId);
            guild.ZhiWei[role.DataId] = (int)zhiWei;
            guild.JuanXian[role.DataId] = 0;
            role.GuildId = guild.Id;
        }

        bool CanAnswer(GuildData guild, RoleData role)
        {
            int zhiWei;
            return guild != null && guild.ZhiWei.TryGetValue(role.DataId, out zhiWei) && zhiWei >= (int)EGuildPowerType.EPT_FuHuiZhang;
        }

        /// <summary>ENetModule_Main_Guild: a sub id (EM_GuildSubType), then its data.</summary>
        void OnGuild(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            if (link.Role == null)
            {
                return;
            }
            RoleData me = link.Role;
            GuildData mine = FindGuild(me.GuildId);
            EM_GuildSubType sub = (EM_GuildSubType)req.ReadSByte();
            switch (sub)
            {
                case EM_GuildSubType.EM_GuildSubType_CheckName:
                    {
                        string name = req.ReadString().Trim();
                        if (mine != null)
                        {
                            link.Send(GuildReply(SMsgGuild.GUILD_RESULT_CREATE_SAME));
                            break;
                        }
                        CG_CmdPacket check = GuildReply(SMsgGuild.GUILD_OPERATOR_CREATE_OK);
                        check.WriteByte(GuildNameOk(name) ? 1 : 0);
                        link.Send(check);
                    }
                    break;
                case EM_GuildSubType.EM_GuildSubType_Create:
                    {
                        string name = req.ReadString().Trim();
                        string xuanYan = req.ReadString();
                        int qiZhi = req.ReadSByte();
                        if (mine != null)
                        {
                            link.Send(GuildReply(SMsgGuild.GUILD_RESULT_CREATE_SAME));
                            break;
                        }
                        if (!GuildNameOk(name))
                        {
                            CG_CmdPacket taken = GuildReply(SMsgGuild.GUILD_OPERATOR_CREATE_OK);
                            taken.WriteByte(0);
                            link.Send(taken);
                            break;
                        }
                        GuildData guild = new GuildData();
                        guild.Id = m_nextGuildId++;
                        guild.Name = name;
                        guild.XuanYan = xuanYan;
                        guild.QiZhi = Math.Max(0, Math.Min(3, qiZhi));
                        m_guilds.Add(guild);
                        EnterGuild(guild, me, EGuildPowerType.EPT_HuiZhang);
                        ClientLink.Log(string.Format("login: guild {0} ({1}) founded by {2}", guild.Name, guild.Id, me.Name));
                        SendGuildId(me);
                        link.Send(GuildReply(SMsgGuild.GUILD_RESULT_CREATE_OK));
                    }
                    break;
                case EM_GuildSubType.EM_GuildSubType_List:
                    {
                        // Name filter, start, count: strongest (level, then members) first.
                        string filter = req.ReadString();
                        int start = Math.Max(0, (int)req.ReadShort());
                        int num = Math.Max(0, (int)req.ReadShort());
                        List<GuildData> guilds = m_guilds.FindAll(p => string.IsNullOrEmpty(filter) || p.Name.Contains(filter));
                        guilds.Sort((a, b) => a.Level != b.Level ? b.Level.CompareTo(a.Level) : b.Members.Count.CompareTo(a.Members.Count));
                        int count = Math.Max(0, Math.Min(num, guilds.Count - start));
                        CG_CmdPacket list = GuildReply(SMsgGuild.GUILD_RESULT_GUILD_LIST);
                        list.WriteShort(count);
                        for (int i = start; i < start + count; i++)
                        {
                            list.WriteInt(guilds[i].Id);
                            list.WriteString(guilds[i].Name);
                            list.WriteShort(guilds[i].Level);
                            list.WriteByte(guilds[i].QiZhi);
                        }
                        link.Send(list);
                    }
                    break;
                case EM_GuildSubType.EM_GuildSubType_MyGuild:
                    if (mine != null)
                    {
                        SendMyGuild(link, mine);
                    }
                    break;
                case EM_GuildSubType.EM_GuildSubType_Members:
                    if (mine != null)
                    {
                        SendMembers(link, mine);
                    }
                    break;
                case EM_GuildSubType.EM_GuildSubType_Join:
                    {
                        GuildData guild = FindGuild(req.ReadInt());
                        if (mine != null)
                        {
                            link.Send(GuildReply(SMsgGuild.GUILD_RESULT_BEJOIN_SAME));
                            break;
                        }
                        if (guild == null || guild.Requests.Contains(me.DataId))
                        {
                            break;
                        }
                        guild.Requests.Add(me.DataId);
                        // The leaders online learn of it (the city's guild tip).
                        foreach (KeyValuePair<int, int> kv in guild.ZhiWei)
                        {
                            if (kv.Value >= (int)EGuildPowerType.EPT_FuHuiZhang)
                            {
                                SendTo(kv.Key, GuildReply(SMsgGuild.GUILD_RESULT_NEW_REQUEST));
                            }
                        }
                    }
                    break;
                case EM_GuildSubType.EM_GuildSubType_RequestList:
                    if (CanAnswer(mine, me))
                    {
                        SendRequests(link, mine);
                    }
                    else
                    {
                        link.Send(GuildReply(SMsgGuild.GUILD_RESULT_WRONG_ZHIWEI));
                    }
                    break;
                case EM_GuildSubType.EM_GuildSubType_Allow:
                case EM_GuildSubType.EM_GuildSubType_Refuse:
                    {
                        int id = req.ReadInt();
                        if (!CanAnswer(mine, me))
                        {
                            link.Send(GuildReply(SMsgGuild.GUILD_RESULT_WRONG_ZHIWEI));
                            break;
                        }
                        RoleData asker = m_store.FindRole(id);
                        if (!mine.Requests.Contains(id) || asker == null)
                        {
                            mine.Requests.Remove(id);
                            SendRequests(link, mine);
                            break;
                        }
                        if (sub == EM_GuildSubType.EM_GuildSubType_Refuse)
                        {
                            mine.Requests.Remove(id);
                            CG_CmdPacket refused = GuildReply(SMsgGuild.GUILD_RESULT_JUJUE_SUCC);
                            refused.WriteInt(id);
                            link.Send(refused);
                            break;
                        }
                        if (asker.GuildId != 0)
                        {
                            mine.Requests.Remove(id);
                            link.Send(GuildReply(SMsgGuild.GUILD_RESULT_BEJOIN_SAME));
                            break;
                        }
                        if (mine.Members.Count >= mine.MaxMembers)
                        {
                            link.Send(GuildReply(SMsgGuild.GUILD_RESULT_GUILD_MEMBER_NEW));
                            break;
                        }
                        EnterGuild(mine, asker, EGuildPowerType.EPT_HuiYuan);
                        ClientLink.Log(string.Format("login: {0} joins guild {1}", asker.Name, mine.Name));
                        SendGuildId(asker);
                        CG_CmdPacket allowed = GuildReply(SMsgGuild.GUILD_RESULT_ALLOW_SUCC);
                        allowed.WriteInt(id);
                        link.Send(allowed);
                        CG_CmdPacket joined = GuildReply(SMsgGuild.GUILD_RESULT_JOIN_OK);
                        joined.WriteString(mine.Name);
                        joined.WriteInt(asker.DataId);
                        joined.WriteString(asker.Name);
                        SendToGuild(mine, joined);
                    }
                    break;
                case EM_GuildSubType.EM_GuildSubType_Mecenary:
                    if (mine != null)
                    {
                        List<KeyValuePair<RoleData, HeroData>> heroes = new List<KeyValuePair<RoleData, HeroData>>();
                        foreach (KeyValuePair<int, int> kv in mine.Mecenaries)
                        {
                            RoleData owner = m_store.FindRole(kv.Value);
                            HeroData hero = owner != null ? owner.FindHero(kv.Key) : null;
                            if (hero != null)
                            {
                                heroes.Add(new KeyValuePair<RoleData, HeroData>(owner, hero));
                            }
                        }
                        CG_CmdPacket list = GuildReply(SMsgGuild.GUILD_RESULT_JUANXIAN_LIST);
                        list.WriteShort(heroes.Count);
                        foreach (KeyValuePair<RoleData, HeroData> kv in heroes)
                        {
                            WriteMecenary(list, kv.Key, kv.Value);
                        }
                        link.Send(list);
                    }
                    break;
                case EM_GuildSubType.EM_GuildSubType_AddMecenary:
                    {
                        HeroData hero = me.FindHero(req.ReadInt());
                        if (mine == null || hero == null)
                        {
                            break;
                        }
                        if (mine.Mecenaries.ContainsKey(hero.DataId))
                        {
                            link.Send(GuildReply(SMsgGuild.GUILD_RESULT_MECENARY_EXIST));
                            break;
                        }
                        mine.Mecenaries[hero.DataId] = me.DataId;
                        CG_CmdPacket added = GuildReply(SMsgGuild.GUILD_RESULT_NEW_MECENARY_INFO);
                        WriteMecenary(added, me, hero);
                        SendToGuild(mine, added);
                    }
                    break;
                default:
                    // The hire for the expedition and the trial, and the city war: LoginServer.Ranks.cs.
                    if (OnGuildRanks(link, req, sub, me, mine) || OnGuildCrystal(link, sub))
                    {
                        break;
                    }
                    ClientLink.Log(string.Format("login: guild request {0} not handled", (int)sub));
                    break;
            }
        }
    }
}
