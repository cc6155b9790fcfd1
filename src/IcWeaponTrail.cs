using UnityEngine;

/// <summary>
/// The trail behind a weapon (or shield): follows its target node each frame.
/// </summary>
public class IcWeaponTrail : MonoBehaviour
{
    public Transform target = null;

    void LateUpdate()
    {
        if (target != null)
        {
            transform.position = target.position;
            transform.rotation = target.rotation;
        }
    }
}
