using UnityEngine;

/// <summary>
/// The charge (top-up) screen with its VIP gift rows; registered with IcCommonUIManager while
/// open. Paying goes through the platform SDK and is never completed here.
/// </summary>
public class IcChargePanelManager : MonoBehaviour
{
    void Awake()
    {
        IcCommonUIManager.Instance.ChargeManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.ChargeManage == this)
        {
            IcCommonUIManager.Instance.ChargeManage = null;
        }
    }

    public void UpdateMonthCardButton()
    {
        throw new System.NotImplementedException();
    }

    public void UpdateCharge()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// The VIP gift of that level was received: its row is refreshed.
    /// </summary>
    public void UpdateVipItem(int iVipLvl)
    {
        IcVipLibaoItem[] items = GetComponentsInChildren<IcVipLibaoItem>();
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].vipLevel == iVipLvl)
            {
                items[i].UpdateOnReceive();
            }
        }
    }
}
