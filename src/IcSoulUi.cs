/*
 * Soul awakening panel. UpdateItem picks a target item, and only one whose data attribute 1 is at
 * least 1. Up to eight material items are then added, either by hand or automatically from the
 * backpack when a quality is chosen in the popup list. Each material adds its quality's numeric
 * value to the cost label. ClickSoul compares that cost with save attribute 0 and sends one item
 * packet with the target id and every material id. ClearAll and ClearMaterial reset the icons, the
 * cost and the material list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 神魂主界面
/// </summary>
public class IcSoulUi : MonoBehaviour
{
    const int MAX_SOUL_MATERIAL_NUM = 8;
    [SerializeField]
    UILabel m_NeedMoney;    //需要的金钱
    [SerializeField]
    UILabel m_FireNum;      //需要觉醒的数值
    [SerializeField]
    UISprite m_ItemIcon;    //需要觉醒的装备

    /// <summary>
    /// 当前需要觉醒的物品
    /// </summary>
    CIsObject m_pNowItem;

    int m_iNeedMoney = 0;

    UIPopupList m_popList;

    [SerializeField]
    UISprite m_FirePlace = null;
    [SerializeField]
    UISprite m_FireRate = null;
    [SerializeField]
    UISprite[] m_MaterialItemIcon = new UISprite[MAX_SOUL_MATERIAL_NUM];

    List<CIsObject> m_oMaterial = new List<CIsObject>();

    /// <summary>
    /// EIS_Max means no quality filter, so nothing is auto-added.
    /// </summary>
    EIsQuality m_iQuality = EIsQuality.EIS_Max;

    void Start()
    {
        m_popList = GetComponentInChildren<UIPopupList>();
        if (m_popList != null)
        {
            m_popList.onSelectionChange = OnSelectList;
        }
    }

    void OnSelectList(string s)
    {
        // The selection is matched against the localized names ITEM_QUALITY_1 to ITEM_QUALITY_5.
        // Any other text resets the filter to EIS_Max.
        if (s == Language.Get("ITEM_QUALITY_1"))
        {
            m_iQuality = EIsQuality.EIS_White;
        }
        else if (s == Language.Get("ITEM_QUALITY_2"))
        {
            m_iQuality = EIsQuality.EIS_Green;
        }
        else if (s == Language.Get("ITEM_QUALITY_3"))
        {
            m_iQuality = EIsQuality.EIS_Blue;
        }
        else if (s == Language.Get("ITEM_QUALITY_4"))
        {
            m_iQuality = EIsQuality.EIS_Purple;
        }
        else if (s == Language.Get("ITEM_QUALITY_5"))
        {
            m_iQuality = EIsQuality.EIS_Orange;
        }
        else
        {
            m_iQuality = EIsQuality.EIS_Max;
        }

        UpdateQuality();
    }

    /// <summary>
    /// Clears the materials, refreshes the backpack listing for the quality, and auto-fills up to
    /// eight materials. Auto-adding passes bAuto as true, so rejected items raise no message.
    /// </summary>
    void UpdateQuality()
    {
        ClearMaterial();
        List<CIsObject> listOld = null;
        IcBackpack oBackpack = IcCommonUIManager.Instance.HeroEquipManage.GetComponentInChildren<IcBackpack>();
        if (null != oBackpack)
        {
            if (m_iQuality != EIsQuality.EIS_Max)
            {
                // The false list supplies materials, while the true list is what the backpack
                // displays. With EIS_Max only the display is refreshed.
                listOld = oBackpack.GetItemByQuality(m_iQuality, false);
            }
            oBackpack.ShowItem(oBackpack.GetItemByQuality(m_iQuality, true));
        }
        if (listOld != null && listOld.Count > 0)
        {
            for (int i = 0; i < listOld.Count && m_oMaterial.Count < MAX_SOUL_MATERIAL_NUM; i++)
            {
                AddMaterial(listOld[i]);
            }
        }
    }

    /// <summary>
    /// Clears the whole panel first. A rejected item leaves m_pNowItem null, so ClickSoul does
    /// nothing until a valid item arrives.
    /// </summary>
    public void UpdateItem(CIsObject pItem)
    {
        ClearAll();
        m_pNowItem = null;
        if (pItem == null || pItem.QueryData() == null)
        {
            return;
        }
        if (pItem.QueryData().GetAttr(1) < 1)
        {
            return;
        }
        m_pNowItem = pItem;
        m_ItemIcon.enabled = true;
        m_ItemIcon.spriteName = pItem.IconSprite;
        int gEnhancePoint = 0;//const
        m_FireNum.text = string.Format("+{0}", gEnhancePoint);
        //这里不需要差值
        float cRate = gEnhancePoint / 99;   //100%
        m_FireRate.fillAmount = cRate;

        // The marker x is 24 plus the fill fraction times the bar's x scale. A zero fraction
        // leaves it at 24, the same spot ClearAll uses.
        m_FirePlace.cachedTransform.localPosition = new Vector3(24 + (cRate * m_FireRate.cachedTransform.localScale.x), -36, 0);
    }
    /// <summary>
    /// Rejects the item when the list is full, when it is the target item, or when it is already
    /// listed, compared by reference. The message is shown only when bAuto is false.
    /// </summary>
    public void AddMaterial(CIsObject pItem, bool bAuto = true)
    {
        if (pItem == null)
        {
            return;
        }
        if (m_oMaterial.Count >= MAX_SOUL_MATERIAL_NUM)
        {
            if (!bAuto)
                IcMessageBox.ShowMessage(string.Format(Language.Get("FormatMaxCheck"), MAX_SOUL_MATERIAL_NUM));

            return;
        }
        if (m_pNowItem == pItem)
        {
            if (!bAuto)
                IcMessageBox.ShowMessage(Language.Get("TextIsCheck"));

            return;
        }
        foreach (CIsObject item in m_oMaterial)
        {
            if (item == pItem)
            {
                if (!bAuto)
                    IcMessageBox.ShowMessage(Language.Get("TextIsCheck"));

                return;
            }
        }
        m_oMaterial.Add(pItem);
        // The icon position equals the material's position in the list, so the ninth call never
        // gets this far.
        int index = m_oMaterial.Count - 1;
        m_MaterialItemIcon[index].enabled = true;
        m_MaterialItemIcon[index].spriteName = pItem.IconSprite;
        if (pItem != null && pItem.QueryItem() != null)
        {
           // The cost grows by the numeric value of the material's quality enum.
           m_iNeedMoney += (int)pItem.QueryItem().m_eQLvl;
        }
        m_NeedMoney.text = m_iNeedMoney.ToString();
    }
    public void ClearAll()
    {
        m_FireNum.text = string.Empty;
        m_ItemIcon.enabled = false;
        m_FireRate.fillAmount = 0;

        m_FirePlace.cachedTransform.localPosition = new Vector3(24, -36, 0);

        ClearMaterial();
    }
    /// <summary>
    /// Resets the cost to 0, empties the list and hides all eight icons. The target item is not
    /// affected.
    /// </summary>
    void ClearMaterial()
    {
        m_iNeedMoney = 0;
        m_NeedMoney.text = string.Empty;
        m_oMaterial.Clear();
        for (int i = 0; i < MAX_SOUL_MATERIAL_NUM; i++)
        {
            m_MaterialItemIcon[i].enabled = false;
        }
    }
    public void ClickSoul()
    {
        //觉醒
        if (m_pNowItem == null)
        {
            return;
        }

        // The summed material cost is compared with save attribute 0. If it is larger, the request
        // is not sent.
        if (m_iNeedMoney > CGameWorld.MainRole().GetSaveAttr(0))
        {
            IcMessageBox.ShowMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_Gold));
            return;
        }
        // 发送觉醒请求
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                // Packet layout: short item type, byte fire sub type, int target id, byte material
                // count, then one int id per material. The panel state is not cleared after
                // sending.
                packet.WriteShort((short)ENetPacketType.ENet_Item);

                packet.WriteByte((sbyte)ItemStruct.EItemSub.EITEM_FIRE);
                packet.WriteInt((int)m_pNowItem.m_oId);
                packet.WriteByte((sbyte)m_oMaterial.Count);
                foreach (CIsObject item in m_oMaterial)
                {
                    packet.WriteInt((int)item.m_oId);
                }
                net.Send(packet);
            }
        }
    }
} 
