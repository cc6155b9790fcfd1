using UnityEngine;

/// <summary>
/// Put on an entity's root object, so picking the object finds the entity.
/// </summary>
public class IcEntity : MonoBehaviour
{
    private IcBaseEntity m_owner = null;

    public void SetOwner(IcBaseEntity owner)
    {
        m_owner = owner;
    }

    public IcBaseEntity GetOwner()
    {
        return m_owner;
    }
}
