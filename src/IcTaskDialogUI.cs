using UnityEngine;

/// <summary>
/// The task dialog window of an NPC; registered with IcCommonUIManager while open. It shows the
/// task the NPC has a part in (the main line's task it starts or ends) and takes it or hands it
/// in.
/// </summary>
public class IcTaskDialogUI : MonoBehaviour
{
    public const string WINDOW_NAME = "taskdialogpanel";

    [SerializeField]
    private UILabel m_npcName;
    [SerializeField]
    private UILabel m_taskName;
    [SerializeField]
    private UILabel m_taskState;
    [SerializeField]
    private GameObject m_okButton;
    [SerializeField]
    private UILabel m_okLabel;
    [SerializeField]
    private GameObject m_closeButton;

    private int m_iNpcTypeId = 0;
    private IcTask m_pTask = null;

    void Awake()
    {
        IcCommonUIManager.Instance.TaskDialogUIManage = this;
    }

    void Start()
    {
        if (m_okButton != null)
        {
            UIEventListener.Get(m_okButton).onClick = OnTriggerOkButton;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.TaskDialogUIManage == this)
        {
            IcCommonUIManager.Instance.TaskDialogUIManage = null;
        }
    }

    /// <summary>
    /// The NPC (creature type) the player talks to.
    /// </summary>
    public void SetNpc(int iNpcTypeId)
    {
        m_iNpcTypeId = iNpcTypeId;
        SetTaskPanelState();
    }

    /// <summary>
    /// Draws the NPC's task as it stands: to take, under way (its goals), or to hand in.
    /// </summary>
    public void SetTaskPanelState()
    {
        IcTaskManager taskManager = CGameWorld.GetTaskManager();
        IcRoleInfo npc = taskManager.GetNpcRole(m_iNpcTypeId);
        SetText(m_npcName, npc != null ? npc.GetName() : string.Empty);

        IcTask task = taskManager.GetNPCTask(m_iNpcTypeId);
        if (task == null && m_pTask != null && taskManager.IsNowTask(m_pTask.m_id))
        {
            // The task is under way: its end NPC is another one, the dialog keeps showing it.
            task = m_pTask;
        }
        m_pTask = task;
        SetText(m_taskName, task != null ? task.m_name : string.Empty);
        bool bTaken = task != null && taskManager.IsNowTask(task.m_id);
        bool bFinished = bTaken && task.CheckFinished();
        // A task above the player's level is only announced, as the city's task line does.
        bool bTooLow = task != null && !bTaken && CGameWorld.MainRole().GetLevel() < task.m_level;
        SetText(m_taskState, task == null ? string.Empty : bTooLow ? string.Format(Language.Get("FormatNewMainTask"), task.m_level) : task.GetTaskState());
        if (m_okButton != null)
        {
            m_okButton.SetActive(task != null && !bTooLow && (!bTaken || bFinished));
        }
        SetText(m_okLabel, Language.Get(bFinished ? "TextTaskAward" : "TextTaskAccept"));
    }

    private static void SetText(UILabel label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }

    private void OnTriggerOkButton(GameObject go)
    {
        if (m_pTask == null)
        {
            return;
        }
        IcTaskManager taskManager = CGameWorld.GetTaskManager();
        if (!taskManager.IsNowTask(m_pTask.m_id))
        {
            taskManager.AddTask(m_pTask.m_id, 0);
        }
        else
        {
            taskManager.AwardTask(m_pTask.m_id, 0);
        }
    }

    private void OnTriggerCloseButton(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow(WINDOW_NAME);
    }
}
