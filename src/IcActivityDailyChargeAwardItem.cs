/*
 * Drives one tier row of a daily charge operation activity. UpdateData binds the row to a tier
 * index and draws the required amount as digit sprites after a title chosen by activity type. It
 * then builds up to three award slots and sets the claim state from the tier record's isSatisfy
 * and isAward flags. A click, wired in Awake, checks isAward and free bag space, then sends a
 * claim packet and starts a wait. UpdateOnReceive later redraws only the claim state.
 */
using UnityEngine;

public class IcActivityDailyChargeAwardItem : MonoBehaviour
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
	UISprite m_dynamicRoot;

    /// <summary>
    /// Tier index of this row, set by UpdateData; it is the lookup key for the tier record and the
    /// byte sent in the claim packet.
    /// </summary>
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
		// Tests bit awardIndex of the daily charge state; tier 2 uses mask 1 << 2 = 4, so a state
		// of 5 (binary 101) counts as claimed.
		return ((state & (1 << awardIndex)) != 0);
	}

    void OnClickGetAward(GameObject go)
    {
		stActivityDailyCharge consumeData = CGameWorld.GetItemManager().GetActivityDailyChargeData(awardIndex);
		// An isAward value above zero means the tier can still be claimed; zero or less only
		// pushes the already-claimed message.
		bool canGive = consumeData.isAward > 0? true : false; 
		if(canGive == false)
		{
			IcMessageQueue.PushMessage(Language.Get("DailyConsumeAward_HasGot"));
            return;
		}

        if(null != consumeData)
        {
            // Counts the tier's item-type awards, which is how many empty bag slots the claim
            // needs; with fewer free slots a full-bag notice is shown and nothing is sent.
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

            SendGetAward(consumeData.iNeedConsumeVipMoney);
        }
    }

    void SendGetAward(int money)
    {
		int activity = (int)IcCommonUIManager.Instance.OpActivityManage.activityType;
		CNet net = CGameWorld.GetApp().MapNet;
		if (net != null)
        {
			CG_CmdPacket packet = net.BeginWrite();
			if (packet != null)
            {
				// Packet layout: short message type, byte sub-command, byte activity type, int
				// required amount, byte tier index.
				packet.WriteShort((int)EAppMsgType.EAppMsgType_OperationActivity);
				packet.WriteByte((int)SelfOperatCmdType.SOT_ActivityDailyCharge);
				packet.WriteByte((byte)activity);
				packet.WriteInt(money);
				packet.WriteByte((byte)awardIndex);
				net.Send(packet);
			}

            CGameWorld.GetApp().WaitStart( EWaitType.EWaitTypeDailyCharge); 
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
            // Draws the decimal digit at place index (0 = units) of accum and moves pos.x 15
            // right. A place is drawn only when accum reaches 10^index, so leading zeros stay
            // hidden, except that zero shows one 0 in the units place. For 3050: index 3 gives
            // 3050 % 10000 / 1000 = 3, then 0, 5, 0.
            int beenVal = (int)System.Math.Pow(10, index);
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

	void SetNeedCharge(int accum, ActivityDaliyType type)
	{
		Vector3 pos = Vector3.zero;
		// Gap between title and first digit; the two accumulative titles use 2 instead of 5.
		float offset = 5f;

		if(m_label0 != null)
		{
			switch(type)
			{
			case ActivityDaliyType.Onecharge:
				m_label0.spriteName = "opActivity_title10";
				break;
			case ActivityDaliyType.OneAccumulative:
				m_label0.spriteName = "opActivity_title11";
				// Widens the title to 126 and moves it 40 right, so the digits that follow start
				// from its new position.
				m_label0.transform.localScale = new Vector3(126, m_label0.transform.localScale.y, m_label0.transform.localScale.z);
				offset = 2f;
				m_label0.transform.localPosition = new Vector3(m_label0.transform.localPosition.x + 40, m_label0.transform.localPosition.y, m_label0.transform.localPosition.z);
				break;
			case ActivityDaliyType.ManyDaysCharge:
				m_label0.spriteName = "opActivity_title12";
				m_label0.transform.localScale = new Vector3(126, m_label0.transform.localScale.y, m_label0.transform.localScale.z);
				offset = 2f;
				m_label0.transform.localPosition = new Vector3(m_label0.transform.localPosition.x + 40, m_label0.transform.localPosition.y, m_label0.transform.localPosition.z);
				break;
			}

			pos = m_label0.cachedTransform.localPosition;
			pos.x -= offset;
		}

		// Walks places from most significant down so the shown digits read left to right; places
		// with no sprite in m_accum are skipped.
		for(int i = 9; i >= 0; i--)
		{
			if(m_accum != null && m_accum.Length > i)
			{
				SetChargeNum(accum, i, m_accum[i], ref pos);
			}
		}

		// An 18-unit gap after the last digit precedes the trailing label, which is also lifted 7
		// units from its current height.
		pos.x += 18f;

		if(m_label1 != null) 
		{
			m_label1.cachedTransform.localPosition = new Vector3(pos.x,m_label1.cachedTransform.localPosition.y + 7.0f, 0.0f);
		}
	}

	public void UpdateData(int index,ActivityDaliyType type)
	{
		awardIndex = index;

		stActivityDailyCharge consumeData = CGameWorld.GetItemManager().GetActivityDailyChargeData(index);
		
		if(consumeData != null)
		{
			int awardId = 0;
			int awardNum = 0;
			int slotOffset = 0;
			GameObject goSlot = null;
			IcSlot uiSlot = null;
			
			CUtil.DeleteAllChildren(m_items);
			
			int todayCharge = consumeData.iNeedConsumeVipMoney;
			SetNeedCharge(todayCharge,type);

			// A slot whose award fails SetAwardSlot is hidden and reused for the next entry, and
			// slotOffset advances only on success, so visible slots stay packed at x 100, 250,
			// 400. With entries valid, invalid, valid, the second slot is made at 250, hidden,
			// then filled by the third.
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
					slotOffset++;
					goSlot.SetActive(true);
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
		stActivityDailyCharge consumeData = CGameWorld.GetItemManager().GetActivityDailyChargeData(index);
		int accum =	CGameWorld.MainRole().GetAwardNum(consumeData);

		// Exactly one indicator shows: condition met and isAward above zero gives the button, met
		// but not claimable gives the finished mark, unmet gives the to-do mark.
		bool canFinish = consumeData.isSatisfy > 0? true : false; 
		if(canFinish)
		{
			bool canGive = consumeData.isAward > 0? true : false; 
			if(canGive)
			{
                if(m_buttonGo != null) m_buttonGo.SetActive(true);
                if(m_finish != null) m_finish.enabled = false;
                if(m_todo != null) m_todo.enabled = false;
            }
            else
            {
				if(m_buttonGo != null) m_buttonGo.SetActive(false);
				if(m_finish != null) m_finish.enabled = true;
				if(m_todo != null) m_todo.enabled = false;
			}
		}
		else
		{
			if(m_buttonGo != null) m_buttonGo.SetActive(false);
			if(m_finish != null) m_finish.enabled = false;
			if(m_todo != null) m_todo.enabled = true;
		}
    }
}
