using UnityEngine;

/// <summary>
/// An effect that stays on an actor node of a role, following its position (and rotation when
/// asked).
/// </summary>
public class IcEffectFollow : IcEffectBase
{
    public GameObject node = null;
    public bool followRotation = true;

    protected override void Update()
    {
        if (node != null)
        {
            cachedTrans.position = node.transform.position;
            if (followRotation)
            {
                cachedTrans.rotation = node.transform.rotation;
            }
        }
        base.Update();
    }
}
