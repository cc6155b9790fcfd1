/*
 * Lists the continuous-buy floors from the item manager's m_conBuyItems, one template row per
 * floor. Each row shows its award items, the old and new price, a bought mark and a buy button.
 * Whether a floor is bought is read from the main role's saved state bits, and the button passes
 * the floor number to SendBuyLianGouGift.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Continuous-buy page of the operations activity.
/// </summary>
public class IcOpActivityConBuy : MonoBehaviour
{
    [SerializeField]
    private GameObject m_list = null;

    [SerializeField]
    private GameObject m_template = null;

    public void UpdateInfo()
    {
        if (m_list == null || m_template == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_list);
        IcPlayer pPlayer = CGameWorld.MainRole();
        List<stConBuyInfo> pList = CGameWorld.GetItemManager().m_conBuyItems;
        for (int i = 0; i < pList.Count; i++)
        {
            stConBuyInfo pInfo = pList[i];
            GameObject row = CUtil.AddChild(m_list, m_template);
            row.name = string.Format("floor{0}", pInfo.m_iCeng);

            string strItems = string.Empty;
            for (int j = 0; j < pInfo.m_awardItems.Count; j++)
            {
                CIsItem pItem = CGameWorld.GetItemManager().Search(pInfo.m_awardItems[j].m_iItemId);
                if (pItem != null && pInfo.m_awardItems[j].m_iItemNum > 0)
                {
                    // Unknown items and zero counts are left out; each entry ends with a space.
                    strItems += string.Format("{0} x{1} ", pItem.QualityName, pInfo.m_awardItems[j].m_iItemNum);
                }
            }
            SetLabel(row, "items", strItems);
            SetLabel(row, "price", string.Format("{0} -> {1}", pInfo.m_iOldPrise, pInfo.m_iNowPrise));

            // Floor n is bought once, after floor n - 1 (state bit LianGou_0 << (n - 1)).
            bool bBought = IsBought(pPlayer, pInfo.m_iCeng);
            // Floor 1 can be bought whenever it is not bought yet; floor 3 only once floor 2 is.
            bool bCanBuy = !bBought && (pInfo.m_iCeng <= 1 || IsBought(pPlayer, pInfo.m_iCeng - 1));
            GameObject button = CUtil.FindInChildren(row, "buy", true);
            if (button != null)
            {
                button.SetActive(bCanBuy);
                // The floor number rides on the listener as its index and comes back as iCeng.
                UIEventListener.Get(button, pInfo.m_iCeng).onClickIndex = OnClickBuy;
            }
            SetLabel(row, "state", bBought ? Language.Get("Got") : string.Empty);
        }
    }

    private static bool IsBought(IcPlayer pPlayer, int iCeng)
    {
        // Floors outside 1 to 9 read as not bought.
        if (iCeng < 1 || iCeng > 9)
        {
            return false;
        }
        // Floor 3, for example, checks state LianGou_0 shifted left by 2.
        return pPlayer.IsSaveState((ESaveAttrStateType)((int)ESaveAttrStateType.ESaveAttrState_LianGou_0 << (iCeng - 1)));
    }

    private void OnClickBuy(GameObject go, int iCeng)
    {
        CGameWorld.MainRole().SendBuyLianGouGift(iCeng);
    }

    private static void SetLabel(GameObject row, string strName, string strText)
    {
        GameObject child = CUtil.FindInChildren(row, strName, true);
        UILabel label = child != null ? child.GetComponent<UILabel>() : null;
        if (label != null)
        {
            label.text = strText;
        }
    }
}
