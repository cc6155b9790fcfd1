using UnityEngine;

/// <summary>
/// Lets an action run at most once per interval (seconds of game time): IsReady is true once the
/// interval has passed since it last was, and then starts the next interval. With bRandomStart the
/// first interval ends at a random point, so regulators made together do not all fire in one frame.
/// </summary>
public class IcRegulator
{
    readonly float m_fInterval;
    float m_fNextTime;

    public IcRegulator(float fInterval, bool bRandomStart = true)
    {
        m_fInterval = Mathf.Max(0f, fInterval);
        m_fNextTime = Time.time + (bRandomStart ? Random.Range(0f, m_fInterval) : m_fInterval);
    }

    public bool IsReady()
    {
        float now = Time.time;
        if (now < m_fNextTime)
        {
            return false;
        }

        m_fNextTime = now + m_fInterval;
        return true;
    }

    /// <summary>The next IsReady is true at once.</summary>
    public void MakeRestartReady()
    {
        m_fNextTime = Time.time;
    }
}
