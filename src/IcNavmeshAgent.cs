using UnityEngine;

/// <summary>
/// Moves a role with a Unity NavMeshAgent (maps that use the nav mesh instead of the grid).
/// </summary>
public class IcNavmeshAgent : MonoBehaviour
{
    public IcRole owner = null;
    public NavMeshAgent navmeshAgent = null;

    private bool m_targetReached = true;

    /// <summary>
    /// Setting it stops the agent where it is.
    /// </summary>
    public bool targetReached
    {
        get { return m_targetReached; }
        set
        {
            m_targetReached = value;
            if (value && navmeshAgent != null)
            {
                navmeshAgent.Stop();
            }
        }
    }

    void Awake()
    {
        navmeshAgent = GetComponent<NavMeshAgent>();
        if (navmeshAgent == null)
        {
            navmeshAgent = gameObject.AddComponent<NavMeshAgent>();
        }
    }

    /// <summary>
    /// Sends the agent to worldPos; false when it has no agent.
    /// </summary>
    public bool MoveTo(Vector3 worldPos, bool bSendToServer, bool straight = false)
    {
        if (navmeshAgent == null)
        {
            return false;
        }
        if (owner != null)
        {
            navmeshAgent.speed = owner.GetActualSpeed();
        }
        m_targetReached = false;
        return navmeshAgent.SetDestination(worldPos);
    }

    void Update()
    {
        if (m_targetReached || navmeshAgent == null)
        {
            return;
        }
        Vector3 offset = navmeshAgent.destination - transform.position;
        offset.y = 0f;
        if (offset.magnitude <= Mathf.Max(navmeshAgent.stoppingDistance, 0.1f))
        {
            m_targetReached = true;
            if (owner != null)
            {
                owner.OnTargetReached();
            }
        }
    }
}
