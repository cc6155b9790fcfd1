/*
 * Draws one row of a ranking list. It has three entry points: UpdateInfo for CRankData boards,
 * UpdateInfoKuaGuoFu for stPkData boards, and UpdateGuildInfo for guild boards. Each one sets the
 * rank flag sprite, the head icon from the servant or guild atlas, and the name, level and rank
 * texts. ShowType then leaves only one sub-panel of m_oUIs active, and a per-board helper fills
 * that panel's labels. A head click runs LookInfo on the stored m_pItemData. The challenge button
 * runs TiaoZhan on the stored m_pData.
 */
using UnityEngine;

public class IcRankItem : MonoBehaviour 
{
    [SerializeField]
    UISprite m_rank_bg;
    [SerializeField]
    UISprite m_hero_bg;
    [SerializeField]
    UILabel m_txt_rank;
    [SerializeField]
    UILabel m_txt_lvl;
    [SerializeField]
    UILabel m_txt_name;
    [SerializeField]
    UILabel m_txt_guild_name;
    [SerializeField]
    UIAtlas m_servantAtlas;
    [SerializeField]
    UIAtlas m_guildAtlas;

    /// <summary>
    /// Set by UpdateInfoKuaGuoFu. TiaoZhan reads it for the self check and as the fight target.
    /// </summary>
    public stPkData m_pData;

    //lvl
    [SerializeField]
    UILabel m_txt_exp;

    //zhanli
    [SerializeField]
    UILabel m_txt_zhanli;

    //shilian
    [SerializeField]
    UILabel m_txt_zhanli_shilian;

    [SerializeField]
    UILabel m_txt_ceng;

    //pvp
    [SerializeField]
    UILabel m_txt_win_num;

    //公会等级
    [SerializeField]
    UILabel m_guildLvl;

    //盛典
    [SerializeField]
    UILabel m_txt_shengDian_num;

    //跨国跨服
    [SerializeField]
    GameObject m_ensign;
    [SerializeField]
    UISprite m_ensignIcon;

    [SerializeField]
    UILabel m_txt_zhanli_Guo;
    [SerializeField]
    UIButton m_tiaozhanGuo;

    [SerializeField]
    UILabel m_txt_zhanli_Fu;
    [SerializeField]
    UIButton m_tiaozhanFu;

    /// <summary>
    /// One sub-panel per board index. ShowType activates only the one matching the index.
    /// </summary>
    [SerializeField]
    GameObject[] m_oUIs = new GameObject[8];

    void Start()
    {
        UIEventListener.Get(m_hero_bg.gameObject).onClick = LookInfo;
        UIEventListener.Get(m_tiaozhanGuo.gameObject).onClick = TiaoZhan;
    }

    /// <summary>
    /// iIndex must be 0–7 and iRank zero-based below 10. A null item or an out-of-range value
    /// returns early and leaves the row's previous content in place.
    /// </summary>
    public void UpdateInfo(int iIndex, CRankData pItem, int iRank)
    {
        if (iIndex < 0 || iIndex >= 8)
        {
            return;
        }

        if (pItem == null)
        {
            return;
        }

        if (iRank < 0 || iRank >= 10)
        {
            return;
        }

        m_pItemData = pItem;

        // Each of the top three gets its own flag: iRank 0 gives "qizhi01" and 2 gives "qizhi03".
        // Every lower rank gets "qizhi04".
        if (iRank < 3)
        {
            m_rank_bg.spriteName = string.Format("qizhi0{0}", iRank+1);
        }
        else
        {
            m_rank_bg.spriteName = "qizhi04";
        }

        m_hero_bg.atlas = m_servantAtlas;

        m_hero_bg.spriteName = pItem.m_iTypeId.ToString();
        m_hero_bg.cachedTransform.localScale = new Vector3(90, 90, 1);

        m_txt_lvl.text = pItem.m_iLvl.ToString();
        m_txt_name.text = pItem.m_szName;
        // The displayed rank is one-based.
        m_txt_rank.text = (iRank+1).ToString();

        // An empty guild name shows localized placeholder text in gray. Otherwise the name is
        // shown in yellow.
        if (string.IsNullOrEmpty(pItem.m_szGuildName))
        {
            m_txt_guild_name.text = IcColorDB.GetColorFormatStr(Color.gray, Language.Get("TextNoAddGuild"));
        }
        else
        {
            m_txt_guild_name.text = IcColorDB.GetColorFormatStr(Color.yellow, pItem.m_szGuildName);
        }

        ShowType(iIndex);
        // Index 4 (guild) is filled through UpdateGuildInfo instead. Indices 6 and 7 activate
        // their panel, but nothing here writes their labels, so those labels keep earlier text.
        switch (iIndex)
        {
            case 0:
                UpdateLvlInfo(pItem);
                break;
            case 1:
                UpdateZhanLiInfo(pItem);
                break;
            case 3:
                UpdateShiLianInfo(pItem);
                break;
            case 2:
                UpdatePvpInfo(pItem);
                break;
            case 5:
                UpdateShengDianInfo(pItem);
                break;
        }
    }
    /// <summary>
    /// Set by UpdateInfo and cleared by UpdateInfoKuaGuoFu, so head clicks on those rows do
    /// nothing.
    /// </summary>
    CRankData m_pItemData;
	void LookInfo(GameObject go)
	{
        if (m_pItemData == null)
        {
            return;
        }

        // The reply comes back directly as stArenaLookData. A null reply opens nothing.
        stArenaLookData data = CGameWorld.MainRole().SendLookPlayerInfo(0, m_pItemData.m_szName);
        if (data != null)
        {
          
            IcCommonUIManager.Instance.RankingPanelManage.ShowLookPlayerUI(data);
        }

	}

    public void UpdateInfoKuaGuoFu(int iIndex,int type,  stPkData pItem, int iRank)
    {
        // Both fields are assigned before the checks below, so an early return still leaves
        // m_pData pointing at the passed item.
        m_pItemData = null;
        m_pData = pItem;
        if (iIndex < 0 || iIndex >= 8)
        {
            return;
        }

        if (pItem == null)
        {
            return;
        }

        if (iRank < 0 || iRank >= 10)
        {
            return;
        }

        if (iRank < 3)
        {
            m_rank_bg.spriteName = string.Format("qizhi0{0}", iRank + 1);

        }
        else
        {
            m_rank_bg.spriteName = "qizhi04";
        }

        m_ensignIcon.spriteName = string.Format("ensignIcon_{0}", pItem.m_iGuoJiaServer);

        m_hero_bg.atlas = m_servantAtlas;

        // The icon and level come from the first m_iPkJiangInfo entry.
        m_hero_bg.spriteName = pItem.m_iPkJiangInfo[0].iTypeId.ToString();
        m_hero_bg.cachedTransform.localScale = new Vector3(90, 90, 1);

        m_txt_lvl.text = pItem.m_iPkJiangInfo[0].iLvl.ToString();
        m_txt_name.text = pItem.m_iName;
        // The rank text uses the item's own m_iRankIndex as given, not iRank+1.
        m_txt_rank.text = pItem.m_iRankIndex.ToString();
        // Type -74 fills the panel with m_txt_zhanli_Guo. Type -73 fills m_txt_zhanli and switches
        // to panel 1. Any other type only shows panel iIndex.
        if (type == -74)
        {
            UpdateKuaGuo(pItem);

        }
        else if (type == -73)
        {
            UpdateKuaGuoTop20(pItem);

        }
        if (type == -73)
        {
            iIndex = 1;
        }
        ShowType(iIndex);
    }
    /// <summary>
    /// Guild rows always use panel 4. iMyIndex is not read.
    /// </summary>
    public void UpdateGuildInfo(stGuildData pData, int iRank, int iMyIndex)
    {
        ShowType(4);
        if (iRank < 3)
        {
            m_rank_bg.spriteName = string.Format("qizhi0{0}", iRank + 1);
        }
        else
        {
            m_rank_bg.spriteName = "qizhi04";
        }

        m_hero_bg.atlas = m_guildAtlas;

        m_hero_bg.spriteName = GetGuildFlag(pData.m_iFlag);
        m_hero_bg.cachedTransform.localScale = new Vector3(90, 90, 1);

        m_txt_lvl.text = string.Empty;
        m_txt_name.text = pData.m_iStrName;
        m_txt_rank.text = (iRank+1).ToString();

        //公会情况
        m_txt_guild_name.text = string.Empty;

        // Because the argument is a stGuildData, this call resolves to the one-argument overload,
        // which sets the guild level label.
        UpdateGuildInfo(pData);
    }

    //0-5 1-4 2-3 3-2 
    string GetGuildFlag(int flag)
    {
        string strRet = string.Empty;

        switch (flag)
        {
            case 0:
                strRet = "5";
                break;
            case 1:
                strRet = "4";
                break;
            case 2:
                strRet = "3";
                break;
            case 3:
                strRet = "2";
                break;
            default:
                strRet = "2";
                break;
        }

        return strRet;
    }

    void ShowType(int iIndex)
    {
        // The loop stops at eight or at the array length, whichever is smaller. Every slot except
        // iIndex is turned off, so an index outside that range hides them all.
        for (int i = 0; i < 8; ++i)
        {
            if (i < m_oUIs.Length)
            {
                if (iIndex == i)
                {
                    m_oUIs[i].SetActive(true);
                }
                else
                {
                    m_oUIs[i].SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// 等级
    /// </summary>
    /// <param name="pItem"></param>
    void UpdateLvlInfo(CRankData pItem)
    {
        // Shows experience against the cap for the current level, e.g. exp 350 with a cap of 1000
        // reads "350/1000".
        int iMax = CGameWorld.GetRoleManager().GetLevelExe(pItem.m_iLvl);
        m_txt_exp.text = string.Format("{0}/{1}", pItem.m_iExp, iMax);
    }
    /// <summary>
    /// 战力
    /// </summary>
    /// <param name="pItem"></param>
    void UpdateZhanLiInfo(CRankData pItem)
    {
        m_txt_zhanli.text = pItem.m_iZhanLi.ToString();
    }

    /// <summary>
    /// 试炼
    /// </summary>
    /// <param name="pItem"></param>
    void UpdateShiLianInfo(CRankData pItem)
    {
        m_txt_zhanli_shilian.text = pItem.m_iZhanLi.ToString();
        m_txt_ceng.text = string.Format(Language.Get("FormatCeng"), pItem.m_iShiLian);
    }

    /// <summary>
    /// Pvp
    /// </summary>
    /// <param name="pItem"></param>
    void UpdatePvpInfo(CRankData pItem)
    {
        m_txt_win_num.text = string.Format(Language.Get("GuildTextShengChang"), pItem.m_iPvPWinNum);
    }

    //公会等级
    string GuildLvl
    {
        set
        {
            if (m_guildLvl != null)
            {
                m_guildLvl.text = value;
            }
        }
    }

    /// <summary>
    /// 公会
    /// </summary>
    /// <param name="pItem"></param>
    void UpdateGuildInfo(stGuildData pItem)
    {
        GuildLvl = string.Format(Language.Get("LvlFormat"), pItem.m_iLvl.ToString());
    }

    /// <summary>
    /// 盛典
    /// </summary>
    /// <param name="pItem"></param>
    void UpdateShengDianInfo(CRankData pItem)
    {
        m_txt_shengDian_num.text = string.Format(Language.Get("Text_ShengDianNum"), pItem.m_iShengDian);
    }

    void UpdateKuaGuo(stPkData pItem)
    {
        // When typeKuGuoKuFu is 1, the ensign replaces the guild label. Otherwise the label shows
        // the server name found for m_iServerIndex, and the flag output is ignored.
        if (IcRankingPanelManage.typeKuGuoKuFu == 1)
        {
            NGUITools.SetActive(m_txt_guild_name.gameObject, false);
            NGUITools.SetActive(m_ensign, true);
        }
        else
        {
            NGUITools.SetActive(m_txt_guild_name.gameObject, true);
            NGUITools.SetActive(m_ensign, false);
            int flag = 0;
            m_txt_guild_name.text = string.Format(Language.Get("TextKuafuSever"), IcLoginPanelManager.m_manager.GetServerNameByserverId(pItem.m_iServerIndex, out flag));
        }

        m_txt_zhanli_Guo.text = pItem.m_iZhanLi.ToString();
    }

    /// <summary>
    /// Same as UpdateKuaGuo, but the power goes to m_txt_zhanli on the panel-1 layout.
    /// </summary>
    void UpdateKuaGuoTop20(stPkData pItem)
    {
        if (IcRankingPanelManage.typeKuGuoKuFu == 1)
        {
            NGUITools.SetActive(m_txt_guild_name.gameObject, false);
            NGUITools.SetActive(m_ensign, true);
        }
        else
        {
            NGUITools.SetActive(m_txt_guild_name.gameObject, true);
            NGUITools.SetActive(m_ensign, false);
            int flag = 0;
            m_txt_guild_name.text = string.Format(Language.Get("TextKuafuSever"), IcLoginPanelManager.m_manager.GetServerNameByserverId(pItem.m_iServerIndex, out flag));
        }

        m_txt_zhanli.text = pItem.m_iZhanLi.ToString();
    }

    void TiaoZhan(GameObject go)
    {
        // Checks run in order: saved attribute 17 must be at least 2, then own rank must be 1–100,
        // then the target must not be self. Each failure pushes a message and stops, e.g. rank 0
        // gives TextKuafu100Tips.
        int myRank = IcRankingPanelManage.m_myPvpRank;
        int iTimes = CGameWorld.MainRole().GetSaveAttr(17);
        if (iTimes < 2)
        {
            IcMessageQueue.PushMessage(Language.Get("TextNailiNotEnough"));
            return;
        }

        if (myRank > 100 || myRank == 0)
        {
            IcMessageQueue.PushMessage(Language.Get("TextKuafu100Tips"));
            return;
        }

        if (m_pData.isMy == 1)
        {
            IcMessageQueue.PushMessage(Language.Get("TextPvpMainErr"));
            return;
        }
        else
        {
            // Sets the fight flag and map type, sends the request with the target and board type,
            // and records the current rank. It then deletes and reopens the ranking window.
            IcRankingPanelManage.isKuaGuoFuBattle = true;
            CGameWorld.GetUIDataManager().VSMapType = EPvpFightType.KuaGuoFU;

            CGameWorld.GetArenaDataManage().SendFightPlayerByRankKuaGuoFu(m_pData, IcRankingPanelManage.typeKuGuoKuFu);
            CGameWorld.GetUIDataManager().CurrentPvpRank = CGameWorld.GetArenaDataManage().m_iMyRank;
            IcCommonUIManager.Instance.DeleteWindow("rankingpanel");
            IcCommonUIManager.Instance.ShowWindow("rankingpanel");
        }
    }

    /// <summary>
    /// Static callback that ignores its arguments. It revives the fight role immediately and points
    /// the post-death choice at the ranking panel.
    /// </summary>
    public static void BackCity(object[] arg)
    {
        CGameWorld.FightRole().OnResurrect(ERoleResurrectType.RRT_Immediately);
        IcCommonUIManager.Instance.FightDeadChoose = "rankingpanel";
        IcCommonUIManager.Instance.FightDeadChooseEnable = true;
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_KuaGuoKuaFu;
    }

}
