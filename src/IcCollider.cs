/*
 * Links a trap object's Collider to its IcTrap owner. Trigger enter and exit events from roles are
 * forwarded to the owner, and the chosen layer mask decides whether the collider is a trigger and
 * which layer the object tree gets. For obstacle colliders it also adds and clears a
 * BLOCK_COLLIDER dynamic block in the owner map's grid graph. m_collider is set only in Start, so
 * AdjustLayer and the block methods do nothing before Start runs. SetOwner must be called first,
 * or events and blocks never reach a trap.
 */
using UnityEngine;


public class IcCollider : MonoBehaviour 
{
    IcTrap m_owner = null;
    private Collider m_collider = null;

    public LayerMask m_layer = CUtil.TrapLayer;

    public void SetOwner(IcTrap role)
    {
        m_owner = role;
    }

    public void AdjustLayer()
    {
        if (m_collider == null)
        {
            IcLog.LogWarning(string.Format("{0} AdjustLayer failed.", name), this.gameObject);
            return;
        }

        // A mask value matching none of the three layer constants leaves the collider and layers
        // unchanged.
        if (m_layer.value == CUtil.TrapLayer)
        {
            // The trap case only makes the collider a trigger and keeps the object's current
            // layer.
            m_collider.isTrigger = true;
        }
        else if (m_layer.value == CUtil.GroundLayer)
        {
            CUtil.SetLayerRecursively(this.gameObject, CUtil.GroundLayer_0_31);
            m_collider.isTrigger = false;
        }
        else if (m_layer.value == CUtil.ObstaclesLayer)
        {
            CUtil.SetLayerRecursively(this.gameObject, CUtil.ObstaclesLayer_0_31);
            m_collider.isTrigger = false; //空气墙只做不动的障碍物，不能开启炸弹
        }
    }

    public void AddDynamicBlock()
    {
        if (m_layer.value != CUtil.ObstaclesLayer)
        {
            return;
        }

        if (m_owner == null || m_owner.GetMap() == null || m_owner.GetMap().GetGridGraph() == null || m_collider == null)
        {
            return;
        }

        // The grid graph receives the collider together with its world-to-local matrix under the
        // BLOCK_COLLIDER tag.
        Matrix4x4 matWorldToLocal = transform.worldToLocalMatrix;

        m_owner.GetMap().GetGridGraph().AddDynamicBlock((uint)CGridTag.BLOCK_COLLIDER, m_collider, matWorldToLocal);
    }

    public void ClearDynamicBlock()
    {
        if (m_layer.value != CUtil.ObstaclesLayer)
        {
            return;
        }

        if (m_owner == null || m_owner.GetMap() == null || m_owner.GetMap().GetGridGraph() == null || m_collider == null)
        {
            return;
        }
        // Removal uses the collider's current world-space bounds under the same tag used when
        // adding.
        m_owner.GetMap().GetGridGraph().ClearDynamicBlock((uint)CGridTag.BLOCK_COLLIDER, m_collider.bounds);

    }

    // Use this for initialization
	void Start () 
    {
        m_collider = GetComponent<Collider>();

        if (m_collider == null)
        {
            IcLog.LogError(string.Format("{0}, collider not found for IcCollider.", name), this.gameObject);
        }
	}


    void OnTriggerEnter(Collider other)
    {
        if (m_owner == null || other == null)
        {
            return;
        }

        IcRole role = GetCollisionRole(other.gameObject);
        if (role != null)
        {
            m_owner.OnTriggerEnter(role);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (m_owner == null || other == null)
        {
            return;
        }

        IcRole role = GetCollisionRole(other.gameObject);
        if (role != null)
        {
            m_owner.OnTriggerExit(role);
        }
    }

    /// <summary>
    /// Returns null when the object has no IcEntity or its owner is not an IcRole, so such
    /// colliders raise no trap events.
    /// </summary>
    IcRole GetCollisionRole(GameObject go)
    {
        IcRole role = null;

        if (go != null)
        {
            IcEntity be = go.GetComponent<IcEntity>();

            if (be != null)
            {
                role = be.GetOwner() as IcRole;
            }
        }

        return role;
    }
}
