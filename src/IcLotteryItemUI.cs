/*
 * Drives the item draw tab. It shows the prices for one and ten draws and counts down the free
 * single draw once per second, switching between the free and paid labels and the tip sprite.
 * Button clicks go to the parent IcLotteryUI.CheckRandItem, and the ten-draw button is ignored
 * during the new-player guide. UpdateInfo supplies the parent reference that clicks rely on, so it
 * has to run first.
 */
using UnityEngine;

public class IcLotteryItemUI : MonoBehaviour 
{
	enum ESysBtn
	{
		ESys_Vip_One = 0,
		ESys_Vip_Ten,
		ESys_Max,
	};
	const int MAX_BUTTON_NUM = (int)ESysBtn.ESys_Max;
	/// <summary>
	/// Frame time gathered by Update. A tick fires once it reaches 1, and the leftover fraction is
	/// dropped.
	/// </summary>
	private float iOldTime = 0.0f;
	[SerializeField]
	private GameObject[] m_SysBtns = new GameObject[MAX_BUTTON_NUM];
	
	[SerializeField]
	private UILabel m_nowFree = null;
	[SerializeField]
	private GameObject m_nowNoFree =null;
	//一抽
	[SerializeField]
	private UILabel m_staticGem1_0 = null;
	//十抽
	[SerializeField]
	private UILabel m_staticGem1_1 = null;

	[SerializeField]
	private UILabel m_gemFirst = null;
	
	/// <summary>
	/// Countdown value read from the player. Each UpdateDownTime call in paid state shows it and
	/// then lowers it by one.
	/// </summary>
	private int m_iVipTime = 0;
	private IcLotteryUI m_pLotteryUI = null;
	//倒计时
	[SerializeField]
	private UILabel m_downTime = null;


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
			m_pLotteryUI.CheckRandItem( eRandItemType.ERandItemType_One );
			break;
		case ESysBtn.ESys_Vip_Ten:
            if (IcNewGuideManagerUI.Instance.IsInNewGuild)
            {
                return;
            }
			m_pLotteryUI.CheckRandItem( eRandItemType.ERandItemType_Ten );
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
			// Each tick both redraws the countdown and decrements it, so the display moves one
			// step per second of frame time.
			UpdateDownTime();
		}
	}
	
	private void Clear()
	{
		m_pLotteryUI = null;
		m_nowNoFree.SetActive(true);
		m_nowFree.enabled = false;
	}
	
	/// <summary>
	/// Clear puts the tab in paid state, and then the countdown is reloaded and drawn at once
	/// rather than after the first second.
	/// </summary>
	public void UpdateInfo( IcLotteryUI pLottery )
	{
		Clear();
		m_pLotteryUI = pLottery;
		m_iVipTime = CGameWorld.MainRole().GetPlayerDownTime( EPlayerTime.EPlayerTime_Rand_Item );
		UpdateDownTime();
	}

	private void UpdateStatic()
	{
        m_staticGem1_0.text = GameDefine_Globe.iItemJiangPrice.ToString();
		m_staticGem1_1.text = GameDefine_Globe.iItemJiangPrice10.ToString();
	}

	public void UpdateDownTime()
	{
		// A value below 1 means the single draw is free. Example: starting at 2, the tab shows 2
		// then 1, and on the third tick shows the free label.
		if( m_iVipTime < 1)
		{
			m_nowFree.enabled = true;
			m_nowNoFree.SetActive(false);
		}
		else
		{
			m_nowFree.enabled = false;
			m_nowNoFree.SetActive(true);
			m_downTime.text = string.Format(Language.Get("FormatAfterFree"),IcColorDB.GetColorFormatStr(IcColorDB.orange,CUtil.GetFromTimeNum(m_iVipTime,false)));
			m_iVipTime --;
		}
        SetNormalTip();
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


}
