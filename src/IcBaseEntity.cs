/// <summary>
/// Base of every game entity: it can receive telegrams and may carry data its map placed with
/// it.
/// </summary>
public class IcBaseEntity
{
    /// <summary>
    /// Data of the map's placement of this entity; null for entities the map did not place.
    /// </summary>
    protected IcEntityData m_extraData = null;

    public IcEntityData GetExtraData()
    {
        return m_extraData;
    }

    public void SetExtraData(IcEntityData data)
    {
        m_extraData = data;
    }

    public virtual bool HandleMessage(IcTelegram msg)
    {
        return false;
    }
}
