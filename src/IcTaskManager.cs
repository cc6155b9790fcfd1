using System.Collections.Generic;

/// <summary>
/// The tasks of the game: the task table, the task each task line is at (m_pNowDoTask), the tasks
/// the player has taken, and the daily tasks (m_nowTasks).
/// </summary>
public class IcTaskManager
{
    /// <summary>
    /// Every task of the table, indexed by task id (1 to Const.MaxTaskDataCount).
    /// </summary>
    public IcTask[] m_allTasks = null;

    /// <summary>
    /// The daily task slots; a slot with m_id 0 holds no task.
    /// </summary>
    public IcTask[] m_nowTasks = null;

    /// <summary>
    /// The task each task line is at, indexed by ETaskIndex (IcTask.TaskIdentity for the main
    /// lines); taken or not yet.
    /// </summary>
    public IcTask[] m_pNowDoTask = new IcTask[(int)ETaskIndex.MaxTaskIndex];

    /// <summary>
    /// The NPC the player last clicked.
    /// </summary>
    public IcRole NowSelectNpc = null;

    /// <summary>
    /// Ids of the tasks the player has taken.
    /// </summary>
    private List<int> m_takenTasks = new List<int>();

    /// <summary>
    /// Daily tasks finished today.
    /// </summary>
    private int m_iFinishNum = 0;

    /// <summary>
    /// Ids of the tasks handed in.
    /// </summary>
    private List<int> m_doneTasks = new List<int>();

    public bool Initialize()
    {
        m_allTasks = new IcTask[Const.MaxTaskDataCount + 1];
        m_nowTasks = new IcTask[(int)EDailyTaskIndex.EDTI_Max];
        for (int i = 0; i < m_nowTasks.Length; i++)
        {
            m_nowTasks[i] = new IcTask();
        }
        return LoadTasks();
    }

    /// 载入任务表
    private bool LoadTasks()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/task/task");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int iTemp = 0;
        string szTemp = null;
        for (int i = 0; i < iCount; i++)
        {
            IcTask task = new IcTask();
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            // Ids outside 1..MaxTaskDataCount fail the whole load.
            if (iTemp < 1 || iTemp > Const.MaxTaskDataCount)
            {
                IcLog.LogError(string.Format("task id {0} out of range.", iTemp));
                return false;
            }
            task.m_id = iTemp;                          //任务id
            if (!pFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
                return false;
            task.m_name = szTemp;                       //名称
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            task.m_category = iTemp;                    //类别
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            task.m_type = iTemp;                        //类型
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            if (iTemp < 0 || iTemp >= (int)ETaskIndex.MaxTaskIndex)
                return false;
            task.m_taskIndex = (ETaskIndex)iTemp;       //任务线
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            task.m_level = iTemp;                       //需要等级
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            task.m_startNpc = iTemp;                    //接任务npc
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            task.m_endNpc = iTemp;                      //交任务npc
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            task.m_mapId = iTemp;                       //任务地图
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            task.m_mapX = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            task.m_mapY = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            task.m_awardExp = iTemp;                    //奖励经验
            for (int j = 0; j < IcTask.MAX_KILL_TASK; j++)
            {
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                    return false;
                task.m_killTasks[j].m_killId = iTemp;   //目标id
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                    return false;
                task.m_killTasks[j].m_killNum = iTemp;  //目标数量
            }
            m_allTasks[task.m_id] = task;
            pFile.NextLine();
        }
        return true;
    }

    private IcTask GetTask(int taskId)
    {
        if (m_allTasks == null || taskId < 1 || taskId >= m_allTasks.Length)
        {
            return null;
        }
        return m_allTasks[taskId];
    }

    public void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeTask);
    }

    /// <summary>
    /// Forgets every taken task and the task of each line, before the server sends the list again.
    /// </summary>
    public void ClearAllTask()
    {
        m_takenTasks.Clear();
        for (int i = 0; i < m_pNowDoTask.Length; i++)
        {
            m_pNowDoTask[i] = null;
        }
    }

    /// <summary>
    /// The tasks already handed in: count, then their ids.
    /// </summary>
    public void ReadTaskMask(CG_CmdPacket pPacket)
    {
        m_doneTasks.Clear();
        int count = pPacket.ReadShort();
        for (int i = 0; i < count; i++)
        {
            m_doneTasks.Add(pPacket.ReadShort());
        }
    }

    /// <summary>
    /// The task each line is at: count, then for each the line's slot, the task id, whether it is
    /// taken and finished, and the counts of its goals.
    /// </summary>
    public void UpdateTaskFromServer(CG_CmdPacket pPacket)
    {
        int count = pPacket.ReadSByte();
        for (int i = 0; i < count; i++)
        {
            int slot = pPacket.ReadSByte();
            int taskId = pPacket.ReadShort();
            bool bTaken = pPacket.ReadSByte() != 0;
            bool bFinished = pPacket.ReadSByte() != 0;
            int[] counts = new int[IcTask.MAX_KILL_TASK];
            for (int j = 0; j < counts.Length; j++)
            {
                counts[j] = pPacket.ReadShort();
            }
            IcTask task = GetTask(taskId);
            if (task == null || slot < 0 || slot >= m_pNowDoTask.Length)
            {
                continue;
            }
            task.ResetState();
            for (int j = 0; j < counts.Length; j++)
            {
                task.m_killTasks[j].m_nowNum = counts[j];
            }
            if (bFinished)
            {
                task.ChangeState();
            }
            m_pNowDoTask[slot] = task;
            if (bTaken && !m_takenTasks.Contains(taskId))
            {
                m_takenTasks.Add(taskId);
            }
        }
        UpdateRemainTasks();
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.TaskDialogUIManage != null)
        {
            IcCommonUIManager.Instance.TaskDialogUIManage.SetTaskPanelState();
        }
    }

    /// <summary>
    /// The daily tasks offered: count, then a task id per slot (0 for none).
    /// </summary>
    public void ReadDailyTask(CG_CmdPacket pPacket)
    {
        int count = pPacket.ReadSByte();
        for (int i = 0; i < count; i++)
        {
            IcTask task = GetTask(pPacket.ReadShort());
            if (i < m_nowTasks.Length)
            {
                m_nowTasks[i] = task != null ? task : new IcTask();
            }
        }
    }

    public void UpdateTaskNum(int taskNum)
    {
        m_iFinishNum = taskNum;
    }

    /// <summary>
    /// A new day: the daily slots are emptied and the count of finished daily tasks starts over.
    /// </summary>
    public void ResetDailyTask()
    {
        for (int i = 0; i < m_nowTasks.Length; i++)
        {
            m_takenTasks.Remove(m_nowTasks[i].m_id);
            m_nowTasks[i] = new IcTask();
        }
        m_iFinishNum = 0;
    }

    /// <summary>
    /// The task was taken: it becomes the task of its line (the daily line for bDaily) and counts
    /// as taken. False when the id has no task.
    /// </summary>
    public bool StartTask(int taskId, bool bDaily)
    {
        IcTask task = GetTask(taskId);
        if (task == null)
        {
            return false;
        }
        task.ResetState();
        int slot = bDaily ? (int)ETaskType.ETT_Daily : (int)task.GetTaskIndex();
        m_pNowDoTask[slot] = task;
        if (!m_takenTasks.Contains(taskId))
        {
            m_takenTasks.Add(taskId);
        }
        return true;
    }

    /// <summary>
    /// The task is dropped from the taken tasks and, with bClearLine, from its line.
    /// </summary>
    public void RemoveTask(int taskId, bool bClearLine)
    {
        m_takenTasks.Remove(taskId);
        if (bClearLine)
        {
            for (int i = 0; i < m_pNowDoTask.Length; i++)
            {
                if (m_pNowDoTask[i] != null && m_pNowDoTask[i].m_id == taskId)
                {
                    m_pNowDoTask[i] = null;
                }
            }
        }
        UpdateRemainTasks();
    }

    /// <summary>
    /// The server reports the task's goals done: it can be handed in.
    /// </summary>
    public void FinishTask(int taskId, bool bThird, bool bFour)
    {
        IcTask task = GetTask(taskId);
        if (task == null)
        {
            return;
        }
        task.ChangeState();
        UpdateRemainTasks();
    }

    /// <summary>
    /// The award of the task was given: the task is done and leaves the taken tasks.
    /// </summary>
    public void OnTaskAward(int taskId, CG_CmdPacket pPacket)
    {
        m_takenTasks.Remove(taskId);
        if (!m_doneTasks.Contains(taskId))
        {
            m_doneTasks.Add(taskId);
        }
        // The line waits for its next task (the server sends the list again).
        for (int i = 0; i < m_pNowDoTask.Length; i++)
        {
            if (m_pNowDoTask[i] != null && m_pNowDoTask[i].m_id == taskId)
            {
                m_pNowDoTask[i] = null;
            }
        }
        CGameWorld.GetUIManager().GetNpcTaskManage().UpdateTaskFinishState(taskId);
    }

    /// <summary>
    /// The daily slot holding the task, or -1.
    /// </summary>
    public int GetNowTask(int taskId)
    {
        for (int i = 0; i < m_nowTasks.Length; i++)
        {
            if (m_nowTasks[i] != null && m_nowTasks[i].m_id == taskId)
            {
                return i;
            }
        }
        return -1;
    }

    public bool IsNowTask(int taskId)
    {
        return m_takenTasks.Contains(taskId);
    }

    /// <summary>
    /// Whether the NPC type starts or ends one of the tasks the lines are at.
    /// </summary>
    public bool IsNowTaskNpc(int npcTypeId)
    {
        return GetNPCTask(npcTypeId) != null;
    }

    /// <summary>
    /// The task of a line the NPC type has a part in: as the start NPC of a task not yet taken, or
    /// as the end NPC of a taken one.
    /// </summary>
    public IcTask GetNPCTask(int npcTypeId)
    {
        foreach (IcTask task in m_pNowDoTask)
        {
            if (task == null)
            {
                continue;
            }
            bool bTaken = IsNowTask(task.m_id);
            if ((!bTaken && task.m_startNpc == npcTypeId) || (bTaken && task.m_endNpc == npcTypeId))
            {
                return task;
            }
        }
        return null;
    }

    public IcRoleInfo GetNpcRole(int npcTypeId)
    {
        return CGameWorld.GetRoleManager().FindCreatureTP(npcTypeId);
    }

    /// <summary>
    /// Takes a task from the NPC npcId. Offline the task starts at once.
    /// </summary>
    public void AddTask(int taskId, long npcId)
    {
        if (CGameWorld.IsGameOnline())
        {
            SendTaskRequest(cg_task_opcode.Code_AcceptReq, taskId);
            return;
        }
        if (StartTask(taskId, false))
        {
            CGameWorld.GetUIManager().GetNpcTaskManage().UpdateTaskTakeState(taskId);
        }
    }

    /// <summary>
    /// Hands in a finished task. Offline the award is given at once. False when the task is not
    /// taken or not finished.
    /// </summary>
    public bool AwardTask(int taskId, long npcId = 0)
    {
        IcTask task = GetTask(taskId);
        if (task == null || !IsNowTask(taskId) || !task.CheckFinished())
        {
            return false;
        }
        if (CGameWorld.IsGameOnline())
        {
            return SendTaskRequest(cg_task_opcode.Code_AwardReq, taskId);
        }
        OnTaskAward(taskId, null);
        return true;
    }

    /// <summary>
    /// Takes a daily (fumo) task again.
    /// </summary>
    public bool AddFuMoTask(int taskId)
    {
        if (GetTask(taskId) == null)
        {
            return false;
        }
        if (CGameWorld.IsGameOnline())
        {
            return SendTaskRequest(cg_task_opcode.Code_FuMoAcceptReq, taskId);
        }
        return StartTask(taskId, true);
    }

    /// <summary>
    /// A task request to the server (the task id); the answer comes as a task result.
    /// </summary>
    private bool SendTaskRequest(cg_task_opcode eCode, int taskId)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
        {
            return false;
        }
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteShort((short)MsgDefine.CG_TASK_OPERATION);
        packet.WriteByte((sbyte)eCode);
        packet.WriteShort((short)taskId);
        return net.Send(packet);
    }

    /// <summary>
    /// Hands in a finished daily (fumo) task.
    /// </summary>
    public bool AwardFuMoTask(int taskId)
    {
        return AwardTask(taskId, 0);
    }

    /// <summary>
    /// Taken tasks whose goal is to do something in a screen (EOpenUIType) are finished when the
    /// player has done it.
    /// </summary>
    public void CheckFinishedUITask()
    {
        foreach (IcTask task in m_pNowDoTask)
        {
            if (task == null || !IsNowTask(task.m_id) || task.CheckFinished())
            {
                continue;
            }
            if (CGameWorld.MainRole().CheckIsFinishedUI(task))
            {
                task.ChangeState();
            }
        }
        UpdateRemainTasks();
    }

    /// <summary>
    /// A creature of typeId was killed num times: the kill goals of the taken tasks count it.
    /// </summary>
    public void CheckTaskKill(int typeId, int num)
    {
        foreach (IcTask task in m_pNowDoTask)
        {
            if (task == null || !IsNowTask(task.m_id))
            {
                continue;
            }
            foreach (IcTask.KillTask kill in task.m_killTasks)
            {
                if (kill.m_killId == typeId && kill.m_nowNum < kill.m_killNum)
                {
                    kill.m_nowNum = System.Math.Min(kill.m_killNum, kill.m_nowNum + num);
                }
            }
        }
    }

    /// <summary>
    /// The bag count of itemId changed: the collect goals of the taken tasks follow it.
    /// </summary>
    public void UpdateItemTask(int itemId)
    {
        foreach (IcTask task in m_pNowDoTask)
        {
            if (task == null || !IsNowTask(task.m_id))
            {
                continue;
            }
            foreach (IcTask.KillTask kill in task.m_killTasks)
            {
                if (kill.m_killId == itemId && kill.m_killNum > 0)
                {
                    kill.m_nowNum = CGameWorld.MainRole().GetItemCount(itemId);
                }
            }
        }
    }

    /// <summary>
    /// Redraws the task marks over the NPCs of the scene.
    /// </summary>
    public void UpdateRemainTasks()
    {
        IcTaskForNpc npcTask = CGameWorld.GetUIManager().GetNpcTaskManage();
        List<IcRole> npcs = CGameWorld.GetRoleManager().GetNpcRole();
        foreach (IcRole npc in npcs)
        {
            npcTask.InitRoleTask(npc);
            npcTask.ShowFlag(npc);
        }
    }

    /// <summary>
    /// Walks to the NPC of the main task: its start NPC until it is taken, its end NPC after.
    /// </summary>
    public void GoToNpc()
    {
        IcTask task = m_pNowDoTask[(int)IcTask.TaskIdentity.SecondTask];
        if (task == null)
        {
            return;
        }
        int npcTypeId = IsNowTask(task.m_id) ? task.m_endNpc : task.m_startNpc;
        NpcPosInfoData posData = CGameWorld.GetRoleManager().GetTaskNpcPos();
        NPCPOSINFO info;
        if (posData != null && posData.Get(npcTypeId, out info))
        {
            IcNavigationSystem.SetTarget(info);
        }
    }
}
