/*
 * Keeps task bookkeeping for NPCs. m_oAllTask maps an NPC instance id to the tasks offered through
 * it, filled by InitRoleTask; m_roleTaskIndictor maps an NPC type id to the marker last set on it.
 * ShowFlag picks each NPC's marker from the tracked task, using the NewbieTask slot on map 531 and
 * SecondTask elsewhere; it writes both role.indictor and the type-id map, and ClearFlag resets
 * both. Clicking an NPC accepts or hands in its task, and the take and finish callbacks refresh
 * the task UI, move entries between NPCs and play the award effect.
 */
using UnityEngine;
using System.Collections.Generic;


public class IcTaskForNpc
{
    /// <summary>
    /// Scratch slot for ShowFlag, overwritten on each call.
    /// </summary>
    private IcTask currentTask;

    public Dictionary<long, List<IcTask>> m_oAllTask = new Dictionary<long, List<IcTask>>();
    /// <summary>
    /// Keyed by type id rather than instance id, so all NPCs of one type share an entry and the
    /// last update for that type wins.
    /// </summary>
    private Dictionary<int, eIndictor> m_roleTaskIndictor = new Dictionary<int, eIndictor>();

    /// <summary>
    ///  以NPC的Id为标识根据任务的起始Id添加任务到RoleTask表
    /// </summary>
    /// <param name="pNpc"></param>
    public void InitRoleTask(IcRole pNpc)
    {
        // One task per NPC type comes from GetNPCTask; a null result leaves the table unchanged.
        IcTask task = CGameWorld.GetTaskManager().GetNPCTask(pNpc.GetTypeId());
        if (task == null)
        {
            return;
        }

        List<IcTask> typelist = null;
        // A task already in the NPC's list (same reference) is not added again. Otherwise it is
        // appended, so one NPC can collect several tasks over repeated calls.
        if (m_oAllTask.ContainsKey(pNpc.m_iId))
        {
            typelist = m_oAllTask[pNpc.m_iId];
            foreach (IcTask exitTask in typelist)
            {
                if (exitTask == task)
                {
                    return;
                }
            }

            m_oAllTask[pNpc.m_iId].Add(task);
        }
        else
        {
            typelist = new List<IcTask>();
            typelist.Add(task);
            m_oAllTask.Add(pNpc.m_iId, typelist);
        }
    }

    /// <summary>
    /// 根据任务Id查找NPC的Id
    /// </summary>
    /// <param name="iTaskId"></param>
    /// <returns></returns>
    private IcRole GetRoleTaskByTaskId(int iTaskId, out IcTask task)
    {
        // Returns at the first task with a matching id, after setting task to it and looking up
        // the NPC by the dictionary key. If that NPC is no longer found, it returns null while
        // task stays set.
        task = null;

        foreach (KeyValuePair<long, List<IcTask>> pair in m_oAllTask)
        {
            foreach (IcTask tempTask in pair.Value)
            {
                if (tempTask.m_id == iTaskId)
                {
                    task = tempTask;
                    IcRole role = CGameWorld.GetRoleManager().GetRole(pair.Key);

                    if (role != null)
                    {
                        return role;
                    }
                    return null;
                }
            }
        }

        return null;
    }



    /// <summary>
    /// 移出该NPC的某个或全部任务
    /// </summary>
    /// <param name="iId"></param>
    /// <param name="taskId"></param>
    public void RemoveRoleTask(long iId, int taskId = 0)
    {
        // With fewer than two tasks, or a taskId below 1 (the default 0), the NPC's whole entry is
        // dropped regardless of id; for example, a list holding only task 5 is dropped even for
        // taskId 7. With two or more, only the first match is removed, and the loop breaks at once
        // so enumeration stops after the list changes.
        if (m_oAllTask.ContainsKey(iId))
        {
            List<IcTask> tasklist = m_oAllTask[iId];
            if (tasklist.Count < 2 || taskId < 1)
            {
                m_oAllTask[iId].Clear();
                m_oAllTask.Remove(iId);
            }
            else
            {
                foreach (IcTask task in tasklist)
                {
                    if (task.m_id == taskId)
                    {
                        tasklist.Remove(task);
                        break;
                    }
                }
            }
        }
    }

    public void ShowFlag(IcRole role)
    {
        // Map 531 reads the NewbieTask slot; every other map reads SecondTask.
        if (CGameWorld.GetMap().m_iId != 531)
        {
            currentTask = CGameWorld.GetTaskManager().m_pNowDoTask[(int)IcTask.TaskIdentity.SecondTask];
            if (currentTask == null)
            {
                return;
            }

            // An NPC that is neither the start nor the end NPC of the tracked task loses its
            // marker.
            if (role.GetTypeId() != currentTask.m_startNpc &&
                role.GetTypeId() != currentTask.m_endNpc)
            {
                ClearFlag(role);
                return;
            }

            ShowFlag(role, currentTask);
        }
        else
        {
            currentTask = CGameWorld.GetTaskManager().m_pNowDoTask[(int)IcTask.TaskIdentity.NewbieTask];
            if (currentTask == null)
            {
                // With no newbie task, the NPC gets an exclamation mark when GetDoEven for
                // EET_NpcChouKa with argument 1 returns 1 or more; otherwise its marker is
                // cleared.
                int count = CGameWorld.MainRole().GetDoEven((int)EDoEvenType.EET_NpcChouKa, 1);
                if (count < 1)
                {
                    ClearFlag(role);
                    return;
                }
                else
                {
                    role.indictor = eIndictor.Exclamation;
                    UpdateRoleTaskIndictor(role);
                }
                return;
            }

            if (role.GetTypeId() != currentTask.m_startNpc &&
                role.GetTypeId() != currentTask.m_endNpc)
            {
                ClearFlag(role);
                return;
            }

            ShowFlag(role, currentTask);
        }
    }

    public void ShowFlag(IcRole role, IcTask pTask)
    {
        if (pTask == null)
        {
            return;
        }

        // For an accepted task, the end NPC gets a question mark, gray until CheckFinished passes.
        // For a task not yet accepted, the start NPC gets an exclamation mark. Every other NPC is
        // cleared, so an NPC that is both start and end shows the start marker before acceptance
        // and the end marker after.
        if (CGameWorld.GetTaskManager().IsNowTask(pTask.m_id))
        {
            if (role.GetTypeId() == pTask.m_endNpc)
            {
                if (pTask.CheckFinished())
                {
                    role.indictor = eIndictor.Question;
                    UpdateRoleTaskIndictor(role);
                }
                else
                {
                    role.indictor = eIndictor.Question_Gray;
                    UpdateRoleTaskIndictor(role);
                }
            }
            else
            {
                ClearFlag(role);
            }
        }
        else
        {
            if (role.GetTypeId() == pTask.m_startNpc)
            {
                role.indictor = eIndictor.Exclamation;
                UpdateRoleTaskIndictor(role);
            }
            else
            {
                ClearFlag(role);
            }
        }
    }

    public void ClearFlag(IcRole role)
    {
        // Only NPCs that currently have a marker are cleared. Because the map is keyed by type id,
        // this also removes the shared entry for any other NPC of the same type.
        if (role != null && role.indictor != eIndictor.None)
        {
            role.indictor = eIndictor.None;
            ClearRoleTaskIndictor(role);
        }
    }

    public IcTask GetTaskByNpc(IcRole role)
    {
        List<IcTask> tasklist;
        // Only the first task in the NPC's list is returned, or null when the NPC has no entry or
        // an empty list.
        if (m_oAllTask.TryGetValue(role.m_iId, out tasklist))
        {
            if (tasklist.Count > 0)
            {
                return tasklist[0];
            }
        }

        return null;
    }

    #region 任务状态变更事件

    /// <summary>
    /// 通知给有关任务的Npc，状态改变（角标显示）
    /// </summary>
    /// <param name="iTaskId"></param>
    public void UpdateNpcStateByTask(int iTaskId)
    {
        IcTask tempTask;
        IcRole role = CGameWorld.GetUIManager().GetNpcTaskManage().GetRoleTaskByTaskId(iTaskId, out tempTask);

        if (role == null || tempTask == null)
        {
            return;
        }
    }

    #endregion

    #region Npc任务的功能、状态切换

    /// <summary>
    /// 点击Npc时触发
    /// </summary>
    /// <param name="task"></param>
    public void ClickRoleByTask(IcRole role, IcTask task)
    {
        // With a null role or task, it only pushes a message built from whichever of the name and
        // task id is present.
        if (role == null || task == null)
        {
            IcMessageQueue.PushMessage((role != null ? role.GetName() : string.Empty) + (task != null ? task.m_id.ToString() : string.Empty));
            return;
        }

        // A task not yet accepted is added from this NPC. An accepted task is sent for award, and
        // the NPC's marker is cleared immediately rather than waiting for the finish callback.
        if (!CGameWorld.GetTaskManager().IsNowTask(task.m_id))
        {
            CGameWorld.GetTaskManager().AddTask(task.m_id, role.m_iId);
        }
        else
        {
            CGameWorld.GetTaskManager().AwardTask(task.m_id, role.m_iId);
            ClearFlag(role);
        }
    }

    public void UpdateTaskTakeState(int taskId)
    {
        // Order: the task icon and any open dialog are refreshed, the start animation flag is
        // raised, the task is moved off its start NPC, and then the task manager recomputes the
        // remaining tasks.
        IcCommonUIManager.Instance.SetTaskStateUIIconState("city_icon_task_take");//设置UI
        if (IcCommonUIManager.Instance.TaskDialogUIManage != null)
        {
            IcCommonUIManager.Instance.TaskDialogUIManage.SetTaskPanelState();//界面内容更新
        }

        IcCommonUIManager.Instance.TaskStarted = true;//开启动画显示

        UpdateNpcGetTask(taskId);
        CGameWorld.GetTaskManager().UpdateRemainTasks();
    }

    public void UpdateTaskFinishState(int taskId)
    {
        // Mirrors the take path with the finish icon and finish animation flag, then handles the
        // experience award below.
        IcCommonUIManager.Instance.SetTaskStateUIIconState("city_icon_task_finish");//设置UI
        if (IcCommonUIManager.Instance.TaskDialogUIManage != null)
        {
            IcCommonUIManager.Instance.TaskDialogUIManage.SetTaskPanelState();//界面内容更新
        }

        IcCommonUIManager.Instance.TaskFinished = true;//开启动画显示

        UpdateNpcAwardTask(taskId);
        CGameWorld.GetTaskManager().UpdateRemainTasks();


        //处理银两动画的效果
        IcTask task = CGameWorld.GetTaskManager().m_allTasks[taskId];
        if (task != null)
        {
            int iAwardExe = task.m_awardExp;
            // For roll-category tasks, the shown experience is multiplied by the level of the main
            // role's born servant; for example, 50 at level 12 shows 600. This branch also fires
            // OnString(null) when it is set and enables the fight-dead choice.
            if (task.m_category == (int)ETaskCategory.ETC_Roll)
            {
                iAwardExe = iAwardExe * CGameWorld.MainRole().GetBornServant().GetAttr((int)IPD.LEVEL);
                if (IcCommonUIManager.Instance.OnString != null)
                {
                    IcCommonUIManager.Instance.OnString(null);
                }
                IcCommonUIManager.Instance.FightDeadChooseEnable = true;

                //“经典闯关副本”的任务,结束时需要跳转到副本UI显示副本奖励
                int iEventLen = CGameWorld.MainRole().GetDoEven((int)EDoEvenType.EET_Scene, 3);
                if (iEventLen > 0)
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Task;
                }
                else
                {
                    CGameWorld.GetSceneManager().ReturnToCity();
                }

            }

            // Runs for every task found, using the unscaled m_awardExp for categories other than
            // roll.
            IcCommonUIManager.Instance.SetAwardEffect(iAwardExe);//执行动画
        }
    }

    public void UpdateTaskOtherState()
    {
        // Closes taskdialogpanel and shows the map window again.
        IcCommonUIManager.Instance.DeleteWindow("taskdialogpanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    public void UpdateNpcGetTask(int iTaskId)
    {
        //根据任务查找Npc
        IcTask tempTask = null;
        // After this task's entry is removed from the start NPC and its list rebuilt, the scene is
        // searched for an NPC whose type matches the task's end NPC. The last match becomes role
        // and its list is rebuilt too. If nothing matches, InitRoleTask runs on the start NPC
        // again, and the duplicate check then leaves its list unchanged.
        IcRole role = GetRoleTaskByTaskId(iTaskId, out tempTask);

        if (role == null || tempTask == null)
        {
            return;
        }

        //从之间Npc的任务列表中移除
        RemoveRoleTask(role.m_iId, iTaskId);

        //初始化Role的任务列表
        InitRoleTask(role);

        IcRoleInfo roleBaseInfo = CGameWorld.GetTaskManager().GetNpcRole(tempTask.m_endNpc);
        List<IcRole> allRoleList = CGameWorld.GetRoleManager().GetSceneRole(true);
        if (allRoleList != null && allRoleList.Count > 0)
        {
            for (int i = 0; i < allRoleList.Count; i++)
            {
                IcRole tempRole = allRoleList[i];
                if (null == tempRole)
                {
                    continue;
                }

                if (tempRole.GetTypeId() == roleBaseInfo.GetTypeId())
                {
                    role = tempRole;
                }
            }
        }



        if (role != null)
        {
            InitRoleTask(role);
        }
    }

    public void UpdateNpcAwardTask(int iTaskId)
    {
        //根据任务查找Npc
        IcTask tempTask = null;
        // Same removal and rebuild as the take path, but only for the NPC the task was found on;
        // there is no end-NPC search.
        IcRole role = GetRoleTaskByTaskId(iTaskId, out tempTask);
        if (role == null || tempTask == null)
        {
            return;
        }

        //移除
        RemoveRoleTask(role.m_iId, iTaskId);
        //添加

        InitRoleTask(role);
    }

    #endregion

    /// <summary>
    /// 任务地图指示器
    /// </summary>

    private void UpdateRoleTaskIndictor(IcRole role)
    {
        // Inserts or overwrites the marker under the role's type id.
        if (m_roleTaskIndictor.ContainsKey(role.GetTypeId()))
        {
            m_roleTaskIndictor[role.GetTypeId()] = role.indictor;
        }
        else
        {
            m_roleTaskIndictor.Add(role.GetTypeId(), role.indictor);
        }
    }

    private void ClearRoleTaskIndictor(IcRole role)
    {
        m_roleTaskIndictor.Remove(role.GetTypeId());
    }

    public Dictionary<int, eIndictor> GetRoleTaskIndictor()
    {
        // Returns the live dictionary itself, so callers see later changes and can modify it.
        return m_roleTaskIndictor;
    }

    /// <summary>
    /// Reads the marker stored for a type id by ShowFlag or the newbie branch.
    /// </summary>
    public eIndictor GetIndictorByTypeId(int typeId)
    {
        eIndictor indictor = eIndictor.None;
        m_roleTaskIndictor.TryGetValue(typeId, out indictor);

        return indictor;
    }
}
