using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An effect shown in the scene, made and removed by IcEffectManager. It lasts its duration
/// (0 or less: until removed) and may fly: to a point (missile), after a node (tracer), or
/// straight ahead over a range (emission). A flying effect removes itself when it arrives.
/// </summary>
public class IcEffectBase : MonoBehaviour
{
    public long id;
    public int effectId;
    public float duration;
    public IcEffectCallback onLoadedCB = null;

    protected float m_startTime;
    private Transform m_cachedTrans = null;
    private bool m_bLoadedCalled = false;

    private bool m_bFly = false;
    private Vector3 m_flyTarget;
    private Transform m_flyTargetTrans = null;
    private float m_flySpeed;
    private float m_flyRange;
    private Vector3 m_flyStart;
    private Vector3 m_flyDir;

    public Transform cachedTrans
    {
        get
        {
            if (m_cachedTrans == null)
            {
                m_cachedTrans = transform;
            }
            return m_cachedTrans;
        }
    }

    public void Begin(float lifeTime)
    {
        duration = lifeTime;
        m_startTime = Time.time;
    }

    /// <summary>
    /// Flies to a fixed point at speed units per second.
    /// </summary>
    public void FlyTo(Vector3 target, float speed)
    {
        m_bFly = true;
        m_flyTarget = target;
        m_flyTargetTrans = null;
        m_flySpeed = speed;
        m_flyRange = 0f;
    }

    /// <summary>
    /// Flies after a moving node.
    /// </summary>
    public void FlyTo(Transform target, float speed)
    {
        FlyTo(target != null ? target.position : cachedTrans.position, speed);
        m_flyTargetTrans = target;
    }

    /// <summary>
    /// Flies straight along dir until it has covered range.
    /// </summary>
    public void FlyAlong(Vector3 dir, float range, float speed)
    {
        m_bFly = true;
        m_flyTargetTrans = null;
        m_flyStart = cachedTrans.position;
        m_flyDir = dir.sqrMagnitude > 0f ? dir.normalized : Vector3.forward;
        m_flyRange = range;
        m_flySpeed = speed;
    }

    /// <summary>
    /// Where the effect can hit this frame.
    /// </summary>
    public virtual List<Vector3> GetAttackPositions()
    {
        List<Vector3> positions = new List<Vector3>();
        positions.Add(cachedTrans.position);
        return positions;
    }

    /// <summary>
    /// Takes out one of the effect's instances (this effect has one, so it ends).
    /// </summary>
    public virtual void RemoveInstance(int index)
    {
        Finish();
    }

    protected void Finish()
    {
        if (CGameWorld.GetEffectManager() != null)
        {
            CGameWorld.GetEffectManager().RemoveEffect(id);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    protected virtual void Update()
    {
        if (!m_bLoadedCalled)
        {
            m_bLoadedCalled = true;
            if (onLoadedCB != null)
            {
                onLoadedCB.Invoke();
            }
        }
        if (m_bFly && UpdateFly())
        {
            Finish();
            return;
        }
        if (duration > 0f && Time.time - m_startTime >= duration)
        {
            Finish();
        }
    }

    /// <summary>
    /// Moves one frame; true once arrived.
    /// </summary>
    private bool UpdateFly()
    {
        float step = m_flySpeed > 0f ? m_flySpeed * Time.deltaTime : float.MaxValue;
        if (m_flyRange > 0f)
        {
            Vector3 next = cachedTrans.position + m_flyDir * step;
            if ((next - m_flyStart).sqrMagnitude >= m_flyRange * m_flyRange)
            {
                cachedTrans.position = m_flyStart + m_flyDir * m_flyRange;
                return true;
            }
            cachedTrans.position = next;
            return false;
        }
        if (m_flyTargetTrans != null)
        {
            m_flyTarget = m_flyTargetTrans.position;
        }
        Vector3 offset = m_flyTarget - cachedTrans.position;
        if (offset.magnitude <= step)
        {
            cachedTrans.position = m_flyTarget;
            return true;
        }
        if (offset.sqrMagnitude > 0f)
        {
            cachedTrans.rotation = Quaternion.LookRotation(offset);
        }
        cachedTrans.position += offset.normalized * step;
        return false;
    }
}
