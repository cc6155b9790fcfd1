/*
 * Keeps a running hit total. Each positive Increase adds to the total and moves the deadline to
 * m_interval seconds from now; Update, polled by the owner, zeroes the total once that deadline
 * passes.
 */
using UnityEngine;

/// <summary>
/// 连击计数器
/// </summary>
public class IcDamageCounter {

    private int m_hit = 0;
    private float m_resetTime = 0;
    private float m_interval = 3;

    public IcDamageCounter()
    {

    }

    /// <summary>
    /// 增加连击
    /// </summary>
    public void Increase(int num)
    {
        // Zero or negative counts change neither the total nor the deadline.
        if (num > 0)
        {
            m_resetTime = Time.time + m_interval;
            m_hit += num;
        }
    }
    
    /// <summary>
    /// 获取当前连击总数
    /// </summary>
    public int GetHitCount()
    {
        return m_hit;
    }

    public void Update()
    {
        if (m_hit != 0 && m_resetTime < Time.time) Reset();
    }

    public void Reset()
    {
        m_hit = 0;
    }
}
