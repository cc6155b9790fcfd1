using UnityEngine;

/// <summary>
/// A flat effect laid on the ground (a shadow or an area mark), width by height, following its
/// target every refreshInterval seconds.
/// </summary>
public class IcEffectDecal : IcEffectBase
{
    public GameObject target = null;
    public float width = 1f;
    public float height = 1f;
    public Vector3 offset = Vector3.zero;
    public float refreshInterval = 0f;

    private float m_nextRefresh = 0f;

    protected override void Update()
    {
        if (target != null && Time.time >= m_nextRefresh)
        {
            m_nextRefresh = Time.time + refreshInterval;
            cachedTrans.position = target.transform.position + offset;
        }
        cachedTrans.localScale = new Vector3(width, 1f, height);
        base.Update();
    }
}
