/*
 * Drives the servant recruit tab. It works like the item tab, with prices, a per-second free-draw
 * countdown and a tip, plus a third button that opens the exchange panel through the parent. It
 * also shows the player's recruit soul count and lights the exchange tip when at least 30 souls
 * are held and daily exchanges remain. m_gemFirst is shown until the player's GemJiang save state
 * is set.
 */
using UnityEngine;
public class IcLotteryJiangUI : MonoBehaviour 
{
	/// <summary>
	/// Button indexes passed to OnTriggerClick through UIEventListener, in the same order as
	/// m_SysBtns.
	/// </summary>
	enum ESysBtn
	{
		ESys_Vip_One = 0,
		ESys_Vip_Ten,
        ESys_OpenDuiHuan,
		ESys_Max,
	};
	const int MAX_BUTTON_NUM = (int)ESysBtn.ESys_Max;
	private float iOldTime = 0.0f;
	[SerializeField]
	private GameObject[] m_SysBtns = new GameObject[MAX_BUTTON_NUM];
	
	[SerializeField]
	private UILabel m_nowFree = null;
	[SerializeField]
	private GameObject m_nowNoFree =null;

	[SerializeField]
	private UILabel m_gemFirst = null;

	// 抽一次花费
	[SerializeField]
	private UILabel m_staticGem1_0 = null;
	// 抽十次花费
	[SerializeField]
	private UILabel m_staticGem1_1 = null;

	/// <summary>
	/// Countdown read from the player. It is lowered by one on each paid-state UpdateDownTime call.
	/// </summary>
	private int m_iVipTime = 0;
	private IcLotteryUI m_pLotteryUI = null;
	//倒计时
	[SerializeField]
	private UILabel m_downTime = null;
	//剩余招募魂信息
	[SerializeField]
	private UILabel m_itemInfo = null;

	void Awake()
	{
		for( int i = 0; i < MAX_BUTTON_NUM; ++i )
		{
			UIEventListener.Get( m_SysBtns[i], i ).onClickIndex += new UIEventListener.VoidDelegateIndex( OnTriggerClick );
		}
	}
	
	void OnTriggerClick( GameObject go, int iIndex)
	{
		switch( (ESysBtn)iIndex)
		{
		case ESysBtn.ESys_Vip_One:
			m_pLotteryUI.CheckRandJiang( eRandJiangType.ERandJiangType_One );
			break;
		case ESysBtn.ESys_Vip_Ten:
            // Ten draws are blocked while the new-player guide is running; single draws are not.
            if (IcNewGuideManagerUI.Instance.IsInNewGuild)
            {
                return;
            }
			m_pLotteryUI.CheckRandJiang( eRandJiangType.ERandJiangType_Ten );
			break;
		case ESysBtn.ESys_OpenDuiHuan:
			// The parent hides this tab and shows the exchange panel with a fresh selection.
			m_pLotteryUI.OpenDuiHuanUI();
			break;
		}
	}
	
	void Start()
	{
		UpdateStatic();
	}
	
	void Update()
	{
		iOldTime += Time.deltaTime;
		if(iOldTime >= 1)
		{
			iOldTime = 0;
			UpdateDownTime();
		}
	}

	private void Clear()
	{
		m_pLotteryUI = null;
		m_nowNoFree.SetActive(true);
        m_nowFree.enabled = false;
        // Visible until the player's GemJiang save state is set.
        m_gemFirst.enabled = !CGameWorld.MainRole().IsSaveState(ESaveAttrStateType.ESaveAttrState_GemJiang);
	}
	
	public void UpdateInfo( IcLotteryUI pLottery )
	{
		Clear();
        m_pLotteryUI = pLottery;
		m_iVipTime = CGameWorld.MainRole().GetPlayerDownTime( EPlayerTime.EPlayerTime_Rand_Jiang );
		UpdateDownTime();
		// Runs after the countdown, and it also refreshes the exchange tip.
		UpdateItemInfo();
	}
	
	private void UpdateStatic()
	{
        m_staticGem1_0.text = GameDefine_Globe.iJiangPrice.ToString();
        m_staticGem1_1.text = GameDefine_Globe.iJiangPrice10.ToString();
	}
	
	public void UpdateDownTime()
	{
		if( m_iVipTime < 1)
		{
			m_nowFree.enabled = true;
			m_nowNoFree.SetActive(false);
		}
		else
		{
			m_nowFree.enabled = false;
			m_nowNoFree.SetActive(true);
			m_downTime.text = string.Format(Language.Get("FormatAfterFree"), IcColorDB.GetColorFormatStr(IcColorDB.orange,CUtil.GetFromTimeNum(m_iVipTime,false)));
			m_iVipTime --;
		}
		SetNormalTip();
	}

	private void UpdateItemInfo()
	{
		// Cleared first, so the label stays empty if the soul item record is missing. The tip is
		// still computed from the backpack count.
		m_itemInfo.text = string.Empty;

		int iNum = ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().Count(GameDefine_Globe.ZHAOMUHUN_ITEMID);
		CIsItem pItem = CGameWorld.GetItemManager().Search(GameDefine_Globe.ZHAOMUHUN_ITEMID);
		if(pItem != null)
		{
			// Example: 12 souls held shows the item's quality name followed by "x12".
			m_itemInfo.text = string.Format("{0}x{1}", pItem.QualityName, iNum);
		}
		SetDuihuanTip(iNum);
	}

	#region 提示
	private bool NormalTip
	{
		set
		{
			if (m_normalTip != null)
			{
				m_normalTip.enabled = value;
			}
		}
	}
	
	[SerializeField]
	private UISprite m_normalTip = null;

	[SerializeField]
	private UISprite m_DuihuanTip = null;

	/// <summary>
	/// The tip is lit exactly when the free single draw is available.
	/// </summary>
	private void SetNormalTip()
	{
		bool b = false;
		if(m_iVipTime < 1)
		{
			b = true;
		}
		NormalTip = b;
	}
	#endregion

	#region 兑换提示
	private bool DuihuanTip
	{
		set
		{
			if (m_DuihuanTip != null)
			{
				m_DuihuanTip.enabled = value;
			}
		}
	}
	
	/// <summary>
	/// Same rule as the exchange panel: at least 30 souls and a positive daily exchange count.
	/// </summary>
	private void SetDuihuanTip(int heroHun)
	{
        bool b = false;
		int dayNum = CGameWorld.MainRole().GetDoEven(eEvenType.Even_DuiHuanHun);
        if(heroHun >= 30 && dayNum > 0)
        {
            b = true;
        }
		DuihuanTip = b;
	}
	#endregion
}
