using UnityEngine;

/// <summary>
/// One cell of the backpack: the object in a slot, whether it is picked, and its count kept
/// current.
/// </summary>
public class IcEquipItem : MonoBehaviour
{
    [SerializeField]
    private IcSlot m_slot = null;
    [SerializeField]
    private GameObject m_select = null;

    private IcRole m_pRole;
    private CIsObject m_pObject;
    private IcHeroEquipManage m_pManage;

    public void UpdateItemInfo(IcRole pRole, CIsObject pObject, bool bSelect, bool bTother = false, IcHeroEquipManage pManage = null)
    {
        m_pRole = pRole;
        m_pObject = pObject;
        m_pManage = pManage;
        if (m_slot != null)
        {
            m_slot.ServedObj = pObject;
            // A cell of the bag names its object.
            m_slot.Name = pObject != null ? pObject.QualityName : null;
        }
        if (m_select != null)
        {
            m_select.SetActive(bSelect);
        }
    }

    /// <summary>
    /// Shows the count again after an object's number changed (null: any object).
    /// </summary>
    public void SetUseProp(CIsObject pObject)
    {
        if (m_pObject == null || (pObject != null && pObject != m_pObject))
        {
            return;
        }
        if (m_slot != null)
        {
            m_slot.ServedObj = m_pObject;
        }
    }
}
