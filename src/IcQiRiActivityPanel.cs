using UnityEngine;

/// <summary>
/// The seven-day activity window (gifts, spend awards, activity, sign-in); registered with
/// IcCommonUIManager while open. The sign-in tiles are the seven days (each gives the first
/// award of the sign-in table); a gift row per gift day takes that day's gift; the activity row
/// takes the activity award. What was taken comes from the main role's activity state bits.
/// </summary>
public class IcQiRiActivityPanel : MonoBehaviour
{
    /// <summary>
    /// State bit of the gift of each gift day.
    /// </summary>
    private static readonly EHuoDongStateType[] LIBAO_STATES = new EHuoDongStateType[]
    {
        EHuoDongStateType.EHuoDongState_7_LiBao_0, EHuoDongStateType.EHuoDongState_7_LiBao_1,
        EHuoDongStateType.EHuoDongState_7_LiBao_2,
    };

    [SerializeField] private IcQiRiQianDaoItem[] m_qianDaoItems = new IcQiRiQianDaoItem[7];
    [SerializeField] private GameObject[] m_libaoButtons = new GameObject[3];
    [SerializeField] private UILabel[] m_libaoLabels = new UILabel[3];
    [SerializeField] private GameObject m_huoYueButton;
    [SerializeField] private UILabel m_huoYueLabel;
    [SerializeField] private UILabel m_consumeLabel;
    [SerializeField] private GameObject m_closeButton;

    void Awake()
    {
        IcCommonUIManager.Instance.QiRiActivityManage = this;
        for (int i = 0; i < m_libaoButtons.Length; i++)
        {
            if (m_libaoButtons[i] != null)
            {
                UIEventListener.Get(m_libaoButtons[i], i).onClickIndex = OnClickLiBao;
            }
        }
        if (m_huoYueButton != null)
        {
            UIEventListener.Get(m_huoYueButton).onClick = OnClickHuoYue;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    void Start()
    {
        UpdateQianDaoItems();
        UpdateLiBaoRows();
        UpdateHuoYue();
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.QiRiActivityManage == this)
        {
            IcCommonUIManager.Instance.QiRiActivityManage = null;
        }
    }

    /// <summary>
    /// The spend award iIndex was received.
    /// </summary>
    public void UpdateConsumeAward(int iIndex)
    {
        if (m_consumeLabel != null)
        {
            m_consumeLabel.text = string.Format("{0} {1}", Language.Get("Award_Already"), iIndex + 1);
        }
    }

    /// <summary>
    /// The gift of day iId was received: the gift rows show it taken.
    /// </summary>
    public void UpdateLiBaoUI(int iId)
    {
        UpdateLiBaoRows();
    }

    /// <summary>
    /// The activity row: taken, or how many activity days are done.
    /// </summary>
    public void UpdateHuoYue()
    {
        if (m_huoYueLabel == null)
        {
            return;
        }
        IcPlayer pPlayer = CGameWorld.MainRole();
        if (pPlayer.IsHuoDongState(EHuoDongStateType.EHuoDongState_7_HuoYue_Get))
        {
            m_huoYueLabel.text = Language.Get("Award_Already");
            return;
        }
        int iNum = 0;
        for (int i = 0; i < 7; i++)
        {
            if (pPlayer.IsHuoDongState((EHuoDongStateType)(1 << (6 + i))))
            {
                iNum++;
            }
        }
        m_huoYueLabel.text = string.Format("{0}/7", iNum);
    }

    /// <summary>
    /// A sign-in award was received: bLogin for the login sign-in, else the cumulative one.
    /// </summary>
    public void UpdateQianDao(bool bLogin, int iAwardId)
    {
        UpdateQianDaoItems();
    }

    private void UpdateQianDaoItems()
    {
        CItemManager pItems = CGameWorld.GetItemManager();
        stItemInfo pAward = pItems.m_qiriQianDaoDay.Count > 0 ? pItems.m_qiriQianDaoDay[0] : null;
        for (int i = 0; i < m_qianDaoItems.Length; i++)
        {
            if (m_qianDaoItems[i] == null || pAward == null)
            {
                continue;
            }
            bool bFinished = CGameWorld.MainRole().IsHuoDongState((EHuoDongStateType)((int)EHuoDongStateType.EHuoDongState_7_QianDao_Day_0 << i));
            m_qianDaoItems[i].UpdateInfo(i, pAward, bFinished);
        }
    }

    /// <summary>
    /// Each gift row: its price in diamonds, or taken.
    /// </summary>
    private void UpdateLiBaoRows()
    {
        for (int i = 0; i < m_libaoLabels.Length && i < LIBAO_STATES.Length; i++)
        {
            if (m_libaoLabels[i] == null)
            {
                continue;
            }
            stQiRiLiBao pGift = CGameWorld.GetItemManager().GetQiRiLiBao(i);
            if (CGameWorld.MainRole().IsHuoDongState(LIBAO_STATES[i]))
            {
                m_libaoLabels[i].text = Language.Get("Award_Already");
            }
            else if (pGift != null)
            {
                m_libaoLabels[i].text = string.Format("{0} {1}", pGift.m_iNeedGem, Language.Get("VIP_MONEY"));
            }
        }
    }

    private void OnClickLiBao(GameObject go, int iIndex)
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }
        if (iIndex < LIBAO_STATES.Length && CGameWorld.MainRole().IsHuoDongState(LIBAO_STATES[iIndex]))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_IsAlreadyGet);
            return;
        }
        CGameWorld.MainRole().SendGetQiRiLiBao(iIndex);
    }

    private void OnClickHuoYue(GameObject go)
    {
        if (!CGameWorld.MainRole().CanGetQiRiHuoYue())
        {
            IcMessageQueue.PushMessage(Language.Get("TextNoOpen"));
            return;
        }
        CGameWorld.MainRole().SendGetQiRiHuoYue();
    }

    private void OnClickClose(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("QiRiActivity");
    }
}
