using System.Collections.Generic;

/// <summary>
/// Every entity made in the game, so telegrams can reach them.
/// </summary>
public class IcEntityManager
{
    private List<IcBaseEntity> m_entities = new List<IcBaseEntity>();

    public void RegisterEntity(IcBaseEntity entity)
    {
        if (entity != null && !m_entities.Contains(entity))
        {
            m_entities.Add(entity);
        }
    }
}
