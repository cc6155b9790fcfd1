/*
 * Holds one chosen object for fusing, with its IcFuseUI.ESelectType, and also displays a fuse
 * result. UpdateInfo stores the object, the UI, the type and the list entry that chose it, then
 * draws the name, up to five stars and a slot. IsEmpty reports whether an object is held. Clicking
 * asks the UI to cancel that entry's selection and then clears this holder. UpdateFinishedInfo
 * draws a result item with a strength level but stores nothing.
 */
using UnityEngine;

public class IcFuseSelect : MonoBehaviour 
{
    // 选择物品的名称
    [SerializeField]
    private UILabel m_name;
    // 选择物品图标
    [SerializeField]
    private GameObject m_slot;
    // 插槽模版
    [SerializeField]
    private GameObject m_templateSlot;
    // 等级星级
    [SerializeField]
    private UISprite[] m_stars = new UISprite[5];
    // 等级组件
    [SerializeField]
    private GameObject m_starObject;
    // 当前类型
    private IcFuseUI.ESelectType m_pNowType;
    // 选择的物品
    public CIsObject m_pNowObj;
    // 界面指针
    private IcFuseUI m_pNowUI;
    // 点击指针
    public IcFuseItem m_pSelItem;

	/// <summary>
	/// Starts empty, with the star row hidden.
	/// </summary>
	void Start () 
    {
        Clear();
	}

    // 清空数据
    public void Clear()
    {
        m_name.text = string.Empty;
        m_starObject.SetActive(false);
        CUtil.DeleteAllChildren(m_slot);
        m_pNowObj = null;
        m_pNowUI = null;
        m_pSelItem = null;
        m_pNowType = IcFuseUI.ESelectType.Main;
    }
    
    // 更新数据
    public bool UpdateInfo(CIsObject pObj, IcFuseUI pUI, IcFuseUI.ESelectType type, IcFuseItem pItem = null)
    {
        // Returns false without changing anything when the object or UI is null.
        if (null == pObj || null == pUI)
        {
            return false;
        }
        m_pNowObj = pObj;
        m_pNowUI = pUI;
        m_pSelItem = pItem;
        m_pNowType = type;

        m_name.text = pObj.QualityName;
        m_starObject.SetActive(true);
        // Capped at five lit stars; for example, a count of 7 lights all five, and a count of 2
        // lights two at scale 20 and leaves three at scale 17.
        int iStar = Mathf.Min(5, pObj.QueryData().GetAttr((int)ICE_ATTR_TYPE.ATTR_LEVEL_ADVANCE_COUNT));
        for (int i = 0; i < 5; ++i)
        {
            if (i < iStar)
            {
                m_stars[i].transform.localScale = new Vector3(20, 20, 1);
                m_stars[i].spriteName = "icon_023";
            }
            else
            {
                m_stars[i].transform.localScale = new Vector3(17, 17, 1);
                m_stars[i].spriteName = "icon_024";
            }
        }

        // Adds a slot child without removing existing ones; only Clear empties m_slot.
        GameObject go = CUtil.AddChild(m_slot, m_templateSlot);
        IcSlot slot = go.GetComponent<IcSlot>();
        if (null != slot)
        {
            slot.ServedObj = pObj;
            slot.IsEnable = false;
            slot.HileStar();
        }
        return true;
    }

    public bool IsEmpty()
    {
        return null == m_pNowObj;
    }

    // 取消选择
    void OnClick()
    {
        // Only works when a list entry did the choosing; with m_pSelItem null, the click does
        // nothing.
        if (null != m_pNowUI && null != m_pSelItem)
        {
            m_pNowUI.CancelSelectWing(m_pSelItem, false);
            Clear();
        }
    }

    // 显示升阶完成后的信息
    public void UpdateFinishedInfo(CIsItem pItem, int iMaxStrengthLvl, int iStar)
    {
        if (null == pItem)
        {
			return;
        }

        m_name.text = pItem.QualityName;
        m_starObject.SetActive(true);
        // Uses the win and lose star sprites rather than the icons used by UpdateInfo; for
        // example, iStar 9 becomes 5.
        iStar = Mathf.Min(5, iStar);
        for (int i = 0; i < 5; ++i)
        {
            if (i < iStar)
            {
                m_stars[i].transform.localScale = new Vector3(20, 20, 1);
                m_stars[i].spriteName = "combat_icon_win_star";
            }
            else
            {
                m_stars[i].transform.localScale = new Vector3(17, 17, 1);
                m_stars[i].spriteName = "combat_icon_lose_star";
            }
        }

        GameObject go = CUtil.AddChild(m_slot, m_templateSlot);
        IcSlot slot = go.GetComponent<IcSlot>();
        if (null != slot)
        {
            slot.ServedObj = pItem;
            slot.IsEnable = false;
            // Sets the slot's strength level from the given maximum; like UpdateInfo, this does
            // not remove earlier slot children.
            slot.StrengthLvl = iMaxStrengthLvl;
        }
    }
}
