using UnityEngine;

/// <summary>
/// The achievement window; registered with IcCommonUIManager while open.
/// </summary>
public class IcAchievementPanelManage : MonoBehaviour
{
    /// <summary>
    /// Mark shown while finished achievements wait for their award.
    /// </summary>
    [SerializeField] private GameObject m_finishedTip;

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

    /// <summary>
    /// An achievement award was received: the mark shows whether others still wait.
    /// </summary>
    public void TriggerFromServer()
    {
        IcChengJiuDataManage pManage = CGameWorld.GetChengJiuData();
        if (m_finishedTip != null)
        {
            m_finishedTip.SetActive(pManage != null && pManage.IsHasFinishedChengJiu());
        }
    }
}
