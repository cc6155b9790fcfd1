using UnityEngine;

/// <summary>
/// The team page of a team boss: its members, the start cool-down. Registered with
/// IcCommonUIManager while open.
/// </summary>
public class IcTeamSelectedUI : MonoBehaviour
{
    private int m_iIndex = 0;
    private CBigBossBaseInfo m_pBossInfo;
    private bool m_bOwner = false;

    void Awake()
    {
        IcCommonUIManager.Instance.TeamSelectedUIManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.TeamSelectedUIManage == this)
        {
            IcCommonUIManager.Instance.TeamSelectedUIManage = null;
        }
    }

    /// <summary>
    /// iIndex tells how the team was entered (created, quick join, joined); bOwner for the
    /// team's owner.
    /// </summary>
    public void InitDate(int iIndex, CBigBossBaseInfo pBossInfo, bool bOwner, bool bActivity = false)
    {
        m_iIndex = iIndex;
        m_pBossInfo = pBossInfo;
        m_bOwner = bOwner;
        UpdateTeamPlayer();
    }

    public void UpdateTeamPlayer()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Seconds until the team can start again.
    /// </summary>
    public void UpdateCoolDown(int iSeconds)
    {
        throw new System.NotImplementedException();
    }
}
