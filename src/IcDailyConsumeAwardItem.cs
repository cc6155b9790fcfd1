/*
 * Drives one tier row of the daily consumption reward, keyed by giftIndex. Progress is player
 * variable 14 compared with the tier's required amount, and the claimed flag is bit giftIndex of
 * player variable 5. UpdateData draws the required amount as digits, builds up to three award
 * slots and calls CheckAwardOK. A click, wired in Awake, checks the claimed flag, progress and
 * free bag space before sending a claim packet. UpdateOnReceive refreshes the button state
 * afterwards.
 */
using UnityEngine;

public class IcDailyConsumeAwardItem : MonoBehaviour
{
    [SerializeField]
    UISprite[] m_consumes;
    [SerializeField]
    UISprite m_vipMoney;
    [SerializeField]
    GameObject m_buttonGo;
    [SerializeField]
    UIButton m_button;
    [SerializeField]
    GameObject m_templateSlot;
    [SerializeField]
    GameObject m_items;
    [SerializeField]
    UISprite m_finish;

    public int giftIndex
    {
        get;
        set;
    }

    void Awake()
    {
        if(m_buttonGo != null) 
        {
            UIEventListener.Get(m_buttonGo).onClick = OnClickGetAward;
        }
    }

    int GetTodayAccumConsume()
    {
        return CGameWorld.MainRole().GetPlayerVar(14);
    }

    bool HasGotAward()
    {
        // giftIndex 3 tests mask 1 << 3 = 8 in player variable 5.
        return CGameWorld.MainRole().IsPlayerVar(5, (1 << giftIndex));
    }

    void OnClickGetAward(GameObject go)
    {
        if(HasGotAward())
        {
            IcMessageQueue.PushMessage(Language.Get("DailyConsumeAward_HasGot"));
            return;
        }

        stConsumeAwardData consumeData = CGameWorld.GetItemManager().GetDayConsumeData(giftIndex);
        if(null != consumeData)
        {
            int todayConsume = GetTodayAccumConsume();

            // Not enough consumed yet: the message shows current and required amounts and nothing
            // is sent.
            if(todayConsume < consumeData.iNeedConsumeVipMoney)
            {
                if(todayConsume < consumeData.iNeedConsumeVipMoney)
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("DailyConsumeAward_Limit"), todayConsume, consumeData.iNeedConsumeVipMoney));
                }

                return;
            }

            // Needs as many empty bag slots as the tier has item-type awards, or a full-bag notice
            // is shown instead of sending.
            int emptyItemSlotSize = consumeData.GetItemTypeCount((int)EAwardType.EAT_Item);

            if(CGameWorld.MainRole().GetEmptyItemCount() < emptyItemSlotSize)
            {
                if(IcCommonUIManager.Instance.TextEffectUIManage != null)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(
                        Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag),
                        "opActivity",
                        EMaterialDefault.EMD_Back);
                }

                return;
            }

            SendGetAward();
        }
    }

    void SendGetAward()
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if(net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if(packet != null)
            {
                // Packet layout: short message type, byte sub-command, byte tier index; the
                // consume wait starts only if Send succeeds.
                packet.WriteShort((int)EAppMsgType.EAppMsgType_OperationActivity);
                packet.WriteByte((int)SelfOperatCmdType.SOT_DayConsume);
                packet.WriteByte((byte)giftIndex);
            }
			
			if(net.Send(packet))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDailyConsume); 
			}
        }
    }

    public void UpdateOnReceive()
    {
        CheckAwardOK(giftIndex);
    }

    void SetConsumeNum(int accum, int index, UISprite sprite, ref Vector3 pos)
    {
        if(sprite != null)
        {
            int beenVal = (int)System.Math.Pow(10, index);
            // There is no units-place case for zero here, so an accum of 0 draws no digits at all.
            if((int)accum >= beenVal)
            {
                sprite.cachedTransform.localPosition = pos;
                sprite.enabled = true;

                int val = accum % (beenVal * 10) / beenVal;

                sprite.spriteName = string.Format("vip_{0}", val);

                pos.x += 15f;
            }
            else
            {
                sprite.enabled = false;
            }
        }
    }

    // accum = 0 -> 10w
    void SetVipMoney(int accum)
    {
        // Amounts of 100000 or more return early and leave every sprite where it was, since only
        // five places exist. Digits start at the row origin: for 2500 they land at x 0, 15, 30,
        // 45, and the currency sprite at (75, 5).
        if(accum >= 100000)
        {
            return;
        }

        Vector3 pos = Vector3.zero;
        
        for(int i = 4; i >= 0; i--)
        {
            if(m_consumes != null && m_consumes.Length > i)
            {
                SetConsumeNum(accum, i, m_consumes[i], ref pos);
            }
        }

        pos.x += 15f;
        pos.y += 5f;

        if(m_vipMoney != null) 
        {
            m_vipMoney.cachedTransform.localPosition = pos;
        }
    }

    public void UpdateData(int index)
    {
        giftIndex = index;

        stConsumeAwardData consumeData = CGameWorld.GetItemManager().GetDayConsumeData(index);
        
        if(consumeData != null)
        {
            int awardId = 0;
            int awardNum = 0;
            int slotOffset = 0;
            GameObject goSlot = null;
            IcSlot uiSlot = null;

            CUtil.DeleteAllChildren(m_items);

            int needConsume = consumeData.iNeedConsumeVipMoney;
            SetVipMoney(needConsume);
            
            for(int j = 0; j < 3; j++)
            {
                awardId = consumeData.iAwardId[j];
                awardNum = consumeData.iAwardNum[j];

                // A slot whose award fails is hidden and reused by the next entry; only successes
                // advance slotOffset, so visible slots sit 150 apart from x 100.
                if(goSlot == null || goSlot.activeSelf)
                {
                    goSlot = CUtil.AddChild(m_items, m_templateSlot);
                    if(null != goSlot)
                    {
                        goSlot.transform.localPosition = new Vector3(100 + slotOffset * 150, -78, 0);
                        uiSlot = goSlot.GetComponent<IcSlot>();
                    }
                }
                uiSlot.SetFont(20, UILabel.Effect.Outline);

                if(uiSlot.SetAwardSlot((EAwardType)awardId, awardNum, true) == true)
                {
                    goSlot.SetActive(true);
                    slotOffset++;
                }
                else
                {
                    goSlot.SetActive(false);
                }
            } 
            
            CheckAwardOK(index);
        }
    }

    void CheckAwardOK(int index)
    {
        // A claimed tier hides the button and shows the finished mark.
        if(HasGotAward())
        {
            if(m_buttonGo != null) m_buttonGo.SetActive(false);
            if(m_finish != null) m_finish.enabled = true;

            return;
        }

        stConsumeAwardData consumeData = CGameWorld.GetItemManager().GetDayConsumeData(index);
        if(consumeData != null)
        {
            bool canGive = false;

            int todayConsume = GetTodayAccumConsume();
            if(todayConsume >= consumeData.iNeedConsumeVipMoney)
            {
                canGive = true;
            }

            if(m_buttonGo != null)
            {
                // An unclaimed row always shows the button, disabled until today's consumption
                // reaches the tier amount; there is no to-do mark here.
                m_buttonGo.SetActive(true);
                if(m_button != null)
                {
                    m_button.isEnabled = canGive;
                }
            }

            if(m_finish != null) m_finish.enabled = false;
        }
    }
}
