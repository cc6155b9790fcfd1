using UnityEngine;

/// <summary>
/// One row of the growth plan: the diamonds given at a spend step. The top row shows the sum
/// of all steps instead.
/// </summary>
public class IcGrowthPlanAwardItem : MonoBehaviour
{
    [SerializeField] private UILabel m_diamond;
    [SerializeField] private UILabel m_level;
    [SerializeField] private GameObject m_buttonGo;
    [SerializeField] private UIButton m_button;
    [SerializeField] private GameObject m_finish;

    private int m_iIndex = -1;

    void Awake()
    {
        if (m_buttonGo != null)
        {
            UIEventListener.Get(m_buttonGo).onClick = OnClickGetAward;
        }
    }

    /// <summary>
    /// Top row: the diamonds of the whole plan.
    /// </summary>
    public void SumDiamont(int iSum)
    {
        if (m_diamond != null)
        {
            m_diamond.text = iSum.ToString();
        }
    }

    /// <summary>
    /// Shows step iIndex of the plan and whether it can be received.
    /// </summary>
    public void UpdateData(int iIndex)
    {
        m_iIndex = iIndex;
        stConsumeAwardData pData = CGameWorld.GetItemManager().GetGrowthPlanData(iIndex);
        if (pData == null)
        {
            return;
        }
        // A step: the level needed (first id), then the award kind and the diamonds.
        if (m_level != null)
        {
            m_level.text = string.Format(Language.Get("LvlFormat"), pData.iAwardId[0]);
        }
        if (m_diamond != null)
        {
            m_diamond.text = pData.iNeedConsumeVipMoney.ToString();
        }
        bool bReceived = IsReceived();
        if (m_finish != null)
        {
            m_finish.SetActive(bReceived);
        }
        if (m_buttonGo != null)
        {
            m_buttonGo.SetActive(!bReceived);
        }
        if (m_button != null)
        {
            m_button.isEnabled = !bReceived && CanReceive(pData);
        }
    }

    /// <summary>
    /// The step was received: the row is shown again in its new state.
    /// </summary>
    public void UpdateOnReceive()
    {
        UpdateData(m_iIndex);
    }

    private bool IsReceived()
    {
        return CGameWorld.MainRole().IsPlayerVar((int)EVarIndex.GrowthPlanVar, 1 << m_iIndex);
    }

    /// <summary>
    /// The plan was bought (its variable set) and the level of the step is reached.
    /// </summary>
    private bool CanReceive(stConsumeAwardData pData)
    {
        return CGameWorld.MainRole().GetPlayerVar((int)EVarIndex.GrowthPlanVar) >= 1
            && CGameWorld.MainRole().GetLevel() >= pData.iAwardId[0];
    }

    private void OnClickGetAward(GameObject go)
    {
        stConsumeAwardData pData = CGameWorld.GetItemManager().GetGrowthPlanData(m_iIndex);
        if (pData == null || IsReceived())
        {
            return;
        }
        if (!CanReceive(pData))
        {
            IcMessageQueue.PushMessage(Language.Get("GrowthPlanTip"));
            return;
        }
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((int)EAppMsgType.EAppMsgType_OperationActivity);
                packet.WriteByte((int)SelfOperatCmdType.SOT_GrowthPlan);
                packet.WriteByte((byte)m_iIndex);
                if (net.Send(packet))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGrowthPlanAward);
                }
            }
        }
    }
}
