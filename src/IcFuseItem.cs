/*
 * A selectable entry in a fuse list. UpdateInfo resets the entry, shows the object in a slot with
 * its name and up to five lit stars, and remembers the owning IcFuseUI. Clicking toggles selection
 * through that UI's SelectWing or CancelSelectWing. The local flag and highlight flip only when
 * the call does not return false, and CancelSelect resets them without calling the UI.
 */
using UnityEngine;

public class IcFuseItem : MonoBehaviour
{
    // 可升阶的物品插槽
    [SerializeField]
    private GameObject m_Slot;
    // 模版
    [SerializeField]
    private GameObject m_templateSlot;
    // 物品名
    [SerializeField]
    private UILabel m_name;
    // 物品显示的星级
    [SerializeField]
    private UISprite[] m_stars = new UISprite[5];
    // 选中效果
    [SerializeField]
    private UISprite m_selectEffect;
    // 是否点击
    private bool bIsClick;
    // 升阶界面指针
    private IcFuseUI m_pFuseUI;
    // 记录自己对应的擎天柱
    private CIsObject m_pNowObj;

    /// <summary>
    /// Sets all five stars to the unlit sprite at scale 28; lit stars use scale 30.
    /// </summary>
    void Clear()
    {
        bIsClick = false;
        m_pFuseUI = null;
        m_pNowObj = null;
        m_selectEffect.enabled = bIsClick;
        CUtil.DeleteAllChildren(m_Slot);
        m_name.text = string.Empty;
        for (int i = 0; i < 5; i++)
        {
            m_stars[i].transform.localScale = new Vector3(28, 28, 1);
            m_stars[i].spriteName = "combat_icon_lose_star";
        }
    }

    public void UpdateInfo(IcFuseUI pUI, CIsObject pObject)
    {
        Clear();
        if (null == pUI || null == pObject)
        {
            return;
        }

        m_pFuseUI = pUI;
        m_pNowObj = pObject;

        GameObject go = CUtil.AddChild(m_Slot, m_templateSlot);
        IcSlot slot = go.GetComponent<IcSlot>();
        if (null != slot)
        {
            slot.ServedObj = pObject;
            slot.IsEnable = false;
            slot.HileStar();
        }

        m_name.text = pObject.QualityName;
        // For example, an advance count of 3 lights stars 0 to 2 and leaves 3 and 4 unlit.
        int iStar = pObject.QueryData().GetAttr((int)ICE_ATTR_TYPE.ATTR_LEVEL_ADVANCE_COUNT);
        // The star count is capped at the number of star sprites in m_stars.
        for (int i = 0; i < iStar && i < m_stars.Length; ++i)
        {
            m_stars[i].transform.localScale = new Vector3(30, 30, 1);
            m_stars[i].spriteName = "combat_icon_win_star";
        }
    }

    void OnClick()
    {
        if (bIsClick)
        {
            if (null == m_pFuseUI)
            {
                return;
            }
            // Passes true here, while IcFuseSelect.OnClick passes false for the same call.
            if (!m_pFuseUI.CancelSelectWing(this, true))
            {
                return;
            }
        }
        else
        {
            if (null != m_pFuseUI && null != m_pNowObj)
            {
                // If the UI refuses the selection, the flag and highlight stay as they were.
                if (!m_pFuseUI.SelectWing(m_pNowObj, this))
                {
                    return;
                }
            }
            else
            {
                IcLog.Log("fuseUI or nowObj is null !");
            }
        }

        bIsClick = !bIsClick;
        m_selectEffect.enabled = bIsClick;
    }

    // 只设置点击状态
    public void CancelSelect()
    {
        bIsClick = false;
        m_selectEffect.enabled = bIsClick;
    }
}
