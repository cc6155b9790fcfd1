// Stand-in of the game's login server: the arena tower (LoginNetCmd.CMD_SERVANT), a ladder of floors, floor 1 the
// top. A role takes the lowest floor when it first opens the tower (E_SubCmd_OpenArenaTower, answered on 977
// EVENT_OPEN_ARENA_TOWER_RET: 1, its floor, then the leaders of the three floors above it); it challenges the floor
// just above (E_SubCmd_ArenaTowerSelectServant: the floor and ten hero data ids; 977
// EVENT_CHALLENGE_TOWER_DUNGEON_TARGET: result, the floor, the holder's ten heroes) for two endurance, and a fight
// won (the scene's E_SubCmd_ArenaTowerGameEnd) swaps the two floors (977 EVENT_CHALLENGE_TOWER_DUNGEON_RESULT).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class LoginServer
    {
        /// <summary>The tower's roles by floor: index 0 holds floor 1.</summary>
        readonly List<int> m_tower = new List<int>();
        /// <summary>Each role's tower fight under way: the floor challenged.</summary>
        readonly Dictionary<int, int> m_towerFights = new Dictionary<int, int>();

        void OnArenaTower(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData me = link.Role;
            int sub = req.ReadSByte();
            if (sub == (int)E_ServantSubCmd.E_SubCmd_OpenArenaTower)
            {
                if (!m_tower.Contains(me.DataId))
                {
                    m_tower.Add(me.DataId);
                }
                int floor = m_tower.IndexOf(me.DataId) + 1;
                CG_CmdPacket open = ClientLink.Reply(977);
                open.WriteByte(SMsgNew_2_Event.EVENT_OPEN_ARENA_TOWER_RET);
                open.WriteByte(1);
                open.WriteByte(floor);
                int above = Math.Min(IcArenaTower.MAX_ARENA_TOWER_LOOK_NUM, floor - 1);
                open.WriteByte(above);
                for (int i = 0; i < above; i++)
                {
                    RoleData holder = m_store.FindRole(m_tower[floor - 2 - i]);
                    HeroData leader = Scene.ShownHeroes(holder)[0];
                    open.WriteShort(leader.TypeId);
                    Scene.WriteFightHero(open, holder, leader);
                }
                link.Send(open);
            }
            else if (sub == (int)E_ServantSubCmd.E_SubCmd_ArenaTowerSelectServant)
            {
                int target = req.ReadSByte();
                int picked = 0;
                for (int i = 0; i < IcArenaTower.MAX_ARENA_TOWER_SERVANT_NUM; i++)
                {
                    int dataId = req.ReadInt();
                    if (me.Heroes.Exists(p => p.DataId == dataId))
                    {
                        picked++;
                    }
                }
                CG_CmdPacket ret = ClientLink.Reply(977);
                ret.WriteByte(SMsgNew_2_Event.EVENT_CHALLENGE_TOWER_DUNGEON_TARGET);
                EToClientMsg msg = EToClientMsg.Msg_None;
                if (target < 1 || m_tower.IndexOf(me.DataId) != target || picked == 0)
                {
                    msg = EToClientMsg.Msg_Err_NoObject;
                }
                else if (!Scene.TakeEndurance(me, IcArenaTower.NEED_NAILI_BY_CHALLENGE_ARENA_TOWER))
                {
                    msg = EToClientMsg.Msg_Err_NaiLi;
                }
                ret.WriteByte((int)msg);
                if (msg == EToClientMsg.Msg_None)
                {
                    m_towerFights[me.DataId] = target;
                    RoleData holder = m_store.FindRole(m_tower[target - 1]);
                    List<HeroData> team = Scene.ShownHeroes(holder);
                    ret.WriteByte(target);
                    for (int i = 0; i < IcArenaTower.MAX_ARENA_TOWER_SERVANT_NUM; i++)
                    {
                        ret.WriteShort(i < team.Count ? team[i].TypeId : 0);
                        if (i < team.Count)
                        {
                            Scene.WriteFightHero(ret, holder, team[i]);
                        }
                    }
                }
                link.Send(ret);
            }
            else
            {
                ClientLink.Log(string.Format("login: arena tower request {0} not handled", sub));
            }
        }

        /// <summary>
        /// The end of a tower fight on floor: a win takes the floor (its holder goes to the winner's); the role is told
        /// its floor now. Returns that floor, or 0 without that fight under way.
        /// </summary>
        public int EndTowerFight(RoleData me, bool win, int floor)
        {
            int target;
            if (!m_towerFights.TryGetValue(me.DataId, out target) || target != floor)
            {
                return 0;
            }
            m_towerFights.Remove(me.DataId);
            int mine = m_tower.IndexOf(me.DataId);
            if (win)
            {
                m_tower[mine] = m_tower[floor - 1];
                m_tower[floor - 1] = me.DataId;
                mine = floor - 1;
            }
            CG_CmdPacket ret = ClientLink.Reply(977);
            ret.WriteByte(SMsgNew_2_Event.EVENT_CHALLENGE_TOWER_DUNGEON_RESULT);
            ret.WriteByte(win ? 1 : 0);
            ret.WriteByte(mine + 1);
            SendTo(me.DataId, ret);
            return mine + 1;
        }
    }
}
