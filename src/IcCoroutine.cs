using System.Collections;

/// <summary>
/// A coroutine run on the game's IcCoroutineManager that its owner can stop at any time.
/// </summary>
public class IcCoroutine
{
    readonly IEnumerator m_routine;
    bool m_bStopped;

    public IcCoroutine(IEnumerator routine, bool bAutoStart = true)
    {
        m_routine = routine;
        if (bAutoStart)
        {
            IcCoroutineManager manager = CGameWorld.GetCoroutineManager();
            if (manager != null)
            {
                manager.StartCoroutine(Run());
            }
            else
            {
                IcLog.LogWarning("IcCoroutine: no coroutine manager to run on.");
            }
        }
    }

    /// <summary>The routine takes no further step.</summary>
    public void Stop()
    {
        m_bStopped = true;
    }

    IEnumerator Run()
    {
        while (!m_bStopped && m_routine != null && m_routine.MoveNext())
        {
            yield return m_routine.Current;
        }
    }
}
