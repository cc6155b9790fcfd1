/*
 * Detail popup for one item, showing its name, description, count and a non-interactive slot icon.
 * For debris items it also shows progress toward composing or starring up the linked creature.
 * SetInfo or SetVipInfo stores the item and shop context, and the buy button acts on whichever
 * shop data was stored. It first requires a free bag slot for non-debris items, then checks the
 * matching balance. It then sends a shop-buy packet, or a VIP buy through the item manager.
 * Closing destroys the popup object.
 */
using UnityEngine;
using System;

public class IcPropItemUI : MonoBehaviour
{
	[SerializeField] GameObject m_closeButton;  // 关闭提示
    [SerializeField] GameObject m_buyButton;
    [SerializeField] UILabel m_propName;     //物品名称
    [SerializeField] UILabel m_propNum;     //物品数量
    [SerializeField] UILabel m_hechengDesc;     //物品碎片
    [SerializeField] UILabel m_propDesc;    //物品介绍
	[SerializeField] GameObject m_templateSlot;
	[SerializeField] GameObject m_slot;
    /// <summary>
    /// The expedition shop data is checked before the VIP data in TriggerBuyButton. If it is set,
    /// the VIP branch is never reached.
    /// </summary>
    stYuanZhengShopData m_yzShopData = null;
    stVipShopData m_vipShopData = null;
    CIsItem m_pNowItem;

    EHeiShiType m_heishiType = EHeiShiType.EHS_HeiShi_YuanZheng;
    /// <summary>
    /// Shop entry index, sent as one byte in the buy packet.
    /// </summary>
    int m_index = -1;

	void Start()
	{
		InitButtons();
	}

	void InitButtons()
	{
        if (m_closeButton != null)
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        if(m_buyButton != null)
            UIEventListener.Get(m_buyButton).onClick = TriggerBuyButton;
	}

	/// <summary>
	/// The popup is destroyed, not hidden, so each display needs a new instance.
	/// </summary>
	void OnTriggerCloseButton(GameObject go)
    {
        //	关闭
        CUtil.Destroy(gameObject);
    }

    string PropName
    {
        set
        {
            if (m_propName != null)
            {
                m_propName.text = value;
            }
        }
    }

    string PropNum
    {
        set
        {
            if (m_propNum != null)
            {
                m_propNum.text = value;
            }
        }
    }

    string PropDesc
    {
        set
        {
            if (m_propDesc != null)
            {
                m_propDesc.text = value;
            }
        }
    }

    //设置物品
    public void SetInfo(CIsObject cObj)
    {
        CIsData data = cObj.QueryData();
        if (data == null)
        {
            return;
        }
        CIsItem item = cObj.QueryItem();
        if (item == null)
        {
            return;
        }
        int num = data.GetAttr((int)enumATTRIBUTE.ATTR_SIZE);
        SetInfo(item, num);
    }

    /// <summary>
    /// Stores the shop context. m_vipShopData is left as it was.
    /// </summary>
    public void SetInfo(CIsItem cItem, int num = 1, EHeiShiType type = EHeiShiType.EHS_HeiShi_YuanZheng, int iBuyIndex = -1,stYuanZhengShopData data=null)
    {
        m_pNowItem = cItem;
        m_heishiType = type;
        m_index = iBuyIndex;
        m_yzShopData = data;

        PropName = cItem.QualityName;
        PropDesc = cItem.Description;
        // m_iVNum0 is the creature type that the debris belongs to. count is how many pieces are
        // held.
        if (cItem.IsDebris())
        {
            IcRole irole = CGameWorld.MainRole().FindServantByTypeId(cItem.m_iVNum0);
            CBaseCreature role = irole as CBaseCreature;
            string strColor = Language.Get("TextFullStar");
            int count = CGameWorld.GetDebrisManage().GetDebrisCount(cItem.m_iItemID);
            int needcount = 0;
            // Creature not owned: the text shows compose progress count/needcount. It is green
            // once count reaches needcount, for example 50/50, and red otherwise, for example
            // 30/50.
            if (role == null)
            {
                IcRoleInfo info = CGameWorld.GetRoleManager().FindCreatureTP(cItem.m_iVNum0);
                needcount = info.GetNeedDebrisNumByStar(-1);
                if (count >= needcount)
                {
                    strColor = string.Format("[00FF00]{0} {1}/{2}[-]", Language.Get("Hero_Compound"), count,needcount);
                }
                else
                {
                    strColor = string.Format("[FF0000]{0} {1}/{2}[-]", Language.Get("Hero_Compound"), count, needcount);
                }
            }
            else
            {
                // Creature owned: star-up progress shows only while its POWER attribute is below
                // the four-star level. Otherwise the text stays at TextFullStar.
                needcount = role.GetNeedDebrisNumByStar(true);
                if (role.GetAttr((int)IPD.POWER) < (int)EServantStarLevel.ESS_STAR_FOUR)
                {
                    if (count >= needcount)
                    {
                        strColor = string.Format("[00FF00]{0} {1}/{2}[-]",Language.Get("TextShengXing"),count,needcount);
                    }
                    else
                    {
                        strColor = string.Format("[FF0000]{0} {1}/{2}[-]", Language.Get("TextShengXing"), count, needcount);
                    }
                }
            }

            // Moves the description up 20 units on every debris call, so repeated calls on one
            // popup add up.
            m_propDesc.transform.localPosition = new Vector3(m_propDesc.transform.localPosition.x, m_propDesc.transform.localPosition.y + (float)20, m_propDesc.transform.localPosition.z);
            m_hechengDesc.text = strColor;
        }

        // Every call adds another slot child under m_slot.
        IcSlot slot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
        if (null != slot)
        {
            slot.ServedObj = cItem;
            slot.IsEnable = false;
        }

        // A count of 1 leaves the number label empty.
        if (num == 1)
        {
            PropNum = string.Empty;
        }
        else
        {
            PropNum = num.ToString();
        }
    }

    /// <summary>
    /// Like SetInfo but for the VIP shop. It has no debris section, and it leaves m_index and
    /// m_yzShopData untouched.
    /// </summary>
    public void SetVipInfo(CIsItem cItem, int num = 1, EHeiShiType type = EHeiShiType.EHS_HeiShi_YuanZheng,  stVipShopData data = null)
    {
        m_pNowItem = cItem;
        m_heishiType = type;
        m_vipShopData = data;

        PropName = cItem.QualityName;
        PropDesc = cItem.Description;

        IcSlot slot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
        if (null != slot)
        {
            slot.ServedObj = cItem;
            slot.IsEnable = false;
        }

        if (num == 1)
        {
            PropNum = string.Empty;
        }
        else
        {
            PropNum = num.ToString();
        }
    }

    void TriggerBuyButton(GameObject go)
    {
        if (m_pNowItem == null)
        {
            return;
        }
        //判断是否为碎片
        if (m_pNowItem.m_eType != EIsType.EIS_ITEM_DEBRIS && m_pNowItem.m_eType != EIsType.EIS_SEVANT_DEBRIS)
        {
            // Item and servant debris skip this check. Every other type needs at least one empty
            // backpack slot.
            if (((CBaseCreature)CGameWorld.MainRole()).GetBackPack().GetEmptyItemCount() < 1)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
                return;
            }
        }
        if (m_yzShopData != null)
        {
            String szTipVal = string.Empty;
            // The currency type picks which balance is compared with m_iPrice: save attribute 0,
            // 20, the courage index, or VIP money. Any other type falls back to save attribute 26.
            // A shortfall shows a message and stops the purchase.
            switch ((CoinType)m_yzShopData.m_iHuoBiType)
            {
                case CoinType.ECT_JingBi:
                    {
                        int num = CGameWorld.MainRole().GetSaveAttr(0);
                        if (num < m_yzShopData.m_iPrice)
                        {
                            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("Gold")));
                            return;
                        }
                        szTipVal = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("Gold"));
                        break;
                    }
                case CoinType.ECT_FengMoShi:
                    {
                        int num2 = CGameWorld.MainRole().GetSaveAttr(20);
                        if (num2 < m_yzShopData.m_iPrice)
                        {
                            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("FengMoShi")));
                            return;
                        }
                        szTipVal = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("FengMoShi"));
                        break;
                    }
                case CoinType.ECT_YongQiZhi:
                    {
                        int num = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Courage);
                        if (num < m_yzShopData.m_iPrice)
                        {
                            Language.ShowToClientMsg(EToClientMsg.Msg_Err_CourageMoney);
                            return;
                        }
                        szTipVal = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("Gold"));
                        break;
                    }
                case CoinType.ECT_ZhuanShi:
                    {
                        int vipMoney = CGameWorld.MainRole().GetVipMoney();
                        if (vipMoney < m_yzShopData.m_iPrice)
                        {
                            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("VIP_MONEY")));
                            return;
                        }
                        szTipVal = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("VIP_MONEY"));
                        break;
                    }
                default:
                    {
                        int num1 = CGameWorld.MainRole().GetSaveAttr(26);
                        if (num1 < m_yzShopData.m_iPrice)
                        {
                            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("GongXian")));
                            return;
                        }
                        szTipVal = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("GongXian"));
                        break;
                    }
            }
            // 发送购买请求 
            CNet net = CGameWorld.GetApp().MapNet;
            if (net != null)
            {
                CG_CmdPacket packet = net.BeginWrite();
                if (packet != null)
                {
                    // Packet layout: short feature type, byte shop-buy sub type, short shop type,
                    // then the entry index as one byte. No item id or price is sent.
                    packet.WriteShort((short)ENetPacketType.ENet_Feature);

                    packet.WriteByte((sbyte)FeatureStruct.EFeatureSub.EFEATURE_SHOP_BUY);
                    packet.WriteShort((short)m_heishiType);
                    packet.WriteByte((byte)m_index);
                    net.Send(packet);
                }
            }
            return;
        }
        if (m_vipShopData != null)
        {
            String szTipVal = string.Empty;
            // Only the XianGou shop type checks VIP money before sending. Other types go straight
            // to SendVipBuy with quantity 1.
            if (m_heishiType == EHeiShiType.EHS_HeiShi_XianGou)
            {
                int vipMoney = CGameWorld.MainRole().GetVipMoney();
                if (vipMoney < m_vipShopData.m_iNeedMoney)
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("VIP_MONEY")));
                    return;
                }
            }
            CGameWorld.GetItemManager().SendVipBuy(m_vipShopData, 1);
        }
    }
}
