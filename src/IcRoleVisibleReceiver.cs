/*
 * Relays Unity's renderer visibility callbacks to the onVisible delegate as true or false.
 */
using UnityEngine;

public class IcRoleVisibleReceiver : MonoBehaviour
{
    public delegate void OnVisibleDelegate(bool visible);

    public OnVisibleDelegate onVisible;

    void OnBecameVisible()
    {
        if (onVisible != null) onVisible(true);
    }

    void OnBecameInvisible()
    {
        if (onVisible != null) onVisible(false);
    }
}
