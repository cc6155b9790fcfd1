// Stand-in of the game's scene server: the tasks. Each task line is at the first task of the table
// on that line not yet handed in; the daily task is offered in the daily slot. The kills the
// client's fight reports (and sweeps) count toward the goals of the tasks taken.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>The slot of m_pNowDoTask the main line is shown in (IcTask.TaskIdentity.SecondTask).</summary>
        const int MainTaskSlot = 1;
        /// <summary>The slot of the daily task (ETaskType.ETT_Daily).</summary>
        const int DailyTaskSlot = 2;
        /// <summary>The task category the daily tasks have in the task table.</summary>
        const int DailyCategory = 2;

        /// <summary>
        /// TASK_UPDATE_LIST: the tasks handed in (count, ids), the task of each line (count, then
        /// slot, id, taken, finished and the goal counts) and the daily offers (count, ids), as
        /// IcTaskManager.ReadTaskMask, UpdateTaskFromServer and ReadDailyTask read them.
        /// </summary>
        void SendTaskList(ClientLink link, RoleData role)
        {
            DungeonState state = role.Dungeon;
            CG_CmdPacket list = ClientLink.Reply(1045);
            list.WriteByte(SMsgTask.TASK_UPDATE_LIST);
            list.WriteShort(state.TasksDone.Count);
            foreach (int id in state.TasksDone)
            {
                list.WriteShort(id);
            }
            List<KeyValuePair<int, TaskInfo>> lines = new List<KeyValuePair<int, TaskInfo>>();
            TaskInfo main = NextMainTask(role);
            if (main != null)
            {
                lines.Add(new KeyValuePair<int, TaskInfo>(MainTaskSlot, main));
            }
            TaskInfo daily = DailyTask(role);
            TakenTask takenDaily = daily != null ? FindTaken(role, daily.Id) : null;
            if (takenDaily != null)
            {
                lines.Add(new KeyValuePair<int, TaskInfo>(DailyTaskSlot, daily));
            }
            list.WriteByte(lines.Count);
            foreach (KeyValuePair<int, TaskInfo> line in lines)
            {
                TakenTask taken = FindTaken(role, line.Value.Id);
                list.WriteByte(line.Key);
                list.WriteShort(line.Value.Id);
                list.WriteByte(taken != null ? 1 : 0);
                list.WriteByte(taken != null && taken.Finished ? 1 : 0);
                for (int i = 0; i < TaskInfo.MaxGoals; i++)
                {
                    list.WriteShort(taken != null ? taken.Count[i] : 0);
                }
            }
            list.WriteByte(daily != null ? 1 : 0);
            if (daily != null)
            {
                list.WriteShort(daily.Id);
            }
            link.Send(list);
        }

        /// <summary>The first main task of the table (not daily) not yet handed in.</summary>
        TaskInfo NextMainTask(RoleData role)
        {
            foreach (TaskInfo task in m_tables.Dungeons.Tasks.Values)
            {
                if (task.Category != DailyCategory && !role.Dungeon.TasksDone.Contains(task.Id))
                {
                    return task;
                }
            }
            return null;
        }

        /// <summary>The daily task offered: the first of the table's daily tasks.</summary>
        TaskInfo DailyTask(RoleData role)
        {
            foreach (TaskInfo task in m_tables.Dungeons.Tasks.Values)
            {
                if (task.Category == DailyCategory)
                {
                    return task;
                }
            }
            return null;
        }

        TakenTask FindTaken(RoleData role, int taskId)
        {
            TakenTask taken;
            role.Dungeon.Tasks.TryGetValue(taskId, out taken);
            return taken;
        }

        /// <summary>
        /// CG_TASK_OPERATION: accept (the main line's task), accept the daily task, or hand in a
        /// finished task (its experience to the heroes of the formation). Answered by 1023 with the
        /// task id; a refusal by a tip (DUNGEON_C_ROB).
        /// </summary>
        void OnTask(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null)
            {
                return;
            }
            int sub = req.ReadSByte();
            int taskId = req.ReadShort();
            TaskInfo task = m_tables.Dungeons.FindTask(taskId);
            if (task == null)
            {
                DungeonMessage(link, EToClientMsg.Msg_Fail);
                return;
            }
            switch (sub)
            {
                case (int)cg_task_opcode.Code_AcceptReq:
                case (int)cg_task_opcode.Code_FuMoAcceptReq:
                    {
                        bool daily = sub == (int)cg_task_opcode.Code_FuMoAcceptReq;
                        TaskInfo offered = daily ? DailyTask(role) : NextMainTask(role);
                        if (offered == null || offered.Id != taskId || FindTaken(role, taskId) != null)
                        {
                            DungeonMessage(link, EToClientMsg.Msg_Err_Already);
                            return;
                        }
                        if (role.Level < task.Level)
                        {
                            DungeonMessage(link, EToClientMsg.Msg_Err_Lvl);
                            return;
                        }
                        TakenTask taken = new TakenTask();
                        taken.Id = taskId;
                        taken.Daily = daily;
                        role.Dungeon.Tasks[taskId] = taken;
                        SendTaskResult(link, daily ? STask.TASK_RESULT_NEXTAC_OK : STask.TASK_RESULT_TASK_OK, taskId);
                        ClientLink.Log(string.Format("scene: {0} takes task {1}", role.Name, taskId));
                    }
                    break;
                case (int)cg_task_opcode.Code_AwardReq:
                    {
                        TakenTask taken = FindTaken(role, taskId);
                        if (taken == null || !taken.Finished)
                        {
                            DungeonMessage(link, EToClientMsg.Msg_Fail);
                            return;
                        }
                        role.Dungeon.Tasks.Remove(taskId);
                        if (!taken.Daily)
                        {
                            role.Dungeon.TasksDone.Add(taskId);
                        }
                        PayExpAndMoney(link, role, task.AwardExp, 0);
                        SendTaskResult(link, STask.TASK_RESULT_AWARD_OK, taskId);
                        SendTaskList(link, role);
                        ClientLink.Log(string.Format("scene: {0} hands in task {1}", role.Name, taskId));
                    }
                    break;
                default:
                    ClientLink.Log(string.Format("scene: task request {0} not handled", sub));
                    break;
            }
        }

        void SendTaskResult(ClientLink link, int result, int taskId)
        {
            CG_CmdPacket ret = ClientLink.Reply(1023);
            ret.WriteByte(result);
            ret.WriteShort(taskId);
            if (result == STask.TASK_RESULT_FINISH_OK)
            {
                ret.WriteByte(0);
                ret.WriteByte(0);
            }
            link.Send(ret);
        }

        /// <summary>
        /// num creatures of typeId were killed: the goals of the tasks taken count them; a task
        /// whose goals are all reached is finished (TASK_RESULT_FINISH_OK).
        /// </summary>
        void CountKill(ClientLink link, RoleData role, int typeId, int num)
        {
            foreach (TakenTask taken in role.Dungeon.Tasks.Values)
            {
                TaskInfo task = m_tables.Dungeons.FindTask(taken.Id);
                if (task == null || taken.Finished)
                {
                    continue;
                }
                bool all = true;
                bool goal = false;
                for (int i = 0; i < TaskInfo.MaxGoals; i++)
                {
                    if (task.Target[i] == 0 || task.Num[i] <= 0)
                    {
                        continue;
                    }
                    goal = true;
                    if (task.Target[i] == typeId)
                    {
                        taken.Count[i] = Math.Min(task.Num[i], taken.Count[i] + num);
                    }
                    all &= taken.Count[i] >= task.Num[i];
                }
                if (goal && all)
                {
                    taken.Finished = true;
                    SendTaskResult(link, STask.TASK_RESULT_FINISH_OK, taken.Id);
                    ClientLink.Log(string.Format("scene: {0} finished task {1}", role.Name, taken.Id));
                }
            }
        }
    }
}
