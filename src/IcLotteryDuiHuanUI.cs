/*
 * Builds the fragment exchange panel. UpdateDuiHuan fills a grid with one slot per servant from
 * GetServantListByAttr, shows the player's soul count and remaining daily exchanges, then picks a
 * fragment through SelectDesbris. SelectDesbris shows that fragment and its servant's star
 * progress. It also stores the servant's type id in m_iNowSelectTypeId, which SendDuiHuanDebris
 * reads later. Slot clicks arrive through the shared IcCommonUIManager.OnSlotSelected event, which
 * is subscribed in Awake and removed in OnDestroy. The exchange button checks souls and the daily
 * count before it writes a request packet and starts a wait.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcLotteryDuiHuanUI : MonoBehaviour 
{
	/// <summary>
	/// Button indexes. Each value is the index UIEventListener passes to OnTriggerClick, and
	/// ESys_Max sizes m_SysBtns.
	/// </summary>
	enum ESysBtn
	{
		ESys_CloseDuiHuan = 0,
		ESys_DuiHuan,
        ESys_Max,
	};
	const int MAX_BUTTON_NUM = (int)ESysBtn.ESys_Max;
	/// <summary>
	/// Filled in ESysBtn order, because each array index becomes that button's click index.
	/// </summary>
	[SerializeField]
	private GameObject[] m_SysBtns = new GameObject[MAX_BUTTON_NUM];

	[SerializeField]
	private GameObject m_allItems = null;
	[SerializeField]
	private UILabel m_lableHunNum = null;
	[SerializeField]
	private UILabel m_lableDayNum = null;

	[SerializeField]
	private UILabel m_lableHunNeed = null;
	[SerializeField]
	private GameObject m_selectItem = null;
	[SerializeField]
	private UILabel m_lableItemName = null;
	[SerializeField]
	private UILabel m_lableItemInfo = null;
	[SerializeField]
	private GameObject m_selectServant = null;
	[SerializeField]
	private UILabel m_labelTxt = null;
	[SerializeField]
	private UILabel m_lableHaveNum = null;
	[SerializeField]
	private UISlider m_sliderHaveNum = null;

	[SerializeField]
	private GameObject m_templateSlot = null;
	[SerializeField]
	private UIAtlas m_grayAtlas = null;

	/// <summary>
	/// Set by UpdateDuiHuan, which must assign it after ClearDuiHuan, because ClearDuiHuan nulls
	/// it.
	/// </summary>
	private IcLotteryUI m_pLotteryUI = null;
	/// <summary>
	/// Together with m_pNowItemType, this keeps the previous selection across a refresh called with
	/// bReturn true. A call with bReturn false resets both.
	/// </summary>
	private IcRole m_pNowRole = null;
	private int m_pNowItemType = 0;

	[SerializeField]
	private UISprite m_selectEffect = null;

	/// <summary>
	/// Type id of the servant tied to the selected fragment, or 0 when nothing is selected.
	/// SendDuiHuanDebris returns early on 0 or less.
	/// </summary>
	private int m_iNowSelectTypeId = 0;

	void Awake()
	{
		for( int i = 0; i < MAX_BUTTON_NUM; ++i )
		{
			// Get binds the index i to the button, so one handler serves every button.
			UIEventListener.Get( m_SysBtns[i], i ).onClickIndex += new UIEventListener.VoidDelegateIndex( OnTriggerClick );
		}

		// The event is shared across the UI, so OnSelectedSlot ignores it while this object is
		// inactive.
		IcCommonUIManager.Instance.OnSlotSelected += OnSelectedSlot;
		if(null != m_grayAtlas)
		{
			// The grey atlas is registered in Awake, before UpdateDuiHuan calls SetSpritesAtlas to
			// grey disabled slots.
			CGameWorld.GetUIDataManager().SetAtlas(m_grayAtlas);
		}
	}

	void OnDestroy()
	{
		IcCommonUIManager.Instance.OnSlotSelected -= OnSelectedSlot;
	}

	public void UpdateDuiHuan( IcLotteryUI pLotteryUI, bool bReturn )
	{
		// With bReturn false, the remembered fragment is dropped, so the selection below falls
		// back to the first list entry.
		if( !bReturn )
		{
			m_pNowRole = null;
			m_pNowItemType = 0;
		}
		ClearDuiHuan();
		this.m_pLotteryUI = pLotteryUI;
		IcPlayer player = CGameWorld.MainRole();
		CItemManager itemManager = CGameWorld.GetItemManager();
		CDebrisManage debrisManage = CGameWorld.GetDebrisManage();

		List<IcRoleInfo> pServantList = null;
		// iNum is the count the call returns, and the list can hold more entries. Entries from
		// index iNum on are shown disabled and grey.
		int iNum = CGameWorld.MainRole().GetServantListByAttr( out pServantList );
		IcSlot pSlotGray = null;
		for( int j = 0; j < pServantList.Count; j++ )
		{
			IcSlot pSlot = CUtil.AddChild(m_allItems, m_templateSlot).GetComponent<IcSlot>();
			// pSlotGray marks the slot to highlight. It starts as the first slot and is replaced
			// by each later slot whose fragment equals m_pNowItemType, so the last match wins.
			if( j == 0 )
			{
				pSlotGray = pSlot;
			}
			if( pServantList[j].GetNeedDebrisTypeId() == m_pNowItemType )
			{
				pSlotGray = pSlot;
			}
			CIsItem pItem = itemManager.Search( pServantList[j].GetNeedDebrisTypeId() );
			if( null != pSlot && pItem != null)
			{
				pSlot.ServedObj = pItem;
				pSlot.IsOnInfo = false;
				pSlot.Num = debrisManage.GetDebrisCount( pItem.m_iItemID );
				pSlot.Name = pItem.TrimQualityName;
				pSlot.Num = 10;
				// Example: with iNum 5 and 8 servants, slots 5, 6 and 7 are disabled and greyed.
				if( j >= iNum )
				{
					pSlot.IsEnable = false;
					CGameWorld.GetUIDataManager().SetSpritesAtlas( pSlot.gameObject, true );
				}
			}
		}
		// Lays out the newly added slot children in the grid.
		m_allItems.GetComponent<UIGrid>().Reposition();

		CIsItem pZhao = itemManager.Search( GameDefine_Globe.ZHAOMUHUN_ITEMID );
		// The item record only supplies the display name; the count comes from the player's
		// backpack.
		m_lableHunNum.text = string.Format("{0}:{1}",pZhao.QualityName, (((CBaseCreature)CGameWorld.MainRole()).GetBackPack().Count(GameDefine_Globe.ZHAOMUHUN_ITEMID)));
		int dayNum = CGameWorld.MainRole().GetDoEven(eEvenType.Even_DuiHuanHun);
		m_lableDayNum.text = string.Format(Language.Get("FormatDuiHuanDay"),dayNum);
		// Shows a cost of 10 souls, the same amount SendDuiHuanDebris requires and sends.
		m_lableHunNeed.text = string.Format(Language.Get("FormatXiaoHao"), pZhao.Name, 10);

		// m_pNowRole is null after a reset, and also when the last selected fragment's servant is
		// not owned. Both cases select the first entry's fragment.
		if( null == m_pNowRole)
		{
			SelectDesbris( itemManager.Search( pServantList[0].GetNeedDebrisTypeId() ) );
			if( m_selectEffect != null && pSlotGray != null )
			{
				m_selectEffect.cachedTransform.parent = pSlotGray.transform;
				m_selectEffect.cachedTransform.localPosition = Vector3.zero;
				// A scale of 90 by 90 sizes the highlight around a slot; OnSelectedSlot uses the
				// same values.
				m_selectEffect.cachedTransform.localScale = new Vector3(90, 90, 1);
			}
		}
		else
		{
			SelectDesbris( itemManager.Search( m_pNowItemType ) );
			if( m_selectEffect != null && pSlotGray != null )
			{
				m_selectEffect.cachedTransform.parent = pSlotGray.transform;
				m_selectEffect.cachedTransform.localPosition = Vector3.zero;
				m_selectEffect.cachedTransform.localScale = new Vector3(90, 90, 1);
			}
		}
        SetDuihuanTip();
	}

	/// <summary>
	/// A null item returns at once and keeps the previous selection and labels.
	/// </summary>
	private void SelectDesbris(CIsItem pItem)
	{
		if( pItem == null )
		{
			return;
		}
		// Remembered so that a refresh with bReturn true can restore this fragment.
		m_pNowItemType = pItem.m_iItemID;
		// Both holders are emptied before one new slot is added, so each shows exactly one icon.
		CUtil.DeleteAllChildren( m_selectItem );
		CUtil.DeleteAllChildren( m_selectServant );
		IcSlot pSlot = CUtil.AddChild(m_selectItem, m_templateSlot).GetComponent<IcSlot>();
		if( null != pSlot )
		{
			pSlot.ServedObj = pItem;
			pSlot.IsEnable = false;
		}
		int iNum = CGameWorld.GetDebrisManage().GetDebrisCount( pItem.m_iItemID );
		// Appends a fixed count to the name. Example: a fragment named Blade shows "Blade x10".
		m_lableItemName.text = string.Format("{0} x"+10,pItem.TrimQualityName);
		m_lableItemInfo.text = string.Format("    {0}",pItem.Description);

		IcRoleInfo pjiang = CGameWorld.GetRoleManager().GetZhaoMuJiangByItemId(pItem.m_iItemID);
		// GetZhaoMuJiangByItemId must not return null for a listed fragment; when the player does
		// not own the servant, the star progress is left empty.
		m_iNowSelectTypeId = pjiang.GetTypeId();
		m_pNowRole = CGameWorld.MainRole().FindServantByTypeId( m_iNowSelectTypeId );
		pSlot = CUtil.AddChild(m_selectServant, m_templateSlot).GetComponent<IcSlot>();
		if( null != pSlot && m_pNowRole != null )
		{
			pSlot.ServedObj = m_pNowRole;
			pSlot.IsEnable = false;
		}
		if( m_pNowRole == null )
		{
			m_labelTxt.text = string.Empty;
			m_lableHaveNum.text = string.Empty;
			m_sliderHaveNum.sliderValue = 0;
			return;
		}
		// Below a POWER of 4, shows fragments held against GetNeedDebrisNumByStar. Example: 6 held
		// of 20 needed gives "6/20" and a slider at 0.3. Clamp01 caps the slider at 1 when the
		// count held exceeds the need.
		if(m_pNowRole.GetAttr((int)IPD.POWER) < 4)
		{
			m_labelTxt.text = Language.Get("TextShengXingNeed");
			int iNeedNum = m_pNowRole.GetNeedDebrisNumByStar();
			m_lableHaveNum.text = string.Format("{0}/{1}",iNum,iNeedNum);
			m_sliderHaveNum.sliderValue = Mathf.Clamp01((float)iNum/(float)iNeedNum);
		}
		else
		{
			// At 4 or above, the servant gets a full-star message, a full slider and only the
			// count held.
			m_labelTxt.text = Language.GetToClientMsg(EToClientMsg.Msg_Err_FullStar);
			m_sliderHaveNum.sliderValue = 1;
			m_lableHaveNum.text = string.Format(Language.Get("FormatNowHave"),iNum);
		}
	}

	/// <summary>
	/// Empties every slot holder and label. The highlight is first moved under this transform at x
	/// 10000, out of view, so that deleting the children of m_allItems does not take it along with
	/// the slots.
	/// </summary>
	private void ClearDuiHuan()
	{
		if(m_selectEffect != null)
		{
			m_selectEffect.cachedTransform.parent = transform;
			m_selectEffect.cachedTransform.localPosition = new Vector3(10000, 0, 0);
		}
		m_pLotteryUI = null;
		m_iNowSelectTypeId = 0;
		CUtil.DeleteAllChildren( m_allItems );
		m_lableHunNum.text = string.Empty;
		m_lableDayNum.text = string.Empty;
		m_lableHunNeed.text = string.Empty;

		CUtil.DeleteAllChildren( m_selectItem );
		m_lableItemName.text = string.Empty;
		m_lableItemInfo.text = string.Empty;

		CUtil.DeleteAllChildren( m_selectServant );
		m_lableHaveNum.text = string.Empty;
		m_sliderHaveNum.sliderValue = Mathf.Clamp01(0);
	}

	/// <summary>
	/// Only a CIsItem payload changes the selection. The highlight moves onto the clicked object
	/// for any payload and is re-enabled.
	/// </summary>
	private void OnSelectedSlot( GameObject go, System.Object pObj )
	{
		if( !gameObject.activeSelf )
		{
			return;
		}
		if( pObj is CIsItem )
		{
			SelectDesbris( pObj as CIsItem);
		}
		if(m_selectEffect != null)
		{
			m_selectEffect.cachedTransform.parent = go.transform;
			m_selectEffect.cachedTransform.localPosition = Vector3.zero;
			m_selectEffect.cachedTransform.localScale = new Vector3(90, 90, 1);
			m_selectEffect.enabled = true;
		}
	}

	/// <summary>
	/// Close deletes the whole lottery window and re-shows the window for the current map type.
	/// </summary>
	void OnTriggerClick( GameObject go, int iIndex)
	{
		switch( (ESysBtn)iIndex)
		{
		case ESysBtn.ESys_CloseDuiHuan:
			IcCommonUIManager.Instance.DeleteWindow("lotterypanel");
			IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(),true);
			break;
		case ESysBtn.ESys_DuiHuan:
			SendDuiHuanDebris();
			break;
		}
	}

	/// <summary>
	/// Checks run in order: a selection exists, the servant is owned, a recruit entry exists for
	/// the type id, at least 10 souls are held, and at least one daily exchange remains. Any
	/// failure returns, and only the last two show a message.
	/// </summary>
	public void SendDuiHuanDebris()
	{
		int typeId = m_iNowSelectTypeId;

		if( typeId <= 0 )
		{
			return;
		}
		IcRole pRole = CGameWorld.MainRole().FindServantByTypeId(typeId);
		if(null == pRole )
		{
			return;
		}
		if (CGameWorld.GetRoleManager().GetZhaoMuJiangByJiangId(typeId) == null)
		{
			return;
		}
		short iNum = 10;
		int iNowNum = ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().Count(GameDefine_Globe.ZHAOMUHUN_ITEMID);
		if( iNowNum < iNum)
		{
			Language.ShowToClientMsg( EToClientMsg.Msg_Err_Item );
			return;
		}
		if (CGameWorld.MainRole().GetDoEven(eEvenType.Even_DuiHuanHun) < 1)
		{
			Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
			return;
		}
		
		CNet pNet = CGameWorld.GetApp().MapNet as CNet;
		if (null != pNet)
		{
			CG_CmdPacket pPacket = pNet.BeginWrite();
			if (null != pPacket)
			{
				// Packet layout: a map main type short, a CommonMisc command byte, the type id as
				// a short, and the count 10 as a short.
				pPacket.WriteShort(c_protocol.MAINTYPE_MAP);
				pPacket.WriteByte((sbyte)((int)EClientToChar.ECToC_CommonMisc));
				pPacket.WriteShort((short)typeId);
				pPacket.WriteShort(iNum);
				pNet.Send(pPacket);
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLottery);
			}
		}
	}
    #region 兑换提示
    /// <summary>
    /// Write-only switch for the exchange tip sprite. It does nothing when no sprite is assigned.
    /// </summary>
    private bool DuihuanTipTwo
    {
        set
        {
            if (m_DuihuanTip != null)
            {
                m_DuihuanTip.enabled = value;
            }
        }
    }

    [SerializeField]
    private UISprite m_DuihuanTip = null;

    /// <summary>
    /// The tip shows when the player holds at least 30 souls and has daily exchanges left. Example:
    /// 35 souls with 1 exchange left shows it, and 35 souls with 0 left hides it.
    /// </summary>
    private void SetDuihuanTip()
    {
        int heroHun = ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().Count(GameDefine_Globe.ZHAOMUHUN_ITEMID);
        int dayNum = CGameWorld.MainRole().GetDoEven(eEvenType.Even_DuiHuanHun);
        bool b = heroHun >= 30 && dayNum > 0;
        DuihuanTipTwo = b;
    }
    #endregion
}
