using UnityEngine;

/// <summary>
/// Popup for buying more of a resource (stamina, endurance); registered with IcCommonUIManager while open.
/// </summary>
public class IcAddStuffUI : MonoBehaviour
{
    void Awake()
    {
        IcCommonUIManager.Instance.AddStuffUIManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.AddStuffUIManage == this)
        {
            IcCommonUIManager.Instance.AddStuffUIManage = null;
        }
    }

    public void UpdateInfo()
    {
        throw new System.NotImplementedException();
    }
}
