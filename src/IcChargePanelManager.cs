using UnityEngine;

/// <summary>
/// The charge (top-up) screen with its VIP gift rows (IcVipLibaoItem, one per level of the
/// vipaward table, made from m_vipTemplate under m_vipItems); registered with IcCommonUIManager
/// while open. Paying goes through the platform SDK and is never completed here.
/// </summary>
public class IcChargePanelManager : MonoBehaviour
{
    [SerializeField] private GameObject m_chargeItems;
    [SerializeField] private GameObject m_chargeTemplate;
    [SerializeField] private GameObject m_closeButton;
    [SerializeField] private GameObject m_vipItems;
    [SerializeField] private GameObject m_vipTemplate;

    void Awake()
    {
        IcCommonUIManager.Instance.ChargeManage = this;
    }

    void Start()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
        UpdateCharge();
        if (m_vipItems != null && m_vipTemplate != null)
        {
            for (int i = 0; i < GameDefine.MAX_VIP_LVL; i++)
            {
                if (CGameWorld.GetItemManager().GetVipLvlPkg(i) != null)
                {
                    CUtil.AddChild(m_vipItems, m_vipTemplate).GetComponent<IcVipLibaoItem>().UpdateData(i);
                }
            }
        }
    }

    /// <summary>
    /// Leaves the charge screen for the window it was opened over (the map window by default).
    /// </summary>
    private void OnClickClose(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("chargepanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        CGameWorld.GetUIDataManager().CloseShowPanel("chargepanel");
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.ChargeManage == this)
        {
            IcCommonUIManager.Instance.ChargeManage = null;
        }
    }

    /// <summary>
    /// The month card changed: the rows show it again.
    /// </summary>
    public void UpdateMonthCardButton()
    {
        UpdateCharge();
    }

    /// <summary>
    /// A charge went through on the platform: the charge rows (IcChongZhiItem, one per product
    /// of the charge table, made from m_chargeTemplate under m_chargeItems) are shown again.
    /// </summary>
    public void UpdateCharge()
    {
        if (m_chargeItems == null || m_chargeTemplate == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_chargeItems);
        foreach (stVipChargeData pInfo in CGameWorld.GetItemManager().m_pVipChargeDict.Values)
        {
            GameObject go = CUtil.AddChild(m_chargeItems, m_chargeTemplate);
            IcChongZhiItem pItem = go != null ? go.GetComponent<IcChongZhiItem>() : null;
            if (pItem != null)
            {
                pItem.UpdateInfo(pInfo);
            }
        }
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
