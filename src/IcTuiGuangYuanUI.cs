/*
 * Runs a two-tab promotion window. Tab 0 shows the role's own binding state and the list of invite
 * awards; tab 1 lists promoter awards and offers sharing of the role's promotion ID. Start wires
 * each serialized button in m_allButtons to TriggerButtons with its array index, so that index
 * must equal its Button_Type value. Award lists are rebuilt from the promotion manager of
 * CGameWorld by cloning m_itemPrefab into grids, and the items are kept so later award updates can
 * find them by mID. Sharing goes through ShareSDK: Awake makes sure a PNG to attach exists on
 * disk, Start registers the platform configs, the register button opens the SDK and closing the
 * window closes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using cn.sharesdk.unity3d;

public class IcTuiGuangYuanUI : MonoBehaviour {


    #region 变量

    /// <summary>
    /// Values double as indices into m_allButtons and as the index each button's click reports.
    /// BT_Max_Button_Num is a count sentinel, which makes 13 real buttons.
    /// </summary>
    private enum Button_Type {
        BT_BeiYaoQingRen,
        BT_TuiGuangYuan,
        BT_BindingPromotion,
        BT_Close,
        BT_RegisterPromotion,
        BT_AllTake,
        BT_YiJianTuiGuang,
        BT_RegisterClose,
        BT_ClosePlatform,
        BT_PlatformQQ,
        BT_PlatformQzone,
        BT_PlatformWx,
        BT_PlatformWxQ,


        BT_Max_Button_Num
    }

     private const int MAX_BUTTON_NUM = (int)Button_Type.BT_Max_Button_Num;
    /// <summary>
    /// There are two tabs, so m_allPanels, m_noteSprites and m_buttonEffects each need one entry
    /// per tab, at indices 0 and 1.
    /// </summary>
    private const int MAX_PANEL_BUTTON_NUM = 2;
    /// <summary>
    /// Number of numbered content labels that SetRegisterPromotionInfo fills.
    /// </summary>
    private const int MAX_PROMOTION_LIST_NUM = 3;

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    [SerializeField]
    private GameObject[] m_allPanels = new GameObject[MAX_PANEL_BUTTON_NUM];

     [SerializeField]
     private GameObject m_registerPanel;

    [SerializeField]
    private GameObject m_invitedHasBindingPart;

    [SerializeField]
    private GameObject m_invitedNoBindingPart;

    [SerializeField]
    private UIInput m_BindingInput;

    [SerializeField]
    private GameObject m_invitedLists;

    [SerializeField]
    private GameObject m_itemPrefab;

    [SerializeField]
    private UIGrid m_invitedGrid;

    

    //item id list
    private IcPromotionItemUI[] m_inviteAwardBs;

    [SerializeField]
    private GameObject m_promotionLists;

    [SerializeField]
    private UIGrid m_promotionGrid;

    /// <summary>
    /// Items of the promoter award list. UpdatePromotionList rebuilds it, and SetInviteAwardA and
    /// the take-all button search it.
    /// </summary>
    private IcPromotionItemUI[] m_inviteAwardAs;

    [SerializeField]
    private UISprite[] m_noteSprites = new UISprite[MAX_PANEL_BUTTON_NUM];

    [SerializeField]
    private UISprite[] m_buttonEffects = new UISprite[MAX_PANEL_BUTTON_NUM];

    [SerializeField]
    private UnityEngine.GameObject m_tuiGuangPlatform;

    [SerializeField]
    private UILabel[] m_promotionContents = new UILabel[MAX_PROMOTION_LIST_NUM];

    [SerializeField]
    private UILabel m_PromotionId;

    /// <summary>
    /// Holds the callback delegate of the latest share request.
    /// </summary>
    private ShareResultEvent evt;
#endregion

    /// <summary>
    /// Local PNG attached to shares. Awake sets this path before InitShareImage uses it.
    /// </summary>
    private string imagePath;

    #region 接口

    /// <summary>
    /// Public entry that rebuilds the promoter award list; nothing in this component's own startup
    /// calls it.
    /// </summary>
    public void InitPromotionInfo() {
        UpdatePromotionList();
    }

    /// <summary>
    /// 领取被邀请人物礼包
    /// </summary>
    /// <param name="iIndex"></param>
    public void SetInviteAwardB(int iIndex ) {

	    // Marks the first invite award item whose mID equals iIndex, then stops; with no match
	    // every item stays as it was. UpdateInvitedList must have filled m_inviteAwardBs first.
	    for(int i = 0,count=m_inviteAwardBs.Length; i < count;i++) {

            if(iIndex == m_inviteAwardBs[i].mID) {

                m_inviteAwardBs[i].SetAwardBButton();
                break;
            }
        }
    }

    /// <summary>
    /// 领取推广员物品
    /// </summary>
    /// <param name="iIndex"></param>
    public void SetInviteAwardA(int iIndex) {
        // Same lookup over the promoter list built by UpdatePromotionList; it also calls
        // SetAwardBButton on the match.
        var len=m_inviteAwardAs.Length;

        for (int i = 0; i < len; i++) {

            if(iIndex == m_inviteAwardAs[i].mID) {
                m_inviteAwardAs[i].SetAwardBButton();
                break;
            }
        }
    }

    #endregion

    #region 内部实现

    void Awake()
    {
        // The path is set before InitShareImage runs, so the file exists before any share button
        // can be pressed.
        imagePath = Application.persistentDataPath + "/0.png";
        InitShareImage();
    }


    // Use this for initialization
    void Start ()
	{
        InitButtons();
        InitTriggers();

        //分享
        InitSharePlatform();
        
    }

    /// <summary>
    /// Names the object that receives ShareSDK callbacks and opens the SDK. It runs each time the
    /// register panel is opened, while the default case of TriggerButtons closes the SDK.
    /// </summary>
    private void InitShareSdk()
    {
        ShareSDK.setCallbackObjectName("SDK Mgr");
        ShareSDK.open("YOUR_SHARESDK_APP_KEY");
    }

    /// <summary>
    /// Every branch, including the default, opens the BT_BeiYaoQingRen tab, whatever gotoTarget
    /// holds.
    /// </summary>
    void InitTriggers() {
        EMaterialDefault go= IcCommonUIManager.Instance.gotoTarget;

        switch (go) {

            case EMaterialDefault.eMaterial_Default_PromotionList:
                {
                    int iIndex = (int)Button_Type.BT_BeiYaoQingRen;

                    if(m_allButtons[iIndex]!=null) {
                        TriggerButtons(m_allButtons[iIndex],iIndex);
                    }
                } break;
            case EMaterialDefault.eMaterial_Default_PromotionBanding:
                {
                    int iIndex = (int)Button_Type.BT_BeiYaoQingRen;

                    if (m_allButtons[iIndex] != null) {
                        TriggerButtons(m_allButtons[iIndex], iIndex);
                    }
                } break;


            default:
                {
                    int iIndex = (int)Button_Type.BT_BeiYaoQingRen;

                    if(m_allButtons[iIndex]!=null) {
                        TriggerButtons(m_allButtons[iIndex],iIndex);
                    }
                }break;
        }
    }

    void InitButtons() {

        // Passing the index to UIEventListener.Get makes each click report that index, so
        // TriggerButtons can cast it back to Button_Type. Unassigned slots are skipped.
        for (int iIndex = 0; iIndex < MAX_BUTTON_NUM; iIndex++) {

            if (m_allButtons[iIndex] != null) {

                UIEventListener.Get(m_allButtons[iIndex],iIndex).onClickIndex+= TriggerButtons;   
            }
        }
    }

    /// <summary>
    /// Removes the handlers InitButtons added, using the same index for each button.
    /// </summary>
    void OnDestroy() {
        for (int iIndex = 0; iIndex < MAX_BUTTON_NUM; iIndex++) {

            if (m_allButtons[iIndex] != null) {

                UIEventListener.Get(m_allButtons[iIndex], iIndex).onClickIndex -= TriggerButtons;
            }
        }
    }

    /// <summary>
    /// 标签页被选择
    /// </summary>
    /// <param name="go"></param>
    void TriggerButtons(GameObject go,int iIndex) {
        // The index comes from the button's slot in m_allButtons, so a mis-ordered array triggers
        // the wrong action.
        Button_Type type = (Button_Type)(iIndex);

        switch (type) {

            case Button_Type.BT_BeiYaoQingRen: {

                SetSelPanel(0);
                InitInvitedInfo();

            } break;

            case Button_Type.BT_TuiGuangYuan: {

                int lvl= CGameWorld.MainRole().GetLevel();

                // This tab opens only at level 35 or above. Below that, a localized notice is
                // queued and the current tab stays.
                if (lvl < 35) {

                    IcMessageQueue.PushMessage(Language.Get("PromotionOpenLvl"));
                    return;
                }
                SetSelPanel(1);

                if (m_registerPanel != null) {
                    m_registerPanel.SetActive(false);
                }

                // Asks the promotion manager which promoter awards can be claimed.
                CGameWorld.GetPromotionManage().LookCanTakeAwardB();

            } break;

            case Button_Type.BT_BindingPromotion: {
                TriggerAddBingingEvent();

            } break;

            case Button_Type.BT_RegisterPromotion: {

                // ShareSDK is opened here, each time this button is pressed.
                InitShareSdk();

                if (m_registerPanel != null) {
                    m_registerPanel.SetActive(true);
                    SetRegisterPromotionInfo();
                }

            } break;

            case Button_Type.BT_AllTake: {

                // Calls TakeIfCanTake on every promoter item; nothing happens when the list has
                // never been built.
                for (int i = 0; m_inviteAwardAs != null && i < m_inviteAwardAs.Length; i++) {
                    m_inviteAwardAs[i].TakeIfCanTake();
                }
            } break;

            case Button_Type.BT_YiJianTuiGuang: {

                TriggerOneKeyShare();

            } break;

            case Button_Type.BT_RegisterClose: {

                if (m_registerPanel != null) {
                    m_registerPanel.SetActive(false);
                }

            } break;

            case Button_Type.BT_ClosePlatform: {
                if (m_tuiGuangPlatform != null) {
                    // Slides the platform picker to y -250 over 0.2 seconds; ShowTuiGuangPlatform
                    // moves it back to the origin.
                    TweenPosition.Begin(m_tuiGuangPlatform, 0.2f,new Vector3(0f,-250f,0f));
                }
            }break;

            case Button_Type.BT_PlatformQQ:
            case Button_Type.BT_PlatformQzone:
            case Button_Type.BT_PlatformWx:
            case Button_Type.BT_PlatformWxQ:
                {
                    // All four platform buttons share this path; GetPlatform maps the button to
                    // its ShareSDK platform.
                    PlatformType platform = GetPlatform(type);

                    PlatformShareMessage(platform,null);
                } break;

            default: {
                    // BT_Close, which has no case of its own, and any other unlisted value destroy
                    // this window and close ShareSDK.
                    CUtil.Destroy(gameObject);

                    ShareSDK.close();

                } break;
        }

    }

    /// <summary>
    /// Maps BT_PlatformWx to WeChatMoments and BT_PlatformWxQ to WeChat; any non-platform button
    /// falls back to QQ.
    /// </summary>
    PlatformType GetPlatform(Button_Type type) {
        PlatformType platform = PlatformType.QQ;

        switch (type) {

            case Button_Type.BT_PlatformQQ: {
                    platform = PlatformType.QQ;

                } break;

            case Button_Type.BT_PlatformQzone: {
                platform = PlatformType.QZone;

                } break;

            case Button_Type.BT_PlatformWx: {

                    platform = PlatformType.WeChatMoments;
                }break;

            case Button_Type.BT_PlatformWxQ: {

                    platform = PlatformType.WeChat;
                }break;

            default: {

                } break;
        }

        return platform;
    }

    /// <summary>
    /// The selected tab is activated, its note sprite is drawn at depth 60 instead of 20 and its
    /// button effect is enabled; the other tab gets the opposite. Each array entry is null-checked
    /// on its own.
    /// </summary>
    void SetSelPanel(int iIndex) {

        for (int iPanelIndex = 0; iPanelIndex < MAX_PANEL_BUTTON_NUM; iPanelIndex++) {

            if (m_allPanels[iPanelIndex] != null) {

                if (iIndex == iPanelIndex) {
                    m_allPanels[iPanelIndex].SetActive(true);

                } else {
                    m_allPanels[iPanelIndex].SetActive(false);
                }

            }

            if (m_noteSprites[iPanelIndex] != null) {

                if (iIndex == iPanelIndex) {
                    m_noteSprites[iPanelIndex].depth = 60;

                } else {
                    m_noteSprites[iPanelIndex].depth = 20;
                }

            }

            if (m_buttonEffects[iPanelIndex] != null) {

                if (iIndex == iPanelIndex) {
                    m_buttonEffects[iPanelIndex].enabled = true;

                } else {
                    m_buttonEffects[iPanelIndex].enabled = false;
                }

            }
        }

    }

    #endregion

    #region 被邀请人

    /// <summary>
    /// 邀请人信息
    /// </summary>
    void InitInvitedInfo() {
        UpdateInvitedInfo();

    }

    /// <summary>
    /// 绑定邀请人
    /// </summary>
    void TriggerAddBingingEvent() {
        // Binding needs, in this order, a non-empty ID, a role not yet bound to a promoter and a
        // role level of 10 or less. The first check that fails queues its own localized message
        // and stops.
        string strBandingText = m_BindingInput.text;

        if (string.IsNullOrEmpty(strBandingText)) {
            IcMessageQueue.PushMessage(Language.Get("PromotionIDNotNull"));
            return;
        }

        bool bInvited= CGameWorld.MainRole().m_bInvitedByPromotion;

        if(bInvited) {
            IcMessageQueue.PushMessage(Language.Get("PromotionBandingID"));
            return;
        }
        int roleLevel = CGameWorld.MainRole().GetLevel();
        if (roleLevel > 10)
        {
            IcMessageQueue.PushMessage(Language.Get("PromotionCanNotBandingOfLvl"));
            return;
        }
        CGameWorld.GetPromotionManage().AddBindingPromotion(strBandingText);
    }

    /// <summary>
    /// 更新被邀请人信息
    /// </summary>
    public void UpdateInvitedInfo() {

        if (m_invitedHasBindingPart == null || m_invitedNoBindingPart == null) {
            return;
        }
	
        bool bInvited = CGameWorld.MainRole().m_bInvitedByPromotion;
        // One of the two parts is visible: the bound part when the role has a promoter, the
        // unbound part otherwise.
        m_invitedHasBindingPart.SetActive(bInvited);
        m_invitedNoBindingPart.SetActive(!bInvited);

        //更新已邀请列表
	
        UpdateInvitedList();

    }

    void UpdateInvitedList() {
        if (m_invitedLists == null || m_itemPrefab == null) {
            return;
        }

        // Old rows are removed before cloning, so repeated refreshes do not stack copies.
        CUtil.DeleteAllChildren(m_invitedLists);

        //获取被邀请奖励数据
        List<stInviteAwardB> lstInvited =  CGameWorld.GetPromotionManage().GetallInviteAwardBs();
        int iLen = lstInvited.Count;

        // The array length matches the award count; a slot stays null when the cloned prefab has
        // no IcPromotionItemUI.
        m_inviteAwardBs = new IcPromotionItemUI[iLen];

        for (int i = 0; i < iLen; i++) {
            //添加子物体
            GameObject childObj =CUtil.AddChild(m_invitedLists,m_itemPrefab);
            //获取子物体的组件
            IcPromotionItemUI item = childObj.GetComponent<IcPromotionItemUI>();	
            if (item != null) {
                item.SetInfo(lstInvited[i]);
                m_inviteAwardBs[i] = item;
            }
        }

        if (m_invitedGrid != null) {
            // The grid is repositioned after all children are added, so they are laid out in
            // order.
            m_invitedGrid.Reposition();
        }
    }

    #endregion

    #region 推广员推广列表
    private void InitShareImage()
    {
        // The image is written only when the file is missing: the texture resource is loaded,
        // encoded to PNG and saved at imagePath, so later runs reuse the file.
        if(!File.Exists(imagePath))
        {
            Texture2D texture = Resources.Load("0") as Texture2D;
            byte[] bytes = texture.EncodeToPNG();
            File.WriteAllBytes(imagePath, bytes);
        }
    }

    /// <summary>
    /// 推广员ID
    /// </summary>
    private string PromotionID {

        // Write-only; setting it copies the text into m_PromotionId when that label exists.
        set {
            if(m_PromotionId!=null) {
                m_PromotionId.text = value;
            }
        }
    }

    void SetRegisterPromotionInfo() {
        //设置ID号
        PromotionID = CGameWorld.MainRole().m_strPromotionId;


        // Labels are numbered from 0. For example, slot 1 reads the key PromotionContent_1 and
        // shows "1." followed by its localized text.
        for (int iIndex = 0; iIndex < MAX_PROMOTION_LIST_NUM; iIndex++) {

            if(m_promotionContents[iIndex]!=null) {
                string strKey =string.Format("PromotionContent_{0}",iIndex);
                m_promotionContents[iIndex].text = string.Format("{0}.{1}", iIndex, Language.Get(strKey));
            }
        }
    }

    /// <summary>
    /// 推广员奖励列表
    /// </summary>
    private void UpdatePromotionList() {

        if(m_promotionLists==null || m_itemPrefab==null) {
            return;
        }

        CUtil.DeleteAllChildren(m_promotionLists);

        //获取推广员奖励物品列表
        var  lstPromotions = CGameWorld.GetPromotionManage().GetallInviteAwardAs();

        int iLen = lstPromotions.Count;

        // Unlike the invite list, the item is stored even when null, so each slot lines up with
        // its award by position.
        m_inviteAwardAs = new IcPromotionItemUI[iLen];

        for(int i =0;i<iLen;i++) {
            GameObject childObj = CUtil.AddChild(m_promotionLists,m_itemPrefab);
            IcPromotionItemUI item = childObj.GetComponent<IcPromotionItemUI>();

            if(item !=null) {
                item.SetPromotionInfo(lstPromotions[i]);
            }

            m_inviteAwardAs[i] = item;
        }


        if (m_promotionGrid != null) {
            m_promotionGrid.Reposition();
        }
    }
    #endregion

    /// <summary>
    /// Registers the app config for each platform; WeChat and WeChatMoments are given the same
    /// table.
    /// </summary>
    private void InitSharePlatform() {

        //腾讯QZone平台配置
        Hashtable qzoneConfig = new Hashtable();
        qzoneConfig.Add("app_id", "YOUR_QQ_APP_ID");
        ShareSDK.setPlatformConfig(PlatformType.QQ, qzoneConfig);

        qzoneConfig = new Hashtable();
        qzoneConfig.Add("app_id", "YOUR_QQ_APP_ID");
        qzoneConfig.Add("app_key", "YOUR_QQ_APP_KEY");
        ShareSDK.setPlatformConfig(PlatformType.QZone, qzoneConfig);

        //微信平台配置
        qzoneConfig = new Hashtable();
        qzoneConfig.Add("app_id", "YOUR_WECHAT_APP_ID");
        qzoneConfig.Add("app_secret", "YOUR_WECHAT_APP_SECRET");
        ShareSDK.setPlatformConfig(PlatformType.WeChat, qzoneConfig);
        ShareSDK.setPlatformConfig(PlatformType.WeChatMoments, qzoneConfig);
    }

    /// <summary>
    /// 点击一键推广
    /// </summary>
    void TriggerOneKeyShare() {
        // Delegates to the overload without arguments, which shows the share menu rather than
        // sharing to one platform.
        PlatformShareMessage();
    }
    void ShowTuiGuangPlatform() {
        if (m_tuiGuangPlatform != null) {
            //展现UI
            TweenPosition.Begin(m_tuiGuangPlatform, 0.2f,Vector3.zero);
        }
    }
    /// <summary>
    /// 一键分享
    /// </summary>
    void PlatformShareMessage() {

        string desc = "我在玩<伏魔者>手游版，来一起玩吧，我的ID：{0}。进入游戏点击“系统”--“推广员”--“被邀请人”可绑定我的ID：{1}";

        string promotionId = CGameWorld.MainRole().m_strPromotionId;
        // Both placeholders in the text receive the role's promotion ID.
        string strContent = string.Format(desc, promotionId, promotionId);

        Hashtable content = new Hashtable();
        content["content"] = strContent;

        // The image entry is added only when InitShareImage managed to create the file.
        if (File.Exists(imagePath)) {
          
          content["image"] = Application.persistentDataPath +"/0.png";
        }

        content["title"] = "come on baby";
        content["description"] = "test description";
        content["url"] = "http://game.example/"; //网友点击该消息后跳转的连接


        content["type"] = Convert.ToString(2);
        content["siteUrl"] = "http://www.portal.example";
        content["site"] = "伏魔者";
        evt = new ShareResultEvent(ShareResultHandler);

        // Shows the platform menu anchored at (100, 100) with an upward arrow; the outcome arrives
        // in ShareResultHandler.
        ShareSDK.showShareMenu(null, content, 100, 100, MenuArrowDirection.Up, evt);
    }

    /// <summary>
    /// 指定平台进行分享
    /// </summary>
    /// <param name="type">平台类型</param>
    /// <param name="text">分享内容</param>
    void PlatformShareMessage( PlatformType type, string text) {

        string desc = "我在玩<伏魔者>手游版，来一起玩吧，我的ID：{0}。进入游戏点击“系统”--“推广员”--“被邀请人”可绑定我的ID：{1}";

        string promotionId = CGameWorld.MainRole().m_strPromotionId;
        string strContent = string.Format(desc, promotionId, promotionId);


        Hashtable content = new Hashtable();
        content["content"] = strContent;

        if (File.Exists(imagePath)) {

            content["image"] = Application.persistentDataPath + "/0.png";
        }

        content["title"] = "come on baby";
        content["description"] = "test description";
        content["url"] = "http://game.example/";
        content["type"] = Convert.ToString(2);

        evt = new ShareResultEvent(ShareResultHandler);
        
        // Shares straight to the chosen platform with the same content as the menu version, minus
        // the site and siteUrl entries.
        ShareSDK.shareContent(type, content, evt);

        IcLog.AddLogText("1231");
    }


    /// <summary>
    /// Logs the outcome. On success it logs the returned share info as JSON, on failure the
    /// error_code and error_msg entries of the error table, and on cancel a short note. Other
    /// states log only the entry marker.
    /// </summary>
    void ShareResultHandler(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end)
    {


		IcLog.AddLogText("12313");
        if (state == ResponseState.Success)
        {
            IcLog.AddLogText("分享成功");
            IcLog.AddLogText(MiniJSON.jsonEncode(shareInfo));
        }
        else if (state == ResponseState.Fail)
        {
            IcLog.AddLogText("分享失败");
            IcLog.AddLogText("fail! error code = " + error["error_code"] + "; error msg = " + error["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            IcLog.AddLogText("cancel !");
        }
    }
}
