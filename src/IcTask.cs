using System.Collections.Generic;

/// <summary>
/// One task from the task table, with the progress of its kill (or collect) goals.
/// </summary>
public class IcTask
{
    /// <summary>
    /// The slots of IcTaskManager.m_pNowDoTask that hold the main task lines.
    /// </summary>
    public enum TaskIdentity
    {
        NewbieTask = 0,
        SecondTask = 1,
    }

    public const int MAX_KILL_TASK = 3;

    /// <summary>
    /// One goal of the task: kill (or collect) m_killNum of m_killId, m_nowNum done so far. For an
    /// "open UI" task m_killId holds the EOpenUIType to check.
    /// </summary>
    public class KillTask
    {
        public int m_killId;
        public int m_killNum;
        public int m_nowNum;
    }

    public int m_id;
    public string m_name = string.Empty;
    public int m_category;
    public int m_type;
    public ETaskIndex m_taskIndex = ETaskIndex.TaskNormal;
    public int m_level;
    public int m_startNpc;
    public int m_endNpc;
    public int m_mapId;
    public int m_mapX;
    public int m_mapY;
    public int m_awardExp;
    public KillTask[] m_killTasks = new KillTask[MAX_KILL_TASK];

    private bool m_bFinished = false;

    public IcTask()
    {
        for (int i = 0; i < MAX_KILL_TASK; i++)
        {
            m_killTasks[i] = new KillTask();
        }
    }

    public bool IsType(int iType)
    {
        return m_type == iType;
    }

    public ETaskIndex GetTaskIndex()
    {
        return m_taskIndex;
    }

    /// <summary>
    /// Finished when the server said so, or when every goal with a count has reached it.
    /// </summary>
    public bool CheckFinished()
    {
        if (m_bFinished)
        {
            return true;
        }
        bool bHasGoal = false;
        foreach (KillTask kill in m_killTasks)
        {
            if (kill.m_killId == 0 || kill.m_killNum <= 0)
            {
                continue;
            }
            bHasGoal = true;
            if (kill.m_nowNum < kill.m_killNum)
            {
                return false;
            }
        }
        return bHasGoal;
    }

    /// <summary>
    /// The server reports the task's state changed to finished.
    /// </summary>
    public void ChangeState()
    {
        m_bFinished = true;
    }

    /// <summary>
    /// Forgets the progress, as when the task is taken again.
    /// </summary>
    public void ResetState()
    {
        m_bFinished = false;
        foreach (KillTask kill in m_killTasks)
        {
            kill.m_nowNum = 0;
        }
    }

    /// <summary>
    /// The progress text: each goal as "name now/need", the goal's name being the creature's name
    /// when the goal is a creature.
    /// </summary>
    public string GetTaskState()
    {
        List<string> parts = new List<string>();
        foreach (KillTask kill in m_killTasks)
        {
            if (kill.m_killId == 0 || kill.m_killNum <= 0)
            {
                continue;
            }
            string name = m_name;
            IcRoleInfo info = CGameWorld.GetRoleManager().FindCreatureTP(kill.m_killId);
            if (info != null)
            {
                name = info.GetName();
            }
            parts.Add(string.Format("{0} {1}/{2}", name, System.Math.Min(kill.m_nowNum, kill.m_killNum), kill.m_killNum));
        }
        if (parts.Count == 0)
        {
            return m_name;
        }
        return string.Join(" ", parts.ToArray());
    }
}
