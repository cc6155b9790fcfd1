using UnityEngine;

/// <summary>
/// The task dialog window of an NPC; registered with IcCommonUIManager while open. It shows the
/// main task (name and state: to take, under way with its progress, or done).
/// </summary>
public class IcTaskDialogUI : MonoBehaviour
{
    [SerializeField] private UILabel m_taskName;
    [SerializeField] private UILabel m_taskState;

    void Awake()
    {
        IcCommonUIManager.Instance.TaskDialogUIManage = this;
    }

    void Start()
    {
        SetTaskPanelState();
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.TaskDialogUIManage == this)
        {
            IcCommonUIManager.Instance.TaskDialogUIManage = null;
        }
    }

    /// <summary>
    /// Shows the main task again after it was taken or finished.
    /// </summary>
    public void SetTaskPanelState()
    {
        IcTask pTask = CGameWorld.GetTaskManager().m_pNowDoTask[(int)IcTask.TaskIdentity.SecondTask];
        if (m_taskName != null)
        {
            m_taskName.text = pTask != null ? pTask.m_name : string.Empty;
        }
        if (m_taskState == null)
        {
            return;
        }
        if (pTask == null)
        {
            m_taskState.text = string.Empty;
        }
        else if (!CGameWorld.GetTaskManager().IsNowTask(pTask.m_id))
        {
            m_taskState.text = Language.Get("TaskState_Take");
        }
        else if (pTask.CheckFinished())
        {
            m_taskState.text = Language.Get("TaskState_Finish");
        }
        else
        {
            m_taskState.text = pTask.GetTaskState();
        }
    }
}
