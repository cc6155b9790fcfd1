/*
 * Shows the expedition stage map: a daily reset count and up to MAX_YUANZHENG_LEVEL stage buttons
 * whose state comes from the saved stage attribute. Clicking the current stage opens the detail
 * panel; ShowYuanZhengSelect then swaps it for the lineup panel, and AddRoleToFightList passes
 * chosen roles on to that panel. The reset button confirms and sends a reset request, the shop
 * button opens the shared shop panel set to the YuanZheng kind, and UpdateLvlInfo is public so the
 * map can be redrawn after changes.
 */
using UnityEngine;

public class IcActivityYuanZhengUI : MonoBehaviour
{
    // 最大的挑战关卡数;
    const int MAX_YUANZHENG_LEVEL = 15;

    // 远征重置次数的事件索引;
    const int ENA_BathOver = 9;
    /// <summary>
    /// These two values are passed together to GetDoEven to read the remaining daily resets.
    /// </summary>
    const int CTY_YuanzhengFresh = 5;

    // 远征关卡的存档属性索引;
    const int ENAT_LV_YUANZHENG = 24;

    // 提示文本;
    [SerializeField]
    UILabel m_textTip = null;

    // 关闭按钮;
    [SerializeField]
    GameObject m_close = null;

    // 规则按钮;
    [SerializeField]
    GameObject m_checkRule = null;

    // 重置按钮;
    [SerializeField]
    GameObject m_reStart = null;

    // 原哲商店按钮;
    [SerializeField]
    GameObject m_yuanZhengShop = null;

    // 新原哲商店界面;
    [SerializeField]
    GameObject m_yuanzhengShopPanel = null;

    // 原哲战斗上阵界面;
    [SerializeField]
    IcActivityYuanZhengSelectUI m_yuanZhengSelectUI = null;

    // 原哲详细信息界面;
    [SerializeField]
    IcActivityYuanZhengLvlDetailUI m_yuanZhengDetailUI = null;

    // 原哲关卡界面;
    [SerializeField]
    IcActivityYuanZhengLvlUI[] m_lvlObjs = new IcActivityYuanZhengLvlUI[MAX_YUANZHENG_LEVEL];

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // Both sub-panels start hidden; the detail panel appears only through TriggerLvlEvent.
        m_yuanZhengSelectUI.gameObject.SetActive(false);
        if (m_yuanZhengDetailUI != null)
        {
            m_yuanZhengDetailUI.gameObject.SetActive(false);
        }

        InitButtons();
        UpdateLvlInfo();
    }

    #region //按钮相关
    /// <summary>
    /// 初始化按钮.
    /// </summary>
    void InitButtons()
    {
        if (m_close != null)
        {
            UIEventListener.Get(m_close).onClick = TriggerCloseButton;
        }

        if (m_checkRule != null)
        {
            UIEventListener.Get(m_checkRule).onClick = TriggerCheckRuleButton;
        }

        if (m_reStart != null)
        {
            UIEventListener.Get(m_reStart).onClick = TriggerReStartButton;
        }

        for (int i = 0; i < MAX_YUANZHENG_LEVEL; i++)
        {
            if (m_lvlObjs[i] != null)
            {
                // Each stage button is registered with its array index, which TriggerLvlEvent
                // receives as its index argument.
                UIEventListener.Get(m_lvlObjs[i].gameObject, i).onClickIndex = TriggerLvlEvent;
            }
        }

        if (m_yuanZhengShop != null)
        {
            UIEventListener.Get(m_yuanZhengShop).onClick = TriggerYuanZhengShopButton;
        }
    }

    /// <summary>
    /// 触发原哲商店按钮.
    /// </summary>
    void TriggerYuanZhengShopButton(GameObject go)
    {
        // The kind has to be set before the shop window opens, because the shop panel reads
        // HeiShiType in its OnEnable; the activity window is deleted afterwards.
        CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_YuanZheng;
        
        IcCommonUIManager.Instance.ShowWindow("shoppanel");
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FengMoshiShop;
        IcCommonUIManager.Instance.DeleteWindow("activitypanel");
    }

    /// <summary>
    /// Triggers the close button.
    /// </summary>
    void TriggerCloseButton(GameObject go)
    {
        CUtil.Destroy(gameObject);
        // The panel is destroyed first; if the player is on the expedition map, closing also
        // returns to the city.
        if (CGameWorld.GetMap().IsYuanZhengMap() == true)
        {
            CGameWorld.GetSceneManager().ReturnToCity();
        }
    }

    /// <summary>
    /// 触发规则按钮.
    /// </summary>
    void TriggerCheckRuleButton(GameObject go)
    {
        IcRuleCheck script = IcRuleCheck.CreateInstance();
        if (script != null)
        {
            // The rule type is set only when the rule window instance was actually created.
            CGameWorld.GetUIDataManager().ruleType = ERule_Type.ERT_YongChuangLianYu;
        }
    }

    /// <summary>
    /// 触发重置按钮.
    /// </summary>
    void TriggerReStartButton(GameObject go)
    {
        int yuanzhengNum = CGameWorld.MainRole().GetDoEven((int)ENA_BathOver, (int)CTY_YuanzhengFresh);

        // The value is the number of resets left; below 1 an error message is shown and no
        // confirmation is offered.
        if (yuanzhengNum < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoYuanZheng);
            return;
        }

        // A reset spends one of the day's tries and wipes the stages won, so the player is
        // asked to confirm it or cancel.
        IcMessageBox.ShowMessage(Language.Get("Ask_Reeset_YuanZheng"), Language.Get("OK"), Language.Get("Cancel"), SendResetYuanZheng);
    }

    /// <summary>
    /// 发送重置命令.
    /// </summary>
    void SendResetYuanZheng(params object[] args)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(977);
                packet.WriteByte(102);

                // The reset wait state starts only if Send reports success.
                if (net.Send(packet))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeYuanZhengReset);
                }
            }
        }
    }

    /// <summary>
    /// Triggers the lvl event.
    /// </summary>
    void TriggerLvlEvent(GameObject go, int index)
    {
        if (index < 0 || index >= MAX_YUANZHENG_LEVEL)
        {
            return;
        }

        // The saved value is the index of the only stage that can be played now. Example: with 3,
        // stages 0 to 2 report finished, stage 3 opens the detail panel, and 4 and above report
        // not open.
        int yuanzhengLvl = CGameWorld.MainRole().GetSaveAttr(ENAT_LV_YUANZHENG);
        if (index < yuanzhengLvl)
        {
            IcMessageQueue.PushMessage(Language.Get("TextGuanKaIsFinished"));
            return;
        }

        if (index > yuanzhengLvl)
        {
            IcMessageQueue.PushMessage(Language.Get("TextGuanKaNoOpen")); 
            return;
        }

        if (m_yuanZhengDetailUI != null)
        {
            m_yuanZhengDetailUI.gameObject.SetActive(true);
            m_yuanZhengDetailUI.SetInfo(index);
        }
    }

    /// <summary>
    /// 显示原哲出征部分界面.
    /// </summary>
    public void ShowYuanZhengSelect()
    {
        if(m_yuanZhengDetailUI != null)
        {
            m_yuanZhengDetailUI.gameObject.SetActive(false);
        }

        if(null != m_yuanZhengSelectUI)
        {
            m_yuanZhengSelectUI.gameObject.SetActive(true);
            m_yuanZhengSelectUI.ShowYuanZhengInfo();
        }
    }

    /// <summary>
    /// 添加上阵的原哲角色.
    /// </summary>
    public void AddRoleToFightList(IcRole pRole)
    {
        if(null != m_yuanZhengSelectUI)
        {
            m_yuanZhengSelectUI.UpdateChuZhanData(pRole);
        }
    }
    #endregion

    /// <summary>
    /// 更新关卡信息.
    /// </summary>
    public void UpdateLvlInfo()
    {
       // The tip shows the number of resets left, read with the same pair that
       // TriggerReStartButton checks.
       m_textTip.text = string.Format(Language.Get("FormatDayReseat"), CGameWorld.MainRole().GetDoEven((int)ENA_BathOver, (int)CTY_YuanzhengFresh));

        int yuanzhengLvl = CGameWorld.MainRole().GetSaveAttr(ENAT_LV_YUANZHENG);
        for (int i = 0; i < MAX_YUANZHENG_LEVEL; i++)
        {
            if (m_lvlObjs[i] != null)
            {
                // Every assigned stage button gets its own index and the current stage value, and
                // works out its own look from them.
                m_lvlObjs[i].SetInfo(i, yuanzhengLvl);
            }
        }
    }
}
