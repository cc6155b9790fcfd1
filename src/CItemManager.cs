/*
 * Loads the game's item templates and many reward and shop tables from CSV resources, and serves
 * lookups over them to the rest of the client. InitAll loads the item files first and then the
 * tables that check item ids through Search, stopping at the first failure. InitAward then loads
 * the reward tables, which also check item ids, so it must run after InitAll. Most loaders follow
 * one pattern: find the "yinku" marker, read a row count, read each row field by field, and return
 * false on the first missing or invalid field. A few methods build network packets for shop
 * purchases, item use and activity queries, and two methods parse server replies into shared lists
 * that the UI reads back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 目标侧Item管理
/// </summary>
public class CItemManager
{
    public const float DropItem_ProtectedTime = 31.0f;		//!< 道具保护时间
    public const float DropItem_ExistTime = 59.0f;			//!< 道具存在时间
    /// <summary>
    /// Debris items met while reading is_general; after that file is read they are turned into
    /// m_debrisDictionary.
    /// </summary>
    List<CIsItem> m_tmpDebris = new List<CIsItem>();
    /// <summary>
    /// Every item template, keyed by item id; filled only through Append, which rejects a repeated
    /// id.
    /// </summary>
    SortedList<int, CIsItem> m_oItems = new SortedList<int, CIsItem>();
    /// <summary>
    /// Synthesis success values from hecheng_probability, keyed by type; GetHeChengProbablity
    /// returns -1 for an unknown type.
    /// </summary>
    public Dictionary<int, stHeChengProbablity> m_ohechengPro = new Dictionary<int, stHeChengProbablity>();

    /// <summary>
    /// Attribute definitions from is_attr_0 to is_attr_3, keyed by attribute id; FindObjectAttr
    /// reads it with the sign dropped.
    /// </summary>
    public System.Collections.Generic.SortedList<short, CIsObjectAttr> m_ObjectAttr
        = new System.Collections.Generic.SortedList<short, CIsObjectAttr>();
    /// 目标道具属条
    public System.Collections.Generic.SortedList<int, stTaoZhuang> m_oTaoZhuang
        = new System.Collections.Generic.SortedList<int, stTaoZhuang>();
    /// 临时保存套装信息
    Dictionary<short, List<CIsItem>> m_oTmpTaoZhuang = new Dictionary<short, List<CIsItem>>();

    /// <summary>
    /// Enhancement cost rows indexed as [enhance level 0..99, enhance type 0..5]; row i holds the
    /// cost of going from level i to level i+1.
    /// </summary>
    stNewEnhanceInfo[,] m_oNewEnhanceInfo = new stNewEnhanceInfo[100, 6];
    /// <summary>
    /// Polish rows indexed as [equipment part, quality - 1]; 9 x 6 matches the minimum of 54 rows
    /// that InitPolishedInfo demands.
    /// </summary>
    stPolishedInfo[,] m_oPolishedInfo = new stPolishedInfo[9, 6];
    /// <summary>
    /// Extra attributes unlocked by enhancement, keyed by item id, kept in file order.
    /// </summary>
    Dictionary<int, List<stOtherAttr>> m_oEnhanceOther = new Dictionary<int, List<stOtherAttr>>();

    //商城道具信息
    public Dictionary<int, stVipShopData> m_VipShopItem = new Dictionary<int, stVipShopData>();

    //限时抢购数据
    List<stVipShopData> m_allLimitShopDatas = new List<stVipShopData>();

    // 跨服排行榜
    public List<stPvpAwardInfo> m_allPvpAward = new List<stPvpAwardInfo>();
    /// 竞技塔排行榜配置
    public List<stArenaTowerAward> m_allArenaTowerAward = new List<stArenaTowerAward>();

    //每日签到
    public stDayAward[] m_pDayAwardList = new stDayAward[GameDefine.MAX_DAYAWARD]; //dayaward

    //等级礼包
    public stLevelAward[] m_pLvlAwardList = new stLevelAward[GameDefine.MAX_LVLAWARD]; //lvlaward.txt 

    // 累计充值配置
    public Dictionary<int, stVipChargeData> m_pVipChargeDict = new Dictionary<int, stVipChargeData>();

    //vip权力
    public stVipLevel[] m_pVipPowerLevel = new stVipLevel[GameDefine.MAX_VIP_LVL]; //vippower

    //VIP等级礼包
    public stVipLvlPkg[] m_vipLvlPkg = new stVipLvlPkg[GameDefine.MAX_VIP_LVL];

    //材料缺少默认处理
    public Dictionary<int, stMaterialDefault> m_pMaterialDefaultList = new Dictionary<int, stMaterialDefault>();

    //掠夺
    Dictionary<int, stLueDuoInfo> m_allLueDuoInfo = new Dictionary<int, stLueDuoInfo>();

    //英雄试炼
    Dictionary<int, stHeroShiLianInfo> m_allShiLianInfo = new Dictionary<int, stHeroShiLianInfo>();

    //黑市相关
    public Dictionary<int, stHeiShiConfig> m_allHeiShi = new Dictionary<int, stHeiShiConfig>();

    //宠物蛋信息
    Dictionary<int, List<int>> m_allPetEggInfo = new Dictionary<int, List<int>>();

    //进阶信息
    private Dictionary<int, stItemAdvance> m_allItemAdvance
        = new Dictionary<int, stItemAdvance>();
    //装备升星信息
    stItemStarUp[,] m_allItemStarUp = new stItemStarUp[8, 10];

    //在线礼包
    List<stOnlineGift> m_onlineGiftList = new List<stOnlineGift>();

    //每日消费配置信息
    List<stConsumeAwardData> m_dayConsumeDataList = new List<stConsumeAwardData>();

    //首次充值内容
    List<int> m_chargeItems = new List<int>();
    //7日连续充值
    stQiRiLiBao[] m_qiriLiBao = new stQiRiLiBao[3];

    //7日消费排行
    List<stConsumeAwardData> m_7dayConsumeDataList = new List<stConsumeAwardData>();

    //7日活跃配置
    public stQiRiHuoYueAward m_qiriHuoYueAward;
    /// <summary>
    /// Activity rows read from qiri_huoyue after its two header rows.
    /// </summary>
    public List<stQiRiHuoYueInfo> m_qiriHuoYueInfo = new List<stQiRiHuoYueInfo>();

    //每日充值表
    List<stConsumeAwardData> m_dailyChargetList = new List<stConsumeAwardData>();
    /// <summary>
    /// Null until the first InitActivityDailyChargeData call; each later call replaces it with a
    /// new list built from the latest packet.
    /// </summary>
    public List<stActivityDailyCharge> m_ActivityDailyChargetList;
    /// <summary>
    /// Activity lists keyed by activity type; only the first list received for a type is stored,
    /// and later packets for that type do not replace it.
    /// </summary>
    public Dictionary<int, List<stActivityDailyCharge>> m_DicActivityDailyChargetList = new Dictionary<int, List<stActivityDailyCharge>>();

    //7日签到配置
    public List<stItemInfo> m_qiriQianDaoDay = new List<stItemInfo>();
    /// <summary>
    /// One entry per day row of qiri_qiandao; the file's first data row goes to m_qiriQianDaoDay
    /// instead.
    /// </summary>
    public List<stQiRiQianDao> m_qiriQianDaoAward = new List<stQiRiQianDao>();

    //成长计划表
    public List<stConsumeAwardData> m_growthPlanDataList = new List<stConsumeAwardData>();

    //热销7日三星好礼
    List<stHotSellingBonusData> m_7dayHotSellingBonusList = new List<stHotSellingBonusData>();

    //每层特惠
    public List<stConBuyInfo> m_conBuyItems = new List<stConBuyInfo>();

    //收集兑换
    public List<stCollExchangeInfo> m_collExchangeItems = new List<stCollExchangeInfo>();

    //游戏助手
    List<stAideInfo> m_aideInfos = new List<stAideInfo>();

    //碎片对应合并目标Id
    Dictionary<short, short> m_debrisDictionary = new Dictionary<short, short>();

    //宝石拓展槽
    public Dictionary<EEquipPart, stGemHolePriceInfo> m_GemSlotDic = new Dictionary<EEquipPart, stGemHolePriceInfo>();
    //宝石额外属性
    public Dictionary<int, stGemExtraAttr> m_GemExtraAttrDic = new Dictionary<int, stGemExtraAttr>();

    /////神赐大惊喜///
    public List<stGodSurprise> m_GodGiveSurpriseList = new List<stGodSurprise>();

    /// <summary>
    /// Same layout as m_allPvpAward, loaded from pkguo_award and read by GetPvpAwardByRankKuaGuo.
    /// </summary>
    public List<stPvpAwardInfo> m_allPvpAwardKuaGuo = new List<stPvpAwardInfo>();
    /// <summary>
    /// Same layout as m_allPvpAward, loaded from pkserver_award and read by GetPvpAwardByRankKuaFu.
    /// </summary>
    public List<stPvpAwardInfo> m_allPvpAwardKuaFu = new List<stPvpAwardInfo>();

    /// <summary>
    /// Builds a runtime item instance from a loaded template; returns null with a warning when
    /// Search finds no template for itemId.
    /// </summary>
    public CIsObject CreateItemObject(int itemId, long ownerDataId)
    {
        CIsObject pObject = null;

        CIsItem pItem = Search(itemId);

        if (pItem == null)
        {
            IcLog.LogWarning(string.Format("CreateItemObject failed, itemId={0} not found.", itemId));
            return null;
        }

        pObject = new CIsObject();
        // Each instance gets a fresh id from the application object, so two objects made from one
        // template still differ by m_oId.
        pObject.m_oId = CGameWorld.GetApp().CreateId();
        pObject.m_pItem = pItem;
        pObject.m_iHostDataID = ownerDataId;

        // The owner id is written both on the object and on its data block, so code that reads
        // either one sees the same host.
        pObject.QueryData().m_HostId = ownerDataId;
        return pObject;
    }

    /// 载入所有道具信息文件
    public bool InitAll()
    {
        if (LoadWeaponData() == false)
        {
            IcLog.LogError("LoadWeaponData error.");
            return false;
        }
        if (LoadArmorData() == false)
        {
            IcLog.LogError("LoadArmorData error.");
            return false;
        }
        if (LoadPotionData() == false)
        {
            IcLog.LogError("LoadPotionData error.");
            return false;
        }
        if (LoadStuffData() == false)
        {
            IcLog.LogError("LoadStuffData error.");
            return false;
        }
        if (LoadGeneralData() == false)
        {
            IcLog.LogError("LoadGeneralData error.");
            return false;
        }
        if (InitNewEnhanceInfo() == false)
        {
            IcLog.LogError("LoadEnhanceData error.");
            return false;
        }
        if (InitPolishedInfo() == false)
        {
            IcLog.LogError("LoadPolished error.");
            return false;
        }
        if (InitObjectAttr() == false)
        {
            IcLog.LogError("InitObjectAttr error");
            return false;
        }
        if (InitEnhanceOther() == false)
        {
            IcLog.LogError("InitEnhanceOther error.");
            return false;
        }
        if (LoadTaoZhuangInfo() == false)
        {
            IcLog.LogError("InitTaoZhuang error.");
            return false;
        }
        if (LoadHeChengProbablity() == false)
        {
            IcLog.LogError("InitHeChengProbablity error.");
            return false;
        }
        if (InitVipShopData() == false)
        {
            IcLog.LogError("InitVipShopData error.");
            return false;
        }
        if (InitVipPower() == false)
        {
            IcLog.LogError("InitVipPower error.");
            return false;
        }
        if (InitVipCharge() == false)
        {
            IcLog.LogError("InitVipCharge error.");
            return false;
        }
        if (InitMaterialDefault() == false)
        {
            IcLog.LogError("MaterialDefault Error.");
            return false;
        }
        if (LoadLueDuoInfo() == false)
        {
            IcLog.LogError("LoadLueDuo Error.");
            return false;
        }
        if (LoadHeroShiLianInfo() == false)
        {
            IcLog.LogError("LoadShiLian Error.");
            return false;
        }
        if (InitHeiShi() == false)
        {
            IcLog.LogError("LoadHeiSHi Error");
            return false;
        }
        if (LoadPetEggInfo() == false)
        {
            IcLog.LogError("LoadPetEggInfo Error");
            return false;
        }
        if (LoadItemAdvance() == false)
        {
            IcLog.LogError("evolutionitem Error");
            return false;
        }
        if (LoadItemStarUp() == false)
        {
            IcLog.LogError("starupitem Error");
            return false;
        }
        if (Init7DayHotSellingBonus() == false)
        {
            IcLog.LogError("Init7DayHotSellingBonus Error");
            return false;
        }
        if (LoadGemSlotData() == false)
        {
            IcLog.LogError("loadGemslotdata Error");
            return false;
        }
        if (LoadGemExtraAddData() == false)
        {
            IcLog.LogError("loadGemExtra Error");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Loads the reward and activity tables in order and stops at the first failure. Several of
    /// these check award item ids through Search, so InitAll must have filled the item table first;
    /// the day, level and VIP pack loaders also look up hero templates through the role manager.
    /// </summary>
    public bool InitAward()
    {
        if (InitPvpAward() == false)
        {
            IcLog.LogError("InitPvpAward error.");
            return false;
        } 
        if (InitDayAward() == false)
        {
            IcLog.LogError("InitDayAward error.");
            return false;
        }
        if (InitLvlAward() == false)
        {
            IcLog.LogError("InitLevelAward error.");
            return false;
        }
        if (InitVipLvlPkg() == false)
        {
            IcLog.LogError("InitVipLvlPkg error.");
            return false;
        }
        if (InitOnlineGift() == false)
        {
            IcLog.LogError("InitOnlineGift error.");
            return false;
        }
        if (InitDayConsumeData() == false)
        {
            IcLog.LogError("InitDayConsumeData error.");
            return false;
        }
        if (InitDailyChargeData() == false)
        {
            IcLog.LogError("InitDailyChargeData error.");
            return false;
        }
        if (InitGrowthPlanData() == false)
        {
            IcLog.LogError("InitGrowthPlanData error.");
            return false;
        }
        if (InitChargeItems() == false)
        {
            IcLog.LogError("InitChargeItme error.");
            return false;
        }
        if (Init7DayConsumeData() == false)
        {
            IcLog.LogError("Init7DayConsumeData error.");
            return false;
        }
        if (InitQiRiLiBao() == false)
        {
            IcLog.LogError("Init QiTian LiBao Error");
            return false;
        }
        if (InitQiRiHuoYue() == false)
        {
            IcLog.LogError("Init QiTian huoyue Error");
            return false;
        }
        if (InitQiriQianDao() == false)
        {
            IcLog.LogError("Init QiTian qiandao Error");
            return false;
        }
        if (InitConBuy() == false)
        {
            IcLog.LogError("InitConBuy Error");
            return false;
        }
        if (InitCollExchange() == false)
        {
            IcLog.LogError("InitCollExchange Error");
            return false;
        }
        if (InitGameAide() == false)
        {
            IcLog.LogError("GameAide Error");
            return false;
        }
        if (InitArenaTowerAward() == false)
        {
            IcLog.LogError("InitArenaTowerAward Error"); 
            return false;
        }
        if (InitGodGiveSuriseData() == false)
        {
            IcLog.LogError("InitGodGiveSuriseData Error");
            return false;
        }
        if (InitPvpAwardKuaGuo() == false)
        { 
            IcLog.LogError("pkguo_award Error");
            return false;
        }
        if (InitPvpAwardKuaFu() == false)
        {
            IcLog.LogError("pkserver_award Error");
            return false;
        }
        return true;
    }

    #region Items
    /// 载入武器道具数据
    private bool LoadWeaponData()
    {
        string strFileName = "otherdata/attrres/item/is_weapon";

        IcCSVFile pCSVFile = CGameWorld.GetResources().GetCSVFile(strFileName);
        if (pCSVFile == null)
        {
            // A missing resource fails the load; every later step would also need the file.
            return false;
        }

        //跳过2行（yinku总数）
        if (!pCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pCSVFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        for (int i = 0; i < iCount; i++)
        {
            CIsItem pItem = new CIsItem();

            int iTemp = 0;
            string szTemp = null;
            // The fields below are read strictly left to right with NEXTWORD, so adding or moving
            // a column in the file means changing every read that follows it here.
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Item ids are kept as short, so ids in the table must fit in 16 bits.
            pItem.m_iItemID = (short)iTemp; //代号

            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.Name = szTemp; //中文名
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iUseLvl = iTemp; //使用等级
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_eType = (EIsType)iTemp; //物品类型id
            // Only the two weapon type values are accepted here; an armor or other type in this
            // file stops the load.
            if (pItem.m_eType != EIsType.EIS_Weapon && pItem.m_eType != EIsType.EIS_ZS_Weapon)
            {
                IcLog.LogWarning(string.Format("item {0} is not weapon.", pItem.m_iItemID));
                return false;
            }
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.SetQLvl(iTemp);	//品质
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iZhuangBeiType = iTemp;	//装备位置

            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iDropType = iTemp;	//掉落种类
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_bDecompose = iTemp != 0 ? true : false;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_bShop = iTemp != 0 ? true : false;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_bSell = iTemp != 0 ? true : false;

            pItem.m_bUseable = false;

            // 物品 1
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iPrice = iTemp;//装备价钱
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // The durability column is clamped to at least 1 and then multiplied by 300. For
            // example, 0 or 1 gives a range of 0..300, and 2 gives 0..600.
            if (iTemp < 1)
            {
                iTemp = 1;
            }
            iTemp *= 300;
            pItem.m_oDurability.Range(0, iTemp);//可使用次数
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Attribute indexes must lie in 0..51, the same bound InitObjectAttr places on
            // attribute indexes.
            if (iTemp < 0 || iTemp >= 52 /*lz*/)
            {
                IcLog.LogWarning(string.Format("item {0}, RoleAttr1 = {1} outOfRange.",
                    pItem.m_iItemID, iTemp));
                return false;
            }
            pItem.m_iRoleAttr1 = (short)iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (iTemp < 0 || iTemp >= 52 /*lz*/)
            {
                IcLog.LogWarning(string.Format("item {0}, RoleAttr2 = {1} outOfRange.",
                    pItem.m_iItemID, iTemp));
                return false;
            }
            pItem.m_iRoleAttr2 = (short)iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iAttrNum1 = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iAttrNum2 = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_oRandStrength1.Min = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_oRandStrength1.Max = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_oRandStrength2.Min = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_oRandStrength2.Max = iTemp;

            // 套装ID
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // SetTaoZhuang can reject the set id; when it does, loading stops here.
            if (pItem.SetTaoZhuang((short)iTemp) == false)
            {
                return false;
            }

            // 显示信息 7
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.DisplayPic = szTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iShowType = iTemp;//装备类型
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iShowIndex = iTemp;//装备索引（武器）
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.GroudPrefab = szTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_strDropSound = szTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_strPickSound = szTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iUseTime = iTemp;
            // 职业限制
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iMetier = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // The sign of this column is dropped, so -3 and 3 both give a maximum of 3.
            pItem.m_iMingKeMax = Mathf.Abs(iTemp);

            // 通用物品属性
            if (pItem.LoadSameInfo(pCSVFile) == false)
            {
                return false;
            }

            // 装备描述
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.Description = szTemp;

            // 物品分类
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iCategory = iTemp;

            // The result of Append is not checked, so a repeated id is logged and skipped without
            // stopping the load.
            Append(pItem);

            // Moves to the next row even if columns are left over on this one.
            pCSVFile.NextLine();
        }

        return iCount == iCount ? true : false;
    }

    /// 载入防具道具数据
    private bool LoadArmorData()
    {
        string strFileName = "otherdata/attrres/item/is_armor";

        IcCSVFile pCSVFile = CGameWorld.GetResources().GetCSVFile(strFileName);
        if (pCSVFile == null)
        {
            return false;
        }

        //跳过2行（yinku总数）
        if (!pCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pCSVFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        for (int i = 0; i < iCount; i++)
        {
            CIsItem pItem = new CIsItem();

            int iTemp = 0;
            string szTemp = null;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iItemID = (short)iTemp; //代号

            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.Name = szTemp; //中文名
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iUseLvl = iTemp; //使用等级
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_eType = (EIsType)iTemp; //物品类型id
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_eQLvl = (EIsQuality)iTemp;	//品质
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iZhuangBeiType = iTemp;	//装备位置

            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iDropType = iTemp;	//掉落种类
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_bDecompose = iTemp != 0 ? true : false;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_bShop = iTemp != 0 ? true : false;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_bSell = iTemp != 0 ? true : false;

            pItem.m_bUseable = false;
            // 可使用次数
            pItem.m_oDurability.Min = 0;
            pItem.m_oDurability.Max = 1;
            // 物品 1
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iPrice = iTemp;//装备价钱
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // Durability is clamped to at least 1. Types at or above EIS_Player get exactly 1;
            // other types get the value times 300, so 2 gives 0..600.
            if (iTemp < 1)
            {
                iTemp = 1;
            }

            if (pItem.m_eType >= EIsType.EIS_Player)
            {
                iTemp = 1;
            }
            else
            {
                iTemp *= 300;
            }

            pItem.m_oDurability.Range(0, iTemp);//可使用次数
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (iTemp < 0 || iTemp >= 52 /*lz*/)
            {
                IcLog.LogWarning(string.Format("item {0}, RoleAttr1 = {1} outOfRange.",
                    pItem.m_iItemID, iTemp));
                return false;
            }
            pItem.m_iRoleAttr1 = (short)iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (iTemp < 0 || iTemp >= 52 /*lz*/)
            {
                IcLog.LogWarning(string.Format("item {0}, RoleAttr2 = {1} outOfRange.",
                    pItem.m_iItemID, iTemp));
                return false;
            }
            pItem.m_iRoleAttr2 = (short)iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iAttrNum1 = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iAttrNum2 = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_oRandStrength1.Min = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_oRandStrength1.Max = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_oRandStrength2.Min = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_oRandStrength2.Max = iTemp;

            // 套装ID
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (pItem.SetTaoZhuang((short)iTemp) == false)
            {
                return false;
            }

            // 显示信息 7
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.DisplayPic = szTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iShowType = iTemp;//装备类型
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iShowIndex = iTemp;//装备索引（武器）
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.GroudPrefab = szTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_strDropSound = szTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_strPickSound = szTemp;

            // 职业限制
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iMetier = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iMingKeMax = Mathf.Abs(iTemp);

            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // For pet eggs this column is the ride slot index that GetRideByEgg passes to
            // FindRideIdByEgg; for all other armor it is the use time.
            if (pItem.m_eType == EIsType.EIS_PET_EGG)
            {
                pItem.m_iVNum0 = iTemp;
            }
            else
            {
                pItem.m_iUseTime = iTemp;
            }
            // 通用物品属性
            if (pItem.LoadSameInfo(pCSVFile) == false)
            {
                return false;
            }

            // 装备描述
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.Description = szTemp;

            // 物品分类
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iCategory = iTemp;

            Append(pItem);

            pCSVFile.NextLine();
        }

        return iCount == iCount ? true : false;
    }

    /// 载入药水道具数据
    private bool LoadPotionData()
    {
        string strFileName = "otherdata/attrres/item/is_potion";

        IcCSVFile pCSVFile = CGameWorld.GetResources().GetCSVFile(strFileName);
        if (pCSVFile == null)
        {
            return false;
        }

        //跳过2行（yinku总数）
        if (!pCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pCSVFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        for (int i = 0; i < iCount; i++)
        {
            CIsItem pItem = new CIsItem();

            int iTemp = 0;
            string szTemp = null;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iItemID = (short)iTemp; //代号

            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.Name = szTemp; //中文名
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iUseLvl = iTemp; //使用等级下限
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iUseMaxLvl = iTemp; //使用等级上限
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_eType = (EIsType)iTemp; //物品类型id
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.SetQLvl(iTemp);	//品质

            pItem.m_bUseable = true;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_bDecompose = iTemp != 0 ? true : false;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_bShop = iTemp != 0 ? true : false;

            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iVNum0 = iTemp;//参数0
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // The same value is used for the stack capacity and for the durability maximum, so a
            // stack of 20 gets a range of 0..20.
            pItem.m_iCapacity = iTemp;//可叠加数
            pItem.m_oDurability.Min = 0;
            pItem.m_oDurability.Max = iTemp;//可使用次数
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_bSell = iTemp != 0 ? true : false;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iPrice = iTemp;//售价
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Script id; TryUseItem treats a value of 1 or more as making the item usable even
            // when m_bUseable is false.
            pItem.m_iScript = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iCoolDown = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iTeShuCoolDown = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iShowRoman = iTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.DisplayPic = szTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.GroudPrefab = szTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_strDropSound = szTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_strPickSound = szTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iUseTime = iTemp;

            // 通用物品属性
            if (pItem.LoadSameInfo(pCSVFile) == false)
            {
                return false;
            }

            // 装备描述
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.Description = szTemp;

            Append(pItem);

            pCSVFile.NextLine();
        }

        return iCount == iCount ? true : false;
    }

    /// 载入材料数据
    private bool LoadStuffData()
    {
        string strFileName = "otherdata/attrres/item/is_stuff";
        IcCSVFile pCSVFile = CGameWorld.GetResources().GetCSVFile(strFileName);
        if (pCSVFile == null)
        {
            return false;
        }

        //跳过2行（yinku总数）
        if (!pCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pCSVFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        for (int i = 0; i < iCount; i++)
        {
            CIsItem pItem = new CIsItem();

            int iTemp = 0;
            string szTemp = null;

            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iItemID = (short)iTemp; //代号

            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.Name = szTemp; //中文名
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_eType = (EIsType)iTemp; //物品类型id
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iUseLvl = iTemp; //道具等级
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iSmithingLvl = iTemp; //锻造等级
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.SetQLvl(iTemp);	//品质
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iZhuangBeiType = iTemp;	//装备位置
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iDropType = iTemp;	//掉落种类
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iVNum0 = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iVNum1 = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iVNum2 = iTemp;

            pItem.m_bUseable = false;
            pItem.m_bSell = true;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_bDecompose = iTemp != 0 ? true : false;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_bShop = iTemp != 0 ? true : false;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // A stack size below 1 becomes 1, and that value sets both the capacity and the top of
            // the durability range.
            if (iTemp < 1)
            {
                iTemp = 1;
            }
            pItem.m_iCapacity = iTemp;
            pItem.m_oDurability.Min = 0;
            pItem.m_oDurability.Max = iTemp;//可使用次数
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iPrice = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iScript = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iShowRoman = iTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.DisplayPic = szTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.GroudPrefab = szTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_strDropSound = szTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_strPickSound = szTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iUseTime = iTemp;

            // 通用物品属性
            if (pItem.LoadSameInfo(pCSVFile) == false)
            {
                return false;
            }

            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.Description = szTemp;

            Append(pItem);

            pCSVFile.NextLine();
        }

        return iCount == iCount ? true : false;
    }

    /// 载入普通道具数据
    private bool LoadGeneralData()
    {
        string strFileName = "otherdata/attrres/item/is_general";

        IcCSVFile pCSVFile = CGameWorld.GetResources().GetCSVFile(strFileName);
        if (pCSVFile == null)
        {
            return false;
        }

        //跳过2行（yinku总数）
        if (!pCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pCSVFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        for (int i = 0; i < iCount; i++)
        {
            CIsItem pItem = new CIsItem();

            int iTemp = 0;
            string szTemp = null;

            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iItemID = (short)iTemp; //代号

            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.Name = szTemp; //中文名

            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iUseLvl = iTemp; //使用等级
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iUseMaxLvl = iTemp; //使用等级
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_eType = (EIsType)iTemp; //物品类型id

            // ItemType Is Debris
            if (pItem.m_eType == EIsType.EIS_ITEM_DEBRIS)
            {
                m_tmpDebris.Add(pItem);
            }

            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_eQLvl = (EIsQuality)iTemp;	//品质
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iSmithingLvl = iTemp;

            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_bSell = iTemp != 0 ? true : false;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_bUseable = iTemp != 0 ? true : false;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // The copy/guild flag column: 0 clears copy use, 1 sets copy use, 2 sets guild use,
            // and 3 sets both. Other values change neither flag.
            if (iTemp == 0)
            {
                pItem.m_bUseableCopy = false;
            }
            if (iTemp == 1 || iTemp == 3)
            {
                pItem.m_bUseableCopy = true;
            }
            if (iTemp == 2 || iTemp == 3)
            {
                pItem.m_bUseableGuild = true;
            }
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_bDecompose = iTemp != 0 ? true : false;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_bShop = iTemp != 0 ? true : false;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iCapacity = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Durability is clamped to at least 1; unlike in is_stuff, the capacity column above
            // is stored as read.
            if (iTemp < 1)
            {
                iTemp = 1;
            }
            pItem.m_oDurability.Min = 0;
            pItem.m_oDurability.Max = iTemp;//可使用次数
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iPrice = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iVNum0 = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iVNum1 = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iVNum2 = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iScript = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iCoolDown = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iTeShuCoolDown = iTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iShowRoman = iTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.DisplayPic = szTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iGongGongCoolDown = iTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.GroudPrefab = szTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_strDropSound = szTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_strPickSound = szTemp;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.m_iUseTime = iTemp;

            // 通用物品属性
            if (pItem.LoadSameInfo(pCSVFile) == false)
            {
                return false;
            }

            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pItem.Description = szTemp;

            Append(pItem);

            pCSVFile.NextLine();
        }

        //碎片表字典构建
        m_debrisDictionary.Clear();		
        for (int i = 0; i < m_tmpDebris.Count; i++)
        {
            // The debris row's m_iVNum0 is the id of the item it builds into; that item must
            // already exist.
            CIsItem debris = CGameWorld.GetItemManager().Search(m_tmpDebris[i].m_iVNum0);
            if (debris == null)
            {
                IcLog.LogError(string.Format("cant not find Item id={0}", m_tmpDebris[i].m_iVNum0));
                return false;
            }
            // Maps target id to debris id. When two debris items name the same target, the first
            // one listed wins.
            if (!m_debrisDictionary.ContainsKey((short)m_tmpDebris[i].m_iVNum0))
            {
                m_debrisDictionary.Add((short)m_tmpDebris[i].m_iVNum0, m_tmpDebris[i].m_iItemID);
            }
        }

        return true;
    }

    /// 导入道具属性
    public bool Append(CIsItem pItem)
    {
        // Relies on CIsItem's conversion to bool for the null test.
        if (!pItem)
        {
            return false;
        }

        CIsItem pSearch = Search(pItem.m_iItemID);
        if (pSearch)
        {
            IcLog.LogError(string.Format("item duplicate,id={0}", pItem.m_iItemID));
            return false;
        }

        //计算物品等级对应颜色
        pItem.CountPart();

        m_oItems[pItem.m_iItemID] = pItem;
        return true;
    }

    /// 删除道具属性
    public void Delete(int iItemID)
    {
        m_oItems.Remove(iItemID);
    }

    /// 寻找道具数据
    public CIsItem Search(int iItemID)
    {
        if (iItemID < 1)
        {
            return null;
        }
        CIsItem pItem = null;
        m_oItems.TryGetValue(iItemID, out pItem);
        return pItem;
    }

    /// <summary>
    /// Resolves a player-type item to the item for the fighting role's career: a marksman gets
    /// m_iVNum1, a mage gets m_iVNum2, and any other career gets m_iVNum0. It returns null if the
    /// input is not EIS_Player or if the chosen id is not loaded.
    /// </summary>
    public CIsItem GetPlayerItem(CIsItem pItem)
    {
        if (pItem == null || pItem.m_eType != EIsType.EIS_Player)
        {
            return null;
        }

        int itemId = pItem.m_iVNum0;
        int career = CGameWorld.FightRole().GetAttr((int)IPD.METIER);

        if (career == (int)ECareer.ECareer_Marksman)
        {
            itemId = pItem.m_iVNum1;
        }
        else if (career == (int)ECareer.ECareer_Mage)
        {
            itemId = pItem.m_iVNum2;
        }

        return CGameWorld.GetItemManager().Search(itemId);
    }

    /// 判断道具是否存在
    public bool Find(int iItemID)
    {
        return m_oItems.ContainsKey(iItemID);
    }

    /// 清除数据
    public void Clear()
    {
        m_oItems.Clear();

        ClearObjectAttr();
    }

    public int Count()
    {
        return m_oItems.Count;
    }

    /// <summary>
    /// Reads synthesis (type, value) pairs. Dictionary.Add throws on a repeated type instead of
    /// returning false.
    /// </summary>
    public bool LoadHeChengProbablity()
    {
        string strFileName = "otherdata/attrres/item/hecheng_probability";

        IcCSVFile pCSVFile = CGameWorld.GetResources().GetCSVFile(strFileName);
        if (pCSVFile == null)
        {
            return false;
        }

        //跳过2行（yinku总数）
        if (!pCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pCSVFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTemp = 0;

        for (int i = 0; i < iCount; i++)
        {
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            stHeChengProbablity info = new stHeChengProbablity();
            info.m_iType = iTemp;

            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iProbablity = iTemp;
            m_ohechengPro.Add(info.m_iType, info);
            pCSVFile.NextLine();
        }
        return true;
    }

    public int GetHeChengProbablity(int iType)
    {
        stHeChengProbablity info;
        if (m_ohechengPro.TryGetValue(iType, out info))
        {
            return info.m_iProbablity;
        }
        return -1;
    }

    /// 加载武器/衣服属性信息
    private void ClearObjectAttr()
    {
        m_ObjectAttr.Clear();
    }

    /// <summary>
    /// Loads attribute definitions from the four files is_attr_0 to is_attr_3 into one map. An
    /// attribute id that appears in more than one file is an error.
    /// </summary>
    private bool InitObjectAttr()
    {
        int iCount = 0;

        for (int j = 0; j < 4; j++)
        {
            string strFileName = "otherdata/attrres/item/is_attr_" + j;
            IcCSVFile pCSVFile = CGameWorld.GetResources().GetCSVFile(strFileName);
            if (pCSVFile == null)
            {
                return false;
            }

            //跳过2行（yinku总数）
            if (!pCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            {
                return false;
            }

            int iTemp = 0;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // The first number after the marker is the number of rows to read and must be at least
            // 1. The number read next is stored in iCount but does not control the loop.
            if (iTemp < 1)
            {
                return false;
            }
            int iNum = iTemp;

            if (!pCSVFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
            {
                return false;
            }

            CIsObjectAttr pObject = null;
            string szTemp = null;

            for (int i = 0; i < iNum; i++)
            {
                pObject = new CIsObjectAttr();

                if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pObject.m_iId = (short)iTemp;
                if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pObject.m_iLvl = (short)iTemp;
                if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pObject.m_iMaxLvl = (short)iTemp;
                if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pObject.m_iGroup = (short)iTemp;
                if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pObject.m_iAttrNum.Min = iTemp;
                if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pObject.m_iAttrNum.Max = iTemp;
                if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pObject.m_szName = szTemp;
                if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pObject.m_iIndex = iTemp;
                // The attribute index has to fall in 0..51, the same range the weapon and armor
                // loaders check.
                if (iTemp < 0 || iTemp >= 52/*LZ*/)
                {
                    IcLog.LogError(string.Format("item role attr(={0}) out of bound", iTemp));
                    return false;
                }
                if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pObject.m_szDescription = szTemp;
                if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pObject.m_eAttrInfo = (EAttrInfo)iTemp;

                if (FindObjectAttr(pObject.m_iId) != null)
                {
                    IcLog.LogError(string.Format("ObjectAttr duplicate id={0}, fileName={1}", pObject.m_iId, strFileName));
                    return false;
                }
                m_ObjectAttr[pObject.m_iId] = pObject;
                pCSVFile.NextLine();
            }
        }
        return true;
    }

    /// 寻找道具属性
    public CIsObjectAttr FindObjectAttr( int id )
    {
		if ( id < 0 )
		{
			id = -id;
		}
		CIsObjectAttr pObject = null;
        m_ObjectAttr.TryGetValue((short)id, out pObject);
		return pObject;
    }

    /// <summary>
    /// Reads set records and then attaches each one to the items waiting in m_oTmpTaoZhuang. A
    /// repeated set id, an unknown attribute id, or a pending set id with no row all fail the load.
    /// It must run after InitObjectAttr and after the item loaders.
    /// </summary>
    public bool LoadTaoZhuangInfo()
    {
        string strFileName = "otherdata/attrres/item/taozhuang";

        IcCSVFile pCSVFile = CGameWorld.GetResources().GetCSVFile(strFileName);
        if (pCSVFile == null)
        {
            return false;
        }

        //跳过2行（yinku总数）
        if (!pCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pCSVFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int iTemp = 0;
        string szTemp = null;
        for (int i = 0; i < iCount; i++)
        {
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (GetTaoZhuang(iTemp) != null)
            {
                return false;
            }
            stTaoZhuang info = new stTaoZhuang();
            info.m_iId = iTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_strName = szTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_strFirstName = szTemp;
            if (!pCSVFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_strTitleName = szTemp;

            if (!pCSVFile.TextGetInt(out info.m_iHuoDongNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            for (int j = 0; j < 3; j++)
            {
                // Each set has up to three bonus slots; a value of 0 or less leaves the slot null.
                info.m_pInfo[j] = null;
                if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (iTemp > 0)
                {
                    CIsObjectAttr pObject = FindObjectAttr( iTemp );
                    if ( pObject == null )
                    {
                        IcLog.LogWarning(string.Format("LoadTaoZhuangInfo error, arrt not found. taozhuan id={0},iAttrId={1}",
                            info.m_iId, iTemp));
                        return false;
                    }
                    CIsAttrData pData = new CIsAttrData();
                    // The bonus takes the attribute's minimum value and is tagged with the set id,
                    // so callers can tell which set it came from.
                    pData.SetAttr( pObject.m_iAttrNum.Min, pObject, 0 );
                    pData.m_iTaoZhuangId = info.m_iId;

                    info.m_pInfo[j] = pData;
                }
            }

            m_oTaoZhuang.Add(info.m_iId, info);

            pCSVFile.NextLine();
        }

        // Every set id recorded while the items loaded must now resolve; otherwise the load fails
        // after all the rows have been read.
        foreach (var kv in m_oTmpTaoZhuang)
        {
            stTaoZhuang info = GetTaoZhuang(kv.Key);
            if (info != null)
            {
                for (int i = 0; i < kv.Value.Count; i++)
                {
                    kv.Value[i].m_pTaoZhuang = info;
                }
            }
            else
            {
                IcLog.LogError(string.Format("error can't find taozhuangId={0}!", kv.Key));
                return false;
            }
        }

        return true;
    }

    private stTaoZhuang GetTaoZhuang(int iId)
    {
        stTaoZhuang info = null;
        m_oTaoZhuang.TryGetValue(iId, out info);
        return info;
    }

    /// <summary>
    /// Records an item under a set id so that LoadTaoZhuangInfo can later attach the set record to
    /// it. Returns false only when the item is null.
    /// </summary>
    public bool AddTmpTaoZhuang(CIsItem item, short iId)
    {
        if (item == null)
        {
            return false;
        }

        if (m_oTmpTaoZhuang.ContainsKey(iId))
        {
            m_oTmpTaoZhuang[iId].Add(item);
        }
        else
        {
            List<CIsItem> tmp = new List<CIsItem>();
            tmp.Add(item);
            m_oTmpTaoZhuang[iId] = tmp;
        }

        return true;
    }

    /// <summary>
    /// Returns the items of a set split into four lists by the index from GetTaoZhuangIndex; items
    /// with an index outside 0..3 are logged and left out. Returns null when the set id has no
    /// items.
    /// </summary>
    public List<List<CIsItem>> GetTaoZhuangItem(short iId)
    {
        if (m_oTmpTaoZhuang.ContainsKey(iId))
        {
            List<List<CIsItem>> retInfo = new List<List<CIsItem>>();
            for (int i = 0; i < 4; i++)
            {
                retInfo.Add(new List<CIsItem>());
            }
            CIsItem pWeapon = null;
            List<CIsItem> tmp = m_oTmpTaoZhuang[iId];
            for (int i = 0; i < tmp.Count; i++)
            {
                pWeapon = tmp[i];
                if (pWeapon != null)
                {
                    int iType = pWeapon.GetTaoZhuangIndex();
                    if (iType >= 0 && iType < 4)
                    {
                        retInfo[iType].Add(pWeapon);
                    }
                    else
                    {
                        IcLog.LogError(string.Format("{0} 套装索引出错了啊！！", pWeapon.Name));
                    }
                }
            }
            
            return retInfo;
        }
        return null;
    }

    #endregion Items

    #region Strength Enhance

    /// <summary>
    /// Fills the 100 x 6 enhancement table. The file must have exactly 100 rows, numbered 1 to 100
    /// in order, and each row holds six groups of (item id, item count, value, coefficient, base
    /// luck), one group per enhance type.
    /// </summary>
    private bool InitNewEnhanceInfo()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/item/enhanceinfo");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        if (iCount != 100)
        {
            return false;
        }
        int iTemp = 0;
        stNewEnhanceInfo pInfo = null;
        for (int i = 0; i < iCount; i++)
        {
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Row numbers are checked against their position, so a missing or reordered level is
            // caught here; for example, the third row must start with 3.
            if (i + 1 != iTemp)
            {
                return false;
            }
            //获取武器类型的强化
            for (int j = 0; j < 6; j++)
            {
                pInfo = new stNewEnhanceInfo();
                //读道具ID列表
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pInfo.m_iItemId = iTemp;
                //读道具数量列表
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pInfo.m_iItemCount = iTemp;
                //读价格列表
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pInfo.m_iValue = iTemp;
                //读系数列表
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pInfo.m_iCoef = iTemp;
                //读几率编号
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pInfo.m_iBaseLuck = (short)iTemp;
                m_oNewEnhanceInfo[i, j] = pInfo;
            }

            pFile.NextLine();
        }

        return true;
    }

    /// <summary>
    /// Returns the cost row for going from iLevel to iLevel+1 for the item's enhance type, or null
    /// for a level outside 0..99, an enhance type outside 0..5, or a null item.
    /// </summary>
    public stNewEnhanceInfo GetNewEnhanceInfo(CIsItem pItem, int iLevel)
    {
        if (iLevel < 0 || iLevel >= 100 || pItem == null)
        {
            return null;
        }

        int iType = (int)pItem.GetEnhanceType();
        if (iType < 0 || iType >= 6)
        {
            return null;
        }
        return m_oNewEnhanceInfo[iLevel, iType];
    }

    /// <summary>
    /// Adds up what enhancement has already used on this object, walking the levels from 0 up to
    /// its current level. It returns the coefficient total and fills iMeterId and iMeterNum.
    /// iMeterNum is added to, not reset, so callers must pass it in as 0; iMeterId ends up as the
    /// item id of the last row that has one.
    /// </summary>
    public int GetStrengthItemConsume(CIsObject pObject, ref int iMeterId, ref int iMeterNum)
    {
        if (pObject == null)
        {
            return 0;
        }
        CIsItem pItem = pObject.QueryItem();
        CIsData pData = pObject.QueryData();
        if (pItem == null || pData == null)
        {
            return 0;
        }
        int iLevel = pData.GetAttr(VariableID.ROLE_ENHANCE_LEVEL);
        if (iLevel < 1 || iLevel >= 100)
        {
            return 0;
        }
        int iType = (int)pItem.GetEnhanceType();
        if (iType < 0 || iType >= 6)
        {
            return 0;
        }
        bool isZhuanShuCaiLiao = CItemDefine.IsStrengthType(pItem.m_eType);
        bool isPurple = pItem.m_eQLvl == EIsQuality.EIS_Purple;
        bool isZhuanShuPurpleZhuangBei = isZhuanShuCaiLiao && isPurple;

        int iApe = 0;
        stNewEnhanceInfo pInfo = null;
        // Each level i adds (i + 1) times its coefficient. For example, at level 2 with
        // coefficients 5 and 7 the total is 1*5 + 2*7 = 19.
        for (int i = 0; i < iLevel; i++)
        {
            pInfo = m_oNewEnhanceInfo[i, iType];
            if (pInfo != null)
            {
                if (pInfo.m_iCoef > 0)
                {
                    iApe += (i + 1) * pInfo.m_iCoef;
                }
                iMeterId = pInfo.m_iItemId;
                if (iMeterId > 0)
                {
                    // Purple items of the exclusive enhancement types count the row's m_iValue in
                    // place of its item count.
                    if (isZhuanShuPurpleZhuangBei)
                    {
                        iMeterNum += pInfo.m_iValue;
                    }
                    else
                    {
                        iMeterNum += pInfo.m_iItemCount;
                    }
                }
            }
        }

        return iApe;
    }

    /// 取得武器强化到多少级，所需材料和钱
    public int GetStrengthNeed(CIsObject pObject, ref int iMeterId, ref int iMeterNum, int iAddLvl)
    {
        if (pObject == null || iAddLvl < 1)
        {
            return -1;
        }
        CIsItem pItem = pObject.QueryItem();
        CIsData pData = pObject.QueryData();
        if (pItem == null || pData == null)
        {
            return -1;
        }
        int iLevel = pData.GetAttr(VariableID.ROLE_ENHANCE_LEVEL);
        //最多强化到100级
        if (iLevel + iAddLvl >= 100)
        {
            return 0;
        }
        int iType = (int)pItem.GetEnhanceType();
        if (iType < 0 || iType >= 6)
        {
            return 0;
        }
        bool isZhuanShuCaiLiao = CItemDefine.IsStrengthType(pItem.m_eType);
        bool isPurple = pItem.m_eQLvl == EIsQuality.EIS_Purple;
        bool isZhuanShuPurpleZhuangBei = isZhuanShuCaiLiao && isPurple;

        int iApe = 0;
        stNewEnhanceInfo pInfo = null;
        // Sums over the levels iLevel to iLevel+iAddLvl-1. From level 3 adding 2, that is
        // 4*coef[3] + 5*coef[4].
        for (int i = iLevel; i < iAddLvl + iLevel; i++)
        {
            pInfo = m_oNewEnhanceInfo[i, iType];
            if (pInfo != null)
            {
                if (pInfo.m_iCoef > 0)
                {
                    iApe += (i + 1) * pInfo.m_iCoef;
                }
                iMeterId = pInfo.m_iItemId;
                // Unlike GetStrengthItemConsume, a row with an item count of 0 adds no material
                // even when it names an item.
                if (iMeterId > 0 && pInfo.m_iItemCount > 0)
                {
                    if (isZhuanShuPurpleZhuangBei)
                    {
                        iMeterNum += pInfo.m_iValue;
                    }
                    else
                    {
                        iMeterNum += pInfo.m_iItemCount;
                    }
                }
            }
        }

        return iApe;
    }

    /// <summary>
    /// Fills the polish table from polishedinfo. Each row gives part, quality (1-based),
    /// coefficient, item id and count; at least 54 rows are required. Part and quality are used as
    /// array indexes without a range check.
    /// </summary>
    private bool InitPolishedInfo()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/item/polishedinfo");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        if (iCount < 54)
        {
            return false;
        }
        int iTemp = 0;
        int iPart = -1;
        int iQuality = 0;
        stPolishedInfo pInfo = null;
        for (int i = 0; i < iCount; i++)
        {
            if (!pFile.TextGetInt(out iPart, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out iQuality, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo = new stPolishedInfo();
            //读几率系数
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iCoef = iTemp;
            //读道具ID
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iItemId = iTemp;
            //读数量
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iItemCount = iTemp;
            m_oPolishedInfo[iPart, iQuality - 1] = pInfo;
            pFile.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Returns the polish row for a part and quality. The quality is shifted down by one to index
    /// the array, so EIS_White is assumed to be 1.
    /// </summary>
    public stPolishedInfo GetPolishedInfo(EEquipPart iPart, EIsQuality iQuality)
    {
        if (iPart < 0 || iPart >= EEquipPart.EEP_Max)
        {
            return null;
        }
        if (iQuality < EIsQuality.EIS_White || iQuality >= EIsQuality.EIS_Max)
        {
            return null;
        }
        return m_oPolishedInfo[(int)iPart, (int)iQuality - 1];
    }

    /// <summary>
    /// Loads extra attributes unlocked by enhancement. Each row gives an item id, which must be
    /// loaded, followed by up to MAX_ENHANCE_OTHER_ATTR triples of (open level, attribute id,
    /// value).
    /// </summary>
    private bool InitEnhanceOther()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/item/enhance_other");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iItemId = 0;
        int iNum = 0;
        stOtherAttr pOther = null;
        for (int i = 0; i < iCount; i++)
        {
            if (!pFile.TextGetInt(out iItemId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (Search(iItemId) == null)
            {
                IcLog.LogError(string.Format("init enhance_other error, cant not find itemId={0}", iItemId));
                return false;
            }
            for (int j = 0; j < GameDefine.MAX_ENHANCE_OTHER_ATTR; j++)
            {
                if (!pFile.TextGetInt(out iNum, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                // An open level below 1 ends the triples for this row, so unused slots are filled
                // with 0.
                if (iNum < 1)
                {
                    break;
                }
                if (iNum > 100)
                {
                    IcLog.LogError(string.Format("init enhance_other error, level too much lvl={0}", iNum));
                    return false;
                }
                pOther = new stOtherAttr();
                pOther.m_iOpenLvl = (short)iNum;
                if (!pFile.TextGetInt(out iNum, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pOther.m_iAttrId = (short)iNum;
                if (!pFile.TextGetInt(out iNum, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pOther.m_iAttrNum = (short)iNum;
                CIsObjectAttr pObjAttr = FindObjectAttr(pOther.m_iAttrId);
                if (pObjAttr == null)
                {
                    IcLog.LogError(string.Format("init enhance_other error, can't find AttrId={0}", pOther.m_iAttrId));
                    return false;
                }
                // The value may not be larger than the maximum defined for that attribute in the
                // object attribute table.
                if (pOther.m_iAttrNum > pObjAttr.m_iAttrNum.Max)
                {
                    IcLog.LogError(string.Format("init enhance_other error, attrNum > max, attrNum={0}", pOther.m_iAttrNum));
                    return false;
                }
                if (!m_oEnhanceOther.ContainsKey(iItemId))
                {
                    List<stOtherAttr> tmp = new List<stOtherAttr>();
                    tmp.Add(pOther);
                    m_oEnhanceOther[iItemId] = tmp;
                }
                else
                {
                    m_oEnhanceOther[iItemId].Add(pOther);
                }
            }
            pFile.NextLine();
        }
        return true;
    }

    public List<stOtherAttr> GetEnhanceOther(short iItemId)
    {
        List<stOtherAttr> retList = null;
        if (m_oEnhanceOther.TryGetValue(iItemId, out retList))
        {
            return retList;
        }
        return null;
    }

    /// <summary>
    /// Lists the extra attributes of an item that open above the given level, leaving out those
    /// with an open level of 1 or less. For example, at level 10 an attribute that opens at 11 is
    /// listed and one that opens at 10 is not. Returns an empty list for an unknown item and null
    /// for bad arguments.
    /// </summary>
    public List<stOtherAttr> GetNotOpenOtherAttr(short iItemId, int iLevel)
    {
        if (iItemId < 1 || iLevel < 0 || iLevel >= 100)
        {
            return null;
        }
        List<stOtherAttr> retList = new List<stOtherAttr>();
        stOtherAttr pAttr = null;
        List<stOtherAttr> pTempList = null;
        if (m_oEnhanceOther.TryGetValue(iItemId, out pTempList))
        {
            for (int i = 0; i < pTempList.Count; i++)
            {
                pAttr = pTempList[i];
                if (pAttr != null && pAttr.m_iOpenLvl > 1 && pAttr.m_iOpenLvl >= iLevel + 1)
                {
                    retList.Add(pAttr);
                }
            }
        }

        return retList;
    }

    #endregion Strength Enhance

    #region Vip Shop

    /// <summary>
    /// Loads VIP shop entries from vipshop, keyed by their index column. A row whose first column
    /// is 0 is skipped. A later row with the same index replaces the earlier one.
    /// </summary>
    private bool InitVipShopData()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/vipshop");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTemp = 0;
        for (int i = 0; i < iCount; i++)
        {
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (iTemp == 0)
            {
                pFile.NextLine();
                continue;
            }
            stVipShopData pInfo = new stVipShopData();
            if (!pFile.TextGetInt(out pInfo.m_iIndex, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iItemId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iScript, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iNeedLv, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iMoneyType = (EShopMoneyType)iTemp;
            if (!pFile.TextGetInt(out pInfo.m_iNeedMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iBuyType, IcCSVFile.NEXTWORD))
            {
                return false;
            }
			//第一位默认购买数量
			//开通vip等级所对应的数值
            for (int j = 0; j <= 15 /*VIP_MAX_LVL*/; j++)
            {
                if (!pFile.TextGetInt(out pInfo.m_iBuyNumMax[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (pInfo.m_iBuyNumMax[j] < 0 || pInfo.m_iBuyNumMax[j] > 99)
                {
                    return false;
                }
            }
            if (!pFile.TextGetInt(out pInfo.m_iBuyPremise, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iVarNumIndex, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Values above 3 are rejected; negative values pass this check.
            if (pInfo.m_iVarNumIndex > 3)
            {
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iValueIndex, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iPage, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetString(out pInfo.m_strInfo, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_VipShopItem[pInfo.m_iIndex] = pInfo;
            pFile.NextLine();
        }
        return true;
    }

    public stVipShopData GetVipShopItem(int index)
    {
        stVipShopData tmp = null;
        if (m_VipShopItem.TryGetValue(index, out tmp))
        {
            return tmp;
        }
        return null;
    }

    /// <summary>
    /// Returns the entries sold for one currency type; the result is null if the type is outside
    /// the enum range and empty if nothing matches.
    /// </summary>
    public List<stVipShopData> GetVipShopList(EShopMoneyType iType)
    {
        if (iType < EShopMoneyType.EShopMoneyType_VipMoney || iType >= EShopMoneyType.EShopMoneyType_Max)
        {
            return null;
        }
        List<stVipShopData> retList = new List<stVipShopData>();
        foreach (var pInfo in m_VipShopItem.Values)
        {
            if (pInfo != null && pInfo.m_iMoneyType == iType)
            {
                retList.Add(pInfo);
            }
        }
        return retList;
    }

    public List<stVipShopData> GetAllLimitShopData()
    {
        return m_allLimitShopDatas;
    }

    /// <summary>
    /// Asks the zone server for the limited mall data; the reply is expected to arrive through
    /// ReadLimitShopData. Nothing is sent without a map connection.
    /// </summary>
    public void SendGetMallQuotaData()
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ClientToZoneServer.CTOZS_REQUEST_VIPSHOP);
                pPacket.WriteInt(0);
                pPacket.WriteByte((sbyte)ReqOtherManagerActivity.REQ_OTHERACTIVITY_MAXTIME);
                pNet.Send(pPacket);
            }

        }
    }

    /// <summary>
    /// Shop data version from the last limited-mall reply; SendVipBuy sends it back with each
    /// purchase.
    /// </summary>
    public int VipShopVersion { get; set; }
    /// <summary>
    /// Replaces the limited mall list with the records in a server reply and then refreshes the
    /// activity UI if it is open. The version int has to be read before the records.
    /// </summary>
    public void ReadLimitShopData(CG_CmdPacket pPacket)
    {
        m_allLimitShopDatas.Clear();
        VipShopVersion = pPacket.ReadInt();       
        int type = 0;
        // Reads records until ReadData fails or reports type -1; a record read before a failure is
        // dropped, not added.
        while (type != -1)
        {
            stVipShopData mallData = new stVipShopData();
            if (!mallData.ReadData(pPacket, out type)) break;
            m_allLimitShopDatas.Add(mallData);
        }  
        if (IcCommonUIManager.Instance.OpActivityManage != null)
        {
            IcCommonUIManager.Instance.OpActivityManage.ShowMallQuotaItems();
        }
    }

    /// <summary>
    /// Sends a purchase request for a shop entry. A positive iNum replaces the entry's default
    /// count. The packet holds the command, an int 0, the sub-command, the item id, the count and
    /// the shop version.
    /// </summary>
    public void SendVipBuy(stVipShopData pData, short iNum = 0)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ClientToZoneServer.CTOZS_REQUEST_VIPSHOP);
                pPacket.WriteInt(0);
                pPacket.WriteByte((sbyte)ReqOtherManagerActivity.REQ_OTHERACTIVITY_TAKEITEM);
                pPacket.WriteShort((short)pData.m_iItemId);
                if (iNum > 0)
                {
                    pPacket.WriteShort(iNum);
                }
                else
                {
                    pPacket.WriteShort((short)pData.m_iNum);
                }
                pPacket.WriteInt(VipShopVersion);
                pNet.Send(pPacket);
            }
        }
    }
    #endregion Vip Shop

    /// <summary>
    /// Validates the use through TryUseItem, then sends a use-item request and starts the use-item
    /// wait state. Returns true even when there is no connection to send on; the new-guide hook
    /// runs in both cases.
    /// </summary>
    public bool UseItem(CIsObject pObject, int iUseNum = 1, long iDataId = -1)
    {
        if (pObject == null)
        {
            return false;
        }
        if (TryUseItem(pObject, iUseNum) == false)
        {
            return false;
        }

        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ClientToZoneServer.CTOZS_REQUEST_USEITEM);
                pPacket.WriteByte((sbyte)UseItemReq.UseItem_UseObject);
                pPacket.WriteInt((int)pObject.m_oId);
                pPacket.WriteShort((short)iUseNum);
                // The extra 64-bit target id is written only when it is positive, so the packet
                // length depends on whether a target was given.
                if (iDataId > 0)
                {
                    pPacket.WriteLong64(iDataId);
                }
                pNet.Send(pPacket);

                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeUseItem);
            }
        }
        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
        return true;
    }

    /// 检查物品是否能使用
    public bool TryUseItem(CIsObject pObject, int iUseNum)
    {
        if (pObject == null)
        {
            return false;
        }
        CIsItem pItem = pObject.QueryItem();
        CIsData pData = pObject.QueryData();
        if (pItem == null || pData == null)
        {
            return false;
        }
        if (pItem.m_bUseable == false && pItem.m_iScript < 1)
        {
            return false;
        }
        long iNeedItemId = pItem.m_iVNum0;
        if (iNeedItemId < 1 && pItem.m_iScript < 1)
        {
            return false;
        }
        if (pData.GetAttr(VariableID.ITEM_COUNT) < 1)
        {
            return false;
        }
        if (pItem.m_eType == EIsType.EIS_Script && pItem.m_iScript > 0)
        {
            // Needs m_iVNum1 free slots per use; for example, 3 uses of an item with m_iVNum1 = 2
            // need 6 empty slots.
            if (CGameWorld.MainRole().GetEmptyItemCount() < pItem.m_iVNum1 * iUseNum)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
                return false;
            }
        }
        return true;
    }

    #region 道具相关的

    /// <summary>
    /// Tells whether an item's job restriction matches a role type; an item with no restriction
    /// (m_iMetier below 1) gives false. The three holiday role types are shifted down by
    /// ECareer_HolidayBegin before the comparison.
    /// </summary>
    public static bool IsRoleMetier(CIsItem pItem, int roleTypeId)
    {
        if (pItem == null || pItem.m_iMetier < 1 || roleTypeId < 1)
        {
            return false;
        }

        if (roleTypeId == (int)ECareer.ECareer_SmallTalk
            || roleTypeId == (int)ECareer.ECareer_TheGirl
            || roleTypeId == (int)ECareer.ECareer_Holiday)
        {
            roleTypeId -= (int)ECareer.ECareer_HolidayBegin;
        }

        return pItem.m_iMetier == roleTypeId;
    }

    //任务奖励相关
    public static void AppendStringBuilder(System.Text.StringBuilder sb, int iType, int iNum)
    {
        if (iType == 0 || iNum <= 0)
        {
            return;
        }
        if (iType > 0)
        { //物品
            if (iType > 17)
            {
                CIsItem pItem = CGameWorld.GetItemManager().Search(iType);
                if (pItem != null)
                {
                    sb.Append(pItem.BracketsName).AppendFormat(string.Format("x{0}",iNum)).Append(" ");
                }
            }
            else
            {
                switch ((EAwardType)iType)
                {
                    case EAwardType.eAward_Money:
                        sb.Append(Language.Get("Gold")).Append(iNum).Append(" ");
                        break;

                    case EAwardType.eAward_Exp:
                        sb.Append(Language.Get("Exp")).Append(iNum).Append(" ");
                        break;
                    case EAwardType.eAward_YuanBao:
                        sb.Append(Language.Get("VIP_MONEY")).Append(iNum).Append(" ");
                        break;
                    case EAwardType.eAward_TiLi:
                        sb.Append(Language.Get("TILI")).Append(iNum).Append(" ");
                        break;
                    case EAwardType.eAward_Feng_Stone:
                        sb.Append(Language.Get("FengMoShi")).Append(iNum).Append(" ");
                        break;
                    case EAwardType.eAward_ShengWang:
                        sb.Append(Language.Get("ShengWang")).Append(iNum).Append(" ");
                        break;
                    case EAwardType.eAward_RongYu:
                        sb.Append(Language.Get("RongYu")).Append(iNum).Append(" ");
                        break;
                }
            }
        }
        else
        { //check monster
            IcRoleInfo pCreature = CGameWorld.GetRoleManager().FindCreatureTP(-iType);
            if (pCreature != null)
            {
                sb.Append(pCreature.BracketsName).AppendFormat(string.Format("x{0}",iNum)).Append(" ");
            }
        }
    }

    //跨服1排行奖励配置
    public bool InitPvpAward()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/pvp_award");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTemp = 0;
        stPvpAwardInfo info = null;
        for (int i = 0; i < iCount; i++)
        {
            info = new stPvpAwardInfo();
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iRank.Min = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iRank.Max = iTemp;
            if (!pFile.TextGetInt(out info.m_iVipMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out info.m_iMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out info.m_iPvpMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            for (int j = 0; j < 2; j++)
            {
                if (!pFile.TextGetInt(out info.m_Item[j].m_iItemId, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (!pFile.TextGetInt(out info.m_Item[j].m_iItemNum, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            m_allPvpAward.Add(info);
            pFile.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Returns the first row whose rank range contains iRank. If none matches, it returns the last
    /// row it checked, which is null only when the list is empty; a rank below 1 gives null.
    /// </summary>
    public stPvpAwardInfo GetPvpAwardByRank(long iRank)
    {
        if (iRank < 1)
        {
            return null;
        }
        stPvpAwardInfo info = null;
        for (int i = m_allPvpAward.Count, j = 0; j < i; j++)
        {
            info = m_allPvpAward[j];
            if (info != null && info.m_iRank.Min <= iRank && info.m_iRank.Max >= iRank)
            {
                return info;
            }
        }
        return info;
    }

    /// 竞技塔排行榜配置
    public bool InitArenaTowerAward()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/pvpTowerAward");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTemp = 0;
        stArenaTowerAward info = null;
        for (int i = 0; i < iCount; i++)
        {
            info = new stArenaTowerAward();
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_range.Min = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_range.Max = iTemp;
            if (!pFile.TextGetInt(out info.m_iMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out info.m_iCourage, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            for (int j = 0; j < 4; j++)
            {
                if (!pFile.TextGetInt(out info.m_Item[j].m_iItemId, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (!pFile.TextGetInt(out info.m_Item[j].m_iItemNum, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }

            if (!pFile.TextGetInt(out info.m_iLiBaoId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            
            if (!pFile.TextGetInt(out info.m_iWeekMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out info.m_iWeekCourage, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            for (int j = 0; j < 4; j++)
            {
                if (!pFile.TextGetInt(out info.m_WeekItem[j].m_iItemId, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (!pFile.TextGetInt(out info.m_WeekItem[j].m_iItemNum, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }

            m_allArenaTowerAward.Add(info);
            pFile.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Same lookup as GetPvpAwardByRank: first range that contains the rank, otherwise the last row
    /// checked.
    /// </summary>
    public stArenaTowerAward GetArenaTowerAwardByRank(int iRank)
    {
        if (iRank < 1)
        {
            return null;
        }
        stArenaTowerAward info = null;
        for (int i = m_allArenaTowerAward.Count, j = 0; j < i; j++)
        {
            info = m_allArenaTowerAward[j];
            if (info != null && info.m_range.Min <= iRank && info.m_range.Max >= iRank)
            {
                return info;
            }
        }
        return info;
    }

	/// 每日签到
    private bool InitDayAward()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/dayaward");
        if (pFile == null)
        {
            return false;
        }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        if (iCount != GameDefine.MAX_DAYAWARD)
        {
            IcLog.LogError(string.Format("dayaward.txt count={0}", iCount));
            return false;
        }

        int iTemp = 0;
        stDayAward pInfo = null;
        for (int i = 0; i < iCount; i++)
        {
            pInfo = new stDayAward();
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            iTemp = iTemp - 1;
            if (iTemp != i)
            {
                IcLog.LogError(string.Format("dayaward.txt id={0}", iTemp));
                return false;
            }
            for (int j = 0; j < 3; j++)
            {
                if (!pFile.TextGetInt(out pInfo.m_iAwardType[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                // A negative type means an item reward whose id is the negated type, and that item
                // must be loaded; non-negative types must be below 17.
                if (pInfo.m_iAwardType[j] < 0)
                {	//物品
					//check物品存在
                    if (Search(-pInfo.m_iAwardType[j]) == null)
                    {
                        IcLog.LogError(string.Format("can't find item = {0}", -pInfo.m_iAwardType[j]));
                        return false;
                    }
                }
                else if (pInfo.m_iAwardType[j] >= 17)
                {	//类型
                    IcLog.LogError("dayaward.txt error");
                    return false;
                }
                if (!pFile.TextGetInt(out pInfo.m_iAwardValue[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                // Hero rewards name a creature template in their value, and that template must
                // exist.
                if (pInfo.m_iAwardType[j] == (int)EAwardType.eAward_Hero && pInfo.m_iAwardValue[j] != 0)
                {	//物品
					//check角色存在
                    if (CGameWorld.GetRoleManager().FindCreatureTP(pInfo.m_iAwardValue[j]) == null)
                    {
                        IcLog.LogError(string.Format("can't find jiang = {0}", -pInfo.m_iAwardType[j]));
                        return false;
                    }
                }
            }
            m_pDayAwardList[i] = pInfo;

            pFile.NextLine();
        }

        return true;
    }

    /// <summary>
    /// Takes a 1-based day number; day 1 maps to slot 0.
    /// </summary>
    public stDayAward GetDayAward(int iDay)
    {
        iDay--;
        if (iDay < 0 || iDay >= GameDefine.MAX_DAYAWARD)
        {
            return null;
        }
        return m_pDayAwardList[iDay];
    }

    public int GetDayAwardCount()
    {
        return m_pDayAwardList != null ? m_pDayAwardList.Length : 0;
    }

    /// 等级礼包
    private bool InitLvlAward()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/lvlaward");
        if (pFile == null)
        {
            return false;
        }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        if (iCount != GameDefine.MAX_LVLAWARD)
        {
            IcLog.LogError(string.Format("lvlaward.txt count={0}", iCount));
            return false;
        }

        int iTemp = 0;
        stLevelAward pInfo = null;
        for (int i = 0; i < iCount; i++)
        {
            pInfo = new stLevelAward();
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            iTemp = iTemp - 1;
            if (iTemp != i)
            {
                IcLog.LogError(string.Format("lvlaward.txt invalid id={0}", iTemp));
                return false;
            }
            pInfo.m_iIndex = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (iTemp < 1 || iTemp > 90/*MAX_ROLE_LEVEL*/)
            {
                IcLog.LogError(string.Format("lvlaward.txt invalid lvl={0}", iTemp));
                return false;
            }
            pInfo.m_iNeedLvl = iTemp;
            for (int j = 0; j < 3; j++)
            {
                if (!pFile.TextGetInt(out pInfo.m_iAwardType[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (pInfo.m_iAwardType[j] < 0)
                {	//物品
					//check物品存在
                    if (Search(-pInfo.m_iAwardType[j]) == null)
                    {
                        IcLog.LogError(string.Format("can't find item = {0}", -pInfo.m_iAwardType[j]));
                        return false;
                    }
                }
                else if (pInfo.m_iAwardType[j] >= 17)
                {	//类型
                    IcLog.LogError("lvlaward.txt error");
                    return false;
                }
                if (!pFile.TextGetInt(out pInfo.m_iAwardValue[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (pInfo.m_iAwardType[j] == (int)EAwardType.eAward_Hero && pInfo.m_iAwardValue[j] != 0)
                {	//物品
					//check角色存在
                    if (CGameWorld.GetRoleManager().FindCreatureTP(pInfo.m_iAwardValue[j]) == null)
                    {
                        IcLog.LogError(string.Format("can't find jiang = {0}", -pInfo.m_iAwardValue[j]));
                        return false;
                    }
                }
            }
            m_pLvlAwardList[i] = pInfo;
            pFile.NextLine();
        }

        return true;
    }

    public stLevelAward GetLvlAward(int iIndex)
    {
        if (iIndex < 0 || iIndex >= GameDefine.MAX_LVLAWARD)
        {
            return null;
        }
        return m_pLvlAwardList[iIndex];
    }

    public int GetLvlAwardCount()
    {
        return m_pLvlAwardList != null ? m_pLvlAwardList.Length : 0;
    }

    /// <summary>
    /// Returns the index of the last gift whose required level is at or below the given level, or
    /// -1 if none is. The walk stops at the first gift above the level, so rows are assumed to be
    /// in ascending level order. For example, with levels 10, 20, 30 and level 25, the result is 1.
    /// </summary>
    public int GetMaxLvlAwardIndex(int level)
    {
        if (level < 1 || level > 90/*MAX_ROLE_LEVEL*/)
        {
            return -1;
        }
        int iAward = -1;
        for (int i = 0; i < m_pLvlAwardList.Length; i++)
        {
            stLevelAward info = m_pLvlAwardList[i];

            if (info != null)
            {
                if (info.m_iNeedLvl <= level)
                {
                    iAward = i;
                }
                else
                {
                    break;
                }
            }
        }

        return iAward;
    }    
    //累计充值
    private bool InitVipCharge()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/shop");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int productCount = 0;
        if (!pFile.TextGetInt(out productCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int temp = 0;
        string str = string.Empty;
        List<stVipChargeData> tmpList = new List<stVipChargeData>(productCount);
        for (int i = 0; i < productCount; i++)
        {
            stVipChargeData data = new stVipChargeData();

            if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.m_iPId = temp;
            if (m_pVipChargeDict.ContainsKey(temp))
            {
                IcLog.LogError(string.Format("shop.txt already contains product id = {0}", temp));
                return false;
            }

            if (!pFile.TextGetString(out str, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.m_strPName = str;
            float cost = 0;
            if (!pFile.TextGetFloat(out cost, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.m_iPrice = cost;
            if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.m_iType = temp;
            if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.m_iWPrice = temp;
            if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.m_iDiamond = temp;
            if (!pFile.TextGetString(out str, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.m_strPCode = str;
            if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.m_iBase = temp;
            if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.m_iFirst = temp;
            tmpList.Add(data);
            pFile.NextLine();
        }
        tmpList.Sort(delegate(stVipChargeData left, stVipChargeData right)
        {
            if (left.m_iType > right.m_iType) return -1;
            else if (left.m_iType == right.m_iType)
            {
                if (left.m_iPId > right.m_iPId) return -1;
                else return 1;
            }
            else return 1;
        });
        for (int i = 0; i < tmpList.Count; i++)
        {
            stVipChargeData data = tmpList[i];
            m_pVipChargeDict.Add(data.m_iPId, data);
        }
        return true;
    }

    //vip等级
    private bool InitVipPower()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/vippower");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        if (iCount != GameDefine.VIP_MAX_LVL + 1)
        {
            IcLog.LogError(string.Format("vippower.txt icount = {0}", iCount));
            return false;
        }
        int iTemp = 0;
        for (int i = 0; i < GameDefine.VIP_MAX_LVL + 1; i++)
        {
            stVipLevel pInfo = new stVipLevel();
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (iTemp != i)
            {
                IcLog.LogError(string.Format("vipmoney level = {0}", iTemp));
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iAttr1, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iAttr2, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (pInfo.m_iAttr1 < 0 || pInfo.m_iAttr2 < 0)
            {
                IcLog.LogError("starpower.txt attr < 0");
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iAddDayNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iAddHuoDongNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iAddAuthorityNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iAddTongBang, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iGuild_GongXian, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (pInfo.m_iAddTongBang < 0 || pInfo.m_iGuild_GongXian < 0)
            {
                IcLog.LogError("starpower.txt m_iGuild_GongXian<0");
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iItemTypeId, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (!pFile.TextGetInt(out pInfo.m_iEffectCount, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            string szTemp = null;
            if (!pFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // The effect color string is parsed from offset 0 with NGUI's color parser.
            Color c = NGUITools.ParseColor(szTemp, 0);
            pInfo.m_effectColor = c;
            if (pInfo.m_iEffectCount < 0)
            {
                IcLog.LogError(string.Format("Invalid vip effect count where vip level = {0}, effect count = {1}", i, pInfo.m_iEffectCount));
                return false;
            }

            if (!pFile.TextGetInt(out pInfo.m_iAddCityNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (!pFile.TextGetInt(out pInfo.m_iZhuanPanNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            m_pVipPowerLevel[i] = pInfo;
            pFile.NextLine();
        }

        return true;
    }

    public stVipLevel GetVipPower(int iVipLvl)
    {
        if (iVipLvl >= 0 && iVipLvl <= GameDefine.VIP_MAX_LVL)
        {
            return m_pVipPowerLevel[iVipLvl];
        }
        return null;
    }

    /// <summary>
    /// Reads one decimal digit from a packed VIP count: the field is chosen by iSaveIndex and the
    /// digit by iIndex (0..9). Example: with a field of 321 and iIndex 1, the divisor is 10, 321 /
    /// 10 = 32, and 32 % 10 gives 2.
    /// </summary>
    public int GetVipMaxNum(int iSaveIndex, int iIndex)
    {
        if(iSaveIndex < (int)EPlayerDayEx.EPlayerDayEx_Challenge && iSaveIndex > (int)EPlayerDayEx.EPlayerDayEx_Get)
        {
            return 0;
        }
        if(iIndex < 0 || iIndex > 9)
        {
            return 0;
        }
        stVipLevel pVipPower = GetVipPower(CGameWorld.MainRole().GetVipLv());
        if(pVipPower == null)
        {
            return 0;
        }
        int value = 1;
        for(int i=0; i<iIndex; i++)
        {
            value *= 10;
        }
        // The daily count field is the default; the Get and 8DayOpen indexes choose the activity
        // and authority fields instead.
        int data = pVipPower.m_iAddDayNum;
        if(iSaveIndex == (int)EPlayerDayEx.EPlayerDayEx_Get)
        {
            data = pVipPower.m_iAddHuoDongNum;
        }
        else if(iSaveIndex == (int)EPlayerDayEx.EPlayerDayEx_8DayOpen)
        {
            data = pVipPower.m_iAddAuthorityNum;
        }
        return (data / value) % 10;
    }

    /// VIP等级礼包
    private bool InitVipLvlPkg()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/vipaward");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        if (iCount != GameDefine.MAX_VIP_LVL)
        {
            IcLog.LogError(string.Format("vipaward.txt icount = {0}", iCount));
            return false;
        }
        int iTemp = 0;
        for (int i = 0; i < GameDefine.MAX_VIP_LVL; i++)
        {
            stVipLvlPkg pInfo = new stVipLvlPkg();
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (iTemp != i)
            {
                IcLog.LogError(string.Format("vip level = {0}", iTemp));
                return false;
            }
            pInfo.m_iNeedLvl = iTemp;

            if (!pFile.TextGetInt(out pInfo.m_currentPrice, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            for (int j = 0; j < GameDefine.MAX_VIP_LVLPKG; j++)
            {
                if (!pFile.TextGetInt(out pInfo.m_iItemType[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }

                if (pInfo.m_iItemType[j] < 0)
                {	//物品
					//check物品存在
                    if (Search(-pInfo.m_iItemType[j]) == null)
                    {
                        IcLog.LogError(string.Format("can't find item = {0}", -pInfo.m_iItemType[j]));
                        return false;
                    }
                }
                else if (pInfo.m_iItemType[j] >= 17)
                {	//类型
                    IcLog.LogError("vipaward.txt error");
                    return false;
                }
                if (!pFile.TextGetInt(out pInfo.m_iItemValue[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (pInfo.m_iItemType[j] == (int)EAwardType.eAward_Hero && pInfo.m_iItemValue[j] != 0)
                {	//物品
					//check角色存在
                    if (CGameWorld.GetRoleManager().FindCreatureTP(pInfo.m_iItemValue[j]) == null)
                    {
                        IcLog.LogError(string.Format("can't find jiang = {0}", -pInfo.m_iItemValue[j]));
                        return false;
                    }
                }
            }

            if (!pFile.TextGetInt(out pInfo.m_originalPrice, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            m_vipLvlPkg[i] = pInfo;

            pFile.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Bounds the index by VIP_MAX_LVL, while the array is sized by MAX_VIP_LVL.
    /// </summary>
    public stVipLvlPkg GetVipLvlPkg(int iVipLvl)
    {
        if (iVipLvl >= 0 && iVipLvl <= GameDefine.VIP_MAX_LVL)
        {
            return m_vipLvlPkg[iVipLvl];
        }
        return null;
    }

    public int GetVipLvlPkgCount()
    {
        return m_vipLvlPkg.Length;
    }

    //材料缺少默认处理方式
    private bool InitMaterialDefault()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/item/material_default");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTemp = 0;
        string szTemp = string.Empty;
        m_pMaterialDefaultList.Clear();
        for (int i = 0; i < iCount; i++)
        {
            stMaterialDefault pInfo = stMaterialDefault.Default;

            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iId = iTemp;

            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iActivityId = iTemp;

            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iMallId = iTemp;

            if (!pFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iTip = szTemp;

            m_pMaterialDefaultList.Add(pInfo.m_iId,pInfo);

            pFile.NextLine();
        }
        return true;
    }

    public stMaterialDefault GetMaterialDefault(int id)
    {
        stMaterialDefault value = stMaterialDefault.Default;

        m_pMaterialDefaultList.TryGetValue(id, out value);

        return value;
    }

    /// 掠夺
    private bool LoadLueDuoInfo()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/lueduo");
        if (pFile == null)
            return false;
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
            return false;
        int iTemp = 0;
        stLueDuoInfo pInfo = null;
        for (int i = 0; i < iCount; i++)
        {
            pInfo = new stLueDuoInfo();
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            pInfo.m_iId = (ushort)iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            pInfo.m_iPage = (ushort)iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            pInfo.m_iItemId = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            pInfo.m_iItemNum = iTemp;
            m_allLueDuoInfo.Add(pInfo.m_iId, pInfo);
            pFile.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Linear scan over all plunder entries; returns an empty list for a page with none.
    /// </summary>
    public List<stLueDuoInfo> GetLueDuoItemListByPage(int iPage)
    {
        List<stLueDuoInfo> retInfo = new List<stLueDuoInfo>();

        foreach (var info in m_allLueDuoInfo.Values)
        {
            if (info != null && info.m_iPage == iPage)
            {
                retInfo.Add(info);
            }
        }
        return retInfo;
    }

    /// <summary>
    /// Returns the first plunder entry for an item id, in dictionary enumeration order, or null.
    /// </summary>
    public stLueDuoInfo GetLueDuoByItemId(int iItemId)
    {
        foreach (var info in m_allLueDuoInfo.Values)
        {
            if (info != null && info.m_iItemId == iItemId)
            {
                return info;
            }
        }
        return null;
    }

    public stLueDuoInfo GetLueDuoById(int iId)
    {
        stLueDuoInfo info = null;
        m_allLueDuoInfo.TryGetValue(iId, out info);
        return info;
    }

    /// 英雄试炼
    private bool LoadHeroShiLianInfo()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/shilian");
        if (pFile == null)
            return false;
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
            return false;
        int iTemp = 0;
        stHeroShiLianInfo pInfo = null;
        for (int i = 0; i < iCount; i++)
        {
            pInfo = new stHeroShiLianInfo();
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            pInfo.m_iId = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            if (iTemp < 0 || iTemp >= GameDefine.MAX_HEROSHILIAN_PAGE)
            {
                IcLog.LogError("试炼表页码填错了");
                return false;
            }
            pInfo.m_iType = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            pInfo.m_iDifficulty = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            pInfo.m_iOpenLvl = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            pInfo.m_iMapId = iTemp;
            m_allShiLianInfo.Add(pInfo.m_iId, pInfo);
            pFile.NextLine();
        }
        return true;
    }

    public List<stHeroShiLianInfo> GetShiLianList(int iType)
    {
        if (iType < 0 || iType >= GameDefine.MAX_HEROSHILIAN_PAGE)
        {
            return null;
        }
        List<stHeroShiLianInfo> retInfo = new List<stHeroShiLianInfo>();
        foreach (var pInfo in m_allShiLianInfo.Values)
        {
            if (pInfo != null && pInfo.m_iType == iType)
            {
                retInfo.Add(pInfo);
            }
        }
        return retInfo;
    }

    public stHeroShiLianInfo FindShiLianById(int iId)
    {
        stHeroShiLianInfo info = null;
        m_allShiLianInfo.TryGetValue(iId, out info);
        return info;
    }

    /// <summary>
    /// Linear scan; returns the first stage that uses the map, or null.
    /// </summary>
    public stHeroShiLianInfo FindShiLianByMapId(int iMapId)
    {
        foreach (var info in m_allShiLianInfo.Values)
        {
            if (info != null && info.m_iMapId == iMapId) 
                return info;
        }
        return null;
    }

    //黑市相关
    private bool InitHeiShi()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/hs_set");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTemp = 0;
        string szTemp = string.Empty;
        m_allHeiShi.Clear();
        for (int i = 0; i < iCount; i++)
        {
            stHeiShiConfig pInfo = stHeiShiConfig.Default;
            
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iId = iTemp;
            if (!pFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iName = szTemp;
            if (!pFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iPath = szTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iRefreshTime = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iMoneyRefreshNum = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iGemRefreshNum = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iRefreshNumPerGroup = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iPayType = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iGroupNum = iTemp;

            m_allHeiShi.Add(pInfo.m_iId, pInfo);

            pFile.NextLine();
        }
        return true;
    }

    public stHeiShiConfig GetHeiShi(int id)
    {
        stHeiShiConfig value = stHeiShiConfig.Default;
        m_allHeiShi.TryGetValue(id, out value);
        return value;
    }

    //宠物蛋信息
    private bool LoadPetEggInfo()
    {
        m_allPetEggInfo.Clear();
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/pet_egg");
        if (pFile == null)
            return false;
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iRoleId = 0;
        int iTemp = 0;
        for (int i = 0; i < iCount; i++)
        {
            if (!pFile.TextGetInt(out iRoleId, IcCSVFile.NEXTWORD))
                return false;
            List<int> tmp = new List<int>();
            for (int j = 0; j < 2; j++)
            {
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (Search(iTemp) == null)
                {
                    IcLog.LogError("宠物蛋表里面的坐骑找不到");
                    return false;
                }
                tmp.Add(iTemp);
            }
            if (tmp.Count < 2)
            {
                return false;
            }
            m_allPetEggInfo.Add(iRoleId, tmp);
            pFile.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Returns the ride for a role and egg slot, or null for an out-of-range slot or an unknown
    /// role.
    /// </summary>
    public CIsItem FindRideIdByEgg(int iRoleId, EPetEggIndex iIndex)
    {
        if (iIndex < EPetEggIndex.ePetEggIndex_0 || iIndex >= EPetEggIndex.ePetEggIndexMax)
        {
            return null;
        }
        List<int> tmp = null;
        if (m_allPetEggInfo.TryGetValue(iRoleId, out tmp))
        {
            return Search(tmp[(int)iIndex]);
        }
        return null;
    }

    /// <summary>
    /// Turns a pet egg object into its role's ride. The egg item's m_iVNum0 chooses the slot. It
    /// fails if the role already has that ride, which also shows a message. With bTry it only
    /// validates; otherwise it changes pEggObj in place, so its template and data id become the
    /// ride's.
    /// </summary>
    public bool GetRideByEgg(int iRoleId, CIsObject pEggObj, CIsObject pOldRide, bool bTry)
    {
        if (pEggObj == null || pEggObj.QueryData() == null || iRoleId < 1)
        {
            return false;
        }
        CIsItem pEggItem = pEggObj.QueryItem();
        if (pEggItem == null || pEggItem.m_eType != EIsType.EIS_PET_EGG)
        {
            return false;
        }
        CIsItem pRide = FindRideIdByEgg(iRoleId, (EPetEggIndex)pEggItem.m_iVNum0);
        if (pRide == null)
        {
            IcLog.LogError("没有该英雄的专属坐骑啊");
            return false;
        }
        if (pOldRide != null && pOldRide.QueryItem() == pRide)
        {
            IcMessageQueue.PushMessage( Language.Get("TextIsGetRide") );
            return false;
        }
        if (bTry)
        {
            return true;
        }
        pEggObj.m_pItem = pRide;
        pEggObj.QueryData().m_iID = pRide.m_iItemID;
        return true;
    }

    #region evolutionitem

    /// <summary>
    /// Loads item advancement rows keyed by the first column. Each row gives the level, the next
    /// item id, and the required item and count; Dictionary.Add throws on a repeated key.
    /// </summary>
    private bool LoadItemAdvance()
    {
        m_allItemAdvance.Clear();
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/item/evolutionitem");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTemp = 0;
        for (int i = 0; i < iCount; i++)
        {
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            stItemAdvance pInfo = new stItemAdvance();
            if (!pFile.TextGetInt(out pInfo.m_iLvl, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iNextItemId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iNeedItemId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pInfo.m_iNeedItemNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_allItemAdvance.Add(iTemp, pInfo);
            pFile.NextLine();
        }
        return true;
    }

    public stItemAdvance FindItemAdvance(int iId)
    {
        stItemAdvance pInfo = null;
        if (m_allItemAdvance.TryGetValue(iId, out pInfo))
        {
            return pInfo;
        }
        return null;
    }
    #endregion

    #region starupitem
    /// <summary>
    /// Fills the star-up table. The file must have exactly EStarUpType.Max * MAX_STAR_UP rows,
    /// grouped by type 0, 1, 2… and within each type by level 1, 2, 3…; the loader checks both
    /// numbers on each row.
    /// </summary>
    private bool LoadItemStarUp()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/item/starupitem");
        if (pFile == null)
            return false;

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE) || iCount != (int)EStarUpType.Max * GameDefine.MAX_STAR_UP)
            return false;

        int iTemp = 0;
        int iTemp2 = 0;
        for (int i = 0; i < (int)EStarUpType.Max; i++)
        {
            for (int j = 0; j < GameDefine.MAX_STAR_UP; j++)
            {
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD) || iTemp != i)
                    return false;
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD) || iTemp != j + 1)
                    return false;
                stItemStarUp info = new stItemStarUp();
                if (!pFile.TextGetInt(out info.m_iAddAttr, IcCSVFile.NEXTWORD))
                    return false;
                // Each row has MAX_STAR_NEED (item, count) pairs. Each pair replaces m_pNeedInfo,
                // so after the loop it holds the last pair of the row.
                for (int s = 0; s < GameDefine.MAX_STAR_NEED; s++)
                {
                    if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                        return false;
                    if (!pFile.TextGetInt(out iTemp2, IcCSVFile.NEXTWORD))
                        return false;
                    info.m_pNeedInfo = new stItemInfo(iTemp, iTemp2);
                }
                if (!pFile.TextGetInt(out info.m_iNeedMoney, IcCSVFile.NEXTWORD))
                    return false;
                if (!pFile.TextGetInt(out info.m_iRate, IcCSVFile.NEXTWORD))
                    return false;
                m_allItemStarUp[i, j] = info;
                pFile.NextLine();
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the star-up row for a type and a 1-based level, or null when either is out of range.
    /// </summary>
    public stItemStarUp FindItemStarUp(EStarUpType iType, int iLvl)
    {
        if (iType < EStarUpType.Weapon || iType >= EStarUpType.Max)
        {
            return null;
        }
        if (iLvl <= 0 || iLvl > GameDefine.MAX_STAR_UP)
        {
            return null;
        }
        return m_allItemStarUp[(int)iType, iLvl - 1];
    }

    /// 此类型装备的升星等级，对应的增加百分比
    public int GetAddAttrByStarLvl(EStarUpType iType, int iLvl)
    {
        if (iType < EStarUpType.Weapon || iType >= EStarUpType.Max)
        {
            return 0;
        }
        if (iLvl <= 0 || iLvl > GameDefine.MAX_STAR_UP)
        {
            return 0;
        }
        return m_allItemStarUp[(int)iType, iLvl - 1].m_iAddAttr;
    }

    /// 计算升星对应的附加属性
    public void GetAddStrength(CIsItem pItem, int iAdvanceLvl, out int iAddStrength1, out int iAddStrength2)
    {
        iAddStrength1 = pItem.m_oRandStrength1.Min;
        iAddStrength2 = pItem.m_oRandStrength2.Min;
        if (iAdvanceLvl > 0)
        {
            int iTempAddAttr100 = CGameWorld.GetItemManager().GetAddAttrByStarLvl(pItem.m_eStarUpType, iAdvanceLvl);
            iAddStrength1 = iAddStrength1 * iTempAddAttr100 / 100;
            iAddStrength2 = iAddStrength2 * iTempAddAttr100 / 100;
        }
    }
    #endregion

    #region onlinelibao

    /// <summary>
    /// Loads online gifts. Each row has MAX_ONLINE_GIFT_AWARD (id, count) pairs and then the time
    /// required. Rows are appended, so loading twice without ClearOnlineGift doubles the list.
    /// </summary>
    public bool InitOnlineGift()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/onlinelibao");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTemp = 0;
        for (int i = 0; i < iCount; i++)
        {
            stOnlineGift pInfo = new stOnlineGift();
            for (int j = 0; j < GameDefine.MAX_ONLINE_GIFT_AWARD; j++)
            {
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pInfo.iAwardId[j] = iTemp;
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pInfo.iAwardNum[j] = iTemp;
            }

            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.iNeedTime = iTemp;

            m_onlineGiftList.Add(pInfo);

            pFile.NextLine();
        }
        return true;
    }

    public void ClearOnlineGift()
    {
        m_onlineGiftList.Clear();
    }

    public stOnlineGift GetOnlineGift(int index)
    {
        if (index < 0 || index >= m_onlineGiftList.Count)
        {
            return null;
        }
        return m_onlineGiftList[index];
    }

    public int GetOnlineGiftCount()
    {
        return m_onlineGiftList.Count;
    }
    #endregion

    #region consumelibao
    /// <summary>
    /// Loads daily spending rewards. Each row has MAX_CONSUME_AWARD_COUNT (id, count) pairs and a
    /// spending threshold, which must stay below MAX_CONSUME_AWARD_NEED_CONSUME_VIP_MONEY.
    /// </summary>
    public bool InitDayConsumeData()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/consumelibao");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int productCount = 0;
        if (!pFile.TextGetInt(out productCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int temp = 0;
        for (int i = 0; i < productCount; i++)
        {
            stConsumeAwardData data = new stConsumeAwardData();

            for (int j = 0; j < GameDefine.MAX_CONSUME_AWARD_COUNT; j++)
            {
                if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardId[j] = temp;

                if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardNum[j] = temp;
            }

            if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.iNeedConsumeVipMoney = temp;
            if (data.iNeedConsumeVipMoney >= GameDefine.MAX_CONSUME_AWARD_NEED_CONSUME_VIP_MONEY)
            {
                IcLog.LogError(string.Format("Daily consume award error, line={0} : NeedConsumeVipMoney >= 100000", i + 1));
                return false;
            }
            m_dayConsumeDataList.Add(data);
            pFile.NextLine();
        }
        return true;
    }

    public void ClearDayConsumeData()
    {
        m_dayConsumeDataList.Clear();
    }

    public stConsumeAwardData GetDayConsumeData(int index)
    {
        if (index < 0 || index >= m_dayConsumeDataList.Count)
        {
            return null;
        }
        return m_dayConsumeDataList[index];
    }

    public int GetDayConsumeDataCount()
    {
        return m_dayConsumeDataList.Count;
    }
    #endregion

    #region 首次充值
    /// <summary>
    /// Loads the first-recharge item list, one int per row, appended in file order.
    /// </summary>
    public bool InitChargeItems()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/chargeItem");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!pFile.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int temp = 0;
        for (int i = 0; i < count; i++)
        {
            if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_chargeItems.Add(temp);
            pFile.NextLine();
        }
        return true;
    }

    public List<int> GetChargeItems()
    {
        return m_chargeItems;
    }
    #endregion

    #region 七天连续充值
    /// <summary>
    /// Loads the seven-day recharge packs. It needs exactly MAX_QIRI_LIBAO rows with days 1, 2, 3…
    /// in order; each row has MAX_QIRI_LIBAO_AWARD_COUNT (award type, count) pairs and a gem cost.
    /// </summary>
    private bool InitQiRiLiBao()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/qiri_libao");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iTemp = 0;
        if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTLINE) || iTemp != GameDefine.MAX_QIRI_LIBAO)
        {
            return false;
        }
        for (int i = 0; i < GameDefine.MAX_QIRI_LIBAO; i++)
        {
            stQiRiLiBao pInfo = new stQiRiLiBao();
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD) || iTemp != i + 1)
            {
                return false;
            }
            pInfo.m_iDay = iTemp;
            for (int j = 0; j < GameDefine.MAX_QIRI_LIBAO_AWARD_COUNT; j++)
            {
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pInfo.m_iAwardType[j] = (EAwardType)iTemp;
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pInfo.m_iAwardNum[j] = iTemp;
            }



            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iNeedGem = iTemp;

            m_qiriLiBao[i] = pInfo;
            pFile.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Takes a 0-based day index, unlike the 1-based day numbers in the file.
    /// </summary>
    public stQiRiLiBao GetQiRiLiBao(int iDay)
    {
        if (iDay < 0 || iDay >= GameDefine.MAX_QIRI_LIBAO)
        {
            return null;
        }
        return m_qiriLiBao[iDay];
    }
    #endregion

    #region consumelibao7day

    /// <summary>
    /// Same row layout and threshold limit as InitDayConsumeData, but fills the seven-day spending
    /// list.
    /// </summary>
    public bool Init7DayConsumeData()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/consumelibao7day");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int productCount = 0;
        if (!pFile.TextGetInt(out productCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int temp = 0;
        for (int i = 0; i < productCount; i++)
        {
            stConsumeAwardData data = new stConsumeAwardData();

            for (int j = 0; j < GameDefine.MAX_CONSUME_AWARD_COUNT; j++)
            {
                if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardId[j] = temp;

                if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardNum[j] = temp;
            }

            if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.iNeedConsumeVipMoney = temp;
            if (data.iNeedConsumeVipMoney >= GameDefine.MAX_CONSUME_AWARD_NEED_CONSUME_VIP_MONEY)
            {
                IcLog.LogError(string.Format("7Day consume award error, line={0} : NeedConsumeVipMoney >= 100000", i + 1));
                return false;
            }
            m_7dayConsumeDataList.Add(data);
            pFile.NextLine();
        }
        return true;
    }

    public void Clear7DayConsumeData()
    {
        m_7dayConsumeDataList.Clear();
    }

    public stConsumeAwardData Get7DayConsumeData(int index)
    {
        if (index < 0 || index >= m_7dayConsumeDataList.Count)
        {
            return null;
        }
        return m_7dayConsumeDataList[index];
    }

    public int Get7DayConsumeDataCount()
    {
        return m_7dayConsumeDataList.Count;
    }
    #endregion

    #region qiri_huoyue

    /// <summary>
    /// Reads qiri_huoyue, whose first two data rows form one reward block: the first row gives the
    /// award types and the second the matching counts. The remaining iCount - 2 rows are activity
    /// entries. The total row count must equal MAX_QIRI_HUOYUE_COUNT.
    /// </summary>
    private bool InitQiRiHuoYue()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/qiri_huoyue");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE) ||
            iCount != GameDefine.MAX_QIRI_HUOYUE_COUNT)
        {
            return false;
        }
        int iType = 0;
        m_qiriHuoYueAward = new stQiRiHuoYueAward();
        for (int i = 0; i < 2; i++)
        {
            if (i == 0)
            {
                for (int j = 0; j < GameDefine.MAX_QIRI_HUOYUE_AWARD_COUNT; j++)
                {
                    if (!pFile.TextGetInt(out iType, IcCSVFile.NEXTWORD))
                    {
                        return false;
                    }
                    m_qiriHuoYueAward.m_iAwardType[j] = (EAwardType)iType;
                }
            }
            else
            {
                for (int j = 0; j < GameDefine.MAX_QIRI_HUOYUE_AWARD_COUNT; j++)
                {
                    if (!pFile.TextGetInt(out iType, IcCSVFile.NEXTWORD))
                    {
                        return false;
                    }
                    m_qiriHuoYueAward.m_iAwardNum[j] = iType;
                }
            }
            pFile.NextLine();
        }
        for (int i = 2; i < iCount; i++)
        {
            stQiRiHuoYueInfo info = new stQiRiHuoYueInfo();
            if (!pFile.TextGetInt(out info.m_iType, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetString(out info.m_szInfo, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetString(out info.m_szIcon, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_qiriHuoYueInfo.Add(info);
            pFile.NextLine();
        }
        return true;
    }
    #endregion

    #region rechargelibao
    /// <summary>
    /// Same row layout as InitDayConsumeData for the daily recharge table, but the threshold has no
    /// upper limit here.
    /// </summary>
    public bool InitDailyChargeData()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/rechargelibao");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!pFile.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int temp = 0;
        for (int i = 0; i < count; i++)
        {
            stConsumeAwardData data = new stConsumeAwardData();
            for (int j = 0; j < GameDefine.MAX_CONSUME_AWARD_COUNT; j++)
            {
                if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardId[j] = temp;

                if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardNum[j] = temp;
            }

            if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.iNeedConsumeVipMoney = temp;

            m_dailyChargetList.Add(data);
            pFile.NextLine();
        }
        return true;
    }

    public void ClearDailyChargeData()
    {
        m_dailyChargetList.Clear();
    }

    public stConsumeAwardData GetDailyChargeData(int index)
    {
        if (index < 0 || index >= m_dailyChargetList.Count)
        {
            return null;
        }
        return m_dailyChargetList[index];
    }

    public int GetDailyChargeCount()
    {
        return m_dailyChargetList.Count;
    }

    /// <summary>
    /// Parses one activity recharge reply. It reads an sbyte activity type, then records that each
    /// start with a short status, where -1 ends the list. Each record holds start and end times, a
    /// threshold, four sbyte flags, and MAX_CONSUME_AWARD_COUNT (short id, int count) pairs. It
    /// then closes the wait started by SendToServer and refreshes the activity UI.
    /// </summary>
    public void InitActivityDailyChargeData(CG_CmdPacket pPacket,int type = 0)
    {
        m_ActivityDailyChargetList = new List<stActivityDailyCharge>();
        sbyte iActivityType = pPacket.ReadSByte();

        int iStatus = 0;
        while (true)
        {
            iStatus = pPacket.ReadShort();
            if (iStatus == -1)
                break;//-1 = structEnd
            int startTime = pPacket.ReadInt();
            int endTime = pPacket.ReadInt();
            int iNeedConsumeVipMoney = pPacket.ReadInt();
            sbyte iIsSatisfy = pPacket.ReadSByte();
            sbyte iIsAward = pPacket.ReadSByte();
            sbyte iPlayervalueindex = pPacket.ReadSByte();
            sbyte iPlayervalueattr = pPacket.ReadSByte();
            stActivityDailyCharge data = new stActivityDailyCharge();

            data.activityType = iActivityType;
            data.startTime = startTime;
            data.endTime = endTime;
            data.iNeedConsumeVipMoney = iNeedConsumeVipMoney;
            data.isSatisfy = iIsSatisfy;
            data.isAward = iIsAward;
            data.playerValueIndex = iPlayervalueindex;
            data.playerValueAttr = iPlayervalueattr;

            for (int j = 0; j < GameDefine.MAX_CONSUME_AWARD_COUNT; j++)
            {
                data.iAwardId[j] = pPacket.ReadShort();
                data.iAwardNum[j] = pPacket.ReadInt();
            }
            m_ActivityDailyChargetList.Add(data);
        }

        // Stores the list only for a type not seen before, so m_ActivityDailyChargetList may be
        // newer than the dictionary entry for the same type.
        if (!m_DicActivityDailyChargetList.Keys.Contains(iActivityType))
        {
            m_DicActivityDailyChargetList.Add(iActivityType, m_ActivityDailyChargetList);
        }
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDailyCharge);

        IcOpActivityManager opActivityManage = IcCommonUIManager.Instance.OpActivityManage;
        if (opActivityManage != null)
        {
            opActivityManage.UpdateActivityDailyCharge();
        }
    }

    /// <summary>
    /// These accessors use m_ActivityDailyChargetList, which is null until the first
    /// InitActivityDailyChargeData call.
    /// </summary>
    public void ClearActivityDailyChargeData()
    {
        m_ActivityDailyChargetList.Clear();
    }

    public stActivityDailyCharge GetActivityDailyChargeData(int index)
    {
        if (index < 0 || index >= m_ActivityDailyChargetList.Count)
        {
            return null;
        }
        return m_ActivityDailyChargetList[index];
    }

    public int GetActivityDailyChargeCount()
    {
        return m_ActivityDailyChargetList.Count;
    }

    /// <summary>
    /// 发送每日充值数据
    /// </summary>
    public void SendToServer(int type)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ClientToZoneServer.CTOZS_REQUEST_ACTIVITY_PLATFORM);
                pPacket.WriteByte((sbyte)ReqOtherManagerActivity.REQ_OTHERACTIVITY_1);
                // The type is sent as a single byte, so only values 0..255 reach the server
                // unchanged.
                pPacket.WriteByte((byte)type);
                pNet.Send(pPacket);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDailyCharge);
            }
        }
    }
    #endregion

    #region qiri_qiandao

    /// <summary>
    /// Loads the seven-day sign-in table. It needs exactly MAX_QIRI_QIANDAO_CNT rows, each led by a
    /// number and followed by MAX_QIRI_QIANADO_ATTR (item, count) pairs. The first row's pairs
    /// replace m_qiriQianDaoDay; each later row becomes a day entry whose day is its leading
    /// number.
    /// </summary>
    private bool InitQiriQianDao()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/qiri_qiandao");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE) ||
            iCount != GameDefine.MAX_QIRI_QIANDAO_CNT)
        {
            return false;
        }
        int iTemp = 0;
        for (int i = 0; i < iCount; i++)
        {
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (i == 0)
            {
                m_qiriQianDaoDay.Clear();
                for (int s = 0; s < GameDefine.MAX_QIRI_QIANADO_ATTR; s++)
                {
                    stItemInfo info = new stItemInfo();
                    if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                    {
                        return false;
                    }
                    info.m_iItemId = iTemp;
                    if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                    {
                        return false;
                    }
                    info.m_iItemNum = iTemp;
                    m_qiriQianDaoDay.Add(info);
                }
            }
            else
            {
                stQiRiQianDao qiRiQiandao = new stQiRiQianDao();
                qiRiQiandao.m_iDay = iTemp;
                for (int j = 0; j < GameDefine.MAX_QIRI_QIANADO_ATTR; j++)
                {
                    stItemInfo info = new stItemInfo();
                    if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                    {
                        return false;
                    }
                    info.m_iItemId = iTemp;
                    if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                    {
                        return false;
                    }
                    info.m_iItemNum = iTemp;
                    qiRiQiandao.m_awardItems.Add(info);
                }
                m_qiriQianDaoAward.Add(qiRiQiandao);
            }
            pFile.NextLine();
        }
        return true;
    }

    #endregion

    #region 成长计划
    /// <summary>
    /// Loads growth plan rewards. Each row has one (id, count) pair and a threshold below
    /// MAX_CONSUME_AWARD_NEED_CONSUME_VIP_MONEY; only award slot 0 is filled.
    /// </summary>
    public bool InitGrowthPlanData()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/growplan");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int productCount = 0;
        if (!pFile.TextGetInt(out productCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int temp = 0;
        for (int i = 0; i < productCount; i++)
        {
            stConsumeAwardData data = new stConsumeAwardData();

            for (int j = 0; j < 1; j++)
            {
                if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardId[j] = temp;

                if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardNum[j] = temp;
            }

            if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.iNeedConsumeVipMoney = temp;
            if (data.iNeedConsumeVipMoney >= GameDefine.MAX_CONSUME_AWARD_NEED_CONSUME_VIP_MONEY)
            {
                IcLog.LogError(string.Format("Growth Plan award error, line={0} : NeedConsumeVipMoney >= 100000", i + 1));
                return false;
            }
            m_growthPlanDataList.Add(data);
            pFile.NextLine();
        }
        return true;
    }

    public void ClearGrowthPlanData()
    {
        m_growthPlanDataList.Clear();
    }

    public stConsumeAwardData GetGrowthPlanData(int index)
    {
        if (index < 0 || index >= m_growthPlanDataList.Count)
        {
            return null;
        }
        return m_growthPlanDataList[index];
    }

    public int GetGrowthPlanDataCount()
    {
        return m_growthPlanDataList.Count;
    }
    #endregion

    #region 七天热销抢购

    /// <summary>
    /// Loads seven-day hot-selling bonuses. Each row has MAX_BONUS_AWARD_COUNT (id, count) pairs
    /// and no other columns.
    /// </summary>
    public bool Init7DayHotSellingBonus()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/hotSelling7Day");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int productCount = 0;
        if (!pFile.TextGetInt(out productCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int temp = 0;
        for (int i = 0; i < productCount; i++)
        {
            stHotSellingBonusData data = new stHotSellingBonusData();

            for (int j = 0; j < GameDefine.MAX_BONUS_AWARD_COUNT; j++)
            {
                if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardId[j] = temp;

                if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                data.iAwardNum[j] = temp;
            }
            m_7dayHotSellingBonusList.Add(data);
            pFile.NextLine();
        }
        return true;
    }

    public void Clear7DayHotSellingBonus()
    {
        m_7dayHotSellingBonusList.Clear();
    }

    public stHotSellingBonusData Get7DayHotSellingBonus(int index)
    {
        if (index < 0 || index >= m_7dayHotSellingBonusList.Count)
        {
            return null;
        }
        return m_7dayHotSellingBonusList[index];
    }

    public int Get7DayHotSellingBonusCount()
    {
        return m_7dayHotSellingBonusList.Count;
    }
    #endregion

    #region 特价购买

    /// <summary>
    /// Loads floor deals. There may be at most 9 rows; each gives a floor, the old and current
    /// prices, and four (item, count) pairs.
    /// </summary>
    private bool InitConBuy()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/con_buy");
        if (pFile == null)
        {
            return false;
        }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE) || iCount > 9)
        {
            return false;
        }

        int iTemp = 0;
        for (int i = 0; i < iCount; i++)
        {
            stConBuyInfo info = new stConBuyInfo();
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iCeng = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iOldPrise = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iNowPrise = iTemp;
            for (int j = 0; j < 4; j++)
            {
                stItemInfo award = new stItemInfo();
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                award.m_iItemId = iTemp;
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                award.m_iItemNum = iTemp;
                info.m_awardItems.Add(award);
            }
            m_conBuyItems.Add(info);
            pFile.NextLine();
        }
        return true;
    }
    #endregion

    #region 收集兑换

    /// <summary>
    /// Loads collect-and-exchange entries. There may be at most 9 rows; each gives an index,
    /// MAX_JIZI_ITEM_COUNT required (item, count) pairs, and the item handed out.
    /// </summary>
    private bool InitCollExchange()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/jizi");
        if (pFile == null)
        {
            return false;
        }

        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE) || iCount > 9/*JIZI_COUNT*/)
        {
            return false;
        }

        int iTemp = 0;
        for (int i = 0; i < iCount; i++)
        {
            stCollExchangeInfo info = new stCollExchangeInfo();
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.iIndex = iTemp;
            for (int j = 0; j < GameDefine.MAX_JIZI_ITEM_COUNT; j++)
            {
                stItemInfo itemInfo = new stItemInfo();
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                itemInfo.m_iItemId = iTemp;
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                itemInfo.m_iItemNum = iTemp;
                info.itemInfos[j] = itemInfo;
            }

            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.iGiveItemId = iTemp;
            m_collExchangeItems.Add(info);
            pFile.NextLine();
        }
        return true;
    }
    #endregion

    #region 游戏助手

    /// <summary>
    /// Loads game helper entries (id, category, name, star, open level, text) in file order.
    /// </summary>
    private bool InitGameAide()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/game_aide");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTemp = 0;
        string szTemp = string.Empty;
        for (int i = 0; i < iCount; i++)
        {
            stAideInfo info = new stAideInfo();
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iId = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iCategory = iTemp;
            if (!pFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_strName = szTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iStar = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iOpenLvl = iTemp;
            if (!pFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_strInfo = szTemp;
            m_aideInfos.Add(info);
            pFile.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Returns the helper entries of one category in file order; the result is empty if there are
    /// none.
    /// </summary>
    public List<stAideInfo> GetCategoryAides(int iCategory)
    {
        List<stAideInfo> retList = new List<stAideInfo>();
        for (int i = m_aideInfos.Count, j = 0; j < i; j++)
        {
            if (m_aideInfos[j].m_iCategory == iCategory)
            {
                retList.Add(m_aideInfos[j]);
            }
        }
        return retList;
    }

    #endregion

    #region Debris

    /// <summary>
    /// Returns the debris item id that builds into the given item, or 0 when no debris maps to it.
    /// </summary>
    public short GetNeedDebrisId(short iTypeId)
    {
        short needDebrisId = 0;

        m_debrisDictionary.TryGetValue(iTypeId, out needDebrisId);

        return needDebrisId;
    }
    #endregion

    #region Gem Inlay Slot

    /// <summary>
    /// 宝石拓展槽
    /// </summary>
    private bool LoadGemSlotData()
    {
        string strFileName = "otherdata/attrres/equiphole";

        IcCSVFile pCSVFile = CGameWorld.GetResources().GetCSVFile(strFileName);
        if (pCSVFile == null)
        {
            return false;
        }

        //跳过2行（yinku总数）
        if (!pCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pCSVFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        for (int i = 0; i < iCount; i++)
        {
            stGemHolePriceInfo slotInfo = new stGemHolePriceInfo();
            int iTemp = 0;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            slotInfo.equipType = (EEquipPart)iTemp;
            for (int ig = 0; ig < 4; ig++)
            { 
                GemSlotInfo info = new GemSlotInfo();
                info.slotIndex = ig;
                if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                } 
                info.needLevel = iTemp ;
                if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                } 
                info.cost = iTemp;
                if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                } 
                info.canEquipType = iTemp;
                if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                } 
                info.needLvlLevel = iTemp;
                slotInfo.allGemInfo.Add(ig, info); 
            }
            m_GemSlotDic.Add(slotInfo.equipType, slotInfo);

            pCSVFile.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Returns one slot's data for a part and a 0..3 slot index, or null when either is unknown.
    /// </summary>
    public GemSlotInfo getGemHoleInfo(EEquipPart part, int index)
    {
        stGemHolePriceInfo info;
        GemSlotInfo slotInfo;
        if (m_GemSlotDic.TryGetValue(part, out info))
        {
            if (info.allGemInfo.TryGetValue(index, out slotInfo))
            {
                return slotInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Loads the extra gem attributes for each required level. Each row has four (attribute id,
    /// value) pairs; when an id repeats within a row, its first value is kept. A row is stored only
    /// if at least one value is above zero, keyed by its required level.
    /// </summary>
    private bool LoadGemExtraAddData()
    {
        string strFileName = "otherdata/attrres/equipholeattr";

        IcCSVFile pCSVFile = CGameWorld.GetResources().GetCSVFile(strFileName);
        if (pCSVFile == null)
        {
            return false;
        }

        if (!pCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pCSVFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        for (int i = 0; i < iCount; i++)
        {
            stGemExtraAttr info = new stGemExtraAttr();
            int iTemp = 0;
            if (!pCSVFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.neeedlvl = iTemp;
            for (int ig = 0; ig < 4; ig++)
            {
                int id;
                if (!pCSVFile.TextGetInt(out id, IcCSVFile.NEXTWORD))
                {
                    return false;
                } 
                int num;
                if (!pCSVFile.TextGetInt(out num, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (!info.addAttr.ContainsKey(id)) 
                   info.addAttr.Add(id, num); 
            }
            foreach(var attr in info.addAttr.Values)
            {
                if (attr > 0)
                {
                    m_GemExtraAttrDic.Add(info.neeedlvl, info);
                    break;
                     
                }
            }
            pCSVFile.NextLine();
        }
        return true;
    }


    /// <summary>
    /// Returns a new list of the extra gem attribute rows, sorted by ascending required level.
    /// </summary>
    public List<stGemExtraAttr> getSortExtraList()
    {
        List<stGemExtraAttr> temp = new List<stGemExtraAttr>();
        foreach (var info in m_GemExtraAttrDic.Values)
        {
            temp.Add(info);
        }
        temp.Sort(CompareLevel);
        return temp;
    }

    private static int CompareLevel(stGemExtraAttr x, stGemExtraAttr y)
    {
        if (x.neeedlvl > y.neeedlvl)
            return 1; 
        else return -1;
    }

    #endregion

    #region ///////神赐大惊喜///////
    /// <summary>
    /// Loads the god-gift rows, storing the give and receive counts; the third column is read so
    /// the reader moves past it, but it is not stored.
    /// </summary>
    public bool InitGodGiveSuriseData()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/huodong_jiaona");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int productCount = 0;
        if (!pFile.TextGetInt(out productCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int temp = 0;
        stGodSurprise itemInfo = null;
        for (int i = 0; i < productCount; i++)
        {
            itemInfo = new stGodSurprise();
            if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            itemInfo.giveCount = temp;//送礼数
            if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            itemInfo.getCount = temp;//收礼数
            if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_GodGiveSurpriseList.Add(itemInfo);
            pFile.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Requests the god-gift state from the server and starts the matching wait state; nothing is
    /// sent without a map connection.
    /// </summary>
    public void LookStateGodGiveSurprise()
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)ClientToZoneServer.CTOZS_REQUEST_ACTIVITY_PLATFORM);
                pPacket.WriteByte((sbyte)ReqOtherManagerActivity.REQ_OTHERACTIVITY_GET_JIAONA);
            }
            pNet.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGodGive);
        }
    }
    #endregion
    /// <summary>
    /// Same row layout as InitPvpAward, loaded from pkguo_award into m_allPvpAwardKuaGuo.
    /// </summary>
    public bool InitPvpAwardKuaGuo()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/pkguo_award");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTemp = 0;
        stPvpAwardInfo info = null;
        for (int i = 0; i < iCount; i++)
        {
            info = new stPvpAwardInfo();
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iRank.Min = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iRank.Max = iTemp;
            if (!pFile.TextGetInt(out info.m_iVipMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out info.m_iMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out info.m_iPvpMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            for (int j = 0; j < 2; j++)
            {
                if (!pFile.TextGetInt(out info.m_Item[j].m_iItemId, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (!pFile.TextGetInt(out info.m_Item[j].m_iItemNum, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            m_allPvpAwardKuaGuo.Add(info);
            pFile.NextLine();
        }
        return true;
    }

    /// <summary>
    /// First range that contains the rank, otherwise the last row checked; a rank below 1 gives
    /// null.
    /// </summary>
    public stPvpAwardInfo GetPvpAwardByRankKuaGuo(long iRank)
    {
        if (iRank < 1)
        {
            return null;
        }
        stPvpAwardInfo info = null;
        for (int i = m_allPvpAwardKuaGuo.Count, j = 0; j < i; j++)
        {
            info = m_allPvpAwardKuaGuo[j];
            if (info != null && info.m_iRank.Min <= iRank && info.m_iRank.Max >= iRank)
            {
                return info;
            }
        }
        return info;
    }
    /// <summary>
    /// Same row layout as InitPvpAward, loaded from pkserver_award into m_allPvpAwardKuaFu.
    /// </summary>
    public bool InitPvpAwardKuaFu()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/pkserver_award");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iTemp = 0;
        stPvpAwardInfo info = null;
        for (int i = 0; i < iCount; i++)
        {
            info = new stPvpAwardInfo();
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iRank.Min = iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.m_iRank.Max = iTemp;
            if (!pFile.TextGetInt(out info.m_iVipMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out info.m_iMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out info.m_iPvpMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            for (int j = 0; j < 2; j++)
            {
                if (!pFile.TextGetInt(out info.m_Item[j].m_iItemId, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (!pFile.TextGetInt(out info.m_Item[j].m_iItemNum, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            m_allPvpAwardKuaFu.Add(info);
            pFile.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Same lookup as GetPvpAwardByRankKuaGuo, run over the pkserver_award rows.
    /// </summary>
    public stPvpAwardInfo GetPvpAwardByRankKuaFu(long iRank)
    {
        if (iRank < 1)
        {
            return null;
        }
        stPvpAwardInfo info = null;
        for (int i = m_allPvpAwardKuaFu.Count, j = 0; j < i; j++)
        {
            info = m_allPvpAwardKuaFu[j];
            if (info != null && info.m_iRank.Min <= iRank && info.m_iRank.Max >= iRank)
            {
                return info;
            }
        }
        return info;
    }
    #endregion
}
