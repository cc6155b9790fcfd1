/*
 * Runs one shop panel shared by several shop kinds, picked by the EHeiShiType that the UI data
 * manager holds when the panel is enabled. OnEnable reads that kind and its config, shows the
 * matching currency balance and sends a list request; the public SetShopInfo then rebuilds the
 * item rows from the shop data manager. A one-second regulator in Update counts m_leftTime up, and
 * once it passes the config's refresh period the list is requested again. The refresh button
 * confirms the price, checks the balance and sends a paid refresh. The hero and equip tab buttons
 * switch between two kinds by rewriting the shared HeiShiType and running OnEnable again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcActivityYuanZhengShopUI : MonoBehaviour
{
    // 存档属性索引;
    const int ENAT_MONEY = 0;
    const int ENAT_FENGMOSHI = 20;
    const int ENAT_FACTION_CONTR = 26;
    const int ENAT_COURAGE = 37;

    // 抽奖类型;
    EHeiShiType m_heishiType = EHeiShiType.EHS_None;

    // 抽奖的总时间;
    int m_allTime = 0;

    // 抽奖的现在时间;
    int m_leftTime = 0;

    // 频率控制器;
    IcRegulator m_regulator = null;

    // 关闭按钮;
    [SerializeField]
    GameObject m_closeButton = null;

    // 刷新按钮;
    [SerializeField]
    GameObject m_refreshButton = null;

    // 封魔石数值;
    [SerializeField]
    UILabel m_fengMoShi = null;

    // 提升提醒;
    [SerializeField]
    UILabel m_tip = null;

    // 刷新时间;
    [SerializeField]
    UILabel m_leftRefreshTime = null;

    // 判断是否播放音乐;
    bool bPlayMusic = false;

    // 商店图标;
    [SerializeField]
    UISprite m_icon = null;

    // 目录的父窗体;
    [SerializeField]
    GameObject m_itemParent = null;

    // 目录的预制;
    [SerializeField]
    GameObject m_itemPrefab = null;

    // 目录的格子;
    [SerializeField]
    UIGrid m_grid = null;

    // 记录数据的数组;
    List<stYuanZhengShopData> m_allYZShopData = null;

    // 记录Item的数组;
    IcActivityYZShopItemUI[] m_allItems = null;

    // 记录消息栏的父窗体;
    [SerializeField]
    GameObject m_parent = null;

    // 记录装备类型信息面板预设;
    [SerializeField]
    GameObject m_infoChild = null;

    // 记录道具类型信息面板预设;
    [SerializeField]
    GameObject m_propChild = null;

    // 记录武将黑市按钮;
    [SerializeField]
    GameObject m_heroHeiShi = null;

    // 记录装备黑市按钮;
    [SerializeField]
    GameObject m_equipHeiShi = null;

    // 记录兑换按钮;
    [SerializeField]
    GameObject m_duiHuanButton = null;

    // 记录货币的根挂点;
    [SerializeField]
    UISprite m_coinFlag = null;

    // 记录背景按钮;
    UISprite m_heroBg = null;
    /// <summary>
    /// Neither background is serialized: SetButtonBg finds them once among the tab buttons'
    /// children and caches them here.
    /// </summary>
    UISprite m_equipBg = null;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // Unity calls OnEnable before Start on first activation, so the first list request goes
        // out before these listeners are bound and before the regulator exists; Update does no
        // counting until the regulator is created here.
        InitButtons();
        InitLateButton();
        m_regulator = new IcRegulator(1.0f);
    }

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    void OnEnable()
    {
        // The kind is read fresh on every enable, so whatever opens the panel has to set
        // HeiShiType first; the tab buttons rely on this by writing it and calling OnEnable again.
        m_heishiType = CGameWorld.GetUIDataManager().HeiShiType;
        stHeiShiConfig heishiData = CGameWorld.GetItemManager().GetHeiShi((int)m_heishiType);
        // The refresh period is counted in regulator ticks, which m_leftTime advances once per
        // ready tick.
        m_allTime = heishiData.m_iRefreshTime;
        InitInfo();

        if (m_duiHuanButton != null)
        {
            // The exchange button is shown only for the YuanBao kind and hidden for every other
            // kind.
            m_duiHuanButton.SetActive(m_heishiType == EHeiShiType.EHS_HeiShi_YuanBao);
        }

        SetButtonBg();
    }

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    void OnDisable()
    {
        m_heishiType = EHeiShiType.EHS_None;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        if (m_regulator != null && m_regulator.IsReady() == true)
        {
            // m_leftTime counts ticks already elapsed, not ticks remaining; SetShopInfo reseeds it
            // from the shop data manager whenever a list arrives.
            m_leftTime++;
            SetLeftTime();
        }
    }

    /// <summary>
    /// 设置刷新时间.
    /// </summary>
    void SetLeftTime()
    {
        // A period of zero or less turns off both the countdown text and the automatic refresh.
        // Example: m_allTime 3600 and m_leftTime 3590 show 10 remaining; at 3601 the difference is
        // -1 and the list is requested, and each later tick asks again until SetShopInfo reseeds
        // m_leftTime.
        if (m_allTime > 0)
        {
            if (m_allTime - m_leftTime >= 0)
            {
                // The remaining count is formatted by CUtil.GetFromTimeNum and inserted into the
                // localized template.
                LeftRefreshTime = string.Format(Language.Get("LeftAutoRefreshTime"), CUtil.GetFromTimeNum(m_allTime - m_leftTime, false));
            }
            else
            {
                SendToServer();
            }
        }
    }


    #region //按钮相关
    /// <summary>
    /// 初始化按钮.
    /// </summary>
    void InitButtons()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }

        if (m_refreshButton != null)
        {
            UIEventListener.Get(m_refreshButton).onClick = TriggerRefreshButton;
        }
    }

    /// <summary>
    /// 触发关闭按钮.
    /// </summary>
    void TriggerCloseButton(GameObject go)
    {
        // Closing depends on the kind. The two tabbed kinds delete the shared "heishipanel" window
        // and tell the data manager it closed. YuanZheng and Courage only hide this object. Guild
        // destroys it and clears the guild panel's overlay. Any other kind, None and ZhuanPan
        // included, does nothing.
        switch(m_heishiType)
        {
            case EHeiShiType.EHS_HeiShi_YuanBao:
            case EHeiShiType.EHS_HeiShi_01:
                IcCommonUIManager.Instance.DeleteWindow("heishipanel");
                CGameWorld.GetUIDataManager().CloseShowPanel("heishipanel");
                break;
            case EHeiShiType.EHS_HeiShi_YuanZheng:
                gameObject.SetActive(false);
                break;
            case EHeiShiType.EHS_HeiShi_Guild:
                CUtil.Destroy(gameObject);
                if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.SetZheZhao(false);
                }
                break;
            case EHeiShiType.EHS_HeiShi_Courage:
                gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 触发刷新按钮.
    /// </summary>
    void TriggerRefreshButton(GameObject go)
    {
        stHeiShiConfig heishiData = CGameWorld.GetItemManager().GetHeiShi((int)m_heishiType);

        // A configured gem cost takes priority: btype 1 charges VIP money and 0 charges gold. For
        // example, m_iGemRefreshNum 20 gives btype 1 and a tip quoting 20 VIP money, whatever the
        // gold price is.
        int btype = heishiData.m_iGemRefreshNum > 0 ? 1 : 0;
        int gotNum = 0;
        string text = string.Empty;
        IcPlayer mainRole = CGameWorld.MainRole();
        if (btype == 1)
        {
            gotNum = heishiData.m_iGemRefreshNum;
            text = string.Format(Language.Get("FormatHeiShiBuyTip"), gotNum, Language.Get("VIP_MONEY"));
        }
        else
        {
            gotNum = heishiData.m_iMoneyRefreshNum;
            text = string.Format(Language.Get("FormatHeiShiBuyTip"), gotNum, Language.Get("Gold"));
        }

        // The cost kind and the config are passed on to the box and come back as CentelAgain's
        // arguments when OK is chosen; Cancel has no handler.
        IcMessageBox.ShowMessage(text, Language.Get("OK"), Language.Get("Cancel"), CentelAgain, null, btype, heishiData);
    }

    /// <summary>
    /// 判断是否再次使用银币刷新.
    /// </summary>
    void CentelAgain(params object[] arg)
    {
        // The argument order matches the ShowMessage call: arg[0] is the cost kind, arg[1] the
        // shop config.
        int type = (int)arg[0];
        stHeiShiConfig heishiData = (stHeiShiConfig)arg[1];

        int gotNum = 0;
        IcPlayer mainRole = CGameWorld.MainRole();
        if (type == 1)
        {
            gotNum = heishiData.m_iGemRefreshNum;
            // The balance is checked here, before anything is sent; a shortfall only queues a
            // message and no request goes out.
            if (mainRole.GetVipMoney() < heishiData.m_iGemRefreshNum)
            {
                IcMessageQueue.PushMessage(Language.Get("NoEnoughVipMoney"));
                return;
            }
        }
        else
        {
            gotNum = heishiData.m_iMoneyRefreshNum;
            if (mainRole.GetSaveAttr((int)ENAT_MONEY) < heishiData.m_iMoneyRefreshNum)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("Gold")));
                return;
            }
        }
        // The cost kind travels in the packet so the server knows which currency the refresh uses.
        SendRefreshToServer(type);
    }

    /// <summary>
    /// 设置封魔石的刷新数值.
    /// </summary>
    string FengMoShi
    {
        // The three string properties are write-only and silently skip labels that were not
        // assigned in the inspector.
        set
        {
            if (m_fengMoShi != null)
            {
                m_fengMoShi.text = value;
            }
        }
    }

    /// <summary>
    /// 设置提示数值.
    /// </summary>
    string Tip
    {
        set
        {
            if (m_tip != null)
            {
                m_tip.text = value;
            }
        }
    }

    /// <summary>
    /// 设置刷新时间.
    /// </summary>
    string LeftRefreshTime
    {
        set
        {
            if (m_leftRefreshTime != null)
            {
                m_leftRefreshTime.text = value;
            }
        }
    }

    /// <summary>
    /// 初始化数据.
    /// </summary>
    void InitInfo()
    {
        // The balance shown depends on the kind: YuanZheng shows the sealing-stone attribute, 01
        // shows gold, YuanBao shows VIP money, Courage shows courage, and every other kind, Guild
        // included, shows faction contribution.
        if (m_heishiType == EHeiShiType.EHS_HeiShi_YuanZheng)
        {
            FengMoShi = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetSaveAttr((int)ENAT_FENGMOSHI));
        }
        else if (m_heishiType == EHeiShiType.EHS_HeiShi_01 || m_heishiType == EHeiShiType.EHS_HeiShi_YuanBao)
        {
            // bPlayMusic is set and never cleared, so the NPC voice plays at most once per
            // component, even across re-enables and tab switches.
            if (bPlayMusic == false)
            {
                SetMusic();
                bPlayMusic = true;
            }

            if (m_heishiType == EHeiShiType.EHS_HeiShi_YuanBao)
            {
                FengMoShi = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetVipMoney());
            }
            else
            {
                FengMoShi = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetSaveAttr((int)ENAT_MONEY));
            }
        }
        else if (m_heishiType == EHeiShiType.EHS_HeiShi_Courage)
        {
            FengMoShi = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetSaveAttr((int)ENAT_COURAGE));
        }
        else
        {
            FengMoShi = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetSaveAttr((int)ENAT_FACTION_CONTR));
        }

        // This only asks for the list; the item rows are built later by SetShopInfo.
        SendToServer();
    }

    /// <summary>
    /// 设置随机NPC的语音包.
    /// </summary>
    void SetMusic()
    {
        // The voice comes from the task NPC currently selected; with no NPC or no voice list
        // nothing plays.
        IcRole taskNpc = CGameWorld.GetTaskManager().NowSelectNpc;
        if (taskNpc != null)
        {
            List<string> musics = CGameWorld.GetRoleManager().GetNpcMusicById(taskNpc.GetTypeId());
            if (musics == null)
            {
                return;
            }

            // Random.Range with int arguments excludes its upper bound, so for a non-empty list
            // the index is always a valid position. An entry of "0" counts as no clip.
            int index = UnityEngine.Random.Range(0, musics.Count);
            string audio_name = musics[index];
            if (!string.IsNullOrEmpty(audio_name) && audio_name != "0")
            {
                taskNpc.PlayAudio(audio_name, 1.0f, false, eRoleAudio.Talk);
            }
        }
    }

    /// <summary>
    /// 初始化图标.
    /// </summary>
    public void SetShopIconSprite()
    {
        if (m_icon != null)
        {
            // Besides the icon, three kinds also store their coin type in the UI data manager; any
            // other kind changes only the icon and leaves coinType as it was.
            if (m_heishiType == EHeiShiType.EHS_HeiShi_YuanZheng)
            {
                m_icon.spriteName = "icon_071";
                CGameWorld.GetUIDataManager().coinType = ECoinType.ECT_FengMoShi;
            }
            else if (m_heishiType == EHeiShiType.EHS_HeiShi_Guild)
            {
                m_icon.spriteName = "icon_072";
                CGameWorld.GetUIDataManager().coinType = ECoinType.ECT_GongXian;
            }
            else if (m_heishiType == EHeiShiType.EHS_HeiShi_Courage)
            {
                m_icon.spriteName = "icon_082";
                CGameWorld.GetUIDataManager().coinType = ECoinType.ECT_Courage;
            }
            else
            {
                m_icon.spriteName = "icon_032";
            }
        }
    }

    /// <summary>
    /// Resets the drag panel.
    /// </summary>
    public void ReSetDraggablePanel()
    {
        // Resets the scroll view to its start, so a rebuilt list is not left scrolled to an old
        // offset.
        UIDraggablePanel draggablePanel = m_itemParent.GetComponent<UIDraggablePanel>();
        if (draggablePanel != null)
        {
            draggablePanel.ResetPosition();
            draggablePanel.MoveRelative(new Vector3(0, 0, 0));
        }
    }

    /// <summary>
    /// 设置商店信息.
    /// </summary>
    public void SetShopInfo()
    {
        if (m_heishiType == EHeiShiType.EHS_HeiShi_YuanZheng)
        {
            FengMoShi = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetSaveAttr((int)ENAT_FENGMOSHI));
        }
        else if (m_heishiType == EHeiShiType.EHS_HeiShi_01)
        {
            FengMoShi = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetSaveAttr((int)ENAT_MONEY));
        }
        else if (m_heishiType == EHeiShiType.EHS_HeiShi_Courage)
        {
            FengMoShi = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetSaveAttr((int)ENAT_COURAGE));
        }
        else if (m_heishiType == EHeiShiType.EHS_HeiShi_YuanBao)
        {
            FengMoShi = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetVipMoney());
        }
        else
        {
            FengMoShi = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetSaveAttr((int)ENAT_FACTION_CONTR));
        }

        // Reseeding from the data manager makes the countdown continue from the shop's own elapsed
        // count, and SetLeftTime updates the label at once instead of on the next tick.
        m_leftTime = CGameWorld.GetYZShopDataManage().GetLeftTime();
        SetLeftTime();

        if (m_itemParent == null || m_itemPrefab == null)
        {
            return;
        }

        // The old rows are destroyed first, so repeated calls do not pile up children.
        CUtil.DeleteAllChildren(m_itemParent);
        m_allYZShopData = CGameWorld.GetYZShopDataManage().GetAllYuanZhengList();

        int length = m_allYZShopData.Count;
        // The ZhuanPan kind builds no rows here: its list goes to the activity wheel, and
        // m_allItems keeps whatever array it held before.
        if (m_heishiType != EHeiShiType.EHS_HeiShi_ZhuanPan)
        {
            // m_allItems has the same indexing as the data list; a slot stays null if the prefab
            // has no item component, and UpdateBuySuccess looks rows up by this index.
            m_allItems = new IcActivityYZShopItemUI[length];

            for (int i = 0; i < length; ++i)
            {
                GameObject newItem = CUtil.AddChild(m_itemParent, m_itemPrefab);
                IcActivityYZShopItemUI item = newItem.GetComponent<IcActivityYZShopItemUI>();
                if (item != null)
                {
                    m_allItems[i] = item;
                    // Each row gets its position and this panel, so it has a reference back to the
                    // panel along with its index.
                    item.SetInfo(m_allYZShopData[i], i, this);
                }
            }

            if (m_grid != null)
            {
                // Reposition lays out the newly added children in grid order.
                m_grid.Reposition();
            }
        }
        else
        {
            IcOpActivityManager tempManager = IcCommonUIManager.Instance.OpActivityManage;
            if (tempManager != null)
            {
                tempManager.ShowWheelItems(m_allYZShopData);
            }
        }
    }

    /// <summary>
    /// 购买成功之后的更新显示.
    /// </summary>
    public void UpdateBuySuccess(int index, stYuanZhengShopData data)
    {
        // m_parent holds the detail popup opened by OnSlotSelectedEvent; clearing it closes that
        // popup once the purchase is done.
        if (m_parent != null)
        {
            CUtil.DeleteAllChildren(m_parent);
        }
        // index has to be a slot of the array built by the last SetShopInfo; only that one row is
        // redrawn with the new data.
        IcActivityYZShopItemUI item = m_allItems[index];
        if (item != null)
        {
            item.SetInfo(data, index, this);
        }

        // The balance is refreshed with the same kind-to-currency mapping that SetShopInfo uses,
        // so the spent amount shows at once.
        if (m_heishiType == EHeiShiType.EHS_HeiShi_YuanZheng)
        {
            FengMoShi = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetSaveAttr((int)ENAT_FENGMOSHI));
        }
        else if (m_heishiType == EHeiShiType.EHS_HeiShi_01)
        {
            FengMoShi = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetSaveAttr((int)ENAT_MONEY));
        }
        else if (m_heishiType == EHeiShiType.EHS_HeiShi_Courage)
        {
            FengMoShi = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetSaveAttr((int)ENAT_COURAGE));
        }
        else if (m_heishiType == EHeiShiType.EHS_HeiShi_YuanBao)
        {
            FengMoShi = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetVipMoney());
        }
        else
        {
            FengMoShi = CRoleDefine.GetUnitByNum(CGameWorld.MainRole().GetSaveAttr((int)ENAT_FACTION_CONTR));
        }
    }
    #endregion
    

    #region netHandle
    /// <summary>
    /// Sends to server.
    /// </summary>
    void SendToServer()
    {
        // Both senders quietly do nothing when there is no map connection or no packet can be
        // started.
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
        {
            return;
        }

        CG_CmdPacket packet = net.BeginWrite();
        if (packet == null)
        {
            return;
        }

        // Layout: a short header, a signed sub-command byte, then the shop kind as a short. After
        // sending, the EWaitTypeLookHeiShi wait state is started.
        packet.WriteShort(1030);
        packet.WriteByte((sbyte)(-70));
        packet.WriteShort((short)m_heishiType);

        net.Send(packet);
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookHeiShi);
    }

    /// <summary>
    /// Sends the refresh to server.
    /// </summary>
    void SendRefreshToServer(int type)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
        {
            return;
        }

        CG_CmdPacket packet = net.BeginWrite();
        if (packet == null)
        {
            return;
        }

        // Same layout as SendToServer with a different sub-command byte, plus the cost kind as a
        // trailing byte; no wait state is started here.
        packet.WriteShort(1030);
        packet.WriteByte((sbyte)(-72));
        packet.WriteShort((short)m_heishiType);
        packet.WriteByte((byte)type);

        net.Send(packet);
    }
    #endregion

    /// <summary>
    /// 创建预设点.
    /// </summary>
    public void OnSlotSelectedEvent(object cobj, EHeiShiType type, int index, stYuanZhengShopData data)
    {
        if (m_parent == null)
        {
            return;
        }

        // Only CIsItem objects open a popup; anything else is ignored.
        CIsItem item = cobj as CIsItem;
        if (item == null)
        {
            return;
        }

        // Non-prop item types and servant debris open the prop popup with a count of 1, and every
        // other type opens the equipment info panel; both receive the kind, slot index and shop
        // data so the popup is tied to that slot.
        if (CItemDefine.IsNoPropType(item.m_eType) ||
            item.m_eType == EIsType.EIS_SEVANT_DEBRIS)
        {
            if (m_propChild != null)
            {
                GameObject child = CUtil.AddChild(m_parent, m_propChild);
                IcPropItemUI icon = child.GetComponent<IcPropItemUI>();
                if (icon != null)
                {
                    icon.SetInfo(item, 1, type, index, data);
                }
            }
        }
        else
        {
            if (m_infoChild != null)
            {
                GameObject equipItem = CUtil.AddChild(m_parent, m_infoChild);
                IcEquipItemInfoUi info = equipItem.GetComponent<IcEquipItemInfoUi>();
                if (info != null)
                {
                    info.InitDebrisData(item, true, false, true, type, index, data);
                }
            }
        }
    }

    /// <summary>
    /// Inits the late button.
    /// </summary>
    void InitLateButton()
    {
        if (m_heroHeiShi != null)
        {
            UIEventListener.Get(m_heroHeiShi).onClick = TriggerHeroHeiShi;
        }

        if (m_equipHeiShi != null)
        {
            UIEventListener.Get(m_equipHeiShi).onClick = TriggerEquipHeiShi;
        }

        if (m_duiHuanButton != null)
        {
            UIEventListener.Get(m_duiHuanButton).onClick = TriggerDuiHuanButton;
        }
    }

    /// <summary>
    /// Triggers the hero hei shi.
    /// </summary>
    void TriggerHeroHeiShi(GameObject go)
    {
        // Clicking the tab that is already active does nothing; otherwise the shared kind is
        // rewritten and OnEnable reloads the config, balance, list request and tab colours.
        if (m_heishiType == EHeiShiType.EHS_HeiShi_YuanBao)
        {
            return;
        }
        CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_YuanBao;

        OnEnable();
    }

    /// <summary>
    /// Triggers the equip hei shi.
    /// </summary>
    void TriggerEquipHeiShi(GameObject go)
    {
        if (m_heishiType == EHeiShiType.EHS_HeiShi_01)
        {
            return;
        }
        CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_01;

        OnEnable();
    }

    /// <summary>
    /// 触发转武将兑换功能.
    /// </summary>
    void TriggerDuiHuanButton(GameObject go)
    {
        // Any lottery window that already exists is deleted before it is shown again, and
        // gotoTarget is set after ShowWindow.
        if (null != IcCommonUIManager.Instance.LotteryUIManage)
        {
            IcCommonUIManager.Instance.DeleteWindow("lotterypanel");
        }

        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("lotterypanel", EWindowOpenType.EWT_None, false);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Debris_DuiHuan;
    }

    /// <summary>
    /// 设置标志.
    /// </summary>
    string CoinFlag
    {
        set
        {
            if (m_coinFlag != null)
            {
                m_coinFlag.spriteName = value;
            }
        }
    }

    /// <summary>
    /// 设置背景.
    /// </summary>
    void SetButtonBg()
    {
        // Only the two tabbed kinds have tab backgrounds; every other kind returns without
        // touching them.
        if (m_heishiType != EHeiShiType.EHS_HeiShi_01 && m_heishiType != EHeiShiType.EHS_HeiShi_YuanBao)
        {
            return;
        }

        // Looked up only on the first call and then reused from the cached fields.
        if (m_heroBg == null)
        {
            m_heroBg = m_heroHeiShi.GetComponentInChildren<UISprite>();
        }

        if (m_equipBg == null)
        {
            m_equipBg = m_equipHeiShi.GetComponentInChildren<UISprite>();
        }

        if (m_heroBg != null)
        {
            // The active tab is drawn white and the other one gray; the coin flag below uses one
            // sprite for 01 and another for YuanBao.
            m_heroBg.color = m_heishiType == EHeiShiType.EHS_HeiShi_YuanBao ? Color.white : Color.gray;
        }

        if (m_equipBg != null)
        {
            m_equipBg.color = m_heishiType == EHeiShiType.EHS_HeiShi_01 ? Color.white : Color.gray;
        }

        if (m_heishiType == EHeiShiType.EHS_HeiShi_01)
        {
            CoinFlag = "icon_032";
        }
        else
        {
            CoinFlag = "icon_016";
        }
    }
}
