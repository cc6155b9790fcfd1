using UnityEngine;

/// <summary>
/// Popup for adding to a selection (e.g. more purchase tries); registered with IcCommonUIManager while open.
/// </summary>
public class IcAddSelectionUI : MonoBehaviour
{
    void Awake()
    {
        IcCommonUIManager.Instance.AddSelectionUI = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.AddSelectionUI == this)
        {
            IcCommonUIManager.Instance.AddSelectionUI = null;
        }
    }

    public void RefreshInfo()
    {
        throw new System.NotImplementedException();
    }
}
