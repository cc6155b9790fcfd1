using UnityEngine;

/// <summary>
/// Put on an activity button: holds the prefab of the screen that button opens and, on a click,
/// hands its activity index and that prefab to IcCommonUIManager.onRole (the activity panel
/// checks the entry conditions and opens the screen).
/// </summary>
public class IcTriggerButtonEvent : MonoBehaviour
{
    [SerializeField]
    private GameObject m_prefab = null;
    [SerializeField]
    private int m_index = 0;

    public GameObject GetPrefab()
    {
        return m_prefab;
    }

    void OnClick()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.onRole != null)
        {
            IcCommonUIManager.Instance.onRole(m_index, m_prefab);
        }
    }
}
