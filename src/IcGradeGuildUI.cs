/*
 * Runs a small prompt with an into button and a second button, set up in one of two modes.
 * IntoNewPanel is the guide mode: it hides the second button, centers the first and keeps the
 * guide entry, whose into click hides this prompt and passes the entry's panel to the grade-guide
 * handler. SetTipInfo places both buttons side by side and stores a fallback panel name and a
 * target enum. In that mode the into click records and hides the window the player came from, then
 * opens a window chosen by the enum. Both non-guide paths end in Close, which destroys the object
 * only when isNeedDestroy is set.
 */
using System.Collections;
using UnityEngine;

public class IcGradeGuildUI : MonoBehaviour {
    [SerializeField] private GameObject m_intoButton;

    [SerializeField] private GameObject m_xiLianButton;

    [SerializeField] private UILabel m_tip;

    [SerializeField] private UILabel m_intoLab;

    private string m_newPanel;

    private IcGradeGuild m_guild;

    /// <summary>
    /// Name of the window to hide when leaving. SetCurrentPanel overwrites it when it finds an open
    /// window; otherwise the value from SetTipInfo stays.
    /// </summary>
    private string m_panel;

    /// <summary>
    /// Chooses the window the into button opens outside guide mode. EMD_None, like any value
    /// without its own case, falls to the default branch.
    /// </summary>
    private EMaterialDefault m_emd = EMaterialDefault.EMD_None; 
     
    public bool isNeedDestroy { get; set;} 
 
    void Start () { 
        if (m_intoButton != null) { 
            UIEventListener.Get(m_intoButton).onClick = OnTriggerIntoButton; 
        } 
 
        if (m_xiLianButton != null) { 
            UIEventListener.Get(m_xiLianButton).onClick = TriggerXilianButton; 
        } 
    } 
     
    private void Close() { 
        if (isNeedDestroy) { 
            Destroy (this.gameObject); 
        } 
    } 
 
    void OnTriggerIntoButton(GameObject go) { 
        // m_guild is set only by IntoNewPanel, so its presence separates guide mode from tip mode.
        if (m_guild != null) { 
            this.gameObject.SetActive(false); 
            CGameWorld.GetUIDataManager().HandleGradeGuide(null, m_guild.iPanel); 
            IcCommonUIManager.Instance.FightDeadChooseEnable = true; 
        } else { 
            // Must run before the switch so the return window is recorded and hidden before
            // another window opens.
            SetCurrentPanel(); 
            switch (m_emd) { 
            case EMaterialDefault.EMD_Back: 
                IcCommonUIManager.Instance.ShowWindow("equippanel", EWindowOpenType.EWT_None, false); 
                break; 
            case EMaterialDefault.EMD_PrepareFenJie: 
                IcCommonUIManager.Instance.ShowWindow("zhenpanel", EWindowOpenType.EWT_None, false); 
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_PrepareFenJie; 
                break; 
            default: 
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true); 
                break; 
            } 
            Close(); 
        } 
    } 
     
    /// <summary> 
    /// 点击洗练按钮 
    /// </summary> 
    /// <param name="go">Go.</param> 
    void TriggerXilianButton(GameObject go) { 
        // Level gate: below the level required for the XiLian panel, the player only gets a
        // message, and nothing is hidden or opened.
        int openLevel = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_MakeXiLian); 
        if (CGameWorld.MainRole().GetLevel() < openLevel) { 
            IcMessageQueue.PushMessage(string.Format(Language.Get("Open_XiLian_Level"),openLevel)); 
            return; 
        } 
         
        SetCurrentPanel(); 
        IcCommonUIManager.Instance.ShowWindow("makenewpanel", EWindowOpenType.EWT_None, false); 
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MakeXiLian; 
 
        Close();         
    } 
     
    /// <summary> 
    /// 获取当前面板的数据 方便返回当前界面 
    /// </summary> 
    private void SetCurrentPanel() { 
        // Checks windows in this fixed order and takes the first one that is open, so when several
        // are open the earlier one is recorded. The close type lets the data manager return to it.
        if (CGameWorld.GetUIManager().IsHasWindow("activitypanel")) { 
            m_panel = "activitypanel"; 
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_ActivityPanel; 
        } else if (CGameWorld.GetUIManager().IsHasWindow("worldmapui")) { 
            m_panel = "worldmapui"; 
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_WorldMapPanel; 
        } else if (CGameWorld.GetUIManager().IsHasWindow("citychat")) { 
            m_panel = "citychat"; 
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_ChatPanel; 
        } else if (CGameWorld.GetUIManager().IsHasWindow("libaopanel")) { 
            m_panel = "libaopanel"; 
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_LibaoPanel; 
        } else if (CGameWorld.GetUIManager().IsHasWindow("shoppanel")) { 
            m_panel = "shoppanel"; 
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_ShopPanel; 
        } else if (CGameWorld.GetUIManager().IsHasWindow("fightSuccessPanel")) { 
            m_panel = "fightSuccessPanel"; 
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_FightSuccenssPanel; 
        } else if (CGameWorld.GetUIManager().IsHasWindow("mailpanel")) { 
            m_panel = "mailpanel"; 
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_MailPanel; 
        } else if (CGameWorld.GetUIManager().IsHasWindow("achievementpanel")) { 
            m_panel = "achievementpanel"; 
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_AchievementPanel; 
        } else if (CGameWorld.GetUIManager().IsHasWindow("myguildpanel")) { 
            m_panel = "myguildpanel"; 
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_GuildPanel; 
        } else if (CGameWorld.GetUIManager().IsHasWindow("chargepanel")) { 
            m_panel = "chargepanel"; 
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_ChargePanel; 
        } else if (CGameWorld.GetUIManager().IsHasWindow("opActivity")) { 
            m_panel = "opActivity"; 
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_OpActivity; 
        } 
         
        // With no matching window, this hides whatever m_panel already held.
        IcCommonUIManager.Instance.SetWindow(m_panel, false); 
    } 
     
    private IEnumerator PrepareCoroutinue() { 
         
        IcPreparingPanelmanager manager = IcCommonUIManager.Instance.PreparingPanelManager; 
        if (manager != null)
            manager.TriggerFenJieEvent(); 
        else { 
            // Waits frame by frame for up to 5 seconds of game time for the preparing-panel
            // manager to exist, then triggers its FenJie event. If the manager never appears,
            // nothing happens.
            float timeOut = 5.0f; 
            float acTime = 0.0f; 
            while (manager == null && acTime < timeOut) { 
                yield return null; 
                acTime += Time.deltaTime; 
                manager = IcCommonUIManager.Instance.PreparingPanelManager; 
            } 
             
            if (manager != null)
                manager.TriggerFenJieEvent(); 
        } 
    } 
 
    private string Tip
    {
        set { if (m_tip != null) { m_tip.text = value; } }
    }
 
    private string IntoLab 
    { 
        set { if (m_intoLab != null) { m_intoLab.text = value; } } 
    } 
     
    /// <summary> 
    /// 该按钮为进入新界面的按钮 
    /// </summary> 
    /// <param name="guild">Guild.</param> 
    public void IntoNewPanel(IcGradeGuild guild) { 
        // Buttons are repositioned only when both are assigned; the labels and the guide entry are
        // set regardless.
        if (m_intoButton != null && m_xiLianButton != null) { 
            m_xiLianButton.SetActive(false); 
            m_intoButton.transform.localPosition = Vector3.zero; 
        } 
         
        IntoLab = Language.Get("TextGuideTipInfo"); 
        m_guild = guild; 
        // guild must not be null here, because its name is read right away.
        Tip = m_guild.iName; 
    } 
     
    /// <summary> 
    /// 处理 再战一场 出售装备 的按钮事件  
    /// </summary> 
    /// <param name="tip">Tip.</param> 
    /// <param name="panel">Panel.</param> 
    public void SetTipInfo(string tip, string panel, EMaterialDefault emd) { 
        if (m_intoButton != null && m_xiLianButton != null) { 
            m_intoButton.transform.localPosition = new Vector3(-100.0f, 0.0f, 0.0f); 
            m_xiLianButton.transform.localPosition = new Vector3(100.0f, 0.0f, 0.0f); 
            m_xiLianButton.GetComponentInChildren<UILabel>().text = Language.Get("TextXiLian"); 
        } 
        IntoLab = Language.Get("TextGuideTipSell");         
        Tip = tip; 
        m_panel = panel; 
        m_emd = emd; 
    }   
} 
