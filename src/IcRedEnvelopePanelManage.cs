/*
 * Runs the red-envelope event window, which has four sub-panels: start, shake, exchange-code list
 * and withdraw result. SetSelPanel shows one of them by m_selIndex. A shake, from device
 * acceleration or the A key, plays a short tween sequence and then asks the map server to open an
 * envelope. ReceiveHongBao, SetMoneyInfo and TiXianSuccess are entry points for server replies,
 * reached through IcCommonUIManager.Instance.RedEnvelopePanelmanage, which this panel registers in
 * Start and clears in OnDestroy. Money values arrive as integers in hundredths and are shown with
 * two decimals. Past exchange codes come from an HTTP GET whose JSON reply is formatted into a
 * label.
 */
using UnityEngine;
using System.Collections;
using System.Net;
using System.Text;
using LitJson;

public class IcRedEnvelopePanelManage : MonoBehaviour {
    /// <summary>
    /// Values double as indices into m_allbuttons, because each button is registered with its own
    /// index and reported back to TriggerButtonEvent.
    /// </summary>
    enum Button_Type
    {
        BT_OwnExchangeCode = 0,
        BT_WithdrawCash,
        BT_Shark,
        BT_Close,
        BT_MaxButtonNum
    };
    const int MAX_BUTTON_NUM = 4;
    /// <summary>
    /// Indices into m_allUIs; exactly the panel whose index equals m_selIndex is active.
    /// </summary>
    const int INIT_UI = 0;
    const int YAOYIYAO_UI = 1;
    const int AWARD_CDKEY = 2;
    const int TIQU_CASH_UI = 3;
    const int MAX_UI_NUM = 4;
    
	private int m_selIndex = 0;
    [SerializeField]
    private GameObject[] m_allbuttons = new GameObject[MAX_BUTTON_NUM];
    [SerializeField]
    private GameObject[] m_allUIs = new GameObject[MAX_UI_NUM];
    
    [SerializeField]
    private UISprite m_mainBg;
    
    [SerializeField]
    private GameObject m_animation; 
    [SerializeField]
    private UISprite m_lineUp;
    [SerializeField]
    private UISprite m_lineDown;
    [SerializeField]
    private UISprite m_yaoBg;
    [SerializeField]
    private UILabel m_hongbaoFlag;
    
    private bool m_yaoYiYao = true;

    private IcRegulator m_regulator;
    
    #region 摇
    private float m_oldY;
    private float m_newY;
    private float m_y;
    #endregion
    
    #region 剩余时间
    [SerializeField]
    private UILabel m_remainTime;
    /// <summary>
    /// Activity window bounds in the same hour*100 units SetRemainTime uses for server time, so
    /// 2000 and 2400 match hours 20 and 24.
    /// </summary>
    private int m_startTime = 2000;
    private int m_endTime = 2400;
    private bool m_isInActivityTime = false;
    private string m_strLeftNum = string.Empty;
    #endregion
    
    #region 我的现金
    [SerializeField]
    private UILabel m_myMoneyNum;
    #endregion
    
    #region 基础兑换码
    [SerializeField]
    private UILabel m_currentCdKey;
    private float m_oldCash = 0f;
    #endregion
    
    #region 兑换码列表
    [SerializeField]
    private UILabel m_awardCode;
    #endregion
    
    /// <summary>
    /// Gates shaking: cleared once an open request is sent, and set again only when the player
    /// confirms the result box in SureYaoYiYao.
    /// </summary>
    private bool m_bYao = true;

    /// <summary>
    /// Multiplier applied to the remaining-count total that the server sends in ReceiveHongBao.
    /// </summary>
    private int m_probability = 1;
    private string url = "http://interface.example/Mobile/GetCdkeyList.aspx?";
    
    void Start()
    {
        m_probability = IcOpActivityManager.GetActivityUIState(EActivityUIType.ERedEnvelope_Probability);
        ClearData();
        InitButtons();
        // The regulator paces how often Update refreshes the remaining-time label.
        m_regulator      = new IcRegulator(1.0f);
        SetRemainTime();
        RefreshRedEnvelopeInfo();

        IcCommonUIManager.Instance.RedEnvelopePanelmanage = this;
    }
    
    void OnDestroy()
    {
        for (int j = 0; j < MAX_BUTTON_NUM; j++)
        {
            if (m_allbuttons[j] != null && m_allbuttons[j] != null)
            {
                // Unsubscribes with the same index used in InitButtons so the handler is not left
                // on the listeners.
                UIEventListener.Get(m_allbuttons[j], j).onClickIndex -= TriggerButtonEvent;
            }
        }
        
        IcCommonUIManager.Instance.RedEnvelopePanelmanage = null;
    }
    
    // Init the Buttons in this windows
    void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allbuttons[i] != null && m_allbuttons[i] != null)
            {
                UIEventListener.Get(m_allbuttons[i], i).onClickIndex += TriggerButtonEvent;
            }
        }
    }
    
    // Buttons onClick events
    void TriggerButtonEvent(GameObject go, int iIndex)
    {
        Button_Type emIndex = (Button_Type)iIndex;
        switch (emIndex)
        {
            // Switches to the code-list panel before the HTTP request, so its label is visible
            // when onCompleteBack fills it.
            case Button_Type.BT_OwnExchangeCode:
                m_selIndex = AWARD_CDKEY;
                SetSelPanel();
                LookHasAwardCdKey();
                break;
            case Button_Type.BT_WithdrawCash:
                int iMoney = CGameWorld.MainRole().GetPlayerVar((int)EVarIndex.RedEnvelopeCashVar);
                if (iMoney > 0)
                {
                    IcMessageBox.ShowMessage(Language.Get("TextRedEnvelopeDrawTip"), Language.Get("OK"), Language.Get("Cancel"), SureTiQuCash);
                }
                else
                {
                    IcMessageQueue.PushMessage(Language.Get("TextRedEnvelopeCanNotDraw"));
                }
                break;
            case Button_Type.BT_Shark:
                // Shaking needs main-role level 28 and a positive remaining count; otherwise a
                // message is shown and the panel is unchanged.
                int iLevel = 28;
                if (CGameWorld.MainRole().GetLevel() < iLevel)
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("FormatLvlOpen"), iLevel));
                    return;
                }
                int iRedEnvelopeLeftNum = CGameWorld.GetUIDataManager().RedEnvelopeLeftNum;
                if (iRedEnvelopeLeftNum <= 0)
                {
                    IcMessageQueue.PushMessage(Language.Get("TextRedEnvelopeProgressiveEmpty"));
                    return;
                }

                m_selIndex = YAOYIYAO_UI;
                SetSelPanel();
                break;

            // The close button, and any index not listed, closes this window and restores the
            // map-type window.
            case Button_Type.BT_Close:
            default:
                IcCommonUIManager.Instance.DeleteWindow("redenvelopePanel");
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                break;
        }
    }
    
    void ClearData()
    {
        m_isInActivityTime = false;
        m_yaoYiYao = true;
        m_bYao = true;
        m_selIndex = 0;
        if (m_animation != null)
        {
            m_animation.SetActive(false);
        }
        SetSelPanel();
    }
    
    void SetSelPanel()
    {
        for (int i = 0; i < MAX_UI_NUM; i++)
        {
            if (m_allUIs[i] != null)
            {
                m_allUIs[i].SetActive(m_selIndex == i);
            }
        }
    }
    
    /// <summary>
    /// Ignored while an animation is running, so a burst of shakes starts only one sequence.
    /// </summary>
    void SetYaoYiYao()
    {
        if (m_yaoYiYao)
        {
            StartCoroutine(SetYaoYiYaoAnimation());
        }
    }

    /// <summary>
    /// Opens the lines and background, holds for 0.8 s, closes them over 0.2 s, and only then sends
    /// the open request, about one second after the shake.
    /// </summary>
    IEnumerator SetYaoYiYaoAnimation()
    {
        m_yaoYiYao = false;
        if (m_animation != null)
            m_animation.SetActive(true);
        TweenPosition.Begin(m_lineUp.gameObject, 0.2f, new Vector3(0, 100, 0));
        TweenPosition.Begin(m_lineDown.gameObject, 0.2f, new Vector3(0, -100, 0));
        TweenScale.Begin(m_yaoBg.gameObject, 0.2f, new Vector3(680, 200, 1));
        TweenAlpha.Begin(m_hongbaoFlag.gameObject, 0.1f, 0.6f);

        yield return new WaitForSeconds(0.8f);

        TweenPosition.Begin(m_lineUp.gameObject, 0.2f, Vector3.zero);
        TweenPosition.Begin(m_lineDown.gameObject, 0.2f, Vector3.zero);
        TweenScale.Begin(m_yaoBg.gameObject, 0.2f, new Vector3(680, 1, 1));
        TweenAlpha.Begin(m_hongbaoFlag.gameObject, 0.1f, 0);

        yield return new WaitForSeconds(0.2f);

        if (m_animation != null)
            m_animation.SetActive(false);
        m_yaoYiYao = true;
        SendOpenHongBao();
    }

    void Update()
    {
        if (m_regulator != null && m_regulator.IsReady())
        {
            SetRemainTime();
        }

        // The A key triggers a shake on any panel, while acceleration is read only while the shake
        // panel is shown. Both paths need m_bYao.
        if (Input.GetKeyDown(KeyCode.A) && m_bYao)
        {
            SetYaoYiYao();
        }
        if (m_selIndex == YAOYIYAO_UI && m_bYao)
        {
            SetPhoneYaoYiYao();
        }
    }

    void SetPhoneYaoYiYao()
    {
        // Compares vertical acceleration with the previous frame's value. Example: y goes from
        // -1.2 to 0.9, a change of 2.1, which exceeds 2 and triggers a shake plus vibration.
        m_newY = Input.acceleration.y;
        m_y = m_newY - m_oldY;

        m_oldY = m_newY;

        if (m_y > 2)
        {
            SetYaoYiYao();
            Handheld.Vibrate();
        }
    }
   
    string RemainTime
    {
        set
        {
            if (m_remainTime != null)
                m_remainTime.text = value;
        }
    }
    
    void SetRemainTime()
    {
        // With envelopes still left, the label shows the count; otherwise it shows a countdown to
        // the activity window. Once server time passes the start (for example hour 21 gives 2100 >
        // 2000), both bounds move ahead by 2400 to 4400 and 4800, aiming the countdown at the next
        // day's window, and later calls do not shift them again.
        int iRemainSec = CGameWorld.GetUIDataManager().RedEnvelopeLeftNum;
        if (iRemainSec <= 0)
        {
            int timeTemp = 0;
            int nowTime = CGameWorld.GetApp().GetServerTime().Hour * 100;
            

            if (nowTime > m_startTime)
            {
                m_startTime = m_startTime + 2400;
                m_endTime = m_endTime + 2400;
            }
            
            CGameWorld.GetUIDataManager().IsInActivityLimitTime(m_startTime, m_endTime, out timeTemp);
            RemainTime = string.Format(string.Format(Language.Get("FormatRedEnvelopeCountDown"), CUtil.GetChineseTime(timeTemp, false)));
        }
        else
        {
            // Count is stored in hundredths: 1234 becomes "12.34".
            m_strLeftNum = ((float)iRemainSec / 100).ToString("f2");
            RemainTime = string.Format(Language.Get("FormatRedEnvelopeProgressiveNum"), m_strLeftNum);
        }
    }
    
    string MyMoneyNum
    {
        set
        {
            if (m_myMoneyNum != null)
                m_myMoneyNum.text = value;
        }
    }
    
    // Set money
    public  void SetMoneyInfo(int iLeftHongBaoNum, int iMyMoney)
    {
        // Only iMyMoney is shown; 250 becomes "2.50".
        string money = ((float)iMyMoney / 100).ToString("F2");
        MyMoneyNum = string.Format(Language.Get("FormatMyCash"), money);
    }
    
    // Refresh UI
    void RefreshRedEnvelopeInfo()
    {
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (mapNet != null)
        {
            // Command 1030 with sub-code -25 asks the server for current envelope info; the reply
            // arrives outside this class.
            CG_CmdPacket newPacket = mapNet.BeginWrite();
            newPacket.WriteShort(1030);
            newPacket.WriteByte(-25);
            mapNet.Send(newPacket);
        }
    }
    
    // 请求摇红包
    void SendOpenHongBao()
    {
        // When none are left, this returns before clearing m_bYao, so shaking stays enabled and no
        // request is sent.
        int iRedEnvelopeLeftNum = CGameWorld.GetUIDataManager().RedEnvelopeLeftNum;
        if (iRedEnvelopeLeftNum <= 0)
        {
            IcMessageQueue.PushMessage(Language.Get("TextRedEnvelopeProgressiveEmpty"));
            return;
        }

        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (mapNet != null)
        {
            CG_CmdPacket newPacket = mapNet.BeginWrite();
            newPacket.WriteShort(1030);
            newPacket.WriteByte(-28);
            mapNet.Send(newPacket);
        }
        // Blocks further shakes until the result box is confirmed.
        m_bYao = false;
    }

    

    public void ReceiveHongBao(CG_CmdPacket pPacket)
    {
        string confirm = string.Empty;
        
		// Field order matters: the opened amount comes first, then the remaining total. A zero or
		// negative amount shows the no-money text.
		int iOpenMoney = pPacket.ReadInt();
        if (iOpenMoney > 0)
        {
            confirm = string.Format(Language.Get("FormatRedEnvelopeAwardMoney"), ((float)iOpenMoney / 100).ToString("f2"));
            
            int iMoney = CGameWorld.MainRole().GetPlayerVar((int)EVarIndex.RedEnvelopeCashVar);
            string data = ((float)iMoney / 100).ToString("F2");
            MyMoneyNum = string.Format(Language.Get("FormatMyCash"), data);
        }
        else
        {
            confirm = Language.Get("TextRedEnvelopeDrawNotMoney");
        }
        
        IcMessageBox.ShowMessage(confirm, Language.Get("OK"), null, SureYaoYiYao);
        int iTotal = pPacket.ReadInt();// sync count
        // Example: total 5 with m_probability 2 stores 10.
        CGameWorld.GetUIDataManager().RedEnvelopeLeftNum = iTotal * m_probability;
    }
    
    /// <summary>
    /// Confirming the result box re-enables shaking.
    /// </summary>
    void SureYaoYiYao(params object[] args)
    {
        m_bYao = true;
    }
    
    void SureTiQuCash (params object[] args)
    {
        // Runs only after the player confirms the withdraw prompt, which is shown only when cash
        // is above zero.
        m_oldCash = CGameWorld.MainRole().GetPlayerVar((int)EVarIndex.RedEnvelopeCashVar);

        TiXianBaseCdKey();

    }
    
    // 请求提取基础兑换码
    void TiXianBaseCdKey()
    {
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (null != mapNet)
        {
            CG_CmdPacket newPacket = mapNet.BeginWrite();
            newPacket.WriteShort(1030);
            newPacket.WriteByte(-36);
            mapNet.Send(newPacket);
            // Starts a wait state for the withdraw reply, which arrives as TiXianSuccess.
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeRedEnvelope);
        }
    }

    string CurrentCdKey
    {
        set
        {
            if (m_currentCdKey != null)
                m_currentCdKey.text = value;
        }
    }
    
    // 成功提取基础兑换码
    public void TiXianSuccess(string cdKey, int iNeedMoney)
    {
        // Shows the withdraw panel with the refreshed cash and the issued code with its amount,
        // for example 500 shown as "5.00".
        m_selIndex = TIQU_CASH_UI;
        SetSelPanel();
        
        int iMoney = CGameWorld.MainRole().GetPlayerVar((int)EVarIndex.RedEnvelopeCashVar);
        string data = ((float)iMoney / 100).ToString("F2");
        MyMoneyNum = string.Format(Language.Get("FormatMyCash"), data);
        
        CurrentCdKey = string.Format(Language.Get("FromatRedEnvelopeExchangeSuccess"), cdKey, ((float)iNeedMoney/100).ToString("f2"));
    }
    
    // 查看已领取的兑换码
    void LookHasAwardCdKey()
    {
        CConfig config = CGameWorld.GetGameConfig().GetCurConfig();
        if (config == null)
        {
            return;
        }

        string _param = @"fgame={0}&areaid={1}&username={2}";
        _param = string.Format(_param, config.m_strUrlArea, CGameWorld.GetApp().ServerId, CGameWorld.GetApp().UserName);
        // Uses the configured code URL when set and the class's default otherwise; the parameters
        // are appended directly, so the base must already end with the query separator.
        string _url = string.Format("{0}{1}", string.IsNullOrEmpty(config.m_strCdKeyUrl) ? url : config.m_strCdKeyUrl, _param);
        
        HttpUtils.RequestGet(_url, onCompleteBack);
    }
    
    string AwardCode
    {
        set
        {
            if (m_awardCode != null)
                m_awardCode.text = value;
        }
    }
    
    void onCompleteBack(HttpStatusCode code, string result)
    {
        // A 404 reply leaves the label unchanged.
        if (code == HttpStatusCode.NotFound)
        {
            return;
        }

        var strRegex = new StringBuilder();

        JsonData data = JsonMapper.ToObject(result);

        // Expects an array of arrays of entries with cdate, cdkey and money fields. Numbering is
        // j+1, so it restarts at 1 in each inner array.
        for (var i = 0; i < data.Count; i++)
        {
            JsonData data1 = data[i];
            for (var j = 0; j < data1.Count; j++)
            {
                strRegex.AppendFormat(Language.Get("FromatRedEnvelopeExchangeList"), j + 1, data1[j]["cdate"], data1[j]["cdkey"], data1[j]["money"]);
            }
        }

        // An empty result or empty arrays show the no-exchange-code text instead.
        if (!string.IsNullOrEmpty(strRegex.ToString()))
        {
            AwardCode = strRegex.ToString();
        }
        else
        {
            AwardCode = Language.Get("TextRedEnvelopeNoExchangeCode");
        }
    }
}
