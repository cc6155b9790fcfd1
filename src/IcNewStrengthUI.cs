/*
 * Runs the equipment strengthening panel. It shows the selected item's level, its before and after
 * attribute values and the gold and material cost, and it turns button clicks into strengthen
 * requests sent over the map network. A click strengthens the selected item by one level, by as
 * many levels as gold and materials allow, or walks every equipment slot in turn. Each request is
 * checked locally against the level cap, gold and materials before it is sent. The reply comes
 * back through SetStrengthSuccess, which plays the effect, shows the gain and, in the all-slots
 * mode, starts the next slot after a short delay. SetInfo must supply a role and an item first,
 * because every button path returns early while the selected item is null.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// 装备强化界面
/// </summary>
public class IcNewStrengthUI : MonoBehaviour
{
    /// <summary>
    /// Buttons are addressed by their index in m_allButtons, and that index is the Button_Type
    /// value; BT_Max is only the count.
    /// </summary>
    private const int MAX_BUTTON_NUM = (int)Button_Type.BT_Max;

    //按钮类型
    private enum Button_Type
    {
        /// <summary>
        /// Index 0 strengthens every equipped slot in turn.
        /// </summary>
        BT_Strenght = 0,
        /// <summary>
        /// Index 1 falls to the default branch and strengthens as many levels as can be afforded.
        /// </summary>
        BT_Strength_End,
        /// <summary>
        /// Index 2 strengthens a single level.
        /// </summary>
        BT_Strength_Once,
        BT_Max,
    };

    /// <summary>
    /// Each entry must sit at the index of its Button_Type; null entries get no listener.
    /// </summary>
    [SerializeField]
    private UnityEngine.GameObject[] m_allButtons = new UnityEngine.GameObject[(int)MAX_BUTTON_NUM];

    [SerializeField]
    private IcMakePanelManage m_makePanelManage = null;

    /// <summary>
    /// Parent and prefab for the default-material popup that CheckStrength opens when a missing
    /// material has a default entry; if either is null, no popup is made.
    /// </summary>
    [SerializeField]
    private GameObject m_materialDefaultParent = null;
    [SerializeField]
    private GameObject m_materialDefaultPrefab = null;

    /// <summary>
    /// Taken from m_iCountEndAttr just before a request is sent; SetStrengthSuccess subtracts it to
    /// count the end attributes opened by that request.
    /// </summary>
    private int m_iOldEndNum = 0; //强化之前误差属性

    /// <summary>
    /// One flag per slot position for the all-slots run. A slot is flagged once it has been sent,
    /// skipped or found empty, so later passes of StrengthByOrder resume at the next unflagged
    /// slot.
    /// </summary>
    private bool[] m_isAllStrength;//是不是都强化到极限

    /// <summary>
    /// Set by StrengthAll from the selected item's type; it picks which group of slots
    /// StrengthByOrder walks.
    /// </summary>
    private bool m_isBaseType = true;//当前类型的物品强化是否分两种：基础属性和附加属性

    /// <summary>
    /// True only while an all-slots run is active; StrengthCorator checks it to decide whether a
    /// confirmed result should move on to the next slot.
    /// </summary>
    private bool m_isStrengthAllEquip = false;

    /// <summary>
    /// Material id recorded by GetClientMsg when that material is short; PushAllStrength uses it to
    /// name the item.
    /// </summary>
    private int m_needItemId = 0;

    /// <summary>
    /// Stays true until the all-slots run sends its first request; only while it is true can
    /// PushAllStrength show a reason.
    /// </summary>
    private bool m_isNeedStrengthTip = true;

    /// <summary>
    /// Reason GetClientMsg gave for the base slot examined last; each slot overwrites it.
    /// </summary>
    private EToClientMsg m_eToMsg = EToClientMsg.Msg_None;

    //当前角色
    private IcRole m_selRole = null;
    //当前物品
    private CIsObject m_selCobj = null;

    //保存角色物品
    private CIsObject m_saveCobj = null;

    //物品名
    [SerializeField]
    private UILabel m_itemName = null;

    //等级
    [SerializeField]
    private UILabel m_itemStrengthLvl = null;

    //基础属性
    [SerializeField]
    private UILabel m_itemAttr = null;

    //强化前
    [SerializeField]
    private UILabel m_itemAttrB = null;

    [SerializeField]
    private UILabel m_itemAttrA = null;

    //材料
    [SerializeField]
    private UILabel m_itemMatNum = null;

    [SerializeField]
    private GameObject m_slotSelParent = null;

    [SerializeField]
    private GameObject m_slotMatParent = null;

    [SerializeField]
    private GameObject m_slotMoney = null;

    [SerializeField]
    private GameObject m_slotPrefab = null;

    [SerializeField]
    private UILabel m_needMoney = null;

    [SerializeField]
    private GameObject m_needMatObject = null;

    /// <summary>
    /// The item, material and money slots are created on first use and reused afterwards.
    /// </summary>
    private IcSlot m_selItemSlot = null;

    private IcSlot m_matSlot = null;

    private IcSlot m_moneySlot = null;

    /// <summary>
    /// Maps an attribute type to its added value for the floating text; it is cleared on each
    /// success.
    /// </summary>
    private Dictionary<int, int> m_newDict = new Dictionary<int, int>();

    [SerializeField]
    private GameObject m_Effect = null;

    void Start()
    {
        InitButtons();
    }

    private void InitButtons()
    {
        for (int i = 0; i < (int)MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // The array index is passed with each click, so OnTriggerButton can map it back to
                // Button_Type.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += OnTriggerButton;
            }
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < (int)MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // Removes the same handlers InitButtons added, so a destroyed panel no longer
                // receives clicks.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= OnTriggerButton;
            }
        }
    }

    private void OnTriggerButton(GameObject go, int index)
    {
        // Global click gate; while it is false the click is dropped.
        if (!CGameWorld.CanClick)
        {
            return;
        }

        Button_Type eType = (Button_Type)index;

        switch (eType)
        {
            case Button_Type.BT_Strenght://全部强
                {
                    m_isStrengthAllEquip = true;
                    // The run walks the slot group that matches the type of the currently selected
                    // item.
                    StrengthAll();
                    break;
                }
            case Button_Type.BT_Strength_Once:
                {
                    m_isStrengthAllEquip = false;
                    // Only -1, meaning no item is selected, stops this branch. At 0, CheckStrength
                    // still runs and reports the cap, gold or material reason.
                    int lvl = GetCanStrengLvl();
                    if (lvl >= 0)
                    {
                        CheckStrength(1);
                    }
                    break;
                }
            default:
                {
                    m_isStrengthAllEquip = false;
                    int lvl = GetCanStrengLvl();
                    if (lvl >= 0)
                    {
                        // Example: at level 10 with enough gold and materials for three more
                        // levels, lvl is 3 and one request for 3 levels is sent. At 0,
                        // CheckStrength raises the count to 1 so the user sees why it fails.
                        CheckStrength((short)lvl);
                    }
                }
                break;
        }
    }

    private void StrengthAll()
    {
        if (m_selCobj == null)
        {
            return;
        }
        // Base equipment types get six flags and other types get three; StrengthByOrder indexes
        // the flags by slot position within its group.
        if (CItemDefine.IsBaseEquipType(m_selCobj.m_pItem.m_eType))
        {
            m_isBaseType = true;
            m_isAllStrength = new bool[6];
        }
        else
        {
            m_isBaseType = false;
            m_isAllStrength = new bool[3];
        }
        for (int i = 0; i < m_isAllStrength.Length; i++)
        {
            m_isAllStrength[i] = false;
        }

        // Resetting the tip flag and the stored reason lets a new run report its own failure.
        m_isNeedStrengthTip = true;
        m_eToMsg = EToClientMsg.Msg_None;

        StrengthByOrder();
    }

    /// <summary>
    /// 根据装备顺序依次强化
    /// </summary>
    private void StrengthByOrder()
    {
        if (m_isBaseType)
        {
            // Each call sends at most one request, because the loop breaks after the first
            // CheckStrength that passes. The next slot is handled when SetStrengthSuccess
            // re-enters this method through StrengthCorator.
            for (int i = 0; i < (int)EEquipType.EQUIP_MAXNUM; i++)
            {
                // Just before slot index 5 is examined, the reason stored from earlier slots is
                // shown, but only if no request has been sent yet in this run.
                if (i == 5)
                {
                    PushAllStrength();
                }

                if (m_isAllStrength[i])
                {
                    continue;
                }

                // m_selCobj is pointed at each equipped item so GetCanStrengLvl and CheckStrength
                // act on it; it keeps the last processed item afterwards.
                m_selCobj = m_selRole.GetEquipBox().m_PetItem[i];
                if (m_selCobj != null)
                {
                    // The blocking reason is read before any attempt, so a tip can still be shown
                    // if nothing in the group can be strengthened.
                    m_eToMsg = GetClientMsg();
                    int lvl = GetCanStrengLvl();

                    // Unlike the single-item buttons, a slot with zero affordable levels is
                    // flagged and skipped without calling CheckStrength, so no per-slot error is
                    // shown.
                    if (lvl > 0)
                    {
                        if (CheckStrength((short)lvl))
                        {
                            m_isAllStrength[i] = true;
                            m_isNeedStrengthTip = false;
                            break;
                        }
                        else
                        {
                            m_isAllStrength[i] = true;
                            continue;
                        }
                    }
                    else
                    {
                        m_isAllStrength[i] = true;
                        continue;
                    }
                }
                else
                {
                    // An empty slot restores the item given to SetInfo as the current selection.
                    m_selCobj = m_saveCobj;
                    m_isAllStrength[i] = true;
                    continue;
                }
            }
        }
        else
        {
            // Non-base items use the three m_PetItem entries that follow the base group; this
            // branch stores no failure reason.
            for (int i = 0; i < 3; i++)
            {
                if (m_isAllStrength[i])
                {
                    continue;
                }

                m_selCobj = m_selRole.GetEquipBox().m_PetItem[i + (int)EEquipType.EQUIP_MAXNUM];
                if (m_selCobj != null)
                {
                    int lvl = GetCanStrengLvl();

                    if (lvl > 0)
                    {
                        if (CheckStrength((short)lvl))
                        {
                            m_isAllStrength[i] = true;
                            break;
                        }
                        else
                        {
                            m_isAllStrength[i] = true;
                            continue;
                        }
                    }
                    else
                    {
                        m_isAllStrength[i] = true;
                        continue;
                    }
                }
                else
                {
                    m_selCobj = m_saveCobj;
                    m_isAllStrength[i] = true;
                    continue;
                }
            }
        }
    }

    private void PushAllStrength()
    {
        // This runs at most once per all-slots run. The flag turns false at the first request, and
        // a new pass only starts after a request has been sent.
        if (m_isNeedStrengthTip)
        {
            switch (m_eToMsg)
            {
                case EToClientMsg.Msg_Err_Gold:
                case EToClientMsg.Msg_Err_MaxLvl:
                    Language.ShowToClientMsg(m_eToMsg);
                    break;
                case EToClientMsg.Msg_Err_Item:
                    // Names the missing material when the id recorded by GetClientMsg resolves to
                    // an item; otherwise the generic item message is shown.
                    CIsItem pItem = CGameWorld.GetItemManager().Search(m_needItemId);
                    if (pItem != null)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatMaterialNotEnough"), pItem.QualityName));
                    }
                    else
                    {
                        Language.ShowToClientMsg(m_eToMsg);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 强化
    /// </summary>
    /// <param name="iNum"></param>
    /// <returns>可以强化返回true</returns>
    private bool CheckStrength(short iNum = 1)
    {
        if (m_selCobj == null)
        {
            return false;
        }

        // Counts below 1 are raised to 1 so the checks below can still report a reason.
        if (iNum < 1)
        {
            iNum = 1;
        }

        int iCurLvl = m_selCobj.QueryData().GetAttr(1);
        int iMax = CGameWorld.GetStrengthMaxlvl();
        // Clamps the count to the cap. Current level 48, cap 50 and iNum 5 give iNum 2; at level
        // 50 it becomes 0 and the max-level message is shown.
        if (iCurLvl + iNum > iMax)
        {
            iNum = (short)(iMax - iCurLvl);
        }
        if (iNum < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
            return false;
        }

        int iMatId = 0;
        int iMatNum = 0;
        // GetStrengthNeed returns the gold cost for iNum levels and fills the material id and
        // count through the ref arguments.
        int iValue = CGameWorld.GetItemManager().GetStrengthNeed(m_selCobj, ref iMatId, ref iMatNum, iNum);

        // A cost of 0 never blocks; otherwise the cost is compared with the saved Tongban
        // attribute.
        if (iValue > 0 && iValue > CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Tongban))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
            return false;
        }
        // When the pack holds fewer than needed, a material with a default entry opens the
        // default-material popup, and any other shortage shows the item message. In both cases no
        // request is sent.
        if (iMatId > 0 && iMatNum > 0 && ((CBaseCreature)CGameWorld.MainRole()).GetItemContainer(EItemContainer.ITEM_PACK).Count(iMatId) < iMatNum)
        {
            if (CGameWorld.GetItemManager().GetMaterialDefault(iMatId).m_iId > 0)
            {
                if (m_materialDefaultParent != null && m_materialDefaultPrefab != null)
                {
                    GameObject obj = CUtil.AddChild(m_materialDefaultParent, m_materialDefaultPrefab);
                    IcMaterialDefaultUI slot = obj.GetComponent<IcMaterialDefaultUI>();
                    if (slot != null)
                    {
                        slot.SetMaterialDeafault(iMatId, "makenewpanel");
                    }
                }
            }
            else
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
            }
            return false;
        }

        // Recorded before sending so the change can be measured when the success callback arrives.
        m_iOldEndNum = m_selCobj.QueryData().m_iCountEndAttr; //强化之前误差属性

        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            // Packet layout: command type, sub-message, object id, role data id, then the level
            // count. The role id is 0 when the role cast is false.
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((short)ECGmdType.CMDT_ProUI_Message);
                packet.WriteByte((sbyte)EProUIMsg.PUIM_NewStrength);
                packet.WriteInt((int)m_selCobj.m_oId);
                packet.WriteInt((bool)(CBaseCreature)m_selRole ? (int)m_selRole.m_iDataId : 0);
                packet.WriteShort(iNum);

                // The make panel's wait and the task check run only when Send reports success.
                if (net.Send(packet))
                {
                    if (IcCommonUIManager.Instance.MakePanelManage != null)//装备强化界面开始等待
                    {
                        IcCommonUIManager.Instance.MakePanelManage.BeginWait();
                    }
                    CGameWorld.GetTaskManager().CheckFinishedUITask();
                }
            }
        }

        // Guide handling runs whenever the local checks pass, whether or not a packet went out.
        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }

        // The result reflects the local checks only; it is true even when no network object or
        // packet was available.
        return true;
    }

    /// <summary>
    /// 取得可以强化到几级
    /// </summary>
    /// <returns></returns>
    private int GetCanStrengLvl()
    {
        if (m_selCobj == null)
        {
            return -1;
        }

        int iMatId = 0;
        int iMatNum = 0;
        int iValue = 0;

        IcPlayer roleMain = CGameWorld.MainRole();

        int iMoney = roleMain.GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Tongban);

        // Number of levels left before the cap; at 0 or below, the loop is skipped and 0 is
        // returned.
        int iCanAddLvl = CGameWorld.GetStrengthMaxlvl() - m_selCobj.QueryData().GetAttr(1);

        int i = 0;
        // Asks the total cost for 1, 2, 3 and more levels and stops at the first total that
        // exceeds gold or backpack materials. Example: level 10, cap 15, with 1 and 2 levels
        // affordable but not 3, returns 2.
        for (; i < iCanAddLvl; i++)
        {
            iMatId = 0;
            iMatNum = 0;
            iValue = CGameWorld.GetItemManager().GetStrengthNeed(m_selCobj, ref iMatId, ref iMatNum, i + 1);


            if (iValue > iMoney || ((CBaseCreature)roleMain).GetBackPack().Count(iMatId) < iMatNum)
            {
                break;
            }
        }

        return i;
    }
    /// <summary>
    /// Repeats CheckStrength's checks for one level without sending or showing anything, and
    /// returns the first reason that would block it. Its only side effect is setting m_needItemId.
    /// </summary>
    private EToClientMsg GetClientMsg()
    {
        if (m_selCobj == null)
        {
            return EToClientMsg.Msg_None;
        }

        int iNum = 1;

        int iCurLvl = m_selCobj.QueryData().GetAttr(1);
        int iMax = CGameWorld.GetStrengthMaxlvl();
        if (iCurLvl + iNum > iMax)
        {
            iNum = (short)(iMax - iCurLvl);
        }
        if (iNum < 1)
        {
            return EToClientMsg.Msg_Err_MaxLvl;
        }

        int iMatId = 0;
        int iMatNum = 0;
        int iValue = CGameWorld.GetItemManager().GetStrengthNeed(m_selCobj, ref iMatId, ref iMatNum, iNum);

        if (iValue > 0 && iValue > CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Tongban))
        {
            return EToClientMsg.Msg_Err_Gold;
        }
        if (iMatId > 0 && iMatNum > 0 && ((CBaseCreature)CGameWorld.MainRole()).GetItemContainer(EItemContainer.ITEM_PACK).Count(iMatId) < iMatNum)
        {
            m_needItemId = iMatId;
            return EToClientMsg.Msg_Err_Item;
        }

        return EToClientMsg.Msg_None;
    }

    /// <summary>
    /// Write-only label setters; each ignores the value when its label is not assigned.
    /// </summary>
    private string ItemName
    {
        set
        {
            if (m_itemName != null)
            {
                m_itemName.text = value;
            }
        }
    }

    private string ItemStrengthLvl
    {
        set
        {
            if (m_itemStrengthLvl != null)
            {
                m_itemStrengthLvl.text = value;
            }
        }
    }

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

    private string ItemAttrB
    {
        set
        {
            if (m_itemAttrB != null)
            {
                m_itemAttrB.text = value;
            }
        }
    }

    private string ItemAttrA
    {
        set
        {
            if (m_itemAttrA != null)
            {
                m_itemAttrA.text = value;
            }
        }
    }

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

    private string NeedMoney
    {
        set
        {
            if (m_needMoney != null)
            {
                m_needMoney.text = value;
            }
        }
    }

    public void SetInfo()
    {
        // Clears the panel for the no-item state; the money label and money slot keep their
        // previous values.
        ItemName = String.Empty;
        ItemAttr = String.Empty;
        ItemAttrB = String.Empty;
        ItemAttrA = String.Empty;
        ItemStrengthLvl = String.Empty;
        ItemMatNum = "0";

        if (m_selItemSlot != null)
        {
            m_selItemSlot.ServedObj = null;
            m_selItemSlot.staticLable = Language.Get("TextNone");
        }
        if (m_matSlot != null)
        {
            m_matSlot.ServedObj = null;
            m_matSlot.staticLable = Language.Get("TextNone");
        }
    }

    public void SetInfo(IcRole role, CIsObject cobj)
    {
        // Hides any success effect still showing from the previous item.
        Clear();
        m_selRole = role;
        m_selCobj = cobj;
        // Kept so the all-slots run can fall back to this item after visiting an empty slot.
        m_saveCobj = cobj;

        if (m_selCobj == null)
        {
            SetInfo();
        }
        else
        {
            SetItemInfo();
        }
    }

    /// <summary>
    /// 清除特效
    /// </summary>
    private void Clear()
    {
        if (null != m_Effect)
        {
            m_Effect.SetActive(false);
        }
    }

    private void SetItemInfo()
    {
        if (m_selRole == null || m_selCobj == null)
        {
            return;
        }

        ItemName = m_selCobj.QualityName;
        // Shows the item's strength level over the fighting role's level.
        ItemStrengthLvl = string.Format("{0}/{1}", m_selCobj.QueryData().GetAttr(1), CGameWorld.FightRole().GetAttr((int)IPD.LEVEL));
        int iRoleAttr = m_selCobj.QueryItem().m_iRoleAttr1;


        int iAttrB = 0;
        int iAttrA = 0;
        // Items that give the attack pair show half of the combined sum, so the
        // before/after numbers are per attribute.
        if (iRoleAttr == 20 && m_selCobj.QueryItem().m_iRoleAttr2 == (int)IPD.RANGE_ATTACK)
        {
            //物防和魔防特殊处理
            iAttrB = m_selCobj.QueryData().GetAttrSum() / 2;
            // Example: an attribute sum of 301 and an enhance sum of 40 give 150 before and 170
            // after, because of integer division.
            iAttrA = (m_selCobj.QueryData().GetAttrSum() + m_selCobj.QueryData().GetEnhanceSum()) / 2;
            ItemAttr = String.Format("{0}", CRoleDefine.GetRoleAttrString(iRoleAttr));
            ItemAttrB = iAttrB.ToString();
            ItemAttrA = iAttrA.ToString();
        }
        else
        {
            //强化前的属性
            iAttrB = m_selCobj.QueryData().GetAttr(2);
            //强化后的属性
            iAttrA = m_selCobj.QueryData().GetAttr(2) + m_selCobj.QueryData().GetAttr(4) / 100;
            // The after value adds attribute 4 divided by 100 with integer division. Attribute 2
            // of 120 and attribute 4 of 350 give 120 before and 123 after.
            ItemAttr = String.Format("{0}", CRoleDefine.GetRoleAttrString(iRoleAttr));
            ItemAttrB = iAttrB.ToString();
            ItemAttrA = iAttrA.ToString();
        }

        //物品
        if (m_slotSelParent == null || m_slotMatParent == null || m_slotPrefab == null)
        {
            return;
        }
        if (m_selItemSlot == null)
        {
            GameObject obj = CUtil.AddChild(m_slotSelParent, m_slotPrefab);
            // The selected-item slot is created once at a fixed local position and reused on later
            // calls.
            obj.transform.localPosition = new Vector3(250, 160, 0);
            m_selItemSlot = obj.GetComponent<IcSlot>();
        }
        if (m_selItemSlot != null)
        {
            m_selItemSlot.ServedObj = m_selCobj;
            // The slot only displays the item and does not respond to input.
            m_selItemSlot.IsEnable = false;
        }

        SetStrengthMat();
    }

    private void SetStrengthMat()
    {
        if (m_slotMatParent == null || m_slotPrefab == null)
        {
            return;
        }

        if (m_selCobj != null)
        {
            CItemManager manager = CGameWorld.GetItemManager();
            // Enhance info is looked up for the item's current strength level.
            stNewEnhanceInfo info = manager.GetNewEnhanceInfo(m_selCobj.m_pItem, m_selCobj.QueryData().GetAttr(1));
            CIsItem item = m_selCobj.m_pItem;
            if (info != null)
            {
                if (info.m_iItemId != 0)
                {
                    // The material area is shown only when this level names a material item.
                    m_needMatObject.SetActive(true);
                }
                else
                {
                    m_needMatObject.SetActive(false);
                }
                CIsItem pItem = manager.Search(info.m_iItemId);
                if (pItem != null)
                {
                    int iNum = info.m_iItemCount;
                    // Purple items of a strength type take the required count from m_iValue
                    // instead of m_iItemCount.
                    if (CItemDefine.IsStrengthType(item.m_eType) && item.m_eQLvl == EIsQuality.EIS_Purple)
                    {
                        iNum = info.m_iValue;
                    }
                    if (m_matSlot == null)
                    {
                        UnityEngine.GameObject obj = CUtil.AddChild(m_slotMatParent, m_slotPrefab);
                        m_matSlot = obj.GetComponent<IcSlot>();
                        if (m_matSlot != null)
                        {
                            m_matSlot.SlotScale = true;
                        }
                    }
                    if (m_matSlot != null)
                    {
                        m_matSlot.ServedObj = pItem;
                        m_matSlot.Name = pItem.QualityName;
                        m_matSlot.IsEnable = false;
                        int iC = ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().Count(info.m_iItemId);
                        // The owned count is green when it meets the requirement and red
                        // otherwise. Needing 5 with 3 owned shows 5/3 with the 3 in red.
                        Color color = iC >= iNum ? Color.green : Color.red;
                        ItemMatNum = String.Format("{0}/{1}", iNum.ToString("N0"), IcColorDB.GetColorFormatStr(color, iC.ToString("N0")));
                    }
                }
                if (info.m_iCoef > 0)
                {
                    if (m_moneySlot == null)
                    {
                        m_moneySlot = CUtil.AddChild(m_slotMoney, m_slotPrefab).GetComponent<IcSlot>();
                        if (m_moneySlot != null)
                        {
                            m_moneySlot.SlotScale = true;
                            m_moneySlot.SetAwardSlot(EAwardType.eAward_Money, 0, true);
                        }
                    }
                    if (m_moneySlot != null)
                    {
                        // Gold needed is the level plus one, times the coefficient: level 4 with a
                        // coefficient of 100 needs 500.
                        int iM = (m_selCobj.QueryData().GetAttr(1) + 1) * info.m_iCoef;
                        int iC = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Tongban);
                        Color color = iC >= iM ? Color.green : Color.red;
                        NeedMoney = String.Format("{0}/{1}", iM.ToString("N0"), IcColorDB.GetColorFormatStr(color, iC.ToString("N0")));
                    }
                }
            }
        }
    }

    public void SetStrengthSuccess(CIsObject pObject, int iAddLvl)
    {
        // Only a result for the item now in m_selCobj is shown; during an all-slots run, that is
        // the slot item just sent.
        if (m_selCobj.m_oId != pObject.m_oId)
        {
            return;
        }
        CIsItem pItem = pObject.QueryItem();
        switch (pItem.m_eType)
        {
            case EIsType.EIS_Amulets:
            case EIsType.EIS_Huiji:
                {
                    // Example: 2 end attributes before the request and 3 now give iPS 1 and one
                    // message.
                    int iPS = pObject.QueryData().m_iCountEndAttr - m_iOldEndNum;
                    if (iPS > 0)
                    {
                        IcMessageQueue.PushMessage(String.Format(Language.Get("FormatOpenEndAttr"), iPS));
                    }
                }
                break;
            default:
                break;
        }


        //下面是属性对比显示
        ShowEffect(true);   //强化成功的特效显示
        SetAttrEffect(pObject, iAddLvl);
        // This coroutine keeps an all-slots run going; deactivating this object stops it, and with
        // it the run.
        StartCoroutine(StrengthCorator());
    }

    private System.Collections.IEnumerator StrengthCorator()
    {
        // Short pause so one item's effect shows before the next slot is sent.
        yield return new WaitForSeconds(0.25f);

        if (m_isStrengthAllEquip)
        {
            StrengthByOrder();
        }
    }

    /// <summary>
    /// 播放特效
    /// </summary>
    /// <param name="bSuccess">是否成功</param>
    private void ShowEffect(bool bSuccess)
    {
        if (bSuccess)
        {
            if (null != m_Effect)
            {
                // Turning the effect off first makes it restart when it is already active.
                m_Effect.SetActive(false);
                m_Effect.SetActive(true);
            }
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang03"), 1.0f, false, eAudioType.SoundUI);
        }
    }

    /// <summary>
    /// 获取强化之后属性改变值
    /// </summary>
    private void SetAttrEffect(CIsObject cObj, int iAddLvl)
    {
        //key:属性值    value:加了多少   [1,1]
        m_newDict.Clear();

        if (cObj != null)
        {
            CIsData pData = cObj.QueryData();

            // The gain is attribute 4 times the added levels, divided by 100 with integer math:
            // attribute 4 of 350 and 2 levels give 7.
            int iAddValue = pData.GetAttr(4) * iAddLvl / 100;
            int iAddNaiJiu = pData.GetAttr(5) * iAddLvl / 100;
            int iAttrType = cObj.m_pItem.m_iRoleAttr1;

            //物防魔防特殊处理
            if (cObj.m_pItem.m_iRoleAttr1 == 20 && cObj.m_pItem.m_iRoleAttr2 == 21)
            {
                // For this attribute pair, iAddValue and iAddNaiJiu are averaged, so 7 and 5 give
                // 6.
                if (m_newDict.ContainsKey(iAttrType))
                {
                    m_newDict[iAttrType] += (iAddValue + iAddNaiJiu) / 2;
                }
                else
                {
                    m_newDict.Add(iAttrType, (iAddValue + iAddNaiJiu) / 2);
                }
            }
            else if (m_newDict.ContainsKey(iAttrType))
            {
                m_newDict[iAttrType] += iAddValue;
            }
            else
            {
                m_newDict.Add(iAttrType, iAddValue);
            }
        }

        //拿到属性值
        List<string> newNumList = new List<string>();
        // The dictionary holds at most one entry here, since it is cleared above and only one key
        // is added.
        foreach (KeyValuePair<int, int> item in m_newDict)
        {
            Color color = Color.green;
            string str = string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(item.Key), item.Value);
            newNumList.Add(IcColorDB.GetColorFormatStr(color, str));
        }

        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(newNumList, -1);
        }
    }
}
