/// <summary>
/// One row of the effect table: the effect prefab, the actor node it shows at, its scale and
/// how long it lasts when nothing else says.
/// </summary>
public class IcEffectParam
{
    public int m_id;
    public string m_assetPath;
    public eActorNode m_node;
    public float m_scale = 1f;
    /// <summary>
    /// Seconds; 0 or less lasts until the effect is removed.
    /// </summary>
    public float m_lifeTime;
}
