/*
 * Shows one favor item's icon, backpack count and favor bonus, and reports clicks through callFunc
 * with that item.
 */
using UnityEngine;
using System.Text;


public class IcItemDisplay : MonoBehaviour
{
    /// <summary>
    /// 代理，表示添加好感度回调
    /// </summary>
    public delegate void RequestAddFavor(CIsObject pItem);
    public RequestAddFavor callFunc;

    [SerializeField]
    private UISprite m_itemIcon;    //物品图标
    [SerializeField]
    private UILabel m_description;  //提升好感度的数目
    [SerializeField]
    private UILabel m_count;        //好感数目

    StringBuilder sb = new StringBuilder(32);
    CIsObject m_item;

    public void SetItem(CIsObject pItem)
    {
        // Null or the item already shown is ignored, so the count refreshes only when a different
        // item is set. m_item is updated even when QueryItem returns null, which leaves the old
        // icon and texts.
        if (null != pItem && pItem != m_item)
        {
            //设置图标
            CIsItem pIsItem = pItem.QueryItem();
            if (pIsItem != null)
            {
                SetIcon(pIsItem.DisplayPic);
                SetCount(CGameWorld.MainRole().GetBackPack().Count(pIsItem.m_iItemID));
                SetDescription(pIsItem.m_iVNum0);
            }

            m_item = pItem;
        }
    }

    private void SetIcon(string spriteName)
    {
        if (m_itemIcon != null)
        {
            m_itemIcon.spriteName = spriteName;
        }
    }

    private void SetCount(int iCount)
    {
        if (m_count != null)
        {
            m_count.text = iCount.ToString();
        }
    }

    private void SetDescription(int iAddNum)
    {
        if (m_description != null)
        {
            sb.Length = 0;

            sb.Append(Language.Get("FavorNum")).Append("[00FF00]+").Append(iAddNum);

            m_description.text = sb.ToString();
        }
    }

    /// <summary>
    /// 点击调用回调函数
    /// </summary>
    void OnClick()
    {
        if (callFunc != null)
        {
            // Passes whatever SetItem last stored, which is null before any item has been set.
            callFunc(m_item);
        }
    }
}
