/*
 * Drives the ranking panel. Start hooks the buttons, then picks an opening tab, then registers the
 * panel with IcCommonUIManager. The opening tab is a pending ShowRankIndex or a fallback chosen
 * from gotoTarget. Clicking a tab highlights it and sends a request; the public methods
 * UpdateRank, UpdateRankKuaGuoKuaFu and SetGuildInfo clear the list and rebuild it from the data
 * they receive. The statics typeKuGuoKuFu, m_myRankIndex and m_myPvpRank carry the cross mode and
 * the player's rank between the tab click, the reply and the award popup. Closing returns to a
 * window chosen from the tab the panel opened on.
 */
using UnityEngine;
using System.Collections.Generic;
public class IcRankingPanelManage : MonoBehaviour 
{
	/// <summary>
	/// Most rows drawn by UpdateRank and UpdateRankKuaGuoKuaFu. It is also the count passed to
	/// LookAllGuilds and the figure shown in the guild out-of-ranking text.
	/// </summary>
	public const int LOOK_PAIHANG_MAX = 10;
	/// <summary>
	/// Largest own rank shown as a number. Above it the FormatRankOut text is shown instead: 10000
	/// prints as is, while 10001 prints the out-of-ranking line with 10000.
	/// </summary>
	public const int LUOJI_PAIHANG_MAX = 10000;

	/// <summary>
	/// Category ids. They share values with Button_Type, and OnTriggerButton passes the same
	/// numbers (0, 1, 2, 3, 5) to LookPaiHang.
	/// </summary>
	public const int PAIHANG_LVL = 0;
	public const int PAIHANG_ZHANLI = 1;
	public const int PAIHANG_PVP = 2;
	public const int PAIHANG_SHILIAN = 3;
	public const int PAIHANG_GUILD = 4;
	public const int PAIHANG_SHENGDIAN = 5;
	public const int PAIHANG_KUAGUO = 6;
	public const int PAIHANG_KUAFU = 7;

	public const int MAX_PAIHANG_ALL = 8;

	private const int MAX_RANK_NUM = 8;

	/// <summary>
	/// Tab indices. Each value is the slot in m_allButtons and m_allButtonBgs and the suffix of the
	/// FormatRankName_ key, so the editor arrays must follow this order.
	/// </summary>
	public enum Button_Type
	{
		BT_LvlRank            = 0,
		BT_ZhanLiRank         = 1,
		BT_JingJiRank         = 2,
		BT_ShiLianRank        = 3,
		BT_GongHuiRank        = 4,
		BT_ShengDianRank      = 5,
		BT_GuoZhanRank       = 6,
		BT_KuaFuRank          = 7,
		BT_Max,
		
	}


	[SerializeField]
	private GameObject m_closeButton;
	[SerializeField]
	private GameObject m_closeMyAwardButton;
	[SerializeField]
	private GameObject m_duihuan;
	[SerializeField]
	private GameObject m_mingren;
	[SerializeField]
	private GameObject m_jiangli;
	
	[SerializeField]
	private GameObject m_KuaGuoKuaFuWindown;//跨过跨服界面
	
	[SerializeField]
	private GameObject m_Hand;
	
	[SerializeField]
	private GameObject m_rankAwardUI;
	[SerializeField]
	private GameObject m_templateAward;
	[SerializeField]
	private GameObject m_myAward;
	
	[SerializeField]
	private GameObject[] m_allButtons = new GameObject[(int)Button_Type.BT_Max];
	[SerializeField]
	private UISprite[] m_allButtonBgs = new UISprite[(int)Button_Type.BT_Max];
	
	private string m_selButtonBg    = "icon_003";
	private string m_normalButtonBg = "icon_002";
	/// <summary>
	/// -1 means no tab is selected. OnTriggerButton ignores a click on the tab already selected, so
	/// this value guards against sending the same request twice.
	/// </summary>
	private int          m_currentIndex   = -1;
    /// <summary>
    /// The tab chosen when the panel opened, set only in InitTrigger. Later tab clicks do not
    /// change it, and OnTriggerCloseButton uses it to pick the window to return to.
    /// </summary>
    public  int          m_iOldRankIndex  = -1;
	
	[SerializeField]
	private GameObject m_allRanksJi;
	[SerializeField]
	private GameObject m_rankItem;

	[SerializeField]
	private UILabel m_lableHand;
	public static bool isKuaGuoFuBattle;
	[SerializeField]
	private UILabel m_myRank;
	[SerializeField]
	private UILabel m_myJiangliRank;

	//跨过的排行
	[SerializeField]
	private UILabel m_myRankGuoJia;//跨过跨服界面
	[SerializeField]
	private GameObject m_allRanks;
	[SerializeField]
	private GameObject m_TemplateItem;
	[SerializeField]
	private GameObject m_TemplateNewItem;

	[SerializeField]
	private IcLookFightListUI m_pLookUI;
	
	/// <summary>
	/// Replaced wholesale by SetGuildInfo. GetMyGuildPaiHang searches it, so it must be refreshed
	/// before that search runs.
	/// </summary>
	private List<stGuildData> m_guildList = new List<stGuildData>();
	// 通过外界跳转到当前界面标记
	public static int typeKuGuoKuFu = -1;
	/// <summary>
	/// Set only by replies whose type is -74.
	/// </summary>
	public static int m_myPvpRank = -1;
	/// <summary>
	/// Static, so it keeps its value after this panel is destroyed. UpdateRankKuaGuoKuaFu writes it
	/// on every reply, and the award popup looks up the award for it.
	/// </summary>
	public static int m_myRankIndex = -1;

	/// <summary>
	/// 初始化按钮
	/// </summary>
	void InitButtons()
	{
		// Each tab registers with its own index, so OnTriggerButton receives the Button_Type value
		// directly.
		for( int i = 0; i < (int)Button_Type.BT_Max; ++i )
		{
			if( m_allButtons[i] != null )
			{
				UIEventListener.Get( m_allButtons[i], i ).onClickIndex += OnTriggerButton;
			}
			
			// The cross-country and cross-server tabs are shown only when enabled in
			// IcSystemConfig. When cross-country is off, the cross-server tab moves to local y
			// -240, keeping its x and setting z to 0.
			if(m_allButtons[i].name == "guozhan"&&IcSystemConfig.showKuaGuo == true){
				NGUITools.SetActive(m_allButtons[i], true);
			}else if(m_allButtons[i].name == "kuafu"&&IcSystemConfig.showKuaFu == true){
				NGUITools.SetActive(m_allButtons[i], true);
				if(IcSystemConfig.showKuaGuo == false){
					m_allButtons[i].transform.localPosition = new Vector3(m_allButtons[i].transform.localPosition.x,-240,0);
				}
			}
		}
		
		if( m_closeButton != null )
		{
			UIEventListener.Get( m_closeButton ).onClick += OnTriggerCloseButton;
		}

		if ( m_mingren != null) {
			UIEventListener.Get(m_mingren).onClick += OnTriggerMingRenButton;
		}

		if ( m_duihuan != null) {
			UIEventListener.Get(m_duihuan).onClick += OnTriggerDuiHuanButton;
		}

		if ( m_jiangli != null) {
			UIEventListener.Get(m_jiangli).onClick += OnTriggerJiangLiButton;
		}

		if( m_closeMyAwardButton != null )
		{
			UIEventListener.Get( m_closeMyAwardButton ).onClick += OnTriggerCloseAwardButton;
		}
	}
	
	/// <summary>
	/// 初始化触发（打开排行榜时需要执行的操作）
	/// </summary>
	void InitTrigger()
	{
		// Picks the opening tab. A pending ShowRankIndex in range takes priority and is consumed.
		// Otherwise the KuaGuoKuaFu target opens the BT_GuoZhanRank tab when typeKuGuoKuFu is 1
		// and BT_KuaFuRank otherwise, and any other target opens the level tab.
		EMaterialDefault materiaDefault = IcCommonUIManager.Instance.gotoTarget;
		switch(materiaDefault){
		case EMaterialDefault.EMD_KuaGuoKuaFu:

			m_iOldRankIndex = CGameWorld.GetArenaDataManage().ShowRankIndex;
			if(m_iOldRankIndex >= 0 && m_iOldRankIndex < (int)Button_Type.BT_Max){
				// Reset to -1 before the tab is triggered, so the pending index applies to one
				// opening only.
				CGameWorld.GetArenaDataManage().ShowRankIndex = -1;
				if(m_allButtons[m_iOldRankIndex] != null){
					OnTriggerButton(m_allButtons[m_iOldRankIndex], m_iOldRankIndex);
				}
			}else{		
				int index = 0;
				// typeKuGuoKuFu is static and may still hold the value from an earlier tab click.
				// Both -1 and 0 fall through to BT_KuaFuRank.
				if(typeKuGuoKuFu == 1){
					index = (int)Button_Type.BT_GuoZhanRank;
				}else{
					index = (int)Button_Type.BT_KuaFuRank;
				}
				m_iOldRankIndex = index;
				if(m_allButtons[index] != null){
					OnTriggerButton(m_allButtons[index], index);
				}
			}			
			break;
		default:
            m_iOldRankIndex = CGameWorld.GetArenaDataManage().ShowRankIndex;
            if (m_iOldRankIndex >= 0 && m_iOldRankIndex < (int)Button_Type.BT_Max)
            {
                CGameWorld.GetArenaDataManage().ShowRankIndex = -1;
                if (m_allButtons[m_iOldRankIndex] != null)
                {
                    OnTriggerButton(m_allButtons[m_iOldRankIndex], m_iOldRankIndex);
                }
            }
            else
            {
                int index = (int)Button_Type.BT_LvlRank;
                m_iOldRankIndex = index;
                if (m_allButtons[index] != null)
                {
                    OnTriggerButton(m_allButtons[index], index);
                }
            }
			break;
		}

		// Cleared after use so a later opening does not act on the same jump target again.
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
	}

	/// <summary>
	/// Removes each handler InitButtons added, using the same index for the tab buttons. It also
	/// drops the manager's reference to this panel.
	/// </summary>
	void OnDestroy()
	{
		for( int i = 0; i < (int)Button_Type.BT_Max; ++i )
		{
			if( m_allButtons[i] != null )
			{
				UIEventListener.Get( m_allButtons[i], i ).onClickIndex -= OnTriggerButton;
			}
		}
		
		if( m_closeButton != null )
		{
			UIEventListener.Get( m_closeButton ).onClick -= OnTriggerCloseButton;
		}
		
		if ( m_mingren != null) {
			UIEventListener.Get(m_mingren).onClick -= OnTriggerMingRenButton;
		}
		
		if ( m_duihuan != null) {
			UIEventListener.Get(m_duihuan).onClick -= OnTriggerDuiHuanButton;
		}
		
		if ( m_jiangli != null) {
			UIEventListener.Get(m_jiangli).onClick -= OnTriggerJiangLiButton;
		}

		if( m_closeMyAwardButton != null )
		{
			UIEventListener.Get( m_closeMyAwardButton ).onClick -= OnTriggerCloseAwardButton;
		}
		
		IcCommonUIManager.Instance.RankingPanelManage = null;
	}
	
	/// <summary>
	/// 点击了按钮，包括刷新上下边框
	/// </summary>
	/// <param name="go"></param>
	/// <param name="index"></param>
	void OnTriggerButton( GameObject go, int index )
	{
		// A repeated click on the selected tab sends no new request.
		if( m_currentIndex == index )
		{
			return;
		}
		
		m_currentIndex = index;
		// The header comes from FormatRankName_{index}; for example, BT_ShiLianRank reads
		// FormatRankName_3. Literal backslash-n sequences in the text are removed.
		m_lableHand.text = Language.Get(string.Format("FormatRankName_{0}",index)).Replace("\\n", string.Empty);
		// Only the chosen tab gets m_selButtonBg, and every other tab gets m_normalButtonBg.
		// MakePixelPerfect then resizes each sprite to its new image.
		for( int i = 0; i < (int)Button_Type.BT_Max; ++i )
		{
			if( m_allButtonBgs[i] != null )
			{
				if( i == index )
				{
					m_allButtonBgs[i].spriteName = m_selButtonBg;
				}
				else
				{
					m_allButtonBgs[i].spriteName = m_normalButtonBg;
				}
				m_allButtonBgs[i].MakePixelPerfect();
			}
		}
		
		// Each case only sends a request; no rows are drawn here.
		Button_Type btType = ( Button_Type )index;
		switch( btType )
		{
		case Button_Type.BT_LvlRank:
			CGameWorld.GetApp().LookPaiHang(0);
			break;
		case Button_Type.BT_ZhanLiRank:
			CGameWorld.GetApp().LookPaiHang(1);
			break; 
		case Button_Type.BT_JingJiRank:
			CGameWorld.GetApp().LookPaiHang(2);
			break;
		case Button_Type.BT_ShiLianRank:
			CGameWorld.GetApp().LookPaiHang(3);
			break;
		case Button_Type.BT_GongHuiRank:
			// The guild ranking is requested through the guild manager instead of LookPaiHang.
			CGameWorld.GetGuildDataManage().LookAllGuilds(string.Empty, 0, LOOK_PAIHANG_MAX);
			break;
		case Button_Type.BT_ShengDianRank:
			CGameWorld.GetApp().LookPaiHang(5);
			break;
		case Button_Type.BT_GuoZhanRank:
			// The mode is stored before sending, because the award popup and
			// OnTriggerMingRenButton read it later. -74 is the type that UpdateRankKuaGuoKuaFu
			// tests before it shows the player's own rank.
			typeKuGuoKuFu = 1;
			CGameWorld.GetPkDataManage().SendUpdateCanPKPlayer(1,-74);
			break;
		case Button_Type.BT_KuaFuRank:
			typeKuGuoKuFu = 0;
			CGameWorld.GetPkDataManage().SendUpdateCanPKPlayer(0,-74);
			break;
		default:
			// Any index without a case clears the list and shows the not-yet-open notice.
			ClearAllRank();
			IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
			break;
		}
		
	}

	/// <summary>
	/// Resetting m_currentIndex lets a click on the current tab send its request again. The request
	/// is sent with -73 in the stored mode; since -73 is not -74, the reply leaves m_myPvpRank and
	/// the own-rank label unchanged.
	/// </summary>
	void OnTriggerMingRenButton( GameObject go) {
		m_currentIndex =-1;
	   CGameWorld.GetPkDataManage().SendUpdateCanPKPlayer(typeKuGuoKuFu,-73);

	}

	/// <summary>
	/// 点击兑换按钮，刷荣誉兑换
	/// </summary>
	/// <param name="go"></param>
	void OnTriggerDuiHuanButton( GameObject go) {
		// The target is stored on the shared manager, so it still exists after this panel is
		// deleted on the next line.
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ShopRongYu;
		IcCommonUIManager.Instance.DeleteWindow("rankingpanel");
		IcCommonUIManager.Instance.ShowWindow("shoppanel", EWindowOpenType.EWT_None, false);
    }

	/// <summary>
	/// 点击奖励按钮，弹出奖励界面
	/// </summary>
	/// <param name="go"></param>
	void OnTriggerJiangLiButton( GameObject go) {
		// Opens the award popup. The single award for m_myRankIndex comes from the KuaGuo table
		// when typeKuGuoKuFu is 1 and from the KuaFu table otherwise. It becomes the only child of
		// m_myAward, and then the full award list is rebuilt.
		m_rankAwardUI.SetActive(true);

		stPvpAwardInfo info = null;
		if(typeKuGuoKuFu == 1){//跨过奖励
			info = CGameWorld.GetItemManager().GetPvpAwardByRankKuaGuo(m_myRankIndex);
		}else{//跨服奖励
			info = CGameWorld.GetItemManager().GetPvpAwardByRankKuaFu(m_myRankIndex);
		}
		// If there is no award for that rank, m_myAward and the label keep their previous
		// contents.
		if(info != null){
			CUtil.DeleteAllChildren(m_myAward);
			GameObject obj = NGUITools.AddChild(m_myAward, m_templateAward);
			IcArenaAward item = obj.GetComponent<IcArenaAward>();
			if( null != item)
			{
				item.UpdateInfo(info, true);
				m_myJiangliRank.text = string.Format(Language.Get("FormatKeepNowRank"),item.StringRank);
			}
		}
		UpdateAllRanks();
	}

	/// <summary>
	/// Rebuilds m_allRanksJi with one IcArenaAward per entry of the current mode's award table, in
	/// table order. If the template lacks the component, it stops at the first item and skips the
	/// grid Reposition.
	/// </summary>
	void UpdateAllRanks() {
		CItemManager ItemManager = CGameWorld.GetItemManager();
		stPvpAwardInfo info = null;
		CUtil.DeleteAllChildren(m_allRanksJi);
		int allRankCount = typeKuGuoKuFu == 1 ? ItemManager.m_allPvpAwardKuaGuo.Count : ItemManager.m_allPvpAwardKuaFu.Count;
		for(int i = 0; i < allRankCount; i++) {
			if(typeKuGuoKuFu == 1){//跨过奖励
				info = ItemManager.m_allPvpAwardKuaGuo[i];
			}else{//跨服奖励
				info = ItemManager.m_allPvpAwardKuaFu[i];
			}
						                               
			GameObject obj = NGUITools.AddChild(m_allRanksJi, m_rankItem);
			IcArenaAward item = obj.GetComponent<IcArenaAward>();
			if( null == item )
			{
				IcLog.LogError("IcArenaAward component can not be found in the template.");
				return ;
			}
			item.UpdateInfo(info, false);
		}
		m_allRanksJi.GetComponent<UIGrid>().Reposition();
	}

	void OnTriggerCloseAwardButton(GameObject go)
	{
		m_rankAwardUI.SetActive(false);
	}
		
	/// <summary>
	/// 点击关闭按钮，关闭界面并判断跳转
	/// </summary>
	/// <param name="go"></param>
	void OnTriggerCloseButton( GameObject go)
	{
		// m_iOldRankIndex decides the return. The arena, ShiLian and ShengDian tabs reopen
		// activitypanel with a matching gotoTarget. The guild tab returns to myguildpanel if that
		// window exists. Any other tab re-enables the map window.
		CGameWorld.MainRole().ClearLookPlayerInfo();
		IcCommonUIManager.Instance.DeleteWindow("rankingpanel");
		
		Button_Type btType = ( Button_Type )m_iOldRankIndex;
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType() ,false );//显示上一级页面			
		
		switch( btType )
		{
		case Button_Type.BT_JingJiRank:
			IcCommonUIManager.Instance.ShowWindow("activitypanel",EWindowOpenType.EWT_None,false);
			IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JinjiChang;
			break;
		case Button_Type.BT_ShiLianRank:
			IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ActivityShiLian;
			IcCommonUIManager.Instance.ShowWindow("activitypanel",EWindowOpenType.EWT_None,false);	
			break;
		case Button_Type.BT_GongHuiRank:
			if(CGameWorld.GetUIManager().IsHasWindow("myguildpanel")){
				IcCommonUIManager.Instance.SetWindow("myguildpanel" ,true );
				IcCommonUIManager.Instance.SetGameBackground(1f, true);
			}else{
				IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType() ,true );
			}			
			break;
		case Button_Type.BT_ShengDianRank:
			IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Challenge;
			IcCommonUIManager.Instance.ShowWindow("activitypanel",EWindowOpenType.EWT_None,false);	
			break;
		default:
			IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType() ,true );
			break;
		
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		// InitButtons runs first. InitTrigger then selects a tab at once, which sends its request
		// before the panel registers itself with the manager.
		InitButtons();
		InitTrigger();
		IcCommonUIManager.Instance.RankingPanelManage = this;
	}
	
	/// <summary>
	/// Rebuilds the list from pList, starting with the own-rank text. At most LOOK_PAIHANG_MAX
	/// items are drawn, so 25 rows yield 10 items. A null row adds no item but still uses up its
	/// position index i, which is passed to the item. An empty list leaves only the own-rank text.
	/// </summary>
	public void UpdateRank( int iIndex, int iMyRank, List<CRankData> pList )
	{
		ClearAllRank();

		if(iMyRank <= LUOJI_PAIHANG_MAX){
			m_myRank.text = string.Format(Language.Get("FormatMyRank"),iMyRank);
		}else{
			m_myRank.text = string.Format(Language.Get("FormatRankOut"),LUOJI_PAIHANG_MAX);
		}
		int iCount = pList.Count;
		if( iCount < 1 )
		{
			return;
		}
		
		if(iCount > LOOK_PAIHANG_MAX)
		{
			iCount = LOOK_PAIHANG_MAX;
		}
		
		CRankData pData = null;
		for( int i = 0; i < iCount; ++i )
		{		
			pData = pList[i];
			if( pData != null )
			{
				GameObject pGameObject = NGUITools.AddChild( m_allRanks, m_TemplateItem );
				
				IcRankItem pRankItem = pGameObject.GetComponent<IcRankItem>();
				if( pRankItem == null )
				{
					IcLog.LogError("IcRankItem component can not be found in the template.");
					// Returning here skips the grid Reposition for items already added.
					return ;
				}
				pRankItem.UpdateInfo( iIndex, pData, i );
			}
		}
		m_allRanks.GetComponent<UIGrid>().Reposition();
	}


	/// <summary>
	/// Fills the list for the cross modes. m_myRankIndex is updated on every call, but m_myPvpRank
	/// and the own-rank label change only when type is -74. A row with a negative m_iGuoJiaServer
	/// adds no item; it activates m_myRank's game object instead.
	/// </summary>
	public void UpdateRankKuaGuoKuaFu( int iIndex, int type, int iMyRank, int myPvpRank, List<stPkData> allPkJiangs )
	{
		ClearKuaGuoKuaFu();
		
		m_myRankGuoJia.gameObject.SetActive(true);
		m_myRankIndex = iMyRank;
		if(type == -74){
			m_myPvpRank = myPvpRank;
			// A rank of 0 counts as unranked, the same as any value above LUOJI_PAIHANG_MAX. Both
			// branches place the label at (-320, 210).
			if( iMyRank <= LUOJI_PAIHANG_MAX && iMyRank != 0)
			{
				m_myRankGuoJia.text = string.Format(Language.Get("FormatMyRank"),iMyRank);
				m_myRankGuoJia.transform.localPosition = new Vector3(-320,210,m_myRankGuoJia.transform.localPosition.z);
				
			}
			else
			{
				m_myRankGuoJia.text = string.Format(Language.Get("FormatRankOut"),LUOJI_PAIHANG_MAX);
				m_myRankGuoJia.transform.localPosition = new Vector3(-320,210,m_myRankGuoJia.transform.localPosition.z);				
			}
		}

		int iCount = allPkJiangs.Count;
		if( iCount < 1 ) {
			return;
		}
		if(iCount > LOOK_PAIHANG_MAX) {
			iCount = LOOK_PAIHANG_MAX;
		}
		stPkData pData = null;
		for( int i = 0; i < iCount; ++i ) {
			pData = allPkJiangs[i];
			if(pData.m_iGuoJiaServer < 0 ){//未开启
				NGUITools.SetActive(m_myRank.gameObject, true);
			}else if(pData != null ) {
				GameObject pGameObject = NGUITools.AddChild( m_allRanks, m_TemplateItem );				
				IcRankItem pRankItem = pGameObject.GetComponent<IcRankItem>();
				if( pRankItem == null ) {
					IcLog.LogError("IcRankItem component can not be found in the template.");
					return ;
				}
				pRankItem.UpdateInfoKuaGuoFu( iIndex, type, pData, i );
			}
		}
		m_allRanks.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Draws the guild list held by the guild manager. Unlike UpdateRank, it draws every entry with
	/// no LOOK_PAIHANG_MAX cap. It does nothing if the container or template is unset.
	/// </summary>
	public void SetGuildInfo()
	{
		if( m_allRanks == null || m_TemplateItem == null )
		{
			return;
		}
		
		ClearAllRank();
		
		m_guildList = CGameWorld.GetGuildDataManage().GetGuildList();
		
		// Must run after m_guildList is reassigned above, because the search reads that list.
		int iMyPaiHangIndex = GetMyGuildPaiHang();
		if( iMyPaiHangIndex > -1 )
		{
			// Position 0 is shown as rank 1.
			m_myRank.text = string.Format("我的公会排名：[00ffff]{0}", iMyPaiHangIndex + 1 );
		}
		else
		{
			m_myRank.text = string.Format(Language.Get("FormatRankOut"), LOOK_PAIHANG_MAX );
		}
		
		int iCount = m_guildList.Count;
		for( int i = 0; i < iCount; ++i )
		{
			GameObject pGameObject = CUtil.AddChild( m_allRanks, m_TemplateItem );
			IcRankItem pRankItem = pGameObject.GetComponent<IcRankItem>();
			if( pRankItem != null )
			{
				pRankItem.UpdateGuildInfo( m_guildList[i], i, iMyPaiHangIndex );
			}
		}
		
		m_allRanks.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// Linear search by guild id. It returns the first matching position, or -1 when there is no
	/// match, including when the list is empty.
	/// </summary>
	private int GetMyGuildPaiHang()
	{
		int iMyGuildId = CGameWorld.MainRole().m_iGuildId;
		
		for(int i = 0; i < m_guildList.Count; ++i )
		{
			if( iMyGuildId == m_guildList[i].m_iDataId )
			{
				return i;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Restores the normal view: m_myRank is shown and empty, the list is emptied, the cross panel
	/// is hidden and m_myRankGuoJia is disabled. ClearKuaGuoKuaFu does the reverse.
	/// </summary>
	private void ClearAllRank()
	{
		m_myRank.text = string.Empty;
		m_myRank.enabled = true;
		CUtil.DeleteAllChildren(m_allRanks);
		if(m_KuaGuoKuaFuWindown != null){
			m_KuaGuoKuaFuWindown.SetActive(false);
		}
		if(m_myRankGuoJia != null){
			m_myRankGuoJia.enabled = false;
		}
	}

	/// <summary>
	/// The reverse of ClearAllRank. It shows m_KuaGuoKuaFuWindown, disables m_myRank and enables
	/// m_myRankGuoJia, and it does not check m_myRankGuoJia for null.
	/// </summary>
	private void ClearKuaGuoKuaFu()
	{
		m_myRank.text = string.Empty;
		CUtil.DeleteAllChildren(m_allRanks);
		if(m_KuaGuoKuaFuWindown != null){
			m_KuaGuoKuaFuWindown.SetActive(true);
		}
		m_myRank.enabled = false;
		m_myRankGuoJia.enabled = true;		
		
	}
	
	/// <summary>
	/// Hands the looked-at player's data straight to m_pLookUI.
	/// </summary>
	public void ShowLookPlayerUI( stArenaLookData pData )
	{
		m_pLookUI.UpdateInfo( pData );
	}
}
