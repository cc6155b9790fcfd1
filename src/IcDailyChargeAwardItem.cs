/*
 * Drives one tier row of the daily charge reward. Tier 0 is earned when today's charge reaches the
 * tier amount, and each later tier n when the accum value from GetDailyChargeVars reaches n + 1.
 * UpdateData draws the remaining amount for tier 0, or the tier number and its amount for later
 * tiers, then builds up to three award slots. CheckAwardOK reads the claimed bitmask and sets the
 * button, finished and to-do marks. A click, wired in Awake, repeats the claimed, progress and
 * bag-space checks before sending a claim packet.
 */
using UnityEngine;

public class IcDailyChargeAwardItem : MonoBehaviour
{
    [SerializeField]
    UISprite[] m_charges;
    [SerializeField]
    UISprite m_label0;
    [SerializeField]
    UISprite m_label1;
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
    [SerializeField]
    UISprite m_todo;
	[SerializeField]
	UISprite[] m_accum;
	[SerializeField]
	Transform m_dynamicRoot;

    public int awardIndex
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
	
	int GetTodayAccumCharge()
	{
		IcPlayer mainRole = CGameWorld.MainRole();
		return mainRole.GetDailyChargeNum();
	}

	//是否领取过该档位奖励
	bool HasGotAward()
	{
		IcPlayer mainRole = CGameWorld.MainRole();
		int state = mainRole.GetDailyChargeState();
		return ((state & (1 << awardIndex)) != 0);
	}

    void OnClickGetAward(GameObject go)
    {
		int accum, charge, state;

		IcPlayer mainRole = CGameWorld.MainRole();
		mainRole.GetDailyChargeVars(out accum, out charge, out state);

		// Bit awardIndex of state is the claimed flag; tier 1 tests mask 2.
		if((state & (1 << awardIndex)) != 0)
        {
            IcMessageQueue.PushMessage(Language.Get("DailyConsumeAward_HasGot"));
            return;
        }

		// Later tiers need accum of at least index + 1, so tier 2 needs 3; an unmet tier returns
		// without a message.
		if(accum < (awardIndex + 1))
		{
			return;
		}

        stConsumeAwardData consumeData = CGameWorld.GetItemManager().GetDailyChargeData(awardIndex);
        if(null != consumeData)
        {
			// Only tier 0 is held to today's charge; the limit message shows the current and
			// required amounts.
			if(awardIndex == 0 && charge < consumeData.iNeedConsumeVipMoney)
            {
				if(charge < consumeData.iNeedConsumeVipMoney)
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("DailyConsumeAward_Limit"), charge, consumeData.iNeedConsumeVipMoney));
                }

                return;
            }

            // Needs as many empty bag slots as the tier has item-type awards; otherwise a full-bag
            // notice is shown and nothing is sent.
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
                // Packet layout: short message type, byte sub-command, byte tier index; the wait
                // starts only when Send reports success.
                packet.WriteShort((int)EAppMsgType.EAppMsgType_OperationActivity);
                packet.WriteByte((int)SelfOperatCmdType.SOT_DailyCharge);
                packet.WriteByte((byte)awardIndex);
            }
			
			if(net.Send(packet))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDailyCharge); 
			}
        }
    }

    public void UpdateOnReceive()
    {
        CheckAwardOK(awardIndex);
    }

    void SetChargeNum(int accum, int index, UISprite sprite, ref Vector3 pos)
    {
        if(sprite != null)
        {
            int beenVal = (int)System.Math.Pow(10, index);
            // Draws place index of accum when accum reaches 10^index, or a lone 0 for zero, then
            // moves pos.x 15 right; for 180 places 2, 1, 0 give 1, 8, 0.
            if((int)accum >= beenVal || (accum == 0 && index == 0))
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

    void SetNeedCharge(int accum)
    {
        Vector3 pos = Vector3.zero;
        
        if(m_label0 != null)
        {
            pos = m_label0.cachedTransform.localPosition;
            pos.x -= 15f;
        }
        
        // Tier 0 digits use m_charges for places 4 down to 0, starting 15 left of the title, so
        // amounts up to 99999 fit; the trailing label sits 12 after the last digit.
        for(int i = 4; i >= 0; i--)
        {
            if(m_charges != null && m_charges.Length > i)
            {
                SetChargeNum(accum, i, m_charges[i], ref pos);
            }
        }

        pos.x += 12f;

        if(m_label1 != null) 
        {
            m_label1.cachedTransform.localPosition = pos;
        }
    }

	void SetNeedDailyCharge(int accum)
	{
		Vector3 pos = Vector3.zero;
		
		if(m_label0 != null)
		{
			pos = m_label0.cachedTransform.localPosition;
			pos.x -= 10f;
		}
		
		// Later tiers draw their amount with m_accum, starting 10 left of the title, and move
		// m_dynamicRoot to where the last digit ends instead of placing a label.
		for(int i = 4; i >= 0; i--)
		{
			if(m_accum != null && m_accum.Length > i)
			{
				SetChargeNum(accum, i, m_accum[i], ref pos);
			}
		}
		
		if(m_dynamicRoot != null) 
		{
			m_dynamicRoot.localPosition = pos;
		}
	}



    public void UpdateData(int index)
    {
        awardIndex = index;

        stConsumeAwardData consumeData = CGameWorld.GetItemManager().GetDailyChargeData(index);
        
        if(consumeData != null)
        {
            int awardId = 0;
            int awardNum = 0;
            int slotOffset = 0;
            GameObject goSlot = null;
            IcSlot uiSlot = null;

            CUtil.DeleteAllChildren(m_items);

			if(index == 0)
			{
				// Tier 0 shows what is still to charge today, clamped at zero: a 500 tier with 320
				// charged shows 180, with 600 charged shows 0.
				int todayCharge = Mathf.Max(0, consumeData.iNeedConsumeVipMoney - CGameWorld.MainRole().GetDailyChargeNum());
				SetNeedCharge(todayCharge);
			}
			else
			{
				// Later tiers reuse the first m_charges sprite to show the tier number index + 1
				// as a digit sprite, so tier 2 shows vip_3.
				if(m_charges != null && m_charges[0] != null)
				{
					m_charges[0].spriteName = string.Format("vip_{0}",index+1);
					SetNeedDailyCharge(consumeData.iNeedConsumeVipMoney);
				}
			}
            
            // A failed award hides its slot, which the next entry reuses, and only successes
            // advance slotOffset, keeping visible slots packed from x 100 in steps of 150.
            for(int j = 0; j < 3; j++)
            {
                awardId = consumeData.iAwardId[j];
                awardNum = consumeData.iAwardNum[j];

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
		int accum, charge, state;
		
		IcPlayer mainRole = CGameWorld.MainRole();
		mainRole.GetDailyChargeVars(out accum, out charge, out state);

		// A claimed tier shows only the finished mark and stops here.
		if((state & (1 << index)) != 0)
        {
            if(m_buttonGo != null) m_buttonGo.SetActive(false);
            if(m_finish != null) m_finish.enabled = true;
			if(m_todo != null) m_todo.enabled = false;

            return;
        }

        stConsumeAwardData consumeData = CGameWorld.GetItemManager().GetDailyChargeData(index);
        if(consumeData != null)
        {
            bool canGive = false;

            // Uses the same rules as the click handler: tier 0 compares today's charge with the
            // tier amount, later tiers compare accum with index + 1.
            if(index == 0)
            {
                if(charge >= consumeData.iNeedConsumeVipMoney)
                {
                    canGive = true;
                }
            }
            else
            {
                if(accum >= (index + 1))
                {
                    canGive = true;
                }
            }

            if(m_buttonGo != null)
            {
                // The button is shown and enabled only when claimable; otherwise the to-do mark
                // appears in its place.
                m_buttonGo.SetActive(canGive);
                if(m_button != null)
                {
                    m_button.isEnabled = canGive;
                }
            }

            if(m_finish != null) m_finish.enabled = false;
			if(m_todo != null) m_todo.enabled = !canGive;
        }
    }
}
