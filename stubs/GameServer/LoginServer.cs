// Stand-in of the game's login server: accounts, the roles of an account, the move to the scene
// server, and what the client asks of the login connection afterwards (friends, chat, teams,
// arena and rankings). Each answer is written in the order and widths of the client's handler
// (CNetReceiver.net_r2c_login_chat, net_l2c_login_server, net_l2c_*).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class LoginServer : ServerBase
    {
        /// <summary>The byte the client writes after the password (CLoginNet.Login).</summary>
        public const int ClientVersion = 38;
        /// <summary>CLoginNet.Login style whose password travels after the style byte.</summary>
        public const int PlatformStyle = 33;
        /// <summary>LoginInError_62: the role name is taken.</summary>
        public const int ErrNameTaken = 62;
        /// <summary>LoginInError_65: the account has no free role slot.</summary>
        public const int ErrNoFreeSlot = 65;

        const int MaxTeamMembers = 3;

        /// <summary>A team: its id, leader and up to three role data ids.</summary>
        class TeamData
        {
            public int Id;
            public int Leader;
            public List<int> Members = new List<int>();
        }

        readonly List<TeamData> m_teams = new List<TeamData>();

        /// <summary>Accounts logged in with game-master power 1 (--gm).</summary>
        public readonly List<string> GameMasters = new List<string>();
        int m_nextTeamId = 1;
        /// <summary>Arena ranks: index 0 holds rank 1.</summary>
        readonly List<int> m_arena = new List<int>();
        /// <summary>Arena fight records per role (newest last).</summary>
        readonly Dictionary<int, List<object[]>> m_arenaRecords = new Dictionary<int, List<object[]>>();

        public SceneServer Scene;

        public LoginServer(AccountStore store, GameTables tables) : base("login", store, tables)
        {
            On(1001, OnLogin);
            On((int)MsgDefine.CG_LOGON, OnLogon);
            On((int)ENetModule.ENetModule_Main_Friend, OnFriend);
            On((int)ENetModule.ENetModule_Main_Guild, OnGuild);
            On(_PacketInfo.SERVERCHAT, OnTeam);
            On(1102, OnArena);
            On(1091, OnLuanZhan);
            On((int)ECmdGroup.ECmdGroup_OutMsg, OnOutMsg);
            On((int)LoginNetCmd.CMD_SERVANT, OnArenaTower);
            On((int)ECmdType.CMD_BIG_BOSS_TEAM, OnBossTeam);
            On((int)ECmdType.CMD_DOBJECT, OnBossAnswer);
        }

        // ------------------------------------------------------------------ login

        /// <summary>
        /// 1001: user, password slot, version byte, style byte (+ password for style 33). A new
        /// account is made on its first login; a known one must bring its password.
        /// </summary>
        void OnLogin(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            string user = req.ReadString();
            string password = req.ReadString();
            int version = req.ReadSByte();
            int style = req.ReadSByte();
            if (style == PlatformStyle)
            {
                password = req.ReadString();
            }

            if (version != ClientVersion)
            {
                LoginFail(link, SMsgLogin_Chat.LOGIN_IN_NOT_OK_NOT_SAME_VERSION);
                return;
            }
            if (string.IsNullOrEmpty(user) || user.Trim().Length == 0)
            {
                LoginFail(link, SMsgLogin_Chat.LOGIN_IN_NOT_OK_USER);
                return;
            }

            Account account = m_store.FindAccount(user);
            if (account == null)
            {
                if (string.IsNullOrEmpty(password))
                {
                    LoginFail(link, SMsgLogin_Chat.LOGIN_IN_NOT_OK_CREATE_USER);
                    return;
                }
                account = m_store.CreateAccount(user, password);
                account.KeySent = false;
                account.LoginKey = 0;
                account.PendingRoleId = 0;
                ClientLink.Log(string.Format("login: account {0} created", user));
                DropOtherLogins(link, account);
                link.Account = account;

                // LOGIN_CREATE_IN_OK carries no key, month card or GM bytes: only the role id. A
                // game master's new account gets LOGIN_IN_OK below, which carries its power.
                if (!GameMasters.Contains(user))
                {
                    CG_CmdPacket created = ClientLink.Reply(1001);
                    created.WriteByte(SMsgLogin_Chat.LOGIN_CREATE_IN_OK);
                    created.WriteInt(0);
                    link.Send(created);
                    return;
                }
            }

            if (account.Password != password)
            {
                LoginFail(link, SMsgLogin_Chat.LOGIN_IN_NOT_OK_PW);
                return;
            }

            DropOtherLogins(link, account);
            link.Account = account;
            account.LoginKey = m_store.NewKey();
            account.KeySent = true;
            account.PendingRoleId = 0;

            RoleData first = account.Roles[0];
            CG_CmdPacket ok = ClientLink.Reply(1001);
            ok.WriteByte(SMsgLogin_Chat.LOGIN_IN_OK);
            ok.WriteInt(account.LoginKey);
            ok.WriteByte(first != null && first.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_MonthCardAward] > 0 ? 1 : 0);
            ok.WriteByte(GameMasters.Contains(account.Name) ? 1 : 0);
            ok.WriteInt(first != null ? first.DataId : 0);
            link.Send(ok);
        }

        void LoginFail(ClientLink link, int code)
        {
            CG_CmdPacket fail = ClientLink.Reply(1001);
            fail.WriteByte(code);
            link.Send(fail);
        }

        /// <summary>A second login of the same account ends the first one.</summary>
        void DropOtherLogins(ClientLink link, Account account)
        {
            foreach (ClientLink other in AllLinks())
            {
                if (other != link && other.Account == account)
                {
                    CG_CmdPacket kick = ClientLink.Reply(2004);
                    kick.WriteByte(SMsgEvent.EVENT_ERR_ANOTHER_USER_LOGIN);
                    other.Send(kick);
                    other.Close();
                    if (other.Role != null && Scene != null)
                    {
                        ClientLink scene = Scene.FindLink(other.Role.DataId);
                        if (scene != null)
                        {
                            scene.Close();
                        }
                    }
                }
            }
        }

        List<ClientLink> AllLinks()
        {
            lock (m_links)
            {
                return new List<ClientLink>(m_links);
            }
        }

        /// <summary>1100: choose a role (and move to the scene server), create a role, or quit.</summary>
        void OnLogon(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            int code = req.ReadSByte();
            switch ((cg_logon_protocol)code)
            {
                case cg_logon_protocol.Code_Chg:
                    ChooseRole(link, req.ReadSByte());
                    break;
                case cg_logon_protocol.Code_CreateReq:
                    CreateRole(link, req);
                    break;
                case cg_logon_protocol.Code_QuitReq:
                    link.Close();
                    break;
                case cg_logon_protocol.Code_DeleteReq:
                    DeleteRole(link, req.ReadSByte());
                    break;
                default:
                    ClientLink.Log(string.Format("login: unknown logon code {0}", code));
                    break;
            }
        }

        /// <summary>
        /// Code_DeleteReq (slot): the account's role in that slot is gone; answered by
        /// LOGIN_DELETE_ROLE and the slot.
        /// </summary>
        void DeleteRole(ClientLink link, int index)
        {
            Account account = link.Account;
            if (account == null || index < 0 || index >= Account.MaxRoles || account.Roles[index] == null)
            {
                RoleError(link, (int)LOGINERROR.LERR_ERROR_SELECT);
                return;
            }
            lock (m_store.Sync)
            {
                ClientLink.Log(string.Format("login: role {0} of {1} deleted", account.Roles[index].Name, account.Name));
                account.Roles[index] = null;
            }
            CG_CmdPacket done = ClientLink.Reply(1100);
            done.WriteByte(SMsgLogin_Server.LOGIN_DELETE_ROLE);
            done.WriteByte(index);
            link.Send(done);
        }

        void RoleError(ClientLink link, int code)
        {
            CG_CmdPacket err = ClientLink.Reply(1100);
            err.WriteByte(code);
            link.Send(err);
        }

        void ChooseRole(ClientLink link, int index)
        {
            Account account = link.Account;
            if (account == null || index < 0 || index >= Account.MaxRoles || account.Roles[index] == null)
            {
                RoleError(link, (int)LOGINERROR.LERR_ERROR_SELECT);
                return;
            }
            RoleData role = account.Roles[index];
            link.Role = role;
            account.PendingRoleId = role.DataId;

            // LOGIN_IN_CHANGE_WORLD: address, port (short), data id. The client keeps the data id
            // for its scene login and connects to its own ServerIp at this port.
            CG_CmdPacket change = ClientLink.Reply(1001);
            change.WriteByte(SMsgLogin_Chat.LOGIN_IN_CHANGE_WORLD);
            change.WriteString("127.0.0.1");
            change.WriteShort(Scene.Port);
            change.WriteInt(role.DataId);
            link.Send(change);
        }

        /// <summary>
        /// Code_CreateReq: type index, name, sex, look-only flag, position. The role gets its
        /// first hero and a starting bag.
        /// </summary>
        void CreateRole(ClientLink link, CG_CmdPacket req)
        {
            int typeIndex = req.ReadSByte();
            string name = req.ReadString();
            req.ReadSByte();
            req.ReadSByte();
            req.ReadSByte();

            Account account = link.Account;
            if (account == null || typeIndex < 0 || typeIndex >= 10)
            {
                RoleError(link, (int)LOGINERROR.LERR_ERROR_SELECT);
                return;
            }
            name = name == null ? string.Empty : name.Trim();
            int length = CUtil.GetServerEncodingLength(name);
            if (length < (int)Define.MIN_NAME_LENGTH || length > (int)Define.MAX_NAME_LENGTH)
            {
                RoleError(link, (int)LOGINERROR.LERR_WRONG_NAME);
                return;
            }
            foreach (char c in name)
            {
                if (char.IsControl(c) || char.IsWhiteSpace(c))
                {
                    RoleError(link, (int)LOGINERROR.LERR_WRONG_NAME_HAVE_KEYWORDS);
                    return;
                }
            }
            if (m_store.FindRoleByName(name) != null)
            {
                RoleError(link, ErrNameTaken);
                return;
            }
            int slot = Array.IndexOf(account.Roles, null);
            if (slot < 0)
            {
                RoleError(link, ErrNoFreeSlot);
                return;
            }

            int typeId = Pick(m_tables.PlayerTypes, typeIndex, 1);
            RoleData role = m_store.CreateRole(account, slot, name, typeId);
            Scene.SetUpNewRole(role, typeIndex);
            ClientLink.Log(string.Format("login: role {0} ({1}) created for {2} in slot {3}", name, role.DataId, account.Name, slot));

            CG_CmdPacket ok = ClientLink.Reply(1100);
            ok.WriteByte(SMsgLogin_Server.LOGIN_CREATE_ROLE);
            ok.WriteByte(slot);
            ok.WriteInt(role.DataId);
            ok.WriteString(role.Name);
            ok.WriteShort(role.TypeId);
            ok.WriteShort(role.Level);
            link.Send(ok);
        }

        public static int Pick(List<int> list, int index, int fallback)
        {
            if (list.Count == 0)
            {
                return fallback;
            }
            return list[Math.Abs(index) % list.Count];
        }

        protected override void OnClosed(ClientLink link)
        {
            if (link.Role != null)
            {
                TeamData team = FindTeam(link.Role.DataId);
                if (team != null && FindLinkOf(link.Role.DataId, link) == null)
                {
                    LeaveTeam(team, link.Role.DataId, EL2CTeam.OffLine);
                }
            }
        }

        ClientLink FindLinkOf(int roleDataId, ClientLink except)
        {
            foreach (ClientLink other in AllLinks())
            {
                if (other != except && !other.Closed && other.Role != null && other.Role.DataId == roleDataId)
                {
                    return other;
                }
            }
            return null;
        }

        /// <summary>Sends on the login connection of a role, if it is online.</summary>
        public void SendTo(int roleDataId, CG_CmdPacket packet)
        {
            ClientLink link = FindLink(roleDataId);
            if (link != null)
            {
                link.Send(packet);
            }
        }

        // ------------------------------------------------------------------ friends

        /// <summary>
        /// ENetModule_Main_Friend: recommended players, or one player found by name. Answered on
        /// 1104 (IcSocialityPanelManage.ReadFriendSelect): records of data id, name, level, type,
        /// fight power and line; a data id of 0 ends a list.
        /// </summary>
        void OnFriend(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            if (link.Role == null)
            {
                return;
            }
            EM_FriendSubType sub = (EM_FriendSubType)req.ReadSByte();
            if (sub > EM_FriendSubType.EM_FriendSubType_SelectFriend)
            {
                OnFriendChange(link, req, sub);
                return;
            }
            CG_CmdPacket reply = ClientLink.Reply(1104);
            reply.WriteByte((int)sub);
            switch (sub)
            {
                case EM_FriendSubType.EM_FriendSubType_RecFriend:
                    {
                        int n = 0;
                        foreach (RoleData other in m_store.AllRoles())
                        {
                            if (other == link.Role || link.Role.Friends.Contains(other.DataId) || n >= 20)
                            {
                                continue;
                            }
                            WriteFriend(reply, other);
                            n++;
                        }
                        reply.WriteInt(0);
                    }
                    break;
                case EM_FriendSubType.EM_FriendSubType_SelectFriend:
                    {
                        RoleData found = m_store.FindRoleByName(req.ReadString());
                        if (found != null)
                        {
                            WriteFriend(reply, found);
                        }
                        else
                        {
                            reply.WriteInt(0);
                        }
                    }
                    break;
                default:
                    ClientLink.Log(string.Format("login: unknown friend request {0}", (int)sub));
                    return;
            }
            link.Send(reply);
        }

        void WriteFriend(CG_CmdPacket reply, RoleData role)
        {
            reply.WriteInt(role.DataId);
            reply.WriteString(role.Name);
            reply.WriteShort(role.Level);
            reply.WriteShort(role.TypeId);
            reply.WriteInt(Scene.FightPower(role));
            reply.WriteByte(FindLink(role.DataId) != null ? 1 : 0);
        }

        // ------------------------------------------------------------------ chat

        /// <summary>
        /// Passes a chat line (its body as the client wrote it, SetChatInfo's layout) to the login
        /// connections that should see it: all for the world, the named player and the sender for
        /// a private line, the guild or the team for theirs, only the sender otherwise.
        /// </summary>
        public void Chat(RoleData sender, byte[] body)
        {
            CG_CmdPacket line = ClientLink.Reply(999);
            for (int i = 0; i < body.Length; i++)
            {
                line.WriteByte(body[i]);
            }
            int channel = body.Length > 0 ? (sbyte)body[0] : -1;
            // Channel 10 wraps a line with links (IcChatInfoData.WriteInfo): its second byte is
            // the channel; a private line with links names no target, so it goes to the sender.
            int target = channel == 10 && body.Length > 1 ? (sbyte)body[1] : channel;
            if (channel == 10 && target == 3)
            {
                target = -1;
            }
            List<int> to = new List<int>();
            switch (target)
            {
                case 0:
                    foreach (ClientLink other in Links())
                    {
                        to.Add(other.Role.DataId);
                    }
                    break;
                case 3:
                    {
                        // Private: sender vip, sender name, then the target's name.
                        CG_CmdPacket copy = ClientLink.Reply(0);
                        for (int i = 0; i < body.Length; i++)
                        {
                            copy.WriteByte(body[i]);
                        }
                        copy.ReadShort();
                        copy.ReadSByte();
                        copy.ReadSByte();
                        copy.ReadString();
                        string toName = copy.ReadString();
                        RoleData targetRole = m_store.FindRoleByName(toName);
                        if (targetRole == null || FindLink(targetRole.DataId) == null)
                        {
                            CG_CmdPacket notFound = ClientLink.Reply(999);
                            notFound.WriteByte(-1);
                            SendTo(sender.DataId, notFound);
                            return;
                        }
                        to.Add(targetRole.DataId);
                        to.Add(sender.DataId);
                    }
                    break;
                case 1:
                    foreach (ClientLink other in Links())
                    {
                        if (sender.GuildId != 0 && other.Role.GuildId == sender.GuildId)
                        {
                            to.Add(other.Role.DataId);
                        }
                    }
                    if (!to.Contains(sender.DataId))
                    {
                        to.Add(sender.DataId);
                    }
                    break;
                case 2:
                    {
                        TeamData team = FindTeam(sender.DataId);
                        if (team != null)
                        {
                            to.AddRange(team.Members);
                        }
                        else
                        {
                            to.Add(sender.DataId);
                        }
                    }
                    break;
                default:
                    to.Add(sender.DataId);
                    break;
            }
            foreach (int id in to)
            {
                SendTo(id, line);
            }
        }

        // ------------------------------------------------------------------ teams

        TeamData FindTeam(int roleDataId)
        {
            return m_teams.Find(p => p.Members.Contains(roleDataId));
        }

        /// <summary>_PacketInfo.SERVERCHAT: create a team (alone or with one member), delete or leave it.</summary>
        void OnTeam(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            if (link.Role == null)
            {
                return;
            }
            int me = link.Role.DataId;
            int sub = req.ReadSByte();
            TeamData team = FindTeam(me);
            switch (sub)
            {
                case _PacketInfo.CREATE_TEAM:
                case _PacketInfo.ADD_PLAYER_OR_SERVANT:
                    {
                        int member = 0;
                        if (sub == _PacketInfo.ADD_PLAYER_OR_SERVANT)
                        {
                            member = req.ReadInt();
                            req.ReadInt();
                            req.ReadInt();
                        }
                        if (team == null)
                        {
                            team = new TeamData();
                            team.Id = m_nextTeamId++;
                            team.Leader = me;
                            team.Members.Add(me);
                            m_teams.Add(team);
                        }
                        if (member != 0 && member != me && m_store.FindRole(member) != null && FindTeam(member) == null
                            && team.Members.Count < MaxTeamMembers)
                        {
                            team.Members.Add(member);
                        }
                        SendTeam(team);
                    }
                    break;
                case _PacketInfo.DELETE_TEAM:
                    if (team != null && team.Leader == me)
                    {
                        m_teams.Remove(team);
                        CG_CmdPacket gone = ClientLink.Reply(2024);
                        gone.WriteByte((int)EL2CTeam.DeleteTeam);
                        foreach (int id in team.Members)
                        {
                            SendTo(id, gone);
                        }
                    }
                    break;
                case _PacketInfo.LEAVE_TEAM:
                    if (team != null)
                    {
                        LeaveTeam(team, me, EL2CTeam.LeaveTeam);
                        CG_CmdPacket gone = ClientLink.Reply(2024);
                        gone.WriteByte((int)EL2CTeam.DeleteTeam);
                        link.Send(gone);
                    }
                    break;
                default:
                    ClientLink.Log(string.Format("login: unknown team request {0}", sub));
                    break;
            }
        }

        /// <summary>EL2CTeam.AddMember to every member: team id, leader, models, members.</summary>
        void SendTeam(TeamData team)
        {
            CG_CmdPacket info = ClientLink.Reply(2024);
            info.WriteByte((int)EL2CTeam.AddMember);
            info.WriteInt(team.Id);
            info.WriteInt(team.Leader);
            info.WriteByte(0);
            info.WriteByte(0);
            info.WriteShort(0);
            for (int i = 0; i < MaxTeamMembers; i++)
            {
                RoleData member = i < team.Members.Count ? m_store.FindRole(team.Members[i]) : null;
                if (member == null)
                {
                    info.WriteInt(0);
                    break;
                }
                info.WriteInt(member.DataId);
                info.WriteShort(member.TypeId);
                info.WriteShort(0);
                info.WriteString(member.Name);
            }
            foreach (int id in team.Members)
            {
                SendTo(id, info);
            }
            ClientLink.Log(string.Format("login: team {0} of {1}: {2} members", team.Id, team.Leader, team.Members.Count));
        }

        void LeaveTeam(TeamData team, int who, EL2CTeam how)
        {
            team.Members.Remove(who);
            if (team.Members.Count == 0)
            {
                m_teams.Remove(team);
                return;
            }
            if (team.Leader == who)
            {
                team.Leader = team.Members[0];
            }
            CG_CmdPacket left = ClientLink.Reply(2024);
            left.WriteByte((int)how);
            left.WriteInt(who);
            left.WriteInt(team.Leader);
            foreach (int id in team.Members)
            {
                SendTo(id, left);
            }
        }

        // ------------------------------------------------------------------ arena and rankings

        int ArenaRank(RoleData role)
        {
            int index = m_arena.IndexOf(role.DataId);
            if (index < 0)
            {
                m_arena.Add(role.DataId);
                index = m_arena.Count - 1;
            }
            role.ArenaRank = index + 1;
            return index + 1;
        }

        /// <summary>1102: the arena list, a challenge, its result, records, the rank award and rankings.</summary>
        void OnArena(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            if (link.Role == null)
            {
                return;
            }
            RoleData me = link.Role;
            int sub = req.ReadSByte();
            if (sub == 106)
            {
                SendRanking(link, req.ReadSByte());
                return;
            }
            if (sub == -74 || sub == -73)
            {
                SendPkBoard(link, sub, req.ReadSByte());
                return;
            }
            switch ((EDBMsgID)sub)
            {
                case EDBMsgID.DB_GET_PVP_LIST_INFO:
                    SendPvpList(link);
                    break;
                case EDBMsgID.DB_GET_PLUNDER_LIST:
                    SendPlunderList(link);
                    break;
                case EDBMsgID.DB_CHALLEGE_PLAYER:
                    {
                        int targetId = req.ReadInt();
                        int rank = req.ReadInt();
                        RoleData target = m_store.FindRole(targetId);
                        CG_CmdPacket fight = ClientLink.Reply(2004);
                        fight.WriteByte(SMsgEvent.EVENT_FIGHT_INFO_RETURN);
                        if (target == null || target == me)
                        {
                            fight.WriteByte((int)EToClientMsg.Msg_Err_NoObject);
                        }
                        else if (ArenaRank(target) != rank)
                        {
                            fight.WriteByte((int)EToClientMsg.Msg_Err_PvpRankChange);
                        }
                        else
                        {
                            fight.WriteByte((int)EToClientMsg.Msg_None);
                            Scene.WriteFightTeam(fight, target);
                        }
                        link.Send(fight);
                    }
                    break;
                case EDBMsgID.DB_RESET_PVP_RANK:
                    {
                        int targetId = req.ReadInt();
                        req.ReadInt();
                        bool win = req.ReadSByte() != 0;
                        RoleData target = m_store.FindRole(targetId);
                        int myRank = ArenaRank(me);
                        if (target != null)
                        {
                            int targetRank = ArenaRank(target);
                            if (win && targetRank < myRank)
                            {
                                m_arena[targetRank - 1] = me.DataId;
                                m_arena[myRank - 1] = target.DataId;
                                ArenaRank(me);
                                ArenaRank(target);
                            }
                            AddRecord(me, target.Name, win);
                            AddRecord(target, me.Name, !win);
                        }
                        // The result ends the arena wait, which returns the role to the city; the
                        // rival list follows with the ranks as they are now.
                        Scene.SendArenaResult(me, win ? EToClientMsg.Msg_Succes : EToClientMsg.Msg_Fail);
                        SendPvpList(link);
                    }
                    break;
                case EDBMsgID.DB_GET_PVP_ALL_JILU:
                    {
                        List<object[]> records;
                        m_arenaRecords.TryGetValue(me.DataId, out records);
                        CG_CmdPacket all = ClientLink.Reply(2004);
                        all.WriteByte(SMsgEvent.EVENT_ALL_PVP_JILU);
                        int n = records == null ? 0 : Math.Min(records.Count, 20);
                        all.WriteByte(n);
                        for (int i = 0; i < n; i++)
                        {
                            WriteRecord(all, records[records.Count - 1 - i]);
                        }
                        link.Send(all);
                    }
                    break;
                case EDBMsgID.DB_GET_PVP_RANK_AWARD:
                    {
                        req.ReadInt();
                        int rank = ArenaRank(me);
                        string key = "pvpaward" + DateTime.Now.ToString("yyyyMMdd");
                        CG_CmdPacket ret = ClientLink.Reply(2004);
                        ret.WriteByte(SMsgEvent.EVEN_PVP_JU_KILL_RET);
                        if (me.Claimed.Contains(key))
                        {
                            ret.WriteByte((int)EToClientMsg.Msg_Err_IsAlreadyGet);
                        }
                        else
                        {
                            me.Claimed.Add(key);
                            Scene.GiveMoney(me, Math.Max(100, 5000 - rank * 100));
                            ret.WriteByte((int)EToClientMsg.Msg_Err_PvpRankChange);
                        }
                        link.Send(ret);
                    }
                    break;
                default:
                    ClientLink.Log(string.Format("login: arena request {0} not handled", sub));
                    break;
            }
        }

        /// <summary>EVEN_UPDATE_CAN_PVP_PLAYER: own rank, then up to four rivals ranked above.</summary>
        void SendPvpList(ClientLink link)
        {
            RoleData me = link.Role;
            foreach (RoleData role in m_store.AllRoles())
            {
                ArenaRank(role);
            }
            int myRank = ArenaRank(me);
            CG_CmdPacket list = ClientLink.Reply(2004);
            list.WriteByte(SMsgEvent.EVEN_UPDATE_CAN_PVP_PLAYER);
            list.WriteInt(myRank);
            List<int> rivals = new List<int>();
            for (int rank = myRank - 1; rank >= 1 && rivals.Count < IcArenaDataManage.MAX_SHOW_PVP_PLAYER_NUM; rank--)
            {
                rivals.Insert(0, m_arena[rank - 1]);
            }
            for (int rank = myRank + 1; rank <= m_arena.Count && rivals.Count < IcArenaDataManage.MAX_SHOW_PVP_PLAYER_NUM; rank++)
            {
                rivals.Add(m_arena[rank - 1]);
            }
            foreach (int id in rivals)
            {
                RoleData rival = m_store.FindRole(id);
                list.WriteInt(rival.DataId);
                list.WriteInt(ArenaRank(rival));
                list.WriteString(rival.Name);
                list.WriteShort(rival.Level);
                list.WriteShort(rival.TypeId);
                list.WriteInt(Scene.FightPower(rival));
            }
            if (rivals.Count < IcArenaDataManage.MAX_SHOW_PVP_PLAYER_NUM)
            {
                list.WriteInt(0);
            }
            link.Send(list);
        }

        void AddRecord(RoleData role, string rival, bool win)
        {
            List<object[]> records;
            if (!m_arenaRecords.TryGetValue(role.DataId, out records))
            {
                records = new List<object[]>();
                m_arenaRecords[role.DataId] = records;
            }
            object[] record = new object[] { (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), rival, win, role.ArenaRank };
            records.Add(record);
            CG_CmdPacket one = ClientLink.Reply(2004);
            one.WriteByte(SMsgEvent.EVENT_ADD_ONE_PVP_JILU);
            WriteRecord(one, record);
            SendTo(role.DataId, one);
        }

        static void WriteRecord(CG_CmdPacket packet, object[] record)
        {
            packet.WriteInt((int)record[0]);
            packet.WriteString((string)record[1]);
            packet.WriteByte((bool)record[2] ? 1 : 0);
            packet.WriteInt((int)record[3]);
        }

        /// <summary>EVEN_RANK_PIC: type, base, count, then the rows (CRankData.ReadInfo/ReadPvpInfo).</summary>
        void SendRanking(ClientLink link, int type)
        {
            List<RoleData> roles = new List<RoleData>(m_store.AllRoles());
            bool pvp = type == (int)CG_RankInfoReq.CG_RANK_PVP_DAY;
            if (pvp)
            {
                roles.ForEach(p => ArenaRank(p));
                roles.Sort((a, b) => a.ArenaRank.CompareTo(b.ArenaRank));
            }
            else if (type == (int)IcRankingPanelManage.Button_Type.BT_ZhanLiRank)
            {
                roles.Sort((a, b) => Scene.FightPower(b).CompareTo(Scene.FightPower(a)));
            }
            else if (type == (int)IcRankingPanelManage.Button_Type.BT_ShiLianRank)
            {
                roles.Sort((a, b) => Scene.TowerFloor(b).CompareTo(Scene.TowerFloor(a)));
            }
            else
            {
                roles.Sort((a, b) => b.Level != a.Level ? b.Level.CompareTo(a.Level) : b.Exp.CompareTo(a.Exp));
            }
            int n = Math.Min(roles.Count, 50);
            CG_CmdPacket rank = ClientLink.Reply(2004);
            rank.WriteByte(SMsgEvent.EVEN_RANK_PIC);
            rank.WriteByte(type);
            // The role's own place on the board.
            rank.WriteInt(roles.FindIndex(p => p.DataId == link.Role.DataId) + 1);
            rank.WriteShort(n);
            for (int i = 0; i < n; i++)
            {
                RoleData role = roles[i];
                string guild = Scene.GuildName(role);
                if (pvp)
                {
                    rank.WriteShort(role.TypeId);
                    rank.WriteString(role.Name);
                    rank.WriteShort(role.Level);
                    rank.WriteInt(Scene.FightPower(role));
                    rank.WriteInt(CountWins(role));
                    rank.WriteString(guild);
                }
                else
                {
                    rank.WriteShort(role.TypeId);
                    rank.WriteShort(role.Level);
                    rank.WriteInt(role.Exp);
                    rank.WriteInt(Scene.FightPower(role));
                    rank.WriteInt(Scene.TowerFloor(role));
                    // No festival (ShengDian) points: the server keeps no such activity's state.
                    rank.WriteInt(0);
                    rank.WriteString(role.Name);
                    rank.WriteString(guild);
                }
            }
            link.Send(rank);
        }

        int CountWins(RoleData role)
        {
            List<object[]> records;
            if (!m_arenaRecords.TryGetValue(role.DataId, out records))
            {
                return 0;
            }
            return records.FindAll(p => (bool)p[2]).Count;
        }


        /// <summary>
        /// ECmdGroup_OutMsg / EOutSvrCmd_Arena_Look (data id, name): another player as the arena
        /// and the rankings show him (EVEN_ARENA_LOOK: result, then stArenaLookData.ReadInfo).
        /// </summary>
        void OnOutMsg(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            int sub = req.ReadSByte();
            if (sub != (int)EOutSvrCmd.EOutSvrCmd_Arena_Look)
            {
                if (link.Role != null && OnPromotion(link, sub, req))
                {
                    return;
                }
                ClientLink.Log(string.Format("login: out-message request {0} not handled", sub));
                return;
            }
            int dataId = req.ReadInt();
            string name = req.ReadString();
            RoleData other = m_store.FindRole(dataId) ?? m_store.FindRoleByName(name);
            CG_CmdPacket look = ClientLink.Reply(2004);
            look.WriteByte(SMsgEvent.EVEN_ARENA_LOOK);
            if (other == null)
            {
                look.WriteByte((int)EToClientMsg.Msg_Err_NoObject);
                link.Send(look);
                return;
            }
            look.WriteByte((int)EToClientMsg.Msg_Succes);
            look.WriteInt(other.DataId);
            look.WriteString(other.Name);
            look.WriteString(Scene.GuildName(other));
            look.WriteShort(other.Level);
            look.WriteShort(other.TypeId);
            look.WriteInt(ArenaRank(other));
            look.WriteInt(CountWins(other));
            look.WriteInt(Scene.FightPower(other));
            List<HeroData> heroes = Scene.ShownHeroes(other);
            for (int i = 0; i < CFormation.MAX_POS_NUM; i++)
            {
                if (i >= heroes.Count)
                {
                    look.WriteShort(0);
                    continue;
                }
                look.WriteShort(heroes[i].TypeId);
                Scene.WriteLookHero(look, other, heroes[i]);
            }
            link.Send(look);
        }
    }
}
