// Stand-in of the game's scene server: the trial tower (activity 5). Its floors are the rows of the
// trial table, fought on the client as the waves of the tower map; each floor won is paid once
// until the tower is reset, and the resets of a day are a digit of the day counters
// (EPlayerDayEx_Challenge, digit 6, as IcTrialMain reads it).
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        public const int TowerResets = 2;
        const int TowerResetDigit = 1000000;

        /// <summary>The trial rows by floor: minimum level, four item id and count pairs, the wave.</summary>
        Dictionary<int, int[]> m_towerFloors;
        /// <summary>Per role data id: the floor fought now, the highest floor paid since the last reset, and that floor when
        /// the run began.</summary>
        readonly Dictionary<int, int[]> m_towerRuns = new Dictionary<int, int[]>();

        int[] TowerRun(RoleData role)
        {
            int[] run;
            if (!m_towerRuns.TryGetValue(role.DataId, out run))
            {
                run = new int[3];
                m_towerRuns[role.DataId] = run;
            }
            return run;
        }

        /// <summary>The highest floor won (and paid) since the role's last reset, for the trial board.</summary>
        public int TowerFloor(RoleData role)
        {
            return TowerRun(role)[1];
        }

        /// <summary>
        /// The tower map asked for (Code_ChangeSceneReq): with the level of the first floor the role
        /// enters it (DUNGEON_ENTER_ACTIVITY, map id, no fight info) and fights the first floor.
        /// </summary>
        void EnterTower(ClientLink link, RoleData role, MapInfo map)
        {
            m_towerFloors = m_towerFloors ?? m_tables.IntRows("otherdata/attrres/trial");
            int[] first;
            if (!m_towerFloors.TryGetValue(1, out first) || role.Level < first[0])
            {
                DungeonMessage(link, EToClientMsg.Msg_Err_Lvl);
                return;
            }
            SendSeeLeave(link, role);
            role.Dungeon.MapId = map.Id;
            role.Dungeon.Settled = false;
            TowerRun(role)[0] = 1;
            TowerRun(role)[2] = TowerRun(role)[1];
            CG_CmdPacket enter = ClientLink.Reply(1115);
            enter.WriteByte(SMsgDungeon.DUNGEON_ENTER_ACTIVITY);
            enter.WriteShort(map.Id);
            enter.WriteByte(0);
            link.Send(enter);
            ClientLink.Log(string.Format("scene: {0} enters the trial tower", role.Name));
        }

        /// <summary>
        /// 977 / EActSubCmd_TowerFloor (floor): the floor being fought is won. Above the highest
        /// floor paid its items come into the bag; EVENT_C_QUICK_TOWER answers (result, floor) and
        /// the next floor is fought. Past the last floor the role goes back to the city.
        /// </summary>
        void OnTowerFloor(ClientLink link, RoleData role, int floor)
        {
            int[] run = TowerRun(role);
            int[] row = null;
            EToClientMsg err = EToClientMsg.Msg_Succes;
            if (role.Dungeon.MapId != GameDefine_Globe.MAP_TRIAL_TOWER_ID || floor != run[0] || m_towerFloors == null || !m_towerFloors.TryGetValue(floor, out row))
            {
                err = EToClientMsg.Msg_Fail;
            }
            else if (floor > run[1])
            {
                for (int i = 1; i + 1 < 9; i += 2)
                {
                    if (row[i] > 0 && !FreeSlots(role, row[i], row[i + 1]))
                    {
                        err = EToClientMsg.Msg_Err_FullBag;
                    }
                }
            }
            if (err == EToClientMsg.Msg_Succes && floor > run[1])
            {
                for (int i = 1; i + 1 < 9; i += 2)
                {
                    if (row[i] > 0)
                    {
                        AddItem(role, row[i], row[i + 1], link);
                    }
                }
                run[1] = floor;
            }
            CG_CmdPacket ret = ClientLink.Reply(977);
            ret.WriteByte(SMsgNew_2_Event.EVENT_C_QUICK_TOWER);
            ret.WriteByte((int)err);
            if (err != EToClientMsg.Msg_Succes)
            {
                link.Send(ret);
                return;
            }
            ret.WriteShort(floor);
            link.Send(ret);
            run[0] = floor + 1;
            ClientLink.Log(string.Format("scene: {0} wins trial floor {1} (paid up to {2})", role.Name, floor, run[1]));
            MapInfo city = m_tables.FindCity();
            if (!m_towerFloors.ContainsKey(run[0]) && city != null)
            {
                SendToCity(link, role, city);
            }
        }

        /// <summary>
        /// The role leaves the tower: EVENT_C_QUICK_TOWER_END (result, the floors won this run, the first floor, then per
        /// floor 1 and its pay as stGetAward reads it: a count, then item id and count ints; none where paid before).
        /// </summary>
        void SendTowerEnd(ClientLink link, RoleData role)
        {
            int[] run = TowerRun(role);
            CG_CmdPacket end = ClientLink.Reply(977);
            end.WriteByte(SMsgNew_2_Event.EVENT_C_QUICK_TOWER_END);
            end.WriteByte((int)EToClientMsg.Msg_Succes);
            end.WriteByte(run[0] - 1);
            end.WriteShort(1);
            for (int floor = 1; floor < run[0]; floor++)
            {
                int[] row = m_towerFloors[floor];
                List<int> pay = new List<int>();
                for (int i = 1; i + 1 < 9 && floor > run[2]; i += 2)
                {
                    if (row[i] > 0)
                    {
                        pay.Add(row[i]);
                        pay.Add(row[i + 1]);
                    }
                }
                end.WriteByte(1);
                end.WriteByte(pay.Count / 2);
                foreach (int value in pay)
                {
                    end.WriteInt(value);
                }
            }
            link.Send(end);
            ClientLink.Log(string.Format("scene: {0} leaves the trial tower after floor {1}", role.Name, run[0] - 1));
        }

        /// <summary>
        /// 977 / EActSubCmd_TowerReset: one of today's resets is spent and the floors pay again;
        /// answered by EVENT_C_TOWER_RESET (result) after the new day counter.
        /// </summary>
        void OnTowerReset(ClientLink link, RoleData role)
        {
            int save = role.SaveAttr[(int)EPlayerDayEx.EPlayerDayEx_Challenge];
            bool left = save / TowerResetDigit % 10 > 0;
            if (left)
            {
                SetSave(role, (ESaveAttrIndex)EPlayerDayEx.EPlayerDayEx_Challenge, save - TowerResetDigit);
                TowerRun(role)[1] = 0;
            }
            CG_CmdPacket ret = ClientLink.Reply(977);
            ret.WriteByte(SMsgNew_2_Event.EVENT_C_TOWER_RESET);
            ret.WriteByte((int)(left ? EToClientMsg.Msg_Succes : EToClientMsg.Msg_Err_DayNoNum));
            link.Send(ret);
            ClientLink.Log(string.Format("scene: {0} resets the trial tower: {1}", role.Name, left ? "done" : "none left"));
        }
    }
}
