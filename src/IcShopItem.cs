using UnityEngine;

/// <summary>
/// One row of the shop: the item on sale with its count and price. Clicking it selects it in
/// the shop.
/// </summary>
public class IcShopItem : MonoBehaviour
{
    [SerializeField] private UILabel m_name;
    [SerializeField] private UILabel m_price;
    [SerializeField] private GameObject m_slot;
    [SerializeField] private GameObject m_templateSlot;

    public stVipShopData m_pInfo;
    private IcShopPanelManager m_pManager;

    void Awake()
    {
        UIEventListener.Get(gameObject).onClick = OnClickItem;
    }

    public void UpdateInfo(stVipShopData pInfo, IcShopPanelManager pManager)
    {
        m_pInfo = pInfo;
        m_pManager = pManager;
        if (pInfo == null)
        {
            return;
        }
        // As OnClickShopItem reads the row: a negative id is an item, a positive one an award type.
        CIsItem item = pInfo.m_iItemId < 0 ? CGameWorld.GetItemManager().Search(-pInfo.m_iItemId) : null;
        if (m_name != null)
        {
            m_name.text = item != null ? item.QualityName : IcSlot.GetAwardName((EAwardType)pInfo.m_iItemId);
        }
        if (m_price != null)
        {
            m_price.text = pInfo.m_iNeedMoney.ToString();
        }
        if (m_slot != null && m_templateSlot != null)
        {
            CUtil.DeleteAllChildren(m_slot);
            if (item != null)
            {
                IcSlot slot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
                slot.ServedObj = item;
                slot.Num = pInfo.m_iNum;
            }
        }
    }

    private void OnClickItem(GameObject go)
    {
        if (m_pManager != null)
        {
            m_pManager.OnClickShopItem(this);
        }
    }
}
