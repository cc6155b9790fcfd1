/*
 * Shows one buyable entry in a shop list and turns a click on it into a selection event, a
 * purchase confirmation or a purchase packet. It has two SetInfo overloads: one takes
 * stYuanZhengShopData with an IcActivityYuanZhengShopUI owner, the other takes stVipShopData with
 * an IcOpActivityManager owner. Each overload stores its data, index and the current HeiShiType,
 * fills the labels, spawns an IcSlot and sets the sold state. OnClick branches on the stored
 * HeiShiType: EHS_HeiShi_XianGou uses the vip data and owner, and every other type uses the
 * YuanZheng pair.
 */
using UnityEngine;

public class IcActivityYZShopItemUI : MonoBehaviour {

    [SerializeField]
    private UISprite m_coinFlag;

    [SerializeField]
    private UILabel m_itemName;

    [SerializeField]
    private UILabel m_fengmoshi;

    [SerializeField]
    private UILabel m_leftTime;

    [SerializeField]
    private UILabel m_prePrice;

    [SerializeField]
    private GameObject m_slotParent;

    [SerializeField]
    private GameObject m_slotPrefab;

    [SerializeField]
    private BoxCollider m_boxCollider;

    [SerializeField]
    private GameObject m_soldFlag;

    /// <summary>
    /// Owner for YuanZheng data; it receives OnSlotSelectedEvent for item entries.
    /// </summary>
    private IcActivityYuanZhengShopUI m_heiShiUI;

    private stYuanZhengShopData m_yzShopData = null;

    private stVipShopData m_vipShopData = null;
    /// <summary>
    /// Owner for vip data; only the stVipShopData overload sets it, and OnClick uses it only when
    /// the type is XianGou.
    /// </summary>
    private IcOpActivityManager m_opActivity = null;

    /// <summary>
    /// Read from the UI data manager when SetInfo runs, not at click time, so a later change of
    /// HeiShiType does not affect entries already filled.
    /// </summary>
    private EHeiShiType m_heishiType = EHeiShiType.EHS_HeiShi_01;
    /// <summary>
    /// Position of this entry in its list; it stays -1 until SetInfo receives non-null data. It is
    /// stored as an sbyte, so an index of 130 is held as -126 and comes back as 130 when
    /// BeSureBuyHero writes it as a byte; only the low eight bits survive.
    /// </summary>
    private sbyte m_index = -1;

    private string CoinFlag {
        set {
            if (m_coinFlag != null) {
                m_coinFlag.spriteName = value;
                // Every coin sprite is forced to 30 by 30 units, whatever its own size.
                m_coinFlag.cachedTransform.localScale = new Vector3(30, 30, 1);
            }
        }
    }

    private string ItemName {
        set {
            if (m_itemName != null) {
                m_itemName.text = value;
            }
        }
    }

    private string FengMoShi {
        set {
            if (m_fengmoshi != null) {
                m_fengmoshi.text = value;
            }
        }
    }

    private string LeftTime {
        set {
            if (m_leftTime != null) {
                m_leftTime.text = value;
            }
        }
    }

    private string PrePrice {
        set {
            if (m_prePrice != null) {
                m_prePrice.text = value;
            }
        }
    }

    /// <summary>
    /// The owner and type are recorded before the null check. A null pData therefore still binds
    /// the entry to its owner and clears m_yzShopData, so OnClick ignores it.
    /// </summary>
    public void SetInfo(stYuanZhengShopData pData, int index, IcActivityYuanZhengShopUI heishiUI) {
        m_heiShiUI = heishiUI;
        m_heishiType = CGameWorld.GetUIDataManager().HeiShiType;
        m_yzShopData = pData;
        if (pData == null) {
            return;
        }
       
        m_index = (sbyte)index;
        CoinFlag = CGameWorld.GetUIDataManager().GetCoinSprName((int)m_yzShopData.m_iHuoBiType);
        int itemId = pData.m_iItemId;
        // A positive id is an item. A zero or negative id is a creature template id stored as its
        // negation, so -1203 looks up hero 1203.
        if (itemId > 0) {
            CIsItem item = CGameWorld.GetItemManager().Search(itemId);
            if (item != null) {
                ItemName = string.Format("{0} X{1}", item.QualityName, pData.m_iItemNum);
                FengMoShi = pData.m_iPrice.ToString();          

                // A slot is created only when the parent and prefab are both assigned and the
                // lookup succeeded; otherwise the entry shows no icon.
                if (m_slotParent != null && m_slotPrefab != null) {

                    GameObject go = CUtil.AddChild(m_slotParent, m_slotPrefab);
                    IcSlot slot = go.GetComponent<IcSlot>();
                    if (slot != null) {
                        slot.ServedObj = item;
                    }
                }
            }
        } else {
            itemId = Mathf.Abs(itemId);
            IcRoleInfo hero = CGameWorld.GetRoleManager().FindCreatureTP(itemId);
            if (hero != null) {
                ItemName = string.Format("{0} X{1}", hero.GetName(), pData.m_iItemNum);
                FengMoShi = pData.m_iPrice.ToString();

                if (m_slotParent != null && m_slotPrefab != null) {

                    GameObject go = CUtil.AddChild(m_slotParent, m_slotPrefab);
                    IcSlot slot = go.GetComponent<IcSlot>();
                    if (slot != null) {
                        slot.ServedObj = hero;
                    }
                }
            }
        }

        // Without both the collider and the sold flag the method stops here, and LeftTime is not
        // set.
        if (m_boxCollider == null || m_soldFlag == null) {
            return;
        }
        // Once the bought count reaches the limit, the collider is disabled so the entry no longer
        // receives clicks. Example: m_iBuyNum 5 and m_iMyNum 2 leave 3, shown in green inside the
        // FormatTimeLeft text.
        if (pData.m_iMyNum >= pData.m_iBuyNum) {
            m_boxCollider.enabled = false;
            m_soldFlag.SetActive(true);
            LeftTime = Language.Get("TextNone");
        } else {
            m_boxCollider.enabled = true;
            m_soldFlag.SetActive(false);
            string left = IcColorDB.GetColorFormatStr(Color.green, (pData.m_iBuyNum-pData.m_iMyNum).ToString());
            LeftTime = string.Format(Language.Get("FormatTimeLeft"), left);
        }
    }

    /// <summary>
    /// Sent when the entry's collider is clicked. It does nothing while the relevant data is null
    /// or its item or hero cannot be found.
    /// </summary>
    void OnClick() {
        if (m_heishiType != EHeiShiType.EHS_HeiShi_XianGou) {
            if (m_yzShopData == null) {
                return;
            }

            int itemId = m_yzShopData.m_iItemId;
            if (itemId > 0) {
                CIsItem item = CGameWorld.GetItemManager().Search(itemId);
                if (item == null) {
                    return;
                }
                if (m_heiShiUI != null) {
                    m_heiShiUI.OnSlotSelectedEvent(item, m_heishiType, m_index, m_yzShopData);
                }
            } else {
                itemId = Mathf.Abs(itemId);
                IcRoleInfo hero = CGameWorld.GetRoleManager().FindCreatureTP(itemId);
                if (hero == null) {
                    return;
                }

                // A literal format string that takes the price, the coin name and the hero name,
                // with the price wrapped in a colour tag.
                string message = string.Format("是否花费[00ff00]{0}[-]{1}购买{2}", m_yzShopData.m_iPrice, CGameWorld.GetUIDataManager().GetCoinName(m_yzShopData.m_iHuoBiType), hero.GetName());
                // Only OK runs BeSureBuyHero; Cancel has no callback, so nothing is bought.
                IcMessageBox.ShowMessage(message, Language.Get("OK"), Language.Get("Cancel"), BeSureBuyHero, null);
            }

        } else {
            if (m_vipShopData == null) {
                return;
            }

            // Negative ids are folded to positive. Unlike the YuanZheng path, both signs are
            // looked up as items.
            int itemId = m_vipShopData.m_iItemId < 0 ? -m_vipShopData.m_iItemId : m_vipShopData.m_iItemId;
            CIsItem item = CGameWorld.GetItemManager().Search(itemId);
            if (item == null) {
                return;
            }
            if (m_opActivity != null) {
                m_opActivity.OnSlotSelectedEvent(item, m_heishiType, m_vipShopData);
            }
        }

    }

    /// <summary>
    /// Runs after the player confirms. The coin type selects which balance is compared with
    /// m_iPrice. If the balance is short, a message is shown and nothing is sent. Any coin type not
    /// listed is checked against the GongXian attribute.
    /// </summary>
    void BeSureBuyHero(object[] arg) {
        if (m_yzShopData != null) {
            string message = string.Empty;
            CoinType type = (CoinType)m_yzShopData.m_iHuoBiType;
            switch (type) {
                case CoinType.ECT_JingBi:
                    int goldCoin = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Tongban);
                    if (goldCoin < m_yzShopData.m_iPrice) {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("Gold")));
                        return;
                    }
                    message = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("Gold"));
                    break;
                case CoinType.ECT_FengMoShi:
                    int mohoshi = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_QiYuanMoney);
                    if (mohoshi < m_yzShopData.m_iPrice) {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("FengMoShi")));
                        return;
                    }
                    message = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("FengMoShi"));
                    break;
                case CoinType.ECT_YongQiZhi:
                    int courageMoney = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Courage);
                    if (courageMoney < m_yzShopData.m_iPrice) {
                        Language.ShowToClientMsg(EToClientMsg.Msg_Err_CourageMoney);
                        return;
                    }
                    message = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("Gold"));
                    break;
                case CoinType.ECT_ZhuanShi:
                    int vipMoney = CGameWorld.MainRole().GetVipMoney();
                    if (vipMoney < m_yzShopData.m_iPrice) {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("VIP_MONEY")));
                        return;
                    }
                    message = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("VIP_MONEY"));
                    break;
                default:
                    int gongxian = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_GongXian);
                    if (gongxian < m_yzShopData.m_iPrice) {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("GongXian")));
                        return;
                    }
                    message = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("GongXian"));
                    break;
            }


            // The request carries command 1030, the GM_DBF_DIY sub-command, the HeiShiType as a
            // short and the entry index as a byte, written in that order. If the map connection or
            // the packet is unavailable, nothing is sent and no message is shown.
            CNet net = CGameWorld.GetApp().MapNet;
            if (net != null) {
                CG_CmdPacket cmd = net.BeginWrite();
                if (cmd != null) {
                    cmd.WriteShort(1030);
                    cmd.WriteByte((sbyte)Net_GM_Cmd.GM_DBF_DIY);  //GM操作
                    cmd.WriteShort((short)m_heishiType);   // 操作id
                    cmd.WriteByte((byte)m_index);  // 操作index
                    net.Send(cmd);
                }
            }
        }
    }


    /// <summary>
    /// Same role as the YuanZheng overload, for vip data. The XianGou coin flag is set before the
    /// null check, so even an empty entry shows it.
    /// </summary>
    public void SetInfo(stVipShopData pData, int index, IcOpActivityManager opActivityUI) {
        m_opActivity = opActivityUI;
        m_heishiType = CGameWorld.GetUIDataManager().HeiShiType;
        if (m_heishiType == EHeiShiType.EHS_HeiShi_XianGou) {
            CoinFlag = "icon_016";
        }

        m_vipShopData = pData;
        if (pData == null) {
            return;
        }

        m_index = (sbyte)index;
        int itemId = pData.m_iItemId;
        // Item ids are used by absolute value; here a negative id still names an item.
        itemId = itemId < 0 ? -itemId : itemId;
        CIsItem item = CGameWorld.GetItemManager().Search(itemId);
        if (item != null) {
            ItemName = string.Format("{0} X{1}", item.QualityName, pData.m_iNum);
            FengMoShi = pData.m_iNeedMoney.ToString();
            // PrePrice shows m_srcMoney through the FormatDiamond text, next to the current price
            // m_iNeedMoney.
            PrePrice = string.Format(Language.Get("FormatDiamond"), pData.m_srcMoney);

            if (m_slotParent != null && m_slotPrefab != null) {

                GameObject go = CUtil.AddChild(m_slotParent, m_slotPrefab);
                // The slot is raised 10 units within its parent and also receives the item name
                // and count.
                go.transform.localPosition = new Vector3(0, 10, 0);
                IcSlot slot = go.GetComponent<IcSlot>();
                if (slot != null) {
                    slot.ServedObj = item;
                    slot.Name = item.QualityName;
                    slot.Num = pData.m_iNum;
                }
            }
        }
        if (m_boxCollider == null || m_soldFlag == null) {
            return;
        }

        m_boxCollider.enabled = true;
        m_soldFlag.SetActive(false);
        if (pData.m_iPage < 0) {
            LeftTime = Language.Get("ROLE_METIER_0");
        } else {
            LeftTime = string.Format(Language.Get("FormatTimeLeft"), pData.m_iPage);
        }

        // m_iPage serves as the purchase limit, and the player variable at m_iValueIndex and
        // m_iVarNumIndex is the count used against it. Example: a limit of 5 with 2 used shows 3
        // in green; with 5 used, the collider is disabled and the sold flag is shown.
        int leftCount = CGameWorld.MainRole().GetCheckPlayerVarDec(pData.m_iValueIndex, pData.m_iVarNumIndex);
        if (leftCount >= pData.m_iPage) {
            m_boxCollider.enabled = false;
            m_soldFlag.SetActive(true);
            LeftTime = Language.Get("TextNone");
        } else {
            m_boxCollider.enabled = true;
            m_soldFlag.SetActive(false);
            string left = IcColorDB.GetColorFormatStr(Color.green, (pData.m_iPage - leftCount).ToString());
            LeftTime = string.Format(Language.Get("FormatTimeLeft"), left);
        }

    }
}
