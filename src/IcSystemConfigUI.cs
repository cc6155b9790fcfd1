/*
 * Runs the system settings window. It has checkboxes for audio, scrolling info, invitations,
 * graphics quality and surround count, and buttons for relogin, renaming, gift code exchange, the
 * promotion window and two external links. Awake copies the current IcSystemConfig values into the
 * checkbox start states, wires every control, hides buttons the config turns off and registers
 * itself with IcCommonUIManager; OnDestroy removes the index listeners and clears that
 * registration. Checkbox handlers write straight into IcSystemConfig, and OnClickClose saves it.
 * Renames are validated before a server packet is sent, gift codes go out as a signed HTTP GET,
 * and the public methods at the end forward promotion updates to the promotion window.
 */
using UnityEngine;
using System;


public class IcSystemConfigUI : MonoBehaviour
{
    /// <summary>
    /// Values double as indexes into m_allButtons and as the index each listener passes to
    /// TriggerButtons; BT_MAX_NUM is the count, 2 here, so it must stay last.
    /// </summary>
    enum Button_Type
    {
        BT_Exchange,    //兑换
        BT_GiftClose,   //关闭赠送界面
        BT_MAX_NUM
    }

    const int MAX_BUTTON_NUM = (int)Button_Type.BT_MAX_NUM;
    [SerializeField]
    UICheckbox m_backgroundMusic;
    [SerializeField]
    UICheckbox m_soundEffect;
    [SerializeField]
    UICheckbox m_scrollInfo;
    [SerializeField]
    UICheckbox m_omitInvitation;
    [SerializeField]
    UICheckbox m_high;
    [SerializeField]
    UICheckbox m_standard;
    [SerializeField]
    UICheckbox m_low;

    [SerializeField]
    UICheckbox m_surroundFive;
    [SerializeField]
    UICheckbox m_surroundTen;
    [SerializeField]
    UICheckbox m_surroundTwenty;
    [SerializeField]
    UIButton m_help;
    [SerializeField]
    UIButton m_exchange;
    [SerializeField]
    UIButton m_changeCharacter;
    [SerializeField]
    UIButton m_suggestion;
    [SerializeField]
    UIButton m_forum;
    [SerializeField]
    UIButton m_tuiguangyuan;
    [SerializeField]
    UIButton m_closeMe;

    [SerializeField]
    UIButton m_UpdataName;
    [SerializeField]
    GameObject m_updateNamePanel;
    [SerializeField]
    UIButton m_CloseUpdateNamePanelBtn;
    [SerializeField]
    UIButton m_ChangeName;
    [SerializeField]
    UIInput m_inputName;
    /// <summary>
    /// Set in the inspector; only the suggestion and forum links are opened here, each skipped when
    /// null.
    /// </summary>
    public string m_helpUrl;
    public string m_exchangeUrl;
    public string m_suggestionUrl;
    public string m_forumUrl;

    //加入推广员界面
    [SerializeField]
    GameObject m_lvlTwoParent;

    [SerializeField]
    GameObject m_promotionPrefab;

    /// <summary>
    /// Set when OnClickTuiGuangYuan spawns the promotion window; until then the forwarding methods
    /// at the end do nothing.
    /// </summary>
    IcTuiGuangYuanUI m_tuiGuangUI;


    [SerializeField]
    GameObject m_giftExchange;
    [SerializeField]
    UIInput m_giftInput;

    /// <summary>
    /// Sized by MAX_BUTTON_NUM so InitButtons and OnDestroy can loop over it by enum index.
    /// </summary>
    [SerializeField]
    GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    //礼包兑换请求
    const string URL_LPREQUEST = "http://interface.gameportal.example/PayInterface/NewUserInterface/YOUR_INTERFACE_ID.aspx?";


    void Awake()
    {
        // Start states are written before any handler is hooked up, so the boxes open showing the
        // config values.
        InitPlayerPrefs();
        RegisterButton(m_help, OnClickHelp);
        RegisterButton(m_exchange, OnClickExChange);
        RegisterButton(m_changeCharacter, OnClickChange);
        RegisterButton(m_suggestion, OnClickSuggestion);
        RegisterButton(m_forum, OnClickForum);
        RegisterButton(m_tuiguangyuan, OnClickTuiGuangYuan);
        RegisterButton(m_closeMe, OnClickClose);
        RegisterButton(m_UpdataName, OnClickUpdateName);
        RegisterButton(m_CloseUpdateNamePanelBtn, OnClickCloseUpdateName);
        RegisterButton(m_ChangeName, OnClickChangeName);
        RegisterCheckBox(m_backgroundMusic, OnStateChangeMusic);
        RegisterCheckBox(m_soundEffect, OnStateChangeSound);
        RegisterCheckBox(m_scrollInfo, OnStateChangeScroll);
        RegisterCheckBox(m_omitInvitation, OnStateChangeInvite);
        RegisterCheckBox(m_high, OnStateChangeHigh);
        RegisterCheckBox(m_standard, OnStateChangeNormal);
        RegisterCheckBox(m_low, OnStateChangeLow);
        RegisterCheckBox(m_surroundFive, OnStateChangeFive);
        RegisterCheckBox(m_surroundTen, OnStateChangeTen);
        RegisterCheckBox(m_surroundTwenty, OnStateChangeTwenty);
        InitButtons();

        InitButtonDisplay();

        // This reference on the shared manager is cleared again in OnDestroy.
        IcCommonUIManager.Instance.SystemConfigUIManage = this;
    }

    /// <summary>
    /// Each button is hidden only when its config flag is false; a missing button reference is
    /// skipped.
    /// </summary>
    void InitButtonDisplay()
    {        
        if( m_help != null && IcSystemConfig.showNewGuide == false )
        {
            m_help.gameObject.SetActive( false );
        }

        if ( m_tuiguangyuan != null && IcSystemConfig.showPromotion == false )
        {
            m_tuiguangyuan.gameObject.SetActive( false );
        }

        if ( m_exchange != null && IcSystemConfig.showExcharge == false )
        {
            m_exchange.gameObject.SetActive( false );
        }
    }

    void InitPlayerPrefs()
    {
        if (m_backgroundMusic != null)
        {
            bool muteMusic = IcSystemConfig.audioSystem.GetMute(eAudioType.Music);
            m_backgroundMusic.startsChecked = !muteMusic;
        }
        if (m_soundEffect != null)
        {
            bool muteEffect = IcSystemConfig.audioSystem.GetMute(eAudioType.SoundEffect);
            m_soundEffect.startsChecked = !muteEffect;
        }
        if (m_scrollInfo != null)
        {
            m_scrollInfo.startsChecked = !IcSystemConfig.shutDownScrollInfo;
        }
        if (m_omitInvitation != null)
        {
            m_omitInvitation.startsChecked = IcSystemConfig.omitInvitation;
        }
       // Quality levels 1, 2 and 3 check the low, standard and high boxes; any other level leaves
       // all three at their serialized start states.
       int currQualityLev = QualitySettings.GetQualityLevel();
        switch (currQualityLev)
        {
            case 1:
                SetCheckBoxStartState(m_low, true);
                SetCheckBoxStartState(m_standard, false);
                SetCheckBoxStartState(m_high, false);
                break;
            case 2:
                SetCheckBoxStartState(m_low, false);
                SetCheckBoxStartState(m_standard, true);
                SetCheckBoxStartState(m_high, false);
                break;
            case 3:
                SetCheckBoxStartState(m_low, false);
                SetCheckBoxStartState(m_standard, false);
                SetCheckBoxStartState(m_high, true);
                break;
            default:
                break;
        }
        // Low maps to the five box and High to the twenty box; every other value, Normal included,
        // checks the ten box.
        eSurroundCount currCount = IcSystemConfig.surround;
        switch (currCount)
        {
            case eSurroundCount.Low:
                SetCheckBoxStartState(m_surroundFive, true);
                SetCheckBoxStartState(m_surroundTen, false);
                SetCheckBoxStartState(m_surroundTwenty, false);
                break;
            case eSurroundCount.High:
                SetCheckBoxStartState(m_surroundFive, false);
                SetCheckBoxStartState(m_surroundTen, false);
                SetCheckBoxStartState(m_surroundTwenty, true);
                break;
            default:
                SetCheckBoxStartState(m_surroundFive, false);
                SetCheckBoxStartState(m_surroundTen, true);
                SetCheckBoxStartState(m_surroundTwenty, false);
                break;
        }
    }

    // 设置按键广播
    void RegisterButton(UIButton button, UIEventListener.VoidDelegate func)
    {
        if (button != null)
        {
            UIEventListener.Get(button.gameObject).onClick = func;
        }
    }
    void RegisterCheckBox(UICheckbox checkBox, UICheckbox.OnStateChange func)
    {
        if (checkBox != null)
        {
            checkBox.onStateChange = func;
        }
    }

    void SetCheckBoxStartState(UICheckbox checkBox, bool check)
    {
        if (checkBox != null)
        {
            checkBox.startsChecked = check;
        }
    }

    /// <summary>
    /// Sets the live checked state, unlike SetCheckBoxStartState, which sets only the initial one.
    /// </summary>
    void SetCheckBoxState(UICheckbox checkBox, bool check)
    {
        if (checkBox != null)
        {
            checkBox.isChecked = check;
        }
    }

    // 按键响应
    void OnClickHelp(GameObject go)
    {
        //没开发，屏蔽
        IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
    }
    /// <summary>
    /// Disables the shrink menu and shows the loading screen before starting the relogin, then logs
    /// out of the SDK account.
    /// </summary>
    void OnClickChange(GameObject go)
    {
        CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;
        CGameWorld.GetUIManager().ShowLoading();
        CGameWorld.GetGameHandler().LoginAgain();

        //退出登录帐户
        CGameWorld.GetSDKManager().DoLogout();
    }
    void OnClickSuggestion(GameObject go)
    {
        if (m_suggestionUrl != null)
        {
            Application.OpenURL(m_suggestionUrl);
        }
    }
    void OnClickForum(GameObject go)
    {
        if (m_forumUrl != null)
        {
            Application.OpenURL(m_forumUrl);
        }
    }

    /// <summary>
    /// 设置界面推广员
    /// </summary>
    /// <param name="go"></param>
    void OnClickTuiGuangYuan( GameObject go )
    {
        // Each click adds a new copy of the prefab, and the reference points to the latest one.
        if ( m_lvlTwoParent != null && m_promotionPrefab != null )
        {
            GameObject obj = CUtil.AddChild( m_lvlTwoParent, m_promotionPrefab );
            m_tuiGuangUI = obj.GetComponent<IcTuiGuangYuanUI>();
        }
    }


    //触发修改名字响应
    void OnClickUpdateName(GameObject go)
    {
        if (m_updateNamePanel != null)
        {
            NGUITools.SetActive(m_updateNamePanel, true);
        }
    }


    //触发修改名字界面
    void OnClickCloseUpdateName(GameObject go)
    {
        if (m_updateNamePanel != null)
        {
            NGUITools.SetActive(m_updateNamePanel, false);
        }
    }


    void OnClickChangeName(GameObject go)
    {
        // Checks run in order: same as the current name, then encoded length, then the forbidden
        // and format checks. Any failure shows a message and stops before the cost prompt.
        string name = m_inputName.text;
        
        if (name == CGameWorld.MainRole().GetName())
        {
            IcMessageQueue.PushMessage(Language.Get("TextNewNameSame"));
            return;
        }

        // Length is counted in bytes of the server encoding, not characters. 2 to 12 bytes pass,
        // so a 13-byte name gets the LoginInError_63 text.
        int byte_len = CUtil.GetServerEncodingLength(name);

        if (byte_len < 2 || byte_len > 12)
        {
            IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", 63)));
            return;
        }
        if(!CForbidName.CheckForbidName(name)||!CForbidName.CheckNameOk(name))
        {
            IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", 64)));
            return;
        }
        // confirmChange runs only when OK is chosen.
        IcMessageBox.ShowMessage(Language.Get("TextChangeNameCost"), Language.Get("OK"), Language.Get("Cancel"), confirmChange);
    }
        
    void confirmChange(params object[] parm)
    {
        // Below 500 VIP money an error is shown and nothing is sent; the name is read from the
        // input field again at this point.
        if (CGameWorld.MainRole().GetVipMoney() < 500)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
            return;
        }
        string name = m_inputName.text;
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            // Packet layout: the command type as a short, the rename code as a byte, then the name
            // string; the send result is not acted on.
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((short)GameCmdType.CMD_PLAYER);
                packet.WriteByte((sbyte)Ret.RET_RENAME);
                packet.WriteString(name);
                if (net.Send(packet))	//通知服务器，改名
                {
                }
            }
        }
    }

    public void ResetLogin(string newname)
    {
        // Pressing OK runs blackLogin, which resets the SDK id, skips the new-player guide and
        // logs in again.
        IcMessageBox.ShowMessage(Language.Get("TextChangeNameSucess"), Language.Get("OK"),null,blackLogin);
    }

    void blackLogin(params object []parm)
    {
        SDKCallback.ResetId();
        IcNewGuideManagerUI.Instance.SkipNewGuide();
        CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;
        CGameWorld.GetGameHandler().LoginAgain();
    }

    void OnClickClose(GameObject go)
    {
        // Deletes this window, re-shows the window for the current map type, and then saves the
        // player prefs.
        IcCommonUIManager.Instance.DeleteWindow("systempanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        IcSystemConfig.SavePlayerPref();
    }

    void OnStateChangeMusic(bool check)
    {
        IcSystemConfig.audioSystem.SetMute(eAudioType.Music, !check);
    }
    void OnStateChangeSound(bool check)
    {
        // The sound effect box mutes or unmutes both SoundEffect and SoundUI.
        IcSystemConfig.audioSystem.SetMute(eAudioType.SoundEffect, !check);
        IcSystemConfig.audioSystem.SetMute(eAudioType.SoundUI, !check);
    }

    void OnStateChangeScroll(bool check)
    {
        // Inverted: a checked box means scrolling info stays on.
        IcSystemConfig.shutDownScrollInfo = !check;
    }
    void OnStateChangeInvite(bool check)
    {
        IcSystemConfig.omitInvitation = check;
    }
    void OnStateChangeHigh(bool check)
    {
        // The quality and surround handlers act only on a check; an uncheck event leaves the value
        // as is, so the box checked last wins.
        if (check == true)
        {
            IcSystemConfig.Quality = (int)NGUIUtility.GameQualityLev.HIGH;
        }
    }

    void OnStateChangeNormal(bool check)
    {
        if (check == true)
        {
            IcSystemConfig.Quality = (int)NGUIUtility.GameQualityLev.GOOD;
        }
    }

    void OnStateChangeLow(bool check)
    {
        if (check == true)
        {
            // The low box maps to GameQualityLev.NORMAL and the standard box to GOOD.
            IcSystemConfig.Quality = (int)NGUIUtility.GameQualityLev.NORMAL;
        }
    }

    void OnStateChangeFive(bool check)
    {
        if (check == true)
        {
            IcSystemConfig.surround = eSurroundCount.Low;
        }
    }

    void OnStateChangeTen(bool check)
    {
        if (check == true)
        {
            IcSystemConfig.surround = eSurroundCount.Normal;
        }
    }

    void OnStateChangeTwenty(bool check)
    {
        if (check == true)
        {
            IcSystemConfig.surround = eSurroundCount.High;
        }
    }

    //按钮初始化
    void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                // Subscribed with += here and removed with -= using the same index in OnDestroy,
                // so the two loops must stay paired.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtons;
            }
        }
    }


    void OnDestroy()
    {
        //界面关闭，销毁按钮消息
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtons;
            }
        }

        IcCommonUIManager.Instance.SystemConfigUIManage = null;
    }

    void TriggerButtons(GameObject go,int index)
    {
        // The index is the array slot the listener was registered with, so it casts straight back
        // to Button_Type.
        Button_Type button = (Button_Type)index;

        switch (button)
        {
            case Button_Type.BT_Exchange:
                if (m_giftInput != null)
                {
                    string strGiftKey = m_giftInput.text;

                    SendGiftKey(strGiftKey);
                }
                break;
            
            case Button_Type.BT_GiftClose:
                if (m_giftExchange != null)
                {
                    m_giftExchange.SetActive(false);
                }
                break;

            default:
                break;
        }
    }

    void OnClickExChange(GameObject go)
    {
        // Opens the gift panel with an empty input field each time.
        if (m_giftExchange != null)
        {
            m_giftExchange.SetActive(true);
        }

        if (m_giftInput != null)
        {
            m_giftInput.text = string.Empty;
        }
    }

    /// <summary>
    /// 发送礼物码
    /// </summary>
    /// <param name="strGiftKey"></param>
    void SendGiftKey(string strGiftKey)
    {
        // Empty input is rejected with a message; a missing current config returns silently.
        if (string.IsNullOrEmpty(strGiftKey) == true)
        {
            IcMessageQueue.PushMessage(Language.Get("Text_DuiHuanMaCanNotNull"));
            return;
        }

        CConfig config = CGameWorld.GetGameConfig().GetCurConfig();
        if (config == null)
        {
            return;
        }

        string userName = CGameWorld.GetApp().UserName;
        int areaId = CGameWorld.GetApp().ServerId;

        string strBusinessId = config.m_strUrlArea;
        string strSiteKey = config.m_strSiteKey;
        // DateTime ticks are 100-nanosecond units, so multiplying by 0.0001 gives local time in
        // milliseconds since year 1.
        long iTime = (long)(DateTime.Now.Ticks * 0.0001);

        string plainValue = string.Format("businessid={0}&username={1}&areaid={2}&newcardid={3}&time={4}&key={5}", strBusinessId, userName, areaId, strGiftKey, iTime, strSiteKey);

        // The sign is the MD5 of the whole parameter string, site key included, after uppercasing
        // it. The request then carries the same values, with the sign in place of the key.
        plainValue = CUtil.Md5(plainValue.ToUpper());

        string plainValue2 = string.Format("businessId={0}&username={1}&areaid={2}&newcardid={3}&time={4}&sign={5}", strBusinessId, userName, areaId, strGiftKey, iTime, plainValue);

       // The configured gift key URL is used when set, otherwise the built-in constant; the query
       // is appended directly.
       string strURL  = string.Format( "{0}{1}", string.IsNullOrEmpty(config.m_strGiftKeyUrl) ? URL_LPREQUEST : config.m_strGiftKeyUrl,plainValue2);


       HttpUtils.RequestGet(strURL, onComplete, null);
    }

    void onComplete(System.Net.HttpStatusCode code, string result)
    {
        // A 404 is dropped silently; any other status shows the localized EXCHANGE_MSG_ text for
        // the raw result.
        if (code == System.Net.HttpStatusCode.NotFound)
        {
            return;
        }

        //兑换消息处理
        string msg = string.Format("EXCHANGE_MSG_{0}", result);
        IcMessageQueue.PushMessage(Language.Get(msg));

        int result_ret = 0;
        // A result that fails to parse counts as 0; only 1 closes the panel and adds the fixed
        // success message.
        int.TryParse(result, out result_ret);
        if (result_ret == 1)
        {
            if (m_giftExchange != null)
            {
                m_giftExchange.SetActive(false);
            }

            IcMessageQueue.PushMessage("兑换成功，请在邮箱中收取");
        }
    }

    /// <summary>
    /// 更新推广员界面信息
    /// </summary>
    public void UpdatePromotion()
    {
        // Like the three forwarders below, this does nothing until OnClickTuiGuangYuan has created
        // the promotion window.
        if ( m_tuiGuangUI != null )
        {
            m_tuiGuangUI.UpdateInvitedInfo();
        }
    }

    /// <summary>
    /// 获取信息成功
    /// </summary>
    public void InitPromotionInfo()
    {
        if ( m_tuiGuangUI != null )
        {
            m_tuiGuangUI.InitPromotionInfo();
        }
    }

    public void SetInviteAwardB( int iIndex )
    {
        if ( m_tuiGuangUI != null )
        {
            m_tuiGuangUI.SetInviteAwardB( iIndex );
        }
    }

    public void SetInviteAwardA(int iIndex)
    {
        if (m_tuiGuangUI != null)
        {
            m_tuiGuangUI.SetInviteAwardA(iIndex);
        }
    }
}
