using UnityEngine;

/// <summary>
/// The equipment synthesis (he cheng) window; registered with IcCommonUIManager while open.
/// </summary>
public class IcEquipHeChengPanel : MonoBehaviour
{
    void Awake()
    {
        IcCommonUIManager.Instance.EquipHeChengPanel = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.EquipHeChengPanel == this)
        {
            IcCommonUIManager.Instance.EquipHeChengPanel = null;
        }
    }

    public void UpdateEquipHeCheng(int iItemId)
    {
        throw new System.NotImplementedException();
    }
}
