using UnityEngine;

/// <summary>
/// The equipment synthesis (he cheng) window; registered with IcCommonUIManager while open.
/// </summary>
public class IcEquipHeChengPanel : MonoBehaviour
{
    [SerializeField]
    private UILabel m_itemName = null;

    [SerializeField]
    private UILabel m_itemNum = null;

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

    /// <summary>
    /// An item of that id was made: shows it and how many the bag now holds.
    /// </summary>
    public void UpdateEquipHeCheng(int iItemId)
    {
        CIsItem pItem = CGameWorld.GetItemManager().Search(iItemId);
        if (m_itemName != null)
        {
            m_itemName.text = pItem != null ? pItem.QualityName : string.Empty;
        }
        if (m_itemNum != null)
        {
            m_itemNum.text = ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().Count(iItemId).ToString();
        }
    }
}
