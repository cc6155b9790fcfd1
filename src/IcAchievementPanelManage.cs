using UnityEngine;

/// <summary>
/// The achievement window; registered with IcCommonUIManager while open.
/// </summary>
public class IcAchievementPanelManage : MonoBehaviour
{
    void Awake()
    {
        IcCommonUIManager.Instance.AchievementPanelManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.AchievementPanelManage == this)
        {
            IcCommonUIManager.Instance.AchievementPanelManage = null;
        }
    }

    public void TriggerFromServer()
    {
        throw new System.NotImplementedException();
    }
}
