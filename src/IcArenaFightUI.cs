using UnityEngine;
using System.Collections;

/// <summary>
/// Fight screen part of the arena fights: the countdown to the time-out and the auto-fight
/// switch. Registered with IcCommonUIManager while open.
/// </summary>
public class IcArenaFightUI : MonoBehaviour
{
    [SerializeField] private UILabel m_countdown;
    [SerializeField] private GameObject m_autoButton;
    [SerializeField] private UILabel m_roleName;

    private System.Action<bool> m_setAutoFight;
    private System.Action m_timeOut;
    private bool m_bAutoFight = false;

    void Awake()
    {
        IcCommonUIManager.Instance.ArenaFightUI = this;
        if (m_autoButton != null)
        {
            UIEventListener.Get(m_autoButton).onClick = OnClickAuto;
        }
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.ArenaFightUI == this)
        {
            IcCommonUIManager.Instance.ArenaFightUI = null;
        }
    }

    /// <summary>
    /// Shows the hero now fighting; auto fight starts switched off.
    /// </summary>
    public void SetFigntRole()
    {
        m_bAutoFight = false;
        IcRole pRole = CGameWorld.FightRole();
        if (m_roleName != null)
        {
            m_roleName.text = pRole != null ? pRole.GetName() : string.Empty;
        }
    }

    /// <summary>
    /// Counts iSeconds down; timeOut runs when it reaches zero. setAutoFight is called when the
    /// player switches auto fight.
    /// </summary>
    public void StartCountdown(int iSeconds, System.Action<bool> setAutoFight, System.Action timeOut)
    {
        StopCorout();
        m_setAutoFight = setAutoFight;
        m_timeOut = timeOut;
        StartCoroutine(Countdown(iSeconds));
    }

    public void StopCorout()
    {
        StopAllCoroutines();
    }

    private IEnumerator Countdown(int iSeconds)
    {
        while (iSeconds > 0)
        {
            ShowTime(iSeconds);
            yield return new WaitForSeconds(1f);
            iSeconds--;
        }
        ShowTime(0);
        if (m_timeOut != null)
        {
            m_timeOut();
        }
    }

    private void ShowTime(int iSeconds)
    {
        if (m_countdown != null)
        {
            m_countdown.text = string.Format("{0:D2}:{1:D2}", iSeconds / 60, iSeconds % 60);
        }
    }

    private void OnClickAuto(GameObject go)
    {
        m_bAutoFight = !m_bAutoFight;
        if (m_setAutoFight != null)
        {
            m_setAutoFight(m_bAutoFight);
        }
    }
}
