using UnityEngine;

/// <summary>
/// The task dialog window of an NPC; registered with IcCommonUIManager while open.
/// </summary>
public class IcTaskDialogUI : MonoBehaviour
{
    void Awake()
    {
        IcCommonUIManager.Instance.TaskDialogUIManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.TaskDialogUIManage == this)
        {
            IcCommonUIManager.Instance.TaskDialogUIManage = null;
        }
    }

    public void SetTaskPanelState()
    {
        throw new System.NotImplementedException();
    }
}
