using UnityEngine;

/// <summary>
/// On the waiting panel shown while a request is out. The game world ticks it once a second;
/// when no reply came within MAX_WAIT_SECONDS the wait ends: the callback given at the start
/// runs and the wait is closed.
/// </summary>
public class IcWaitConnect : MonoBehaviour
{
    public delegate void EndWait();

    public const int MAX_WAIT_SECONDS = 10;

    private EWaitType m_eWaitType = EWaitType.EWaitTypeNone;
    private EndWait m_pEndWait = null;
    private int m_iSeconds = 0;

    public void SetStart(EWaitType eType, EndWait pEndWait)
    {
        m_eWaitType = eType;
        m_pEndWait = pEndWait;
        m_iSeconds = 0;
    }

    /// <summary>
    /// One more second waited.
    /// </summary>
    public void UpdateTiming()
    {
        if (m_eWaitType == EWaitType.EWaitTypeNone)
        {
            return;
        }
        m_iSeconds++;
        if (m_iSeconds < MAX_WAIT_SECONDS)
        {
            return;
        }

        EWaitType eType = m_eWaitType;
        EndWait pEndWait = m_pEndWait;
        CGameWorld.GetApp().WaitClose(eType);
        if (pEndWait != null)
        {
            pEndWait();
        }
    }

    /// <summary>
    /// The reply came (or the wait was given up): hides the waiting panel.
    /// </summary>
    public void CloseUiConnect()
    {
        m_eWaitType = EWaitType.EWaitTypeNone;
        m_pEndWait = null;
        m_iSeconds = 0;
        CGameWorld.GetUIManager().ShowWaiting(false);
    }
}
