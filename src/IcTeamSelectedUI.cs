using UnityEngine;

/// <summary>
/// The team page of a team boss: its members, the start cool-down. Registered with
/// IcCommonUIManager while open. The members come from the team manager's current boss group
/// (Team.GetNowBigBoss); the owner invites online friends (IcTeamMemberUI) and starts the fight,
/// anyone leaves the team.
/// </summary>
public class IcTeamSelectedUI : MonoBehaviour
{
    private const int MAX_PLAYER = 3;

    [SerializeField] private UILabel m_bossName;
    /// <summary>
    /// One label per team slot.
    /// </summary>
    [SerializeField] private UILabel[] m_playerLabels = new UILabel[MAX_PLAYER];
    [SerializeField] private UILabel m_coolDown;
    [SerializeField] private GameObject m_startButton;
    [SerializeField] private GameObject m_leaveButton;
    [SerializeField] private GameObject m_inviteButton;
    [SerializeField] private IcTeamMemberUI m_memberUI;

    private int m_iIndex = 0;
    private CBigBossBaseInfo m_pBossInfo;
    private bool m_bOwner = false;
    private float m_fCoolDownEnd = 0f;

    void Awake()
    {
        IcCommonUIManager.Instance.TeamSelectedUIManage = this;
        if (m_startButton != null)
        {
            UIEventListener.Get(m_startButton).onClick = TriggerStartButton;
        }
        if (m_leaveButton != null)
        {
            UIEventListener.Get(m_leaveButton).onClick = TriggerLeaveButton;
        }
        if (m_inviteButton != null)
        {
            UIEventListener.Get(m_inviteButton).onClick = TriggerInviteButton;
        }
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.TeamSelectedUIManage == this)
        {
            IcCommonUIManager.Instance.TeamSelectedUIManage = null;
        }
    }

    void Update()
    {
        if (m_coolDown == null || m_fCoolDownEnd <= 0f)
        {
            return;
        }
        int iLeft = Mathf.CeilToInt(m_fCoolDownEnd - Time.time);
        if (iLeft <= 0)
        {
            m_fCoolDownEnd = 0f;
            m_coolDown.text = string.Empty;
            return;
        }
        m_coolDown.text = CUtil.GetFromTimeNum(iLeft);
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

    /// <summary>
    /// Shows the boss and the members of the current group, one slot a label ("name Lv.n"; an
    /// empty slot stays blank). The start button is for the owner only.
    /// </summary>
    public void UpdateTeamPlayer()
    {
        CBigBossBaoMing pTeam = CGameWorld.GetTeamManager().GetNowBigBoss();
        CBigBossBaseInfo pInfo = pTeam != null && pTeam.m_pInfo != null ? pTeam.m_pInfo : m_pBossInfo;
        if (m_bossName != null)
        {
            m_bossName.text = pInfo != null ? pInfo.m_name : string.Empty;
        }
        for (int i = 0; i < MAX_PLAYER && m_playerLabels != null && i < m_playerLabels.Length; i++)
        {
            if (m_playerLabels[i] == null)
            {
                continue;
            }
            CBigBossPlayer pPlayer = pTeam != null ? pTeam.m_pPlayer[i] : null;
            m_playerLabels[i].text = pPlayer != null
                ? string.Format("{0} {1}", pPlayer.m_szName, string.Format(Language.Get("LvlFormat"), pPlayer.m_iLvl))
                : string.Empty;
        }
        if (m_startButton != null)
        {
            m_startButton.SetActive(m_bOwner && pTeam != null);
        }
        if (m_inviteButton != null)
        {
            m_inviteButton.SetActive(m_bOwner && pTeam != null && !pTeam.IsAllOk());
        }
    }

    /// <summary>
    /// Seconds until the team can start again.
    /// </summary>
    public void UpdateCoolDown(int iSeconds)
    {
        m_fCoolDownEnd = iSeconds > 0 ? Time.time + iSeconds : 0f;
        if (m_coolDown != null)
        {
            m_coolDown.text = iSeconds > 0 ? CUtil.GetFromTimeNum(iSeconds) : string.Empty;
        }
    }

    /// <summary>
    /// Opens the picker of the online friends to invite to this boss.
    /// </summary>
    private void TriggerInviteButton(GameObject go)
    {
        CBigBossBaoMing pTeam = CGameWorld.GetTeamManager().GetNowBigBoss();
        if (m_memberUI == null || pTeam == null || pTeam.m_pInfo == null)
        {
            return;
        }
        m_memberUI.gameObject.SetActive(true);
        m_memberUI.UpdateFriendList(CGameWorld.GetSocialityData().GetFriendList(true, true), pTeam.m_pInfo.m_iId);
    }

    private void TriggerStartButton(GameObject go)
    {
        CGameWorld.GetTeamManager().SendBeginFriendBigBoss();
    }

    /// <summary>
    /// Leaves the team; the page closes once the request could go out.
    /// </summary>
    private void TriggerLeaveButton(GameObject go)
    {
        if (CGameWorld.GetTeamManager().SendLeaveBigBoss())
        {
            Destroy(gameObject);
        }
    }
}
