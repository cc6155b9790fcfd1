/*
 * Drives the inscription panel for one selected item on one selected role: SetInfo fills the
 * labels and the item and material slots, and the two buttons send an inscription request for 1 or
 * 10 to the map server. SetStrengthMat sets m_iNeedMoney from the item's quality, so SetInfo with
 * a non-null item has to run before a click can charge the right amount. A click is checked
 * against money, the inscription cap and the backpack material count before the packet goes out,
 * and the panel manager is then told to wait. MingKeReturn parses the server reply, re-equips the
 * item with its new count and plays the effect and the attribute popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 心法-跳转新界面
/// </summary>
public class IcNewTransferUI : MonoBehaviour
{
    /// <summary>
    /// Button indices; OnTriggerButton casts the listener index to this enum, so a button's
    /// position in m_allButtons decides what it does.
    /// </summary>
    private enum Button_Type
    {
        BT_MingKe = 0,          // 铭刻
        BT_MingKe_Ten,          // 连续铭刻10个
        BT_Max,
    }
    /// <summary>
    /// Length of m_allButtons and the bound of both listener loops.
    /// </summary>
    private const int MAX_BUTTON_NUM = 2;

    //================================================
    private IcRole m_selRole;            // 选中Role
    /// <summary>
    /// Item being inscribed; while it is null MingKeItem returns at once.
    /// </summary>
    private CIsObject m_selCobj;         // 选中装备
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
    //================================================

    [SerializeField]
    private UILabel m_itemName;             // 装备名称
    [SerializeField]
    private UILabel m_itemMingKeVal;        // 铭刻个数
    [SerializeField]
    private UILabel m_itemMingKeMaxVal;     // 铭刻个数上限
    [SerializeField]
    private UILabel m_itemAttr;             // 基础属性加成
    [SerializeField]
    private UILabel m_itemMatNum;             // 铭刻消耗材料

    /// <summary>
    /// Per-inscription cost, written only by SetStrengthMat from the quality table; it stays 0
    /// until an item has been shown.
    /// </summary>
    private int m_iNeedMoney = 0;       // 铭刻消耗银两
    [SerializeField]
    private UILabel m_needMoney;             // 铭刻消耗银两

    [SerializeField]
    private GameObject m_slotSelParent;     // 选中装备存放处
    [SerializeField]
    private GameObject m_slotMatParent;     // 铭刻材料存放处
    [SerializeField]
    private GameObject m_slotPrefab;        // 生成预设
    /// <summary>
    /// Both slots are built on first use and then reused, only rebinding what they show.
    /// </summary>
    private IcSlot m_selItemSlot = null;    // 选中装备
    private IcSlot m_matSlot = null;        // 选中强化材料

    [SerializeField]
    private IcMakePanelManage m_makePanelManage = null;
    [SerializeField]
    private GameObject m_materialDefaultParent;         // 来源途径生成节点
    [SerializeField]
    private GameObject m_materialDefaultPrefab;         // 来源途径界面预设

    [SerializeField]
    private GameObject m_effectPrefab;
    /// <summary>
    /// Current success effect instance, replaced on each success and destroyed by DestoryCor after
    /// one second.
    /// </summary>
    private GameObject m_effect;                        // 铭刻成功特效

    /// <summary>
    /// Reused by SetAttrEffect, which clears it on each success and fills it with the item's first
    /// role attribute mapped to the number of inscriptions just added.
    /// </summary>
    private Dictionary<int, int> m_newDict = new Dictionary<int, int>();    // 获取排序属性类型后的属性值 key：属性类型 value：对应属性类型的属性值


    #region 初始化
    /// <summary>
    /// Indexed by the item's quality level minus one, so quality level 1 reads the first entry;
    /// only levels 1 to 6 fall inside the array.
    /// </summary>
    static int[] CONST_MINGKE_NEED_MONEY = { 31908, 95724, 159540, 319080, 398850, 398850 }; // 无色、白装、蓝装、金装、史诗、神话
    // Use this for initialization
    void Start()
    {
        InitButtons();
    }

    // 初始化Button
    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                 // The index i comes back to OnTriggerButton as its second argument.
                 UIEventListener.Get(m_allButtons[i], i).onClickIndex += OnTriggerButton;
            }
        }
    }

    /// <summary>
    /// Removes the same handlers added in InitButtons, matched by the same button and index.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= OnTriggerButton;
            }
        }
    }


    #endregion

    #region Button消息
    private void OnTriggerButton(GameObject go,int index)
    {
        Button_Type eIndex = (Button_Type)index;
        // Index 0 inscribes once; index 1 and any other value reach the default branch and
        // inscribe 10.
        switch (eIndex)
        {
            case Button_Type.BT_MingKe:
                {
                    MingKeItem(1);
                }
                break;
            case Button_Type.BT_MingKe_Ten:
            default:
                {
                    MingKeItem(10);
                }
                break;
        }
    }
    #endregion

    #region 铭刻逻辑
    // 铭刻
    private void MingKeItem(int iNum)
    {
        // Checks run in this order: selection, click gate, clamp, money, cap, materials; the first
        // one that fails returns before any packet is built.
        if (m_selCobj == null)
        {
            return;
        }

        if (!CGameWorld.CanClick)
        {
            return;
        }

        // Clamps the count into 1..10 so it fits the single byte written at the end of the packet;
        // e.g. 0 becomes 1 and 15 becomes 10.
        if (iNum < 1)
        {
            iNum = 1;
        }

        //最多10个
        if (iNum>10)
        {
            iNum = 10;
        }

        // Cost for the whole batch, e.g. a per-inscription cost of 500 with iNum 10 gives 5000.
        int iMoneyNum = m_iNeedMoney * iNum;
        // 银子不足
        if (!CGameWorld.MainRole().TryUseTongBan(iMoneyNum))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
            return;
        }

        // 铭刻值已经已满
        if (m_selCobj.QueryData().m_iMingKeNum >= m_selCobj.QueryItem().m_iMingKeMax)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullMingKe);
            return;
        }

        // 铭刻所需材料
        int iMatId = 20019;
        // Material per inscription; the backpack must hold iNum times this, e.g. 3 per inscription
        // and 10 inscriptions need 30.
        int iMatNum = m_selCobj.GetMingKeNeedNum();

        if ( ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().Count(iMatId) < iNum * iMatNum) // 材料不够
        {
            // When the item manager has a source entry for the material (id above 0), a source
            // panel is spawned instead of showing an error.
            if (CGameWorld.GetItemManager().GetMaterialDefault(iMatId).m_iId > 0)
            {
                if (m_materialDefaultParent != null && m_materialDefaultPrefab != null)
                {
                    var child = CUtil.AddChild(m_materialDefaultParent,m_materialDefaultPrefab);
                    var childUI = child.GetComponent<IcMaterialDefaultUI>();
                    if (childUI != null)
                    {
                        childUI.SetMaterialDeafault(iMatId, "makenewpanel");
                    }
                }
            }
            else
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item); // 没找到来源，显示上限
            }
            return;
        }

        // 发包
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            // Packet layout: short 1006, byte 32, int object id of the item, int role data id (0
            // without a role), byte inscription count.
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1006);
                pPacket.WriteByte((sbyte)32);
                pPacket.WriteInt((int)m_selCobj.m_oId);     // 装备ID
                if (m_selRole != null)
                {
                    pPacket.WriteInt(m_selRole.m_iDataId);  // 宠物id
                }
                else
                {
                    pPacket.WriteInt(0);
                }
                
                pPacket.WriteByte((sbyte)iNum);    // 铭刻个数

                // BeginWait is only called when Send reports success.
                if (pNet.Send(pPacket))
                {
                    if (m_makePanelManage)
                    {
                        m_makePanelManage.BeginWait();
                    }
                }
            }
        }
    }
    #endregion

    #region 数据更新
    // 清除
    public void SetInfo()
    {
        // Blanks every label, sets the material count to "0" and empties both slots with the
        // no-item text; the slot objects themselves are kept for reuse.
        ItemName = string.Empty;                // 装备名称
        ItemAttr = string.Empty;                // 基础属性加成
        ItemMingKeVal = string.Empty;           // 铭刻值        
        ItemMingKeMaxVal = string.Empty;        // 铭刻上限
        ItemMatNum = "0";                       // 铭刻消耗材料数量 
        if (m_selItemSlot != null)
        {
            m_selItemSlot.ServedObj = null;
            m_selItemSlot.staticLable = Language.Get("TextNone");                // 选中装备
        }
        if (m_matSlot != null)
        {
            m_matSlot.ServedObj = null;
            m_matSlot.staticLable = Language.Get("TextNone");                    // 铭刻材料
        }
    }

    // 更新装备信息
    public void SetInfo(IcRole role, CIsObject cobj)
    {
        // Both references are stored first; with a null item the panel falls back to the blank
        // state from SetInfo().
        Clear();
        m_selRole = role;
        m_selCobj = cobj;

        if (m_selCobj == null)
        {
            SetInfo();
            return;
        }

        SetItemInfo();  // 装备基础信息
    }

    // 清除状态
    private void Clear()
    {

    }

    // 装备名字
    private string ItemName
    {
        // Write-only setter that skips a label not wired in the inspector; the other label
        // properties below follow the same pattern.
        set
        {
            if (m_itemName != null)
            {
                m_itemName.text = value;
            }
        }
    }

    // 装备铭刻个数
    private string ItemMingKeVal
    {
        set
        {
            if (m_itemMingKeVal != null)
            {
                m_itemMingKeVal.text = value;
            }
        }
    }

    // 装备铭刻上限
    private string ItemMingKeMaxVal
    {
        set
        {
            if (m_itemMingKeMaxVal != null)
            {
                m_itemMingKeMaxVal.text = value;
            }
        }
    }

    // 装备属性加成
    private string ItemAttr
    {
        set
        {
            if (m_itemAttr != null)
            {
                m_itemAttr.text = value;
            }
        }
    }

    // 铭刻消耗材料数目
    private string ItemMatNum
    {
        set
        {
            if (m_itemMatNum != null)
            {
                m_itemMatNum.text = value;
            }
        }
    }
    #endregion

    #region 子项UI数据更新
    // 设置装备信息
    private void SetItemInfo()
    {
        // Needs both a role and an item; with either missing the labels keep whatever they showed
        // before.
        if (m_selRole == null || m_selCobj == null)
        {
            return;
        }

        ItemName = m_selCobj.QualityName;
        ItemMingKeVal = m_selCobj.QueryData().m_iMingKeNum.ToString();
        ItemMingKeMaxVal = m_selCobj.m_pItem.m_iMingKeMax.ToString();

        int iRoleAttr1 = m_selCobj.QueryItem().m_iRoleAttr1;
        int iAttrValue = 0;
        // Items whose two role attributes are 20 and 21 show half of GetAttrSum, e.g. a sum of 80
        // shows 40; other items show GetAttr(2). Both forms add the current inscription count in
        // brackets.
        if (iRoleAttr1 == 20 && m_selCobj.QueryItem().m_iRoleAttr2 == 21)    // 全能力             
        {
            iAttrValue = m_selCobj.QueryData().GetAttrSum() / 2;
            ItemAttr = string.Format("{0}:{1}({2})", CRoleDefine.GetRoleAttrString(iRoleAttr1), iAttrValue, m_selCobj.QueryData().m_iMingKeNum);
        }
        else
        {
            iAttrValue = m_selCobj.QueryData().GetAttr(2);
            ItemAttr = string.Format("{0}:{1}({2})", CRoleDefine.GetRoleAttrString(iRoleAttr1), iAttrValue, m_selCobj.QueryData().m_iMingKeNum);
        }

        // 有父节点 且有预设 
        if (m_slotSelParent == null || m_slotMatParent == null || m_slotPrefab == null)
        {
            // Without both slot parents and the prefab, the text is shown but no slots are built
            // and SetStrengthMat, which sets the cost, is never reached.
            return;
        }

        if (m_selItemSlot == null)
        {
            var go = CUtil.AddChild(m_slotSelParent, m_slotPrefab);
            go.transform.localPosition = new Vector3(250f, 160f,0f);
            m_selItemSlot = go.GetComponent<IcSlot>();
        }

        if (m_selItemSlot != null)
        {
            m_selItemSlot.ServedObj = m_selCobj;
            m_selItemSlot.IsEnable = false;
        }

        SetStrengthMat();    // 材料Slot
    }

    // 设置强化材料道具
    void SetStrengthMat()
    {
        // 有父节点 且有预设 
        if (m_slotMatParent == null || m_slotPrefab == null)
        {
            return;
        }

        if (m_selCobj != null)
        {
            int iMatId = 20019;
            // The material slot, the material label and the cost are only set up if the item
            // manager finds the material id.
            CIsItem pItem = CGameWorld.GetItemManager().Search(iMatId);
            if (pItem != null)
            {
                if (m_matSlot == null)
                {
                    var go = CUtil.AddChild(m_slotMatParent, m_slotPrefab);
                    go.transform.localPosition = new Vector3(-200f, 0f, 0f);
                    m_matSlot = go.GetComponent<IcSlot>();

                    if (m_matSlot != null)
                    {
                        m_matSlot.SlotScale = true;
                    }
                }

                if (m_matSlot != null)
                {
                    m_matSlot.SetAwardSlot((EAwardType)(-iMatId), 0, true);
                    int iMatNum = m_selCobj.GetMingKeNeedNum();

                    int iCurrNum = ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().Count(iMatId);
                    // Green when the backpack holds enough for one inscription, otherwise red; the
                    // label reads current/needed, e.g. 2/3 in red.
                    Color colorMat = (iCurrNum >= iMatNum) ? Color.green : Color.red;

                    this.ItemMatNum = string.Format("{0}/{1}", IcColorDB.GetColorFormatStr(colorMat,iCurrNum.ToString()), iMatNum);
                }

                // Sets the cost that MingKeItem multiplies; the money label reads needed/current
                // with thousands separators, the reverse order of the material label.
                m_iNeedMoney = CONST_MINGKE_NEED_MONEY[((int)m_selCobj.QueryItem().m_eQLvl)-1];            // 铭刻价格
                int iCurrMoney = CGameWorld.MainRole().GetSaveAttr(0);              // 银两
                Color colorMoney = (iCurrMoney >= m_iNeedMoney) ? Color.green : Color.red;
                m_needMoney.text = string.Format("{0}/{1}", m_iNeedMoney.ToString("N0"), IcColorDB.GetColorFormatStr(colorMoney,iCurrMoney.ToString("N0")));
                
            }
        }
    }

    // 铭刻服务器返回
    public void MingKeReturn(CG_CmdPacket pPacket)
    {
        // Without a selection the reply is returned from unread.
        if (m_selCobj == null || m_selRole == null)
        {
            return;
        }

        // First byte is the result code; only Msg_None is followed by further data.
        EToClientMsg eMessage = (EToClientMsg)pPacket.ReadByte();//返回的信息
        if (eMessage == EToClientMsg.Msg_None)
        {
            // The server sends the new total count, and its difference from the local count is how
            // many were added, e.g. local 5 and server 8 give 3.
            short sAddNum = pPacket.ReadByte();     // 对应强化材料铭刻个数
            short sRealNum = pPacket.ReadShort();   // 实际铭刻个数
            short sMingKeNum = (short)m_selCobj.QueryData().m_iMingKeNum;
            short sEquipeNum = (short)(sRealNum - sMingKeNum); // 实际铭刻个数
            if (sEquipeNum > 0)
            {
                // A role that has a host and a help index of 0 or more is detached from the host
                // first and reattached after; in both branches the item comes off the role before
                // AddMingKe and goes back on after it.
                if (m_selRole.m_pHoster != null && m_selRole.m_iHelpIndex >= 0)
                {
                    m_selRole.m_pHoster.AttachOrDetachServant(false, m_selRole);
                    m_selRole.GetEquipBox().PetDetachItem(m_selCobj);
                }
                else
                {
                    m_selRole.GetEquipBox().PetDetachItem(m_selCobj);
                }

                m_selCobj.AddMingKe(sEquipeNum);	// 副本心法铭刻
                m_selRole.GetEquipBox().PetAttachItem(m_selCobj);	// 宠物穿心法

                if (m_selRole.m_pHoster != null && m_selRole.m_iHelpIndex >= 0)
                {
                    m_selRole.m_pHoster.AttachOrDetachServant(true, m_selRole);
                }

                if (m_selRole.IsCanShowItem(m_selCobj.QueryItem(), m_selRole.GetPlayerType() == ERoleType.EROLE_PLAYER))
                {
                    m_selRole.SetShowItemType(m_selCobj.QueryItem(), m_selCobj.GetMingKeEffectLvl());
                }

                // 特效显示
                ShowEffect(true);
                // 属性提示
                SetAttrEffect(sEquipeNum);

                // 当前宠物且当前装备可以显示装备效果
                if (m_selRole != null && m_selRole.IsCanShowItem(m_selCobj.QueryItem()))
                {
                    m_selRole.SetShowItemType(m_selCobj.QueryItem(), m_selCobj.GetMingKeEffectLvl());
                }
            }
            else
            {
                // A difference of zero or less only shows the text message, but the panel refresh
                // below still runs.
                IcMessageQueue.PushMessage(Language.Get("MingKe_Msg"));
            }
            
            if (m_makePanelManage != null)
            {
                m_makePanelManage.RefreshPlayerItemInfo(null);
            }
            
        }
        else if (eMessage == EToClientMsg.Msg_Err_Item)
        {
            // A missing-material reply opens the same source panel as the local check in
            // MingKeItem, or shows the message when no source exists.
            int iMatId = 20019;
            if (CGameWorld.GetItemManager().GetMaterialDefault(iMatId).m_iId > 0)
            {
                if (m_materialDefaultParent != null && m_materialDefaultPrefab != null)
                {
                    var child = CUtil.AddChild(m_materialDefaultParent,m_materialDefaultPrefab);
                    var childUI = child.GetComponent<IcMaterialDefaultUI>();
                    if (childUI != null)
                    {
                        childUI.SetMaterialDeafault(iMatId, "makenewpanel");
                    }
                }
            }
            else
            {
                Language.ShowToClientMsg(eMessage);
            }
            
        }
        else
        {
            Language.ShowToClientMsg(eMessage);
        }
    }

    /// <summary>
    /// 显示特效
    /// </summary>
    private void ShowEffect(bool bSuccess)
    {
        // Only the success path does anything; an earlier effect is destroyed before the new one
        // is placed at the item slot's local x and y.
        if (bSuccess)
        {
            if (null != m_effectPrefab)
            {
                if (m_effect != null)
                {
                    CUtil.Destroy(m_effect);
                }

                m_effect = CUtil.AddChild(m_slotSelParent, m_effectPrefab);
                m_effect.transform.localPosition = new Vector3(250f, 160f, -100f);
                StartCoroutine(DestoryCor());
            }
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang03"), 1.0f, false, eAudioType.SoundUI);

        }
    }

    /// <summary>
    /// Waits one second, then destroys whatever m_effect holds at that moment.
    /// </summary>
    IEnumerator DestoryCor()
    {
       yield return new WaitForSeconds(1.0f);

       if (m_effect != null)
       {
           CUtil.Destroy(m_effect);
       }
    }

    /// <summary>
    /// 属性增加特效
    /// </summary>
    private void SetAttrEffect(int iAddMingKeNum)
    {
        // Cleared first so only this success's gain is shown, e.g. the attribute key mapped to 3
        // after three inscriptions.
        m_newDict.Clear();

        if (m_selCobj != null)
        {
            int roleAttrMin = m_selCobj.m_pItem.m_iRoleAttr1;
            if (m_newDict.ContainsKey(roleAttrMin))
            {
                m_newDict[roleAttrMin] += iAddMingKeNum;
            }
            else
            {
                m_newDict.Add(roleAttrMin, iAddMingKeNum);
            }
        }

        List<string> messages = new List<string>();
        foreach (var kvp in m_newDict)
        {
            Color effecColor = Color.green;

            string content = string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(kvp.Key), kvp.Value);
            messages.Add(IcColorDB.GetColorFormatStr(effecColor, content));
        }

        if (null != IcCommonUIManager.Instance.TextEffectUIManage)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(messages, -1);
        }
    }

    #endregion

}
