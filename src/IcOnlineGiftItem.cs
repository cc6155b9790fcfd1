/*
 * Shows one online-time gift row and lets the player claim it. UpdateData stores the row's index
 * and rebuilds the award slots from the gift table. It then sets the countdown, the claim button
 * and the received mark by comparing that index with IcOpActivityData.onlineGiftIndex. A click is
 * checked against the same shared state, the gift's readiness and free bag space before a claim
 * packet goes out on the map connection and a wait starts.
 */
using UnityEngine;

/// <summary>
/// One online-time gift of the operations activity: its rewards and the time still to wait.
/// </summary>
public class IcOnlineGiftItem : MonoBehaviour
{
    [SerializeField] private GameObject m_items;
    [SerializeField] private GameObject m_templateSlot;
    [SerializeField] private UILabel m_time;
    [SerializeField] private GameObject m_buttonGo;
    [SerializeField] private GameObject m_finish;

    /// <summary>
    /// Stays -1 until UpdateData runs; the click handler and UpdateOnReceive both reuse it.
    /// </summary>
    private int m_iIndex = -1;

    void Awake()
    {
        if (m_buttonGo != null)
        {
            UIEventListener.Get(m_buttonGo).onClick = OnClickGetAward;
        }
    }

    public void UpdateData(int iIndex)
    {
        m_iIndex = iIndex;
        stOnlineGift pGift = CGameWorld.GetItemManager().GetOnlineGift(iIndex);
        if (pGift == null)
        {
            // Without table data the row keeps whatever it showed before.
            return;
        }

        if (m_items != null && m_templateSlot != null)
        {
            // Slots are rebuilt from the template on every call, so old awards never pile up.
            CUtil.DeleteAllChildren(m_items);
            int iShown = 0;
            for (int i = 0; i < GameDefine.MAX_ONLINE_GIFT_AWARD; i++)
            {
                GameObject goSlot = CUtil.AddChild(m_items, m_templateSlot);
                IcSlot pSlot = goSlot != null ? goSlot.GetComponent<IcSlot>() : null;
                if (pSlot == null)
                {
                    continue;
                }
                if (pSlot.SetAwardSlot((EAwardType)pGift.iAwardId[i], pGift.iAwardNum[i], true))
                {
                    // Only awards the slot accepts take a place, 150 apart starting at x 100, so
                    // the third shown award sits at 400 even if an earlier award was hidden.
                    goSlot.transform.localPosition = new Vector3(100 + iShown * 150, 0, 0);
                    iShown++;
                }
                else
                {
                    goSlot.SetActive(false);
                }
            }
        }

        // Gifts before the one waited for were received; later ones wait their turn.
        bool bReceived = iIndex < IcOpActivityData.onlineGiftIndex;
        bool bCurrent = iIndex == IcOpActivityData.onlineGiftIndex;
        // Only the current gift counts down. A gift needing 600 seconds, started at server time
        // 1000, with the server now at 1450, has 150 left; other gifts show their full time.
        int iLeft = bCurrent ? pGift.iNeedTime - (CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime) : pGift.iNeedTime;
        if (m_time != null)
        {
            if (bReceived)
            {
                m_time.text = string.Empty;
            }
            else if (bCurrent && iLeft <= 0)
            {
                m_time.text = Language.Get("OnlineGift_Ready");
            }
            else
            {
                iLeft = Mathf.Max(0, iLeft);
                // Shown as minutes and seconds, so 150 becomes 02:30.
                m_time.text = string.Format("{0:D2}:{1:D2}", iLeft / 60, iLeft % 60);
            }
        }
        if (m_buttonGo != null)
        {
            // The button shows on the current gift even before it is ready, because the click
            // checks readiness itself.
            m_buttonGo.SetActive(bCurrent);
        }
        if (m_finish != null)
        {
            m_finish.SetActive(bReceived);
        }
    }

    /// <summary>
    /// The gift was received: the row is shown again in its new state.
    /// </summary>
    public void UpdateOnReceive()
    {
        UpdateData(m_iIndex);
    }

    private void OnClickGetAward(GameObject go)
    {
        if (m_iIndex != IcOpActivityData.onlineGiftIndex)
        {
            return;
        }
        if (!IcOpActivityData.HasOnlineGift())
        {
            IcMessageQueue.PushMessage(Language.Get("OnlineGift_NotYet"));
            return;
        }
        stOnlineGift pGift = CGameWorld.GetItemManager().GetOnlineGift(m_iIndex);
        // Only item awards need bag space; with no gift data the count is 0 and the bag check
        // passes.
        int iItems = pGift != null ? CItemDefine.GetAwardTypeCount(pGift.iAwardId, pGift.iAwardNum, (int)EAwardType.EAT_Item) : 0;
        if (CGameWorld.MainRole().GetEmptyItemCount() < iItems)
        {
            IcMessageQueue.PushMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag));
            return;
        }
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((int)EAppMsgType.EAppMsgType_OperationActivity);
                packet.WriteByte((int)SelfOperatCmdType.SOT_OnlineGift);
                // Packet: operation activity message type (short), online gift sub command (byte),
                // gift index (byte).
                packet.WriteByte((byte)m_iIndex);
                if (net.Send(packet))
                {
                    // The wait starts only when Send reports success.
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeOnlineGift);
                }
            }
        }
    }
}
