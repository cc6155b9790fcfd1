/*
 * Controls the lottery window. It registers with IcCommonUIManager in Start, and Clear hides every
 * child panel before one of them is shown: recruit tab, item tab, award panel or exchange panel.
 * Which one opens first depends on gotoTarget. Draw requests check the free countdown or gems,
 * send a packet and start a wait that ends by closing the window. ReadRandJiang and ReadRandItem
 * end that wait, show the award panel and reload both countdowns, which light the tab tip sprites.
 */
using UnityEngine;

/// <summary>
/// Pairs a result object with a count.
/// </summary>
public class stRandJiangResult
{
    public object m_pObject = null;
    public int m_iNum = 0;
}

public class IcLotteryUI : MonoBehaviour 
{
	enum ESysBtn
	{
		ESys_Close = 0,
		ESys_Jiang,
		ESys_Item,
		ESys_Max,
	};
	const int MAX_BUTTON_NUM = (int)ESysBtn.ESys_Max;

	private float iOldTime = 0;
	/// <summary>
	/// Both countdowns are copied from the player and lowered together once per second in Update.
	/// </summary>
	private int m_iJiangDownTime = 0;
	//倒计时
	private int m_iItemDownTime = 0;

	[SerializeField]
	private GameObject m_mainBg = null;
	[SerializeField]
	private IcLotteryJiangUI m_JiangUI = null;
	[SerializeField]
	private IcLotteryAwardUI m_AwardPanel = null;
	[SerializeField]
	private IcLotteryItemUI m_ItemUI = null;
	[SerializeField]
	private IcLotteryDuiHuanUI m_duiHuanObj = null;

	[SerializeField]
	private GameObject[] m_SysBtns = new GameObject[MAX_BUTTON_NUM];
	/// <summary>
	/// Tab background sprites, switched to "icon_008" for the chosen tab and "icon_007" for the
	/// others.
	/// </summary>
	[SerializeField]
	private UISprite[] m_SysBtnsClick = new UISprite[MAX_BUTTON_NUM];
	[SerializeField]
	private UISprite[] m_SysBtnsTip = new UISprite[MAX_BUTTON_NUM];
	
	void Awake()
	{
		for( int i = 0; i < MAX_BUTTON_NUM; ++i )
		{
			UIEventListener.Get( m_SysBtns[i], i ).onClickIndex += new UIEventListener.VoidDelegateIndex( OnTriggerClick );
		}
	}
	
	void OnDestroy()
	{
		// Clears the manager's reference so it does not point at a destroyed window.
		IcCommonUIManager.Instance.LotteryUIManage = null;
	}
	
	void Start()
	{
		IcCommonUIManager.Instance.LotteryUIManage = this;
		Clear();
		// The exchange target is consumed by resetting gotoTarget to EMD_None, while the hero
		// target is left set.
		if( IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_Debris_DuiHuan)
		{
			OpenDuiHuanUI();
			IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
		}
		else if(IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_HeroHuoYue)
		{
			OpenAward();
			ShowHeroHuoYue();
		}
		else
		{
			// A null button object is fine here, since OnTriggerClick never reads it; this opens
			// the recruit tab by default.
			OnTriggerClick(null,(int)ESysBtn.ESys_Jiang);
		}
		InitDownTime();
	}

	public void ShowHeroHuoYue()
	{
		short iTypeId = CGameWorld.GetHuoYueData().NowZhaoHuanTypeId;
		short iNum = CGameWorld.GetHuoYueData().NowZhaoHuanCount;
		// A count of 0 shows the result as a servant. Otherwise it is shown as an item with a
		// negated type id, for example type 5 with count 3 becomes ShowAwardItem(-5, 3).
		if( iNum == 0)
		{
			m_AwardPanel.ShowAwardJiang( this, iTypeId, iNum );
		}
		else
		{
			m_AwardPanel.ShowAwardItem( this, (short)(-iTypeId), iNum );
		}
		m_AwardPanel.SetBackButton( true );
		m_AwardPanel.SetAgainUI( false );
	}
	
	void Update()
	{

		// Runs while either countdown is positive, and both are decremented together. Example: 0
		// and 2 become -1 and 1, and a negative value still lights its tip because the test is
		// below 1.
		if( m_iJiangDownTime > 0 || m_iItemDownTime > 0)
		{
			iOldTime += Time.deltaTime;
			if(iOldTime >= 1)
			{
				iOldTime = 0;
				m_iJiangDownTime --;
				m_iItemDownTime --;
				UpdateTip();
			}
		}
		
	}
	
	private void ClearBtnBg()
	{
		for( int i = 0; i < MAX_BUTTON_NUM; i++ )
		{
			if(null != m_SysBtnsClick[i])
			{
				m_SysBtnsClick[i].spriteName = "icon_007";
			}
		}
	}
	
	private void OnTriggerClick( GameObject go, int iIndex)
	{
		// Resets every tab background and then marks the clicked one.
		ClearBtnBg();
		if(null != m_SysBtnsClick[iIndex])
		{
			m_SysBtnsClick[iIndex].spriteName = "icon_008";
		}

		switch( (ESysBtn)iIndex)
		{
		case ESysBtn.ESys_Close:
			OnClose();
			break;
		case ESysBtn.ESys_Jiang:
			ShowJiangUI();
			break;
		case ESysBtn.ESys_Item:
			ShowItemUI();
			break;
		}
	}
	
	private void ClearBtnTip()
	{
		for( int i = 0; i < MAX_BUTTON_NUM; i++ )
		{
			if(null != m_SysBtnsTip[i])
			{
				m_SysBtnsTip[i].enabled = false;
			}
		}
	}
	
	private void InitDownTime()
	{
		ClearBtnTip();
		
		m_iJiangDownTime = CGameWorld.MainRole().GetPlayerDownTime( EPlayerTime.EPlayerTime_Rand_Jiang );
		m_iItemDownTime = CGameWorld.MainRole().GetPlayerDownTime( EPlayerTime.EPlayerTime_Rand_Item );
		
		UpdateTip();
	}
	
	private void UpdateTip()
	{ 
		int iIndex = (int)ESysBtn.ESys_Jiang;
		if( null != m_SysBtnsTip[iIndex] )
		{
			m_SysBtnsTip[iIndex].enabled = m_iJiangDownTime < 1;
		}
		iIndex = (int)ESysBtn.ESys_Item;
		if( null != m_SysBtnsTip[iIndex] )
		{
			m_SysBtnsTip[iIndex].enabled = m_iItemDownTime < 1;
		}
	}
	
	public void OnClose()
	{
		IcCommonUIManager.Instance.DeleteWindow("lotterypanel");
		CGameWorld.GetUIDataManager().CloseShowPanel("lotterypanel");
	}
	
	private void BeginWait()
	{
		// If the wait ends without a reply, OnClose closes the whole window.
		CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLottery,new IcWaitConnect.EndWait(OnClose));
	}
	
	private void Clear()
	{
		m_mainBg.SetActive(false);
		m_JiangUI.gameObject.SetActive(false);
		m_ItemUI.gameObject.SetActive(false);
		m_AwardPanel.gameObject.SetActive(false);
		m_duiHuanObj.gameObject.SetActive(false);
	}
#region 招将
	public void ShowJiangUI()
	{
		Clear();
		m_mainBg.SetActive(true);
		m_JiangUI.gameObject.SetActive(true);
		m_JiangUI.UpdateInfo(this);
	}
	
	public bool CheckRandJiang( eRandJiangType iType )
	{
	    IcPlayer pPlayer = CGameWorld.MainRole();

				if (iType == eRandJiangType.ERandJiangType_One)
				{
					// The single draw is free while its countdown is 0 or less. Otherwise
					// TryUseVipMoney must pass for the single price, and a failure shows the
					// not-enough-gems tip.
					if ((CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Rand_Jiang) > 0 && (!pPlayer.TryUseVipMoney(GameDefine_Globe.iJiangPrice))))
					{
						CGameWorld.GetUIDataManager().SetGemNoEnoughTip();
						return false;
					}
				}
				else if (iType == eRandJiangType.ERandJiangType_Ten)
				{
					// Ten draws always need gems, whatever the countdown.
					if (!pPlayer.TryUseVipMoney(GameDefine_Globe.iJiangPrice10))
					{
						CGameWorld.GetUIDataManager().SetGemNoEnoughTip();
						return false;
					}
				}
				else
				{
					return false;
				}
		
		SendRandJiang( iType );
		if (null != IcNewGuideManagerUI.Instance)
		{
			// The guide is told to advance only after the request has been sent.
			IcNewGuideManagerUI.Instance.HandleGuild();
		}
		return true;

	}

	private void SendRandJiang( eRandJiangType iType )
	{
		CNet pNet = CGameWorld.GetApp().MapNet as CNet;
		if (null != pNet)
		{
			CG_CmdPacket pPacket = pNet.BeginWrite();
			if (null != pPacket)
			{
				pPacket.WriteShort(c_protocol.MAINTYPE_MAP);
				pPacket.WriteByte((sbyte)EClientToChar.ECToC_RandJiang);
				pPacket.WriteByte((sbyte)iType);
				// The wait starts only when Send reports success.
				if (pNet.Send(pPacket))
				{
					BeginWait();
				}
			}
		}
	}
	
	public void ReadRandJiang(CG_CmdPacket pPacket)
	{
		// Closes the wait before showing results. InitDownTime then re-reads both countdowns so
		// the tab tips match the player's new timers.
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLottery);
		OpenAward();
		m_AwardPanel.ReadRandJiang(this, pPacket);
		InitDownTime();
	}
#endregion
	
	private void OpenAward()
	{
		Clear();
		m_AwardPanel.gameObject.SetActive(true);
	}

	public void ReadRandItem( CG_CmdPacket pPacket )
	{
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLottery);
		OpenAward();
		m_AwardPanel.ReadRandItem( this, pPacket );
		InitDownTime();
	}
#region 道具
	public void ShowItemUI()
	{
		Clear();
		m_mainBg.SetActive(true);
		m_ItemUI.gameObject.SetActive(true);
		m_ItemUI.UpdateInfo(this);
	}
	
	public bool CheckRandItem( eRandItemType iType )
	{
		IcPlayer pPlayer = CGameWorld.MainRole();
		int iNum = 1;
		if( eRandItemType.ERandItemType_One == iType  )
		{
			if(CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Rand_Item) > 0 && (!pPlayer.TryUseVipMoney( GameDefine_Globe.iItemJiangPrice ) ) )
			{
				CGameWorld.GetUIDataManager().SetGemNoEnoughTip();
				return false;
			}
		}
		else if( eRandItemType.ERandItemType_Ten == iType  )
		{
			// The gems for ten draws are only checked here; the server takes them for a draw it
			// makes.
			if(!pPlayer.TryUseVipMoney( GameDefine_Globe.iItemJiangPrice10 ) )
			{
				CGameWorld.GetUIDataManager().SetGemNoEnoughTip();
				return false;
			}
			iNum = 10;
		}
		else
		{
			return false;
		}

		// Needs as many empty backpack slots as draws, 1 or 10. Otherwise a full-bag message is
		// shown and nothing is sent.
		if (((CBaseCreature)pPlayer).GetBackPack().GetEmptyItemCount() < iNum)
		{
			if(IcCommonUIManager.Instance.TextEffectUIManage != null)
			{
				IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "activitypanel", EMaterialDefault.EMD_Back);
			}
			return false;
		}
		SendRandItem( iType );
		if(null!=IcNewGuideManagerUI.Instance)
		{
			IcNewGuideManagerUI.Instance.HandleGuild();
		}
		return true;
	}
	
	private void SendRandItem( eRandItemType iType )
	{
		
		CNet pNet = CGameWorld.GetApp().MapNet as CNet;
		if (null != pNet)
		{
			CG_CmdPacket pPacket = pNet.BeginWrite();
			if (null != pPacket)
			{
				pPacket.WriteShort(c_protocol.MAINTYPE_MAP);
				pPacket.WriteByte((sbyte)EClientToChar.ECToC_RandItem);
				pPacket.WriteByte((sbyte)iType);
				if (pNet.Send(pPacket))
				{
					BeginWait();
				}
			}
		}
	}
#endregion
#region 兑换
	public void OpenDuiHuanUI()
	{
		Clear();
		m_duiHuanObj.gameObject.SetActive(true);
		// false drops the exchange panel's remembered fragment; UpdateDuiHuan(true) refreshes it
		// while keeping that fragment.
		UpdateDuiHuan(false);
	}
	
	public void UpdateDuiHuan( bool bReturn )
	{
		m_duiHuanObj.UpdateDuiHuan( this, bReturn );
	}
#endregion
}
