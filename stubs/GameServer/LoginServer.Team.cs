// Stand-in of the game's login server: the boss teams (the bigboss table). A leader opens a
// team for a friend fight (CMD_BIG_BOSS_TEAM / FRIEND_INVIT) or signs up to an open one (ADD),
// invites friends (CMD_SOCIALITY on the scene server), the friends agree or refuse
// (CMD_DOBJECT), anyone leaves, the leader starts and every member enters the boss map. Answered
// on 2004 (EVEN_TEAM_BIG_BOSS_*) as IcTeamManager reads them. A start uses one of each member's
// daily boss tries (digits DE_WORLD_BOSS and 6 of the save attribute EPlayerDayEx_Get).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class LoginServer
    {
        /// <summary>The daily boss tries a role gets.</summary>
        public const int BossTries = 3;
        /// <summary>The team map's digit of the daily tries (IcTeamMapUI reads GetDoEven(9, 6)).</summary>
        public const int TeamMapDigit = 6;

        /// <summary>A boss team: the boss row, its leader, three slots (0 = free), friends only or open.</summary>
        class BossTeam
        {
            public int Id;
            public int BossId;
            public int MapId;
            public int Leader;
            public bool Friends;
            public int[] Slots = new int[3];
        }

        readonly List<BossTeam> m_bossTeams = new List<BossTeam>();
        int m_nextBossTeamId = 1;
        /// <summary>bigboss rows by id: map and level.</summary>
        Dictionary<int, int[]> m_bosses;

        int[] FindBoss(int id)
        {
            if (m_bosses == null)
            {
                m_bosses = new Dictionary<int, int[]>();
                IcCSVFile csv = m_tables.Open("otherdata/attrres/bigboss");
                int count, bossId, map, style, level;
                for (int i = 0; csv != null && csv.TextGetInt(out count, IcCSVFile.NEXTLINE) && i < count; i++)
                {
                    if (csv.TextGetInt(out bossId, IcCSVFile.NEXTWORD) && csv.TextGetInt(out map, IcCSVFile.NEXTWORD)
                        && csv.TextGetInt(out style, IcCSVFile.NEXTWORD) && csv.TextGetInt(out level, IcCSVFile.NEXTWORD))
                    {
                        m_bosses[bossId] = new int[] { map, level };
                    }
                    csv.NextLine();
                }
            }
            int[] row;
            return m_bosses.TryGetValue(id, out row) ? row : null;
        }

        BossTeam FindBossTeam(int roleDataId)
        {
            return m_bossTeams.Find(p => Array.IndexOf(p.Slots, roleDataId) >= 0);
        }

        /// <summary>The digit of a role's daily tries (EPlayerDayEx_Get), as IcPlayer.GetDoEven reads it.</summary>
        public static int TriesDigit(int digit)
        {
            int value = 1;
            for (int i = 0; i < digit; i++)
            {
                value *= 10;
            }
            return value;
        }

        public static int BossTriesOf(RoleData role)
        {
            return role.SaveAttr[(int)EPlayerDayEx.EPlayerDayEx_Get] / TriesDigit((int)DAILY_EVEN.DE_WORLD_BOSS) % 10;
        }

        /// <summary>Sets both boss digits of a role's daily tries.</summary>
        public static void SetBossTries(RoleData role, int tries)
        {
            int save = role.SaveAttr[(int)EPlayerDayEx.EPlayerDayEx_Get];
            foreach (int digit in new int[] { (int)DAILY_EVEN.DE_WORLD_BOSS, TeamMapDigit })
            {
                int unit = TriesDigit(digit);
                save += (tries - save / unit % 10) * unit;
            }
            role.SaveAttr[(int)EPlayerDayEx.EPlayerDayEx_Get] = save;
        }

        /// <summary>CBigBossPlayer.ReadBigBossPlayer: data id, type, level, power, name.</summary>
        void WriteBossPlayer(CG_CmdPacket packet, RoleData role)
        {
            packet.WriteInt(role.DataId);
            packet.WriteShort(role.TypeId);
            packet.WriteShort(role.Level);
            packet.WriteInt(Scene.FightPower(role));
            packet.WriteString(role.Name);
        }

        /// <summary>CBigBossBaoMing.ReadAllInfo: per slot the data id, then the rest of a member.</summary>
        void WriteBossSlots(CG_CmdPacket packet, BossTeam team)
        {
            foreach (int id in team.Slots)
            {
                RoleData member = id != 0 ? m_store.FindRole(id) : null;
                if (member == null)
                {
                    packet.WriteInt(0);
                    continue;
                }
                WriteBossPlayer(packet, member);
            }
        }

        static CG_CmdPacket BossEvent(int sub, int result)
        {
            CG_CmdPacket packet = ClientLink.Reply(2004);
            packet.WriteByte(sub);
            packet.WriteByte(result);
            return packet;
        }

        void SendToBossTeam(BossTeam team, CG_CmdPacket packet, int except)
        {
            foreach (int id in team.Slots)
            {
                if (id != 0 && id != except)
                {
                    SendTo(id, packet);
                }
            }
        }

        /// <summary>Puts a role into the first free slot and tells the others (EVEN_TEAM_BIG_BOSS_JOIN).</summary>
        void JoinBossTeam(BossTeam team, RoleData role)
        {
            int slot = Array.IndexOf(team.Slots, 0);
            team.Slots[slot] = role.DataId;
            CG_CmdPacket join = ClientLink.Reply(2004);
            join.WriteByte(SMsgEvent.EVEN_TEAM_BIG_BOSS_JOIN);
            join.WriteByte(slot);
            WriteBossPlayer(join, role);
            SendToBossTeam(team, join, role.DataId);
            ClientLink.Log(string.Format("login: {0} joins boss team {1} (slot {2})", role.Name, team.Id, slot));
        }

        /// <summary>
        /// Why a role may not take part in a boss fight, or Msg_Succes. The level is the leader's
        /// (a member below the map's level is refused at its entry).
        /// </summary>
        EToClientMsg BossCheck(RoleData role, int[] boss)
        {
            if (boss == null)
            {
                return EToClientMsg.Msg_Fail;
            }
            if (FindBossTeam(role.DataId) != null)
            {
                return EToClientMsg.Msg_Err_IsBaoMing;
            }
            return BossTriesOf(role) < 1 ? EToClientMsg.Msg_Err_DayNoNum : EToClientMsg.Msg_Succes;
        }

        /// <summary>CMD_BIG_BOSS_TEAM: ADD, LEAVE, FRIEND_INVIT (boss id) and BEGIN.</summary>
        void OnBossTeam(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData me = link.Role;
            if (me == null)
            {
                return;
            }
            int sub = req.ReadSByte();
            BossTeam team = FindBossTeam(me.DataId);
            switch (sub)
            {
                case (int)EDobjectTeamType.EDOBJECT_TEAM_TYPE_FRIEND_INVIT:
                case (int)EDobjectTeamType.EDOBJECT_TEAM_TYPE_ADD:
                    {
                        int bossId = req.ReadShort();
                        int[] boss = FindBoss(bossId);
                        bool friends = sub == (int)EDobjectTeamType.EDOBJECT_TEAM_TYPE_FRIEND_INVIT;
                        EToClientMsg check = boss != null && me.Level < boss[1] ? EToClientMsg.Msg_Err_Lvl : BossCheck(me, boss);
                        int answer = friends ? SMsgEvent.EVEN_TEAM_BIG_BOSS_LEADER_OK : SMsgEvent.EVEN_TEAM_BIG_BOSS_TEAM;
                        if (check != EToClientMsg.Msg_Succes)
                        {
                            link.Send(BossEvent(answer, (int)check));
                            return;
                        }
                        team = friends ? null : m_bossTeams.Find(p => !p.Friends && p.BossId == bossId && Array.IndexOf(p.Slots, 0) >= 0);
                        if (team == null)
                        {
                            team = new BossTeam { Id = m_nextBossTeamId++, BossId = bossId, MapId = boss[0], Leader = me.DataId, Friends = friends };
                            m_bossTeams.Add(team);
                        }
                        JoinBossTeam(team, me);
                        CG_CmdPacket ok = BossEvent(answer, (int)EToClientMsg.Msg_Succes);
                        ok.WriteShort(bossId);
                        if (friends)
                        {
                            ok.WriteInt(team.Id);
                            WriteBossPlayer(ok, me);
                        }
                        else
                        {
                            ok.WriteInt(me.DataId);
                            WriteBossSlots(ok, team);
                        }
                        link.Send(ok);
                    }
                    break;
                case (int)EDobjectTeamType.EDOBJECT_TEAM_TYPE_LEAVE:
                    if (team != null)
                    {
                        LeaveBossTeam(team, me.DataId);
                    }
                    break;
                case (int)EDobjectTeamType.EDOBJECT_TEAM_TYPE_BEGIN:
                    if (team != null && team.Leader == me.DataId)
                    {
                        StartBossTeam(team);
                    }
                    break;
                default:
                    ClientLink.Log(string.Format("login: unknown boss team request {0}", sub));
                    break;
            }
        }

        /// <summary>
        /// EVEN_TEAM_BIG_BOSS_LEAVE (0, data id) to the members and the one leaving; a team whose
        /// leader leaves ends, each member told of his own leaving.
        /// </summary>
        void LeaveBossTeam(BossTeam team, int leaving)
        {
            List<int> gone = new List<int>();
            if (team.Leader == leaving)
            {
                m_bossTeams.Remove(team);
                gone.AddRange(Array.FindAll(team.Slots, p => p != 0 && p != leaving));
            }
            CG_CmdPacket leave = BossEvent(SMsgEvent.EVEN_TEAM_BIG_BOSS_LEAVE, 0);
            leave.WriteInt(leaving);
            SendToBossTeam(team, leave, 0);
            team.Slots[Array.IndexOf(team.Slots, leaving)] = 0;
            foreach (int id in gone)
            {
                CG_CmdPacket own = BossEvent(SMsgEvent.EVEN_TEAM_BIG_BOSS_LEAVE, 0);
                own.WriteInt(id);
                SendTo(id, own);
            }
            ClientLink.Log(string.Format("login: role {0} leaves boss team {1}", leaving, team.Id));
        }

        /// <summary>
        /// The leader starts: the team is locked (EVEN_MEMBER_LOCK), started (EVEN_TEAM_BIG_BOSS_START)
        /// and each member uses a try and enters the boss map.
        /// </summary>
        void StartBossTeam(BossTeam team)
        {
            m_bossTeams.Remove(team);
            CG_CmdPacket locked = ClientLink.Reply(2004);
            locked.WriteByte(SMsgEvent.EVEN_MEMBER_LOCK);
            locked.WriteShort(0);
            SendToBossTeam(team, locked, 0);
            SendToBossTeam(team, BossEvent(SMsgEvent.EVEN_TEAM_BIG_BOSS_START, 1), 0);
            foreach (int id in team.Slots)
            {
                RoleData member = id != 0 ? m_store.FindRole(id) : null;
                if (member != null)
                {
                    SetBossTries(member, Math.Max(0, BossTriesOf(member) - 1));
                    Scene.SetSave(member, (ESaveAttrIndex)EPlayerDayEx.EPlayerDayEx_Get, member.SaveAttr[(int)EPlayerDayEx.EPlayerDayEx_Get]);
                    Scene.EnterBossMap(member, team.MapId);
                }
            }
            ClientLink.Log(string.Format("login: boss team {0} starts on map {1}", team.Id, team.MapId));
        }

        /// <summary>
        /// CMD_SOCIALITY / SO_INVITEJOIN from the scene server (friend, team id, boss id): the friend
        /// gets the invite (result, inviter, team id, boss id), the inviter an error.
        /// </summary>
        public EToClientMsg InviteToBossTeam(RoleData me, int friendId, int teamId, int bossId)
        {
            BossTeam team = FindBossTeam(me.DataId);
            RoleData friend = m_store.FindRole(friendId);
            if (team == null || team.Id != teamId || !team.Friends || team.Leader != me.DataId)
            {
                return EToClientMsg.Msg_Err_NoFriendFight;
            }
            if (friend == null || !me.Friends.Contains(friendId))
            {
                return EToClientMsg.Msg_Err_NoFriend;
            }
            if (FindLink(friendId) == null)
            {
                return EToClientMsg.Msg_Err_FriendOffLine;
            }
            if (Array.IndexOf(team.Slots, 0) < 0)
            {
                return EToClientMsg.Msg_Err_TeamFighting;
            }
            return EToClientMsg.Msg_Succes;
        }

        /// <summary>
        /// CMD_DOBJECT: BIG_BOSS_HELP (inviter, team id) joins the friend's team, answered with the
        /// boss, one's id and the team (leader, slots); BIG_BOSS_INVIT (team id) refuses, and the
        /// leader hears who did.
        /// </summary>
        void OnBossAnswer(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData me = link.Role;
            if (me == null)
            {
                return;
            }
            int sub = req.ReadSByte();
            if (sub == (int)EDobjectType.EDOBJECT_TYPE_BIG_BOSS_HELP)
            {
                int inviter = req.ReadInt();
                int teamId = req.ReadInt();
                BossTeam team = m_bossTeams.Find(p => p.Id == teamId && p.Leader == inviter);
                EToClientMsg check = team == null ? EToClientMsg.Msg_Err_NoFriendFight : BossCheck(me, FindBoss(team.BossId));
                if (check == EToClientMsg.Msg_Succes && Array.IndexOf(team.Slots, 0) < 0)
                {
                    check = EToClientMsg.Msg_Err_TeamFighting;
                }
                CG_CmdPacket answer = ClientLink.Reply((int)ECmdType.CMD_DOBJECT);
                answer.WriteByte(sub);
                answer.WriteByte((int)check);
                if (check == EToClientMsg.Msg_Succes)
                {
                    JoinBossTeam(team, me);
                    answer.WriteShort(team.BossId);
                    answer.WriteInt(me.DataId);
                    answer.WriteInt(team.Leader);
                    WriteBossSlots(answer, team);
                }
                link.Send(answer);
            }
            else if (sub == (int)EDobjectType.EDOBJECT_TYPE_BIG_BOSS_INVIT)
            {
                int teamId = req.ReadInt();
                BossTeam team = m_bossTeams.Find(p => p.Id == teamId);
                if (team != null)
                {
                    CG_CmdPacket refused = ClientLink.Reply((int)ECmdType.CMD_DOBJECT);
                    refused.WriteByte(sub);
                    refused.WriteInt(me.DataId);
                    SendTo(team.Leader, refused);
                }
            }
        }
    }
}
