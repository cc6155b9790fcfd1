using UnityEngine;

/// <summary>
/// Info popup of a box item: its icon, name and description.
/// </summary>
public class IcFixedBoxItemInfo : MonoBehaviour
{
    [SerializeField] private UILabel m_name;
    [SerializeField] private UILabel m_desc;
    [SerializeField] private GameObject m_slot;
    [SerializeField] private GameObject m_templateSlot;

    /// <summary>
    /// A box of the bag.
    /// </summary>
    public void SetInfo(CIsObject cObj)
    {
        if (cObj != null)
        {
            Show(cObj.QueryItem(), cObj, 0);
        }
    }

    /// <summary>
    /// A box on sale; iNum is the count shown on its icon.
    /// </summary>
    public void SetInfo(CIsItem cItem, int iNum)
    {
        Show(cItem, cItem, iNum);
    }

    private void Show(CIsItem item, IcSlotObject pServed, int iNum)
    {
        if (item == null)
        {
            return;
        }
        if (m_name != null)
        {
            m_name.text = item.QualityName;
        }
        if (m_desc != null)
        {
            m_desc.text = item.Description;
        }
        if (m_slot != null && m_templateSlot != null)
        {
            CUtil.DeleteAllChildren(m_slot);
            IcSlot slot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = pServed;
                if (iNum > 0)
                {
                    slot.Num = iNum;
                }
            }
        }
    }
}
