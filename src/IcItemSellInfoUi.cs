/*
 * Confirmation dialog for selling or decomposing a batch of items. UpdateSellingInfo takes the
 * item list and a mode (0 sell, 1 decompose) and resets the totals. It then sums item counts per
 * quality and the price, and in decompose mode also the strengthening materials. From these it
 * fills the description, price and material labels. The sure button sends one request carrying
 * every item id, starts the equipment manager's wait state if the send succeeded, and closes the
 * dialog. The cancel button only closes it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 出售物品通知界面
/// </summary>
public class IcItemSellInfoUi : MonoBehaviour
{
    [SerializeField]
    GameObject m_sureButton;
    [SerializeField]
    GameObject m_cancleButton;
    [SerializeField]
    UILabel m_sellingInfoLab;
    [SerializeField]
    GameObject m_GetInfo;
    [SerializeField]
    UILabel m_sellingPrice;
    [SerializeField]
    UILabel m_material;

    /// <summary>
    /// m_index uses these values: 0 sells and 1 decomposes.
    /// </summary>
    const int SELL_BUTTON = 0;//出售
    const int FENJIE_BUTTON = 1;//分解

    List<CIsObject> m_sellingItems = new List<CIsObject>();
    /// <summary>
    /// Item counts per quality, used only to build the description text.
    /// </summary>
    Dictionary<EIsQuality, int> m_oSellItem = new Dictionary<EIsQuality, int>();
    /// <summary>
    /// Material item id mapped to its total count. It is filled only in decompose mode.
    /// </summary>
    Dictionary<int, int> m_oItemConsume = new Dictionary<int, int>();
    /// <summary>
    /// Stays -1 until UpdateSellingInfo runs. The sure button ignores any value outside 0–1.
    /// </summary>
    int m_index = -1;

    void Start()
    {
        InitButtons();
    }

    void OnDisable()
    {
    }

    void InitButtons()
    {
        UIEventListener.Get(m_sureButton).onClick = TriggerSureButton;
        UIEventListener.Get(m_cancleButton).onClick = TriggerCancleButton;
    }

    void TriggerSureButton(GameObject go)
    {
        if (!CGameWorld.CanClick)
            return;

        if (m_index < 0 || m_index > 1)
            return;

        IcCommonUIManager.Instance.IsSellMore = true;

        // The item count is written to the packet as a single signed byte.
        sbyte isize = (sbyte)m_sellingItems.Count;

        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                // Packet layout: short 1016, int 0, byte sell/decompose type, byte count, then one
                // int id per item in list order.
                packet.WriteShort((short)1016);
                packet.WriteInt((int)0);     //role id
                if (m_index == 0)    //出售
                {
                    packet.WriteByte((sbyte)ItemStruct.ESellFenJieType.ESF_SELL);     //type
                }
                else
                {
                    packet.WriteByte((sbyte)ItemStruct.ESellFenJieType.ESF_FENJIE);       //分解
                }

                packet.WriteByte(isize);     //数量

                for (int i = 0; i < isize; i++)
                {
                     packet.WriteInt((int)m_sellingItems[i].m_oId);   //item id
                }
                // The wait state starts only when Send succeeds. The dialog closes below in every
                // case.
                if (net.Send(packet))
                {
                    if (IcCommonUIManager.Instance.HeroEquipManage)
                    {
                        IcCommonUIManager.Instance.HeroEquipManage.BeginWait();
                    }
                }
            }
        }

        TriggerCancleButton(null);
    }

    public void TriggerCancleButton(GameObject go)
    {
        gameObject.SetActive(false);
    }

    string SellingInfoLab
    {
        set
        {
            if (m_sellingInfoLab != null)
            {
                m_sellingInfoLab.text = value;
            }
        }
    }

    string SellingPrice
    {
        set
        {
            if (m_sellingPrice != null)
            {
                m_sellingPrice.text = value;
            }
        }
    }

    string Material
    {
        set
        {
            if (m_material != null)
            {
                m_material.text = value;
            }
        }
    }

    long m_price = 0;
    /// <summary>
    /// The caller's list is stored as the item list itself, not copied. Clear runs first, so the
    /// totals never carry over from an earlier batch.
    /// </summary>
    public void UpdateSellingInfo(List<CIsObject> list, int index)
    {
        m_index = index;
        Clear();
        m_sellingItems = list;
        CIsObject pItem = null;
        EIsQuality qtype = EIsQuality.EIS_White;
        int num = 0;
        for (int i = 0; i < m_sellingItems.Count; i++)
        {
            pItem = m_sellingItems[i];
            if (pItem != null)
            {
                // Items whose type is in NoPropType count as 1. All others count their ATTR_SIZE
                // stack size toward the quality totals.
                if (IsBelongNoProp(pItem.m_pItem.m_eType))
                {
                    num = 1;
                }
                else
                {
                    num = pItem.QueryData().GetAttr((int)enumATTRIBUTE.ATTR_SIZE);
                }
                qtype = pItem.QueryItem().m_eQLvl;
                if (m_oSellItem.ContainsKey(qtype))
                {
                    m_oSellItem[qtype] += num;
                }
                else
                {
                    m_oSellItem.Add(qtype, num);
                }
                if (IsBelongNoProp(pItem.m_pItem.m_eType))
                {
                    m_price += UpdateSellingSingleItem(m_sellingItems[i],index)*num;
                }
                else
                {
                    // A stacked item adds its single-item value once, not once per unit.
                    m_price += UpdateSellingSingleItem(m_sellingItems[i], index);
                }
            }
        }
        int j = 0;
        string sellText = string.Empty;
        // Builds "<quality>x<count>" parts joined by 、 with no separator after the last one. For
        // example, 3 white and 1 green give "Whitex3、Greenx1" in quality colours.
        foreach (KeyValuePair<EIsQuality, int> item in m_oSellItem)
        {
            j += 1;
            if (j < m_oSellItem.Count)
            {
                sellText += string.Format("{0}x{1}、", CItemDefine.GetColorFormatByQuality(item.Key, CItemDefine.GetItemQualityString(item.Key)), item.Value);
            }
            else
            {
                sellText += string.Format("{0}x{1}", CItemDefine.GetColorFormatByQuality(item.Key, CItemDefine.GetItemQualityString(item.Key)), item.Value);
            }
        }

        // Decompose mode shows the decompose button text with the list in parentheses. Sell mode
        // uses the FormatSell template.
        if (m_index > 0)    //拆解
        {
            SellingInfoLab = string.Format("{0}({1})", Language.Get("EquipItemButton_4"), sellText);
        }
        else
        {
            SellingInfoLab = string.Format(Language.Get("FormatSell"), sellText);
        }
        SellingPrice = string.Format(Language.Get("FormatGive"), m_price);
        UpdateMaterialItem();

        //两个labal放在一起
        float gui = m_sellingPrice.wight + m_material.wight;
        // The label group is shifted left by half the combined width of the price and material
        // labels. The x is taken from the current world position and written as a local position
        // with y and z set to 0.
        float sPosx = m_GetInfo.transform.position.x - gui / 2;
        m_GetInfo.transform.localPosition = new Vector3(sPosx, 0, 0);
    }

    /// <summary>
    /// Linear scan of CItemDefine.NoPropType for an exact type match.
    /// </summary>
    private bool IsBelongNoProp(EIsType type)
    {
        for (int i = 0; i < CItemDefine.NoPropType.Length; i++)
        {
            if (CItemDefine.NoPropType[i] == type)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns GetPrice(true), plus the strengthening consume when data attribute 1 is above 0. A
    /// null object yields 0.
    /// </summary>
    int UpdateSellingSingleItem(CIsObject pObj, int index)
    {
        if (pObj == null)
        {
            return 0;
        }
        int value = pObj.GetPrice(true);

        //如果是装备时加上强化的消耗
        if (pObj.QueryData().GetAttr(1) > 0)
        {
            int mType = 0;
            int num = 0;
            value += CGameWorld.GetItemManager().GetStrengthItemConsume(pObj, ref mType, ref num);
            // Materials are recorded only in decompose mode, and only when both the type and the
            // count are positive. Repeated types add up.
            if (index == 1 && mType > 0 && num > 0)
            {
                if (m_oItemConsume.ContainsKey(mType))
                {
                    m_oItemConsume[mType] += num;
                }
                else
                {
                    m_oItemConsume.Add(mType, num);
                }
            }
        }
        return value;
    }

    void UpdateMaterialItem()
    {
        int j = 0;
        string txt = string.Empty;
        // Ids that Search cannot resolve are left out of the text and are not counted in j.
        foreach (KeyValuePair<int, int> item in m_oItemConsume)
        {
            CIsItem cItem = CGameWorld.GetItemManager().Search(item.Key);
            if (cItem != null)
            {
                j += 1;
                if (j < m_oItemConsume.Count)
                {
                    txt += string.Format("{0}x{1}、", CItemDefine.GetColorFormatByQuality(cItem.m_eQLvl, cItem.Name), item.Value);
                }
                else
                {
                    txt += string.Format("{0}x{1}", CItemDefine.GetColorFormatByQuality(cItem.m_eQLvl, cItem.Name), item.Value);
                }
            }
        }
        // With no resolved material, the label is set to the empty text rather than the "give"
        // template.
        if (j > 0)
        {
            Material = string.Format(Language.Get("FormatGive"), txt);
        }
        else
        {
            Material = txt;
        }
    }

    /// <summary>
    /// Resets only the totals. The item list is replaced right after this in UpdateSellingInfo.
    /// </summary>
    void Clear()
    {
        m_oSellItem.Clear();
        m_price = 0;
        m_oItemConsume.Clear();
    }
}
