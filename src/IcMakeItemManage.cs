using UnityEngine;

/// <summary>
/// The strengthen screen: the slot template its parts use, the wait for the server's answer and
/// the refresh of the item being strengthened (the selected item and role).
/// </summary>
public class IcMakeItemManage : MonoBehaviour
{
    /// <summary>Slot template.</summary>
    public GameObject m_slot;

    void Awake()
    {
        IcCommonUIManager.Instance.MakeItemManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance.MakeItemManage == this)
        {
            IcCommonUIManager.Instance.MakeItemManage = null;
        }
    }

    public void BeginWait()
    {
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMakeItem, UpdateMakeItem);
    }

    /// <summary>
    /// Shows the selected item again with its new data.
    /// </summary>
    public void UpdateMakeItem()
    {
        IcStrengthUi pStrength = GetComponentInChildren<IcStrengthUi>();
        if (pStrength != null)
        {
            IcUIDataManager pData = CGameWorld.GetUIDataManager();
            pStrength.UpdateItem(this, pData.SelectItem, pData.SelectRole);
        }
    }
}
