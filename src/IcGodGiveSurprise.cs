/*
 * Drives a spin-the-wheel event panel. The player asks the server for a draw, the reply picks a
 * slot, and a coroutine spins the fan sprite to that slot; a second request then claims the
 * diamond reward. OnSelectState loads the event end time, draw state, cost and reward into fields
 * and statics, and ShowWheelItems then enables or disables the draw and claim buttons from them.
 * Update ticks a local clock once per regulator interval to refresh the diamond count and the
 * countdown label. Awake publishes the instance through a static property, which is cleared again
 * on destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcGodGiveSurprise : MonoBehaviour
{
    /// <summary>
    /// Number of slots on the wheel; each spin step turns the fan by 360 / 10 = 36 degrees.
    /// </summary>
    private const int COUNT_PER_CERCLE = 10;

    [SerializeField] private UIButton m_chouQuBtn;

    [SerializeField] private UISprite m_fan;

    [SerializeField] private GameObject m_itemRoot;

    [SerializeField] private UILabel m_chouquTip;

    [SerializeField] private UIButton m_getDiamond;

    [SerializeField] private UIButton m_goCharge;

    [SerializeField] private GameObject m_Close;

    [SerializeField] private UIButton m_goChargeBtn;  //去充值

    [SerializeField] private UILabel m_gemlbl;

    [SerializeField] private UILabel m_timeRemaining; //剩余可领取时间 

   
    private List<stGodSurprise> m_itemList;

    private int m_startIndex;

    /// <summary>
    /// Last diamond count written to the label; it stays -1 until the first UpdateGem.
    /// </summary>
    private int gemNum = -1;

    private int m_allTime; //总时间

    /// <summary>
    /// Holds a running clock value rather than a duration. It is seeded from the server time when
    /// the component is created and advanced by one per regulator tick, so m_allTime minus it
    /// counts down.
    /// </summary>
    private int m_leftTime = CGameWorld.GetApp().serverTime; //剩余时间

    private IcRegulator m_regulator; //时间更新频率

    //-1未抽奖进入活动 1已执行过抽奖但是时间已到 0已执行过抽奖但是时间未到
    public static int godSurpriseState;

    /// <summary>
    /// Cost and reward of the current draw result, written by OnSelectState and by the end of a
    /// spin. GetDiamond pays out their difference.
    /// </summary>
    public static int needDiamond;

    public static int getDiamond;

    private bool isPlaying;

    void Awake()
    {
        m_IcGodGiveSurprise = this;
        m_itemList = CGameWorld.GetItemManager().m_GodGiveSurpriseList;
    }

    private string GemNum
    {
        set { if (m_gemlbl != null) { m_gemlbl.text = value; } }
    }

    private string TimeRemaining
    {
        set { if (m_timeRemaining != null) { m_timeRemaining.text = value; } }
    }

    public static IcGodGiveSurprise m_IcGodGiveSurprise {get;set;}

    protected void Start()
    {
        m_regulator = new IcRegulator(1f);
        if (m_chouQuBtn != null)
        {
            UIEventListener.Get(m_chouQuBtn.gameObject).onClick = SendPlayFortune;
        }
        if (m_Close != null)
        {
            UIEventListener.Get(m_Close).onClick = TriggerCloseButton;
        }

        if (m_getDiamond != null)
        {
            UIEventListener.Get(m_getDiamond.gameObject).onClick = TriggerGetDiamondButton;
        }

        if (m_goCharge != null)
        {
            UIEventListener.Get(m_goCharge.gameObject).onClick = TriggergoChargeButton;
        }

        if (m_goChargeBtn != null)
        {
            UIEventListener.Get(m_goChargeBtn.gameObject).onClick = TriggergoChargeButton;
        }

        m_chouquTip.text = Language.Get("Text_CHouQuTip");

        // Resets the stored value for this key to 0 every time the panel starts.
        PlayerPrefs.SetInt("godGiveKey", 0);
    }

    protected void OnEnable()
    {
        CGameWorld.GetItemManager().LookStateGodGiveSurprise();
    }

    protected void OnDestory()
    {
        m_IcGodGiveSurprise = null;
        CGameWorld.GetItemManager().LookStateGodGiveSurprise();
    }

    /// <summary>
    /// Unity calls OnDestroy, which forwards to OnDestory; that clears the static instance and asks
    /// the item manager to query the event state.
    /// </summary>
    private void OnDestroy()
    {
        OnDestory();
    }

    /// <summary>
    /// m_regulator is created in Start, so nothing ticks before then. Each ready tick advances the
    /// clock and refreshes both labels.
    /// </summary>
    protected void Update()
    {
        if (m_regulator != null && m_regulator.IsReady())
        {
            m_leftTime ++;
            UpdateGem();
            SetLeftTime();
        }
    }

    private void SetLeftTime()
    {
        // Writes only while an end time is known and has not yet passed. Once the difference goes
        // negative, the label keeps its last text.
        if (m_allTime > 0 && m_allTime - m_leftTime >= 0)
        {
            TimeRemaining = string.Format(Language.Get("Text_TimeRemaining"), CUtil.GetFromTimeNum((m_allTime - m_leftTime), false));
        }
    }

    void TriggerCloseButton(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("godgivesurprise");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    void TriggergoChargeButton(GameObject go)
    {
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("chargepanel", EWindowOpenType.EWT_None, false);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
    }

    void TriggerGetDiamondButton(GameObject go)
    {
        // Claiming is refused locally until the player holds at least needDiamond diamonds.
        if (gemNum < needDiamond)
        {
            IcMessageQueue.PushMessage(Language.Get("Text_UnGetDiamond"));
            return;
        }

        CNet net = CGameWorld.GetApp().MapNet;

        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                // Uses the same command code as SendPlayFortune but a different sub-byte, then
                // starts the god-give wait state.
                packet.WriteShort(1030);
                packet.WriteByte((sbyte)(-83));
            }
            net.Send(packet);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGodGive);
        }        
    }

    private void UpdateGem()
    {
        int currV = CGameWorld.MainRole().GetVipMoney();
        if (gemNum != currV)
        {
            GemNum = currV.ToString();
            gemNum = currV;
        }
    }

    public void ShowWheelItems()
    {
        UpdateGem();

        // True while the event end time has not passed by server time.
        bool state = m_allTime - CGameWorld.GetApp().serverTime >= 0;

        if (!state)
        {
            UIButton btn = m_chouQuBtn.GetComponent<UIButton>();
            if (btn != null)
            {
                btn.isEnabled = false;
            }
            m_chouquTip.text = string.Format(Language.Get("Text_GetZuanLbl"),needDiamond,getDiamond);
            m_getDiamond.isEnabled = false;
           
        }
        else
        {
            // If the player has already drawn, another draw is blocked and the cost and reward are
            // shown. Otherwise the claim button stays off until a spin finishes.
            if (godSurpriseState > 0)
            {
                UIButton btn = m_chouQuBtn.GetComponent<UIButton>();
                if (btn != null)
                {
                    btn.isEnabled = false;
                }
                m_chouquTip.text = string.Format(Language.Get("Text_GetZuanLbl"),needDiamond,getDiamond);
            }
            else
            {
                m_getDiamond.isEnabled = false;
            }
        }
    }

    IEnumerator RotateCoroutine(int targetIndex, int round)
    {
        if (m_chouQuBtn == null || m_fan == null)
        {
            yield break;
        }
        
        UIButton button = m_chouQuBtn.GetComponent<UIButton>();
        if (button != null)
        {
            button.isEnabled = false;
        }

        Vector3 startPos = m_fan.cachedTransform.localPosition;
        Vector3 btnLocal = m_chouQuBtn.transform.localPosition;
        Vector3 btnWorld = m_chouQuBtn.transform.position;

        Vector3 dir = startPos - btnLocal;

        int offset = 0;
        // Counts the slots to travel in the spin direction, wrapped to 0..9. From slot 7 to slot 2
        // with round 5, the difference -5 becomes 5, so count is 5 * 10 + 5 = 55 steps.
        int interval = round>0 ? (targetIndex - m_startIndex) : (m_startIndex - targetIndex);

        if (interval < 0)
            interval += COUNT_PER_CERCLE;

        // Stored before spinning so the next spin measures from where this one stops.
        m_startIndex = targetIndex;

        int count = Mathf.Abs(round) * COUNT_PER_CERCLE + interval;  //总共需要旋转的数量

        float wait = 0;

        isPlaying = true;
        // Each step turns the fan one slot about the button's world position.
        float angle = round > 0 ? -360f / COUNT_PER_CERCLE : 360f / COUNT_PER_CERCLE;
        while (offset < count)
        {
            m_fan.cachedTransform.RotateAround(btnWorld, Vector3.forward, angle);

            // Step delays: the first 11 steps speed up from 0.1 to 0.02 seconds, the last 20 slow
            // from 0.02 to 0.21 seconds (remain 20 down to 1), and the rest run at 0.02. When a
            // short spin makes the two ranges overlap, the start ramp wins.
            if (offset < 11)
            {
                wait = 0.1f - 0.008f * offset;
            }
            else if (count - offset < 21)
            {
                int remain = count-offset;
                wait = 0.02f + (20-remain)*0.01f;
            }
            else
            {
                wait = 0.02f;
            }

            IcCommonUIManager.Instance.PlaySingleSound(IcAudioData.Query("FortuneWheel"), 1.0f, false, eAudioType.SoundUI);
            
            yield return new WaitForSeconds(wait);
            offset++;
        }

        // After the last step, a valid slot's giveCount and getCount become the current cost and
        // reward, and the claim button is enabled.
        if (m_itemList != null && targetIndex >= 0 && targetIndex < m_itemList.Count)
        {
            stGodSurprise pData = m_itemList[targetIndex];

            if (pData != null)
            {
                string temp = Language.Get("Text_GetZuanLbl");
                string tip = string.Format(Language.Get("Text_GetZuanLbl"), pData.giveCount,pData.getCount);
                IcMessageBox.PushMessage(tip);
                m_chouquTip.text = tip;
                m_getDiamond.isEnabled = true;

                needDiamond = pData.giveCount;
                getDiamond = pData.getCount;

                IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("FortuneAward"), 1.0f, false, eAudioType.SoundUI);
            }
        }

        isPlaying = false;
    }

    /// <summary>
    /// 点击抽取按钮
    /// </summary>
    public void SendPlayFortune(GameObject go)
    {
        CNet net = CGameWorld.GetApp().MapNet;

        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(1030);
                packet.WriteByte((sbyte)(-82));
            }
            net.Send(packet);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGodGive);
        }
    }

    //服务器返回
    public void OnReceivePlayFortuneResult(CG_CmdPacket pPacket)
    {
        // An index of -1 means no draw was granted and disables the draw button. Any index below
        // the list size starts a five-round spin to that slot.
        sbyte idx = pPacket.ReadSByte();
        if (idx != -1)
        {
            if (m_itemList.Count > idx)
            {
                StartCoroutine(RotateCoroutine(idx, 5));
            }
        }
        else
        {
            m_chouQuBtn.isEnabled = false;
        }
    }

    //获取状态
    public void OnSelectState(CG_CmdPacket pPacket)
    {
        // Fields must be read in the server's order: end time, state byte, cost, reward.
        m_allTime = pPacket.ReadInt();
        godSurpriseState = pPacket.ReadByte();
        needDiamond = pPacket.ReadInt();
        getDiamond = pPacket.ReadInt();
        ShowWheelItems();
    }

    /// <summary>
    ///角色领取
    /// </summary>
    public void GetDiamond(CG_CmdPacket pPacket)
    {
        EToClientMsg state = (EToClientMsg)pPacket.ReadSByte();
        if (state == EToClientMsg.Msg_Succes)
        {
            // On success, one award entry shows the net gain; for example, cost 100 and reward 150
            // give 50. The claim button is then disabled.
            IcGetAward mGetAward = IcGetAward.CreateInstance();
			
            if (mGetAward != null)
            {
                for (int i = 0; i < 1; i++)
                {
                    mGetAward.SetAward(i, 4, getDiamond - needDiamond);
                }
				
                mGetAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);

                m_getDiamond.isEnabled = false;

                IcDynamicMenu.overdueTime = 0;
            }
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("Got"));
        }
    }

}
