using UnityEngine;

/// <summary>
/// The formation (preparing) window with its decomposition page; registered with
/// IcCommonUIManager while open.
/// </summary>
public class IcPreparingPanelmanager : MonoBehaviour
{
    void Awake()
    {
        IcCommonUIManager.Instance.PreparingPanelManager = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.PreparingPanelManager == this)
        {
            IcCommonUIManager.Instance.PreparingPanelManager = null;
        }
    }

    /// <summary>
    /// Opens the decomposition page (from the grade guide).
    /// </summary>
    public void TriggerFenJieEvent()
    {
        throw new System.NotImplementedException();
    }

    public void UpdateFenJiePanel()
    {
        throw new System.NotImplementedException();
    }
}
