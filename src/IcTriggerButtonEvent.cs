using UnityEngine;

/// <summary>
/// Put on an activity button: holds the prefab of the screen that button opens.
/// </summary>
public class IcTriggerButtonEvent : MonoBehaviour
{
    [SerializeField]
    private GameObject m_prefab = null;

    public GameObject GetPrefab()
    {
        return m_prefab;
    }
}
