using UnityEngine;

/// <summary>
/// Moves its object in a straight line to a destination (or to a target transform) in time
/// seconds. On arrival it shows the target effect, removes the fly effect and, when asked,
/// destroys its object.
/// </summary>
public class IcMotion : MonoBehaviour
{
    public float time = 1f;
    public Vector3 destination;
    public Transform target = null;
    public bool autoDestory = false;
    /// <summary>
    /// Effect shown where the motion ends; 0 for none.
    /// </summary>
    public int targetEffect = 0;
    /// <summary>
    /// Effect flying with the object, removed on arrival.
    /// </summary>
    public long flyEffectId = 0;

    protected Vector3 m_start;
    protected float m_elapsed = 0f;
    private bool m_bStarted = false;
    private bool m_bArrived = false;

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    protected Vector3 EndPosition
    {
        get { return target != null ? target.position : destination; }
    }

    protected virtual void Start()
    {
        Begin();
    }

    private void Begin()
    {
        if (!m_bStarted)
        {
            m_bStarted = true;
            m_start = transform.position;
            m_elapsed = 0f;
        }
    }

    protected virtual void Update()
    {
        if (m_bArrived)
        {
            return;
        }
        Begin();
        m_elapsed += Time.deltaTime;
        float t = time > 0f ? Mathf.Clamp01(m_elapsed / time) : 1f;
        transform.position = Evaluate(t);
        if (t >= 1f)
        {
            Arrive();
        }
    }

    /// <summary>
    /// The position at t (0..1) of the way.
    /// </summary>
    protected virtual Vector3 Evaluate(float t)
    {
        return Vector3.Lerp(m_start, EndPosition, t);
    }

    private void Arrive()
    {
        m_bArrived = true;
        IcEffectManager effectManager = CGameWorld.GetEffectManager();
        if (effectManager != null)
        {
            if (targetEffect > 0)
            {
                effectManager.AddEffectPosition(targetEffect, transform.position);
            }
            if (flyEffectId != 0)
            {
                effectManager.RemoveEffect(flyEffectId);
                flyEffectId = 0;
            }
        }
        if (autoDestory)
        {
            Destroy(gameObject);
        }
    }
}
