using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// State shared between panels: what is selected, where to go back to when a panel closes, the
/// flags the city screen turns into red dots, saved expedition and trial teams, and the gray/normal
/// atlas swap for disabled buttons.
/// </summary>
public class IcUIDataManager
{
    // ------------------------------------------------------------------
    //  选中的对象
    // ------------------------------------------------------------------
    public IcRole SelectRole { get; set; }
    public CIsObject SelectItem { get; set; }
    public CBaseCreature SelectCreature { get; set; }
    public CBaseCreature SelEctSkillCreature { get; set; }
    public GameObject GameSlot { get; set; }
    public stMiJingData NowMiJingData { get; set; }

    // ------------------------------------------------------------------
    //  界面之间的返回
    // ------------------------------------------------------------------
    public ECloseType closeType = ECloseType.ECT_None;
    public ECoinType coinType;
    public ERule_Type ruleType;
    public EHeiShiType HeiShiType { get; set; }
    public EPvpFightType VSMapType { get; set; }
    public EFunctionGuideType FunctionGuideType { get; set; }
    public stMaterialStruct MatStruct { get; set; }

    // ------------------------------------------------------------------
    //  标记
    // ------------------------------------------------------------------
    public bool BActivityTuanZhan { get; set; }
    public bool BActivityWorldBoss { get; set; }
    public bool BGuildFirstTime { get; set; }
    public bool BLvlUp { get; set; }
    public bool IsHasGuildRequestMsg { get; set; }
    public bool IsOpenUpdateUI { get; set; }
    public bool IsRefreshDuoChengMember { get; set; }
    public bool IsSaveButtonGuide { get; set; }
    public bool IsSkillUpSuccess { get; set; }
    public bool IsTask { get; set; }
    public bool ShrinkMenuEnable { get; set; }

    public int CurrentLvl { get; set; }
    public int RoleLvl { get; set; }
    public int CurrentPvpRank { get; set; }
    public int INewFunctionId { get; set; }
    public int SaveButtonGUide { get; set; }
    public int LuanZhangGongXianNum { get; set; }
    public int RedEnvelopeLeftNum { get; set; }

    public string ChatSpecialObjName { get; set; }
    public string PrivateRoleName { get; set; }
    public string InviteHuiZhangName { get; set; }

    public stGuildCreateInfo GuildCreateInfo { get; set; }
    public stGuildYaoQingData GuildYaoQingData { get; set; }
    public CBigBossPlayer[] m_teamRole;

    Action<object[]>[] m_oCallBack = new Action<object[]>[(int)Delegate_Type.DT_Max];
    List<int> m_oYuanZhengDataId = new List<int>();
    Dictionary<int, List<int>> m_oShiLianDataId = new Dictionary<int, List<int>>();
    Dictionary<string, UIAtlas> m_oAtlas = new Dictionary<string, UIAtlas>();
    Dictionary<ENewGuideType, Guide_State> m_oNewGuide = new Dictionary<ENewGuideType, Guide_State>();

    const string GRAY_ATLAS_SUFFIX = "_gray";

    public IcUIDataManager()
    {
        GuildCreateInfo = new stGuildCreateInfo();
        GuildYaoQingData = stGuildYaoQingData.Default;
        MatStruct = stMaterialStruct.Default;
        PrivateRoleName = string.Empty;
    }

    // ------------------------------------------------------------------
    //  服务器回调
    // ------------------------------------------------------------------
    /// <summary>
    /// Keeps a callback to run when the server answers a normal request.
    /// </summary>
    public void CallBackUI(Action<object[]> callback)
    {
        m_oCallBack[(int)Delegate_Type.DT_Normal] = callback;
    }

    /// <summary>
    /// Runs the callback kept for this request type once, with the value the server sent.
    /// </summary>
    public void OnCallBack(Delegate_Type eType, int iValue)
    {
        int idx = (int)eType;
        if (idx < 0 || idx >= m_oCallBack.Length)
        {
            return;
        }
        Action<object[]> callback = m_oCallBack[idx];
        m_oCallBack[idx] = null;
        if (callback != null)
        {
            callback(new object[] { iValue });
        }
    }

    public void ClearCallBack()
    {
        for (int i = 0; i < m_oCallBack.Length; ++i)
        {
            m_oCallBack[i] = null;
        }
    }

    // ------------------------------------------------------------------
    //  界面返回
    // ------------------------------------------------------------------
    /// <summary>
    /// The window hidden for a close type (the panel a guide tip came from).
    /// </summary>
    static string GetClosePanelName(ECloseType eType)
    {
        switch (eType)
        {
            case ECloseType.ECT_ActivityPanel:
                return "activitypanel";
            case ECloseType.ECT_WorldMapPanel:
                return "worldmapui";
            case ECloseType.ECT_ChatPanel:
                return "citychat";
            case ECloseType.ECT_LibaoPanel:
                return "libaopanel";
            case ECloseType.ECT_ShopPanel:
                return "shoppanel";
            case ECloseType.ECT_FightSuccenssPanel:
                return "fightSuccessPanel";
            case ECloseType.ECT_MailPanel:
                return "mailpanel";
            case ECloseType.ECT_AchievementPanel:
                return "achievementpanel";
            case ECloseType.ECT_GuildPanel:
                return "myguildpanel";
            case ECloseType.ECT_ChargePanel:
                return "chargepanel";
            case ECloseType.ECT_OpActivity:
                return "opActivity";
        }
        return null;
    }

    /// <summary>
    /// After strPanel was closed: shows again the panel that was hidden to fetch a material, or
    /// the panel a guide tip came from.
    /// </summary>
    public void CloseShowPanel(string strPanel)
    {
        stMaterialStruct matStruct = MatStruct;
        if (!string.IsNullOrEmpty(matStruct.strClosePanel) && matStruct.strDesPanel == strPanel)
        {
            MatStruct = stMaterialStruct.Default;
            IcCommonUIManager.Instance.SetWindow(matStruct.strClosePanel, true);
            // The hero's attributes may have changed meanwhile (a training): redrawn as they are now.
            if (matStruct.strClosePanel == "attributepanel" && IcCommonUIManager.Instance.AttributePanelManage != null)
            {
                IcCommonUIManager.Instance.AttributePanelManage.RefreshPlayerInfo();
            }
            return;
        }
        string strBack = GetClosePanelName(closeType);
        if (strBack != null && strBack != strPanel)
        {
            closeType = ECloseType.ECT_None;
            IcCommonUIManager.Instance.SetWindow(strBack, true);
        }
    }

    /// <summary>
    /// Closes a panel opened from a guide tip and goes back.
    /// </summary>
    public void CloseGuideTipPanel(string strPanel)
    {
        IcCommonUIManager.Instance.DeleteWindow(strPanel);
        CloseShowPanel(strPanel);
    }

    /// <summary>
    /// Moving on to another panel: the panel hidden for the guide tip is dropped.
    /// </summary>
    public void DeleteGuideTipPanel()
    {
        string strBack = GetClosePanelName(closeType);
        if (strBack != null)
        {
            IcCommonUIManager.Instance.DeleteWindow(strBack);
        }
        closeType = ECloseType.ECT_None;
    }

    /// <summary>
    /// Opens the panel of a feature that just became available.
    /// </summary>
    public void HandleGradeGuide(GameObject go, int iPanel)
    {
        // iPanel is the EMaterialDefault of the grade_guild row: the window that holds the feature
        // opens over the hidden map window, told which page to show through gotoTarget.
        EMaterialDefault eTarget = (EMaterialDefault)iPanel;
        string strWindow = null;
        switch (eTarget)
        {
            case EMaterialDefault.EMD_Back:
                strWindow = "equippanel";
                break;
            case EMaterialDefault.EMD_Mall:
            case EMaterialDefault.EMD_Shop:
            case EMaterialDefault.EMD_ShopRongYu:
            case EMaterialDefault.EMD_ShopZaHuo:
                strWindow = "shoppanel";
                break;
            case EMaterialDefault.EMD_WorldMap:
            case EMaterialDefault.EMD_MapDIffMode:
                strWindow = "worldmapui";
                break;
            case EMaterialDefault.EMD_HuoYue:
                strWindow = "libaopanel";
                break;
            case EMaterialDefault.EMD_ChouJiang:
                strWindow = "lotterypanel";
                break;
            case EMaterialDefault.EMD_RoleSkill:
            case EMaterialDefault.EMD_RoleJinJie:
            case EMaterialDefault.EMD_RoleZhuHun:
                strWindow = "attributepanel";
                break;
            case EMaterialDefault.EMD_RoleMeiLi:
                strWindow = "peiyangpanel";
                break;
            case EMaterialDefault.EMD_Sociality:
                strWindow = "socialitypanel";
                break;
            case EMaterialDefault.EMD_GongHui:
                strWindow = CGameWorld.MainRole().m_iGuildId < 1 ? "guildpanel" : "myguildpanel";
                break;
            case EMaterialDefault.EMD_PrepareRecruit:
            case EMaterialDefault.EMD_PrepareFenJie:
                strWindow = "zhenpanel";
                break;
            case EMaterialDefault.EMD_MakeXiLian:
            case EMaterialDefault.EMD_MakeMingKe:
            case EMaterialDefault.EMD_MakeJinjie:
            case EMaterialDefault.EMD_MakeShengWu:
                strWindow = "makenewpanel";
                break;
            case EMaterialDefault.EMD_ActivityTiLi:
            case EMaterialDefault.EMD_ActivityHuSong:
            case EMaterialDefault.EMD_ActivityBaoBox:
            case EMaterialDefault.EMD_ActivityShiLian:
            case EMaterialDefault.EMD_ActivityTiaoZhan:
            case EMaterialDefault.EMD_JinjiChang:
            case EMaterialDefault.EMD_Task:
            case EMaterialDefault.EMD_Team:
            case EMaterialDefault.EMD_HeroShiLian:
            case EMaterialDefault.EMD_WorldBoss:
            case EMaterialDefault.EMD_YongChuangLianYu:
            case EMaterialDefault.EMD_ShouHuNvShen:
            case EMaterialDefault.EMD_HeroQiYuan:
            case EMaterialDefault.EMD_Challenge:
            case EMaterialDefault.EMD_CourageSea:
            case EMaterialDefault.EMD_ArenaTower:
                strWindow = "activitypanel";
                break;
        }
        if (strWindow == null)
        {
            return;
        }
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow(strWindow, EWindowOpenType.EWT_None, false);
        IcCommonUIManager.Instance.gotoTarget = eTarget;
    }

    /// <summary>
    /// Whether a button guide id is already among the buttons shown.
    /// </summary>
    public bool IsContainGuideButtonId(int iGuideId)
    {
        CRoleManager pRoleManager = CGameWorld.GetRoleManager();
        List<IcButtonGuide> guides = pRoleManager.HorizontalButtonGuides;
        for (int i = 0; i < guides.Count; ++i)
        {
            if (guides[i].m_iGuideId == iGuideId)
            {
                return true;
            }
        }
        guides = pRoleManager.VerticalButtonGuides;
        for (int i = 0; i < guides.Count; ++i)
        {
            if (guides[i].m_iGuideId == iGuideId)
            {
                return true;
            }
        }
        return false;
    }

    public void SetNewGuide(ENewGuideType eType, Guide_State eState)
    {
        m_oNewGuide[eType] = eState;
    }

    // ------------------------------------------------------------------
    //  提示
    // ------------------------------------------------------------------
    public void SetGemNoEnoughTip()
    {
        IcMessageQueue.PushMessage(Language.Get("NoEnoughVipMoney"));
    }

    /// <summary>
    /// Senders put on the black list (friend state 2) are not heard.
    /// </summary>
    public bool IsHistoryBlack(string strName)
    {
        if (string.IsNullOrEmpty(strName))
        {
            return false;
        }
        IcFriendData pFriend = CGameWorld.GetSocialityData().FindFriendByName(strName);
        return pFriend != null && pFriend.m_iState == 2;
    }

    /// <summary>
    /// Whether the server time lies in [start, end], both as HHMM; leftTime is the seconds until
    /// the window opens (or, after it, until the end time on the next day).
    /// </summary>
    public bool IsInActivityLimitTime(int startTime, int endTime, out int leftTime)
    {
        leftTime = 0;
        DateTime dateTimer = CGameWorld.GetApp().GetServerTime();
        int iTime = dateTimer.Hour * 100 + dateTimer.Minute;
        if (iTime >= startTime && iTime <= endTime)
        {
            return true;
        }
        if (iTime < startTime)
        {
            leftTime = (startTime / 100 - iTime / 100) * 3600 + (startTime % 100 - iTime % 100) * 60;
        }
        else
        {
            leftTime = ((endTime + 2400) / 100 - iTime / 100) * 3600 + ((endTime + 2400) % 100 - iTime % 100) * 60;
        }
        return false;
    }

    /// <summary>
    /// Lowest level that may join a group battle.
    /// </summary>
    public int GetTuanZhanLvl(int iId)
    {
        stTuanZhanInfo pInfo = CGameWorld.GetSceneManager().FindTuanZhanInfo(iId);
        if (pInfo == null)
        {
            return 0;
        }
        return pInfo.iMinLvl[0];
    }

    /// <summary>
    /// A group battle is open now and the main role's level fits one of its brackets.
    /// </summary>
    public bool IsContainTuanZhan(int iId)
    {
        stTuanZhanInfo pInfo = CGameWorld.GetSceneManager().FindTuanZhanInfo(iId);
        if (pInfo == null || pInfo.GetIndex(CGameWorld.MainRole().GetLevel()) < 0)
        {
            return false;
        }
        int iLeft = 0;
        return IsInActivityLimitTime(pInfo.iBeginTime, pInfo.iEndTime, out iLeft);
    }

    /// <summary>
    /// Arena challenges left today.
    /// </summary>
    public bool IsContainJingjiChangTip()
    {
        return CGameWorld.MainRole().GetChallengeNum() > 0;
    }

    /// <summary>
    /// 竞技团战: the two world bosses or the arena.
    /// </summary>
    public bool IsContainJinjiTip()
    {
        return IsContainTuanZhan(101) || IsContainTuanZhan(100) || IsContainJingjiChangTip();
    }

    /// <summary>
    /// Free stamina can be taken in the 12:00-14:00 and 18:00-20:00 windows.
    /// </summary>
    public bool IsContainBuChongTiLi()
    {
        int iLeft = 0;
        return IsInActivityLimitTime(1200, 1400, out iLeft) || IsInActivityLimitTime(1800, 2000, out iLeft);
    }

    /// <summary>
    /// Debris enough to compound something (what plundering is for).
    /// </summary>
    public bool IsContainCanHeCheng()
    {
        return CGameWorld.GetDebrisManage().IsHasDebrisHeCheng();
    }

    /// <summary>
    /// 补给活动: free stamina or a compound.
    /// </summary>
    public bool IsContainBuJiTip()
    {
        return IsContainBuChongTiLi() || IsContainCanHeCheng();
    }

    /// <summary>
    /// A hero wish is possible: level reached, fewer than three today and no cooldown.
    /// </summary>
    public bool IsContainQiYuanTip()
    {
        IcPlayer pPlayer = CGameWorld.MainRole();
        if (pPlayer.GetLevel() < CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroQiYuan))
        {
            return false;
        }
        int iData = pPlayer.GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Time_Act);
        if (iData % 100 / 10 >= 3)
        {
            return false;
        }
        return pPlayer.GetPlayerDownTime(EPlayerTime.EPlayerTime_QiYuan) <= 0;
    }

    public bool IsContainActivityTip()
    {
        return IsContainBuJiTip() || IsContainQiYuanTip() || IsContainJinjiTip();
    }

    /// <summary>
    /// A free hero or item draw is ready.
    /// </summary>
    public bool IsContainChouJiangTip()
    {
        IcPlayer pPlayer = CGameWorld.MainRole();
        return pPlayer.GetPlayerDownTime(EPlayerTime.EPlayerTime_Rand_Jiang) < 1
            || pPlayer.GetPlayerDownTime(EPlayerTime.EPlayerTime_Rand_Item) < 1;
    }

    // ------------------------------------------------------------------
    //  货币
    // ------------------------------------------------------------------
    public string GetCoinName(int iCoinType)
    {
        switch ((CoinType)iCoinType)
        {
            case CoinType.ECT_JingBi:
                return Language.Get("Gold");
            case CoinType.ECT_ZhuanShi:
                return Language.Get("VIP_MONEY");
            case CoinType.ECT_FengMoShi:
                return Language.Get("FengMoShi");
            case CoinType.ECT_GongXian:
                return Language.Get("GongXian");
            case CoinType.ECT_YongQiZhi:
                return Language.Get("YongQiZhi");
            case CoinType.ECT_RongYuZhi:
                return Language.Get("RongYu");
        }
        return string.Empty;
    }

    public string GetCoinSprName(int iCoinType)
    {
        switch ((CoinType)iCoinType)
        {
            case CoinType.ECT_JingBi:
                return "icon_032";
            case CoinType.ECT_FengMoShi:
                return "icon_047";
            case CoinType.ECT_GongXian:
                return "icon_048";
            case CoinType.ECT_YongQiZhi:
                return "icon_082";
            case CoinType.ECT_RongYuZhi:
                return "icon_037";
        }
        return "icon_016";
    }

    // ------------------------------------------------------------------
    //  远征和试炼的出战英雄
    // ------------------------------------------------------------------
    public void SaveYuanZhengDataId(List<int> dataIds)
    {
        m_oYuanZhengDataId = new List<int>(dataIds);
    }

    public List<int> GetSaveYuanZhengDataId()
    {
        return m_oYuanZhengDataId;
    }

    public void SaveShiLianDataId(int iType, List<int> dataIds)
    {
        m_oShiLianDataId[iType] = new List<int>(dataIds);
    }

    public List<int> GetSaveShiLianDataId(int iType)
    {
        List<int> dataIds = null;
        if (!m_oShiLianDataId.TryGetValue(iType, out dataIds))
        {
            dataIds = new List<int>();
        }
        return dataIds;
    }

    // ------------------------------------------------------------------
    //  屏幕和图集
    // ------------------------------------------------------------------
    /// <summary>
    /// Screen size in UI units: 640 high, the width following the aspect.
    /// </summary>
    public Vector2 GetScreenVector()
    {
        float fHeight = 640f;
        float fWidth = Screen.height > 0 ? fHeight * Screen.width / Screen.height : fHeight;
        return new Vector2(fWidth, fHeight);
    }

    /// <summary>
    /// Keeps an atlas so sprites can be switched to its gray twin (same name plus "_gray") and back.
    /// </summary>
    public void SetAtlas(UIAtlas atlas)
    {
        if (atlas == null)
        {
            return;
        }
        m_oAtlas[atlas.name] = atlas;
    }

    /// <summary>
    /// Switches every sprite under go to the gray atlas (bGray) or back to the normal one.
    /// </summary>
    public void SetSpritesAtlas(GameObject go, bool bGray)
    {
        if (go == null)
        {
            return;
        }
        UISprite[] sprites = go.GetComponentsInChildren<UISprite>(true);
        for (int i = 0; i < sprites.Length; ++i)
        {
            UIAtlas atlas = sprites[i].atlas;
            if (atlas == null)
            {
                continue;
            }
            string strName = atlas.name;
            bool bIsGray = strName.EndsWith(GRAY_ATLAS_SUFFIX);
            if (bGray == bIsGray)
            {
                continue;
            }
            string strTarget = bGray ? strName + GRAY_ATLAS_SUFFIX : strName.Substring(0, strName.Length - GRAY_ATLAS_SUFFIX.Length);
            UIAtlas target = null;
            if (m_oAtlas.TryGetValue(strTarget, out target))
            {
                sprites[i].atlas = target;
            }
        }
    }
}
