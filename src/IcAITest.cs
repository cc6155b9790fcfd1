/*
 * Makes the role that owns this object run toward m_target. It sends a new RunTo only when the
 * target object or its position changes. Start finds the owner through an IcEntity or IcRide
 * component and disables itself if none is found; otherwise it turns fog off and halves the role
 * speed rate.
 */
using UnityEngine;


public class IcAITest : MonoBehaviour
{
    private GameObject m_prevTarget = null;
    public GameObject m_target = null;
    Vector3 m_prePos = Vector3.zero;

    IcRole m_owner = null;

    void Start()
    {
        SetOwner();

        if (m_owner == null)
        {
            // Disabling stops Update, which uses m_owner without a null check.
            this.enabled = false;
            return;
        }

        RenderSettings.fog = false;
        m_owner.m_roleSpeedRate = 0.5f;
    }

    void Update()
    {
        if (m_target != null)
        {
            Vector3 pos = m_target.transform.position;
            // Comparing with the cached target and position keeps RunTo from being reissued every
            // frame while nothing moves.
            if (m_target != m_prevTarget || pos != m_prePos)
            {
                m_owner.RunTo(pos, false, false);

                m_prevTarget = m_target;
                m_prePos = pos;
            }
        }
    }

    void SetOwner()
    {
        GameObject go = this.gameObject;

        if (go != null)
        {
            IcEntity be = go.GetComponent<IcEntity>();

            if (be != null)
            {
                // The as cast yields null for a non-IcRole owner, and Start then disables the
                // component.
                m_owner = be.GetOwner() as IcRole;
            }
            else
            {
                // The ride's owner is used only when the object has no IcEntity.
                IcRide ride = go.GetComponent<IcRide>();
                if (ride != null)
                {
                    m_owner = ride.owner;
                }
            }
        }
    }
}
