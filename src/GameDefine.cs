/// <summary>
/// Defines the game's named numeric codes as enums, plus a few plain structs and one interface.
/// Most enums give every member an explicit value, and many end with a Max or MAX member that works
/// as a count or size, though several enums declare members after or beyond it. ESaveAttrStateType
/// and the high member of EServantDayState use single-bit powers of two, so values can be combined
/// as flags. Some members share a value with another member, which makes the two names
/// interchangeable. The structs only group public fields and hold no logic.
/// </summary>
public enum EHuoYueType
{
    HUOYUE_DailyTask = 0,
    HUOYUE_GuildSay = 1,
    HUOYUE_LOU = 2,
    HUOYUE_Challenge = 3,
    HUOYUE_TeamMap = 4,
    HUOYUE_WorldBoss = 5,
    HUOYUE_StrengthItem = 6,
    HUOYUE_PolishedItem = 7,
    HUOYUE_HeroFavor = 8,
    HUOYUE_PVP = 9,
    HUOYUE_SkillUp = 10,
    HUOYUE_PresentedTiLi = 11,
    HUOYUE_VipShop = 12,
    HUOYUE_MiJing = 13,
    HUOYUE_HardMap = 14,
    HUOYUE_HeroShiLian = 15,
    HUOYUE_HeiShi = 16,
    HUOYUE_YuanZheng = 17,
    /// <summary>
    /// Equals the number of contiguous members 0 to 17, so an array or loop sized by MAX_HUOYUE
    /// covers only those; the members valued 31 to 39 lie outside that range.
    /// </summary>
    MAX_HUOYUE = 18,
    /// <summary>
    /// Values 19 to 30 have no member; numbering resumes here at 31.
    /// </summary>
    HUOYUE_ZhaoHuan = 31,
    HUOYUE_ShengXing = 32,
    HUOYUE_ZHUHUn = 33,
    HUOYUE_JinJie = 34,
    HUOYUE_ShangJinHuSong = 35,
    HUOYUE_MoWangBaoZang = 36,
    HUOYUE_DuoBaoTiaoZhan = 37,
    HUOYUE_RongYuMall = 38,
    HUOYUE_GuildDuiHuan = 39,
}

/// <summary>
/// No member has value 0, so default(EIsQuality) matches no named quality. EIS_Max is one past
/// EIS_Red, so a table indexed by quality value needs 7 slots, with index 0 unused.
/// </summary>
public enum EIsQuality
{
    EIS_White = 1,
    EIS_Green = 2,
    EIS_Blue = 3,
    EIS_Purple = 4,
    EIS_Orange = 5,
    EIS_Red = 6,
    EIS_Max = 7,
}

public enum EIsType
{
    /// <summary>
    /// Zero is also the value of default(EIsType) and of an uninitialised field of this type.
    /// </summary>
    EIS_Error = 0,
    EIS_Weapon = 1,
    /// <summary>
    /// Values jump from 1 to 32. The members fall in runs separated by gaps: 1, then 32 to 54, then
    /// 64 to 93, then 96 upward with further gaps.
    /// </summary>
    EIS_Armor = 32,
    EIS_Cap = 33,
    EIS_Shoulder = 34,
    EIS_Cloth = 35,
    EIS_Belt = 36,
    EIS_Glove = 37,
    EIS_Mantle = 38,
    EIS_Shiled = 39,
    EIS_Kuzi = 40,
    EIS_Shoe = 41,
    EIS_Ride = 42,
    EIS_SZ_Armor = 43,
    EIS_Wing = 44,
    EIS_PET_EGG = 45,
    EIS_ZS_Weapon = 46,
    EIS_ZS_Necklace = 47,
    EIS_PET4 = 48,
    EIS_PET5 = 49,
    EIS_Life = 50,
    EIS_Necklace = 51,
    EIS_Amulets = 52,
    EIS_Ring = 53,
    EIS_Huiji = 54,
    /// <summary>
    /// Starts the run 64 to 76, whose last value is also given to EIS_END. A range test from
    /// EIS_Potion up to EIS_END therefore spans 13 values, 64 through 76 inclusive.
    /// </summary>
    EIS_Potion = 64,
    EIS_SLOW_HP = 65,
    EIS_ONE_HP = 66,
    EIS_SLOW_MP = 67,
    EIS_ONE_MP = 68,
    EIS_SLOW_HP_PER = 69,
    EIS_ONE_HP_PER = 70,
    EIS_SLOW_MP_PER = 71,
    EIS_ONE_MP_PER = 72,
    EIS_PET_SLOW_HP = 73,
    EIS_PET_ONE_HP = 74,
    EIS_PET_SLOW_HP_PER = 75,
    /// <summary>
    /// EIS_END is declared with this same value, 76, so the two names compare equal. Enum.ToString
    /// on 76 may return either name.
    /// </summary>
    EIS_PET_ONE_HP_PER = 76,
    EIS_ITEM_DEBRIS = 77,
    EIS_SEVANT_DEBRIS = 78,
    EIS_FAVOR = 79,
    EIS_STRENGTH = 80,
    EIS_POLISHED = 81,
    EIS_SEVANT_QUALITY = 82,
    EIS_USE_EXP = 83,
    EIS_USE_TILI = 84,
    EIS_USE_MONEY = 85,
    EIS_USE_VIP_MONEY = 86,
    EIS_USE_GUAN_KA_STAR = 87,
    EIS_USE_SKILL_POINT = 88,
    EIS_USE_GUILD_GONGXIAN = 89,
    EIS_USE_SHENGWANG = 90,
    EIS_USE_NAILI = 91,
    EIS_USE_RONGYU = 92,
    EIS_USE_FENGMOSHI = 93,
    EIS_ALMIGHTY_DEBRIS = 96,
    EIS_Stuff_UP = 97,
    EIS_Stuff_ATTR = 98,
    EIS_Baolie_ATTR = 99,
    EIS_Baolie_BASE = 100,
    EIS_Baolie_FM = 101,
    EIS_Baolie_PSTONE = 102,
    EIS_PET_PSTONE = 103,
    EIS_Baolie_ATTRNBASE = 104,
    EIS_FuWen = 105,
    EIS_ZhaoMuEye = 106,
    EIS_Player = 107,
    EIS_Other = 112,
    EIS_XuYuan = 113,
    EIS_Mstuff = 114,
    EIS_Money = 115,
    EIS_Task = 116,
    EIS_Shoudi = 117,
    EIS_Homejuan = 118,
    EIS_SkillBook = 119,
    EIS_Homebook = 120,
    EIS_BaoMap = 121,
    EIS_KeyBox = 122,
    EIS_Key = 123,
    EIS_Script = 124,
    EIS_TeShu = 125,
    EIS_FightHome = 126,
    EIS_QiangHuan = 127,
    EIS_XianSuo = 128,
    EIS_ThrowDanYao = 129,
    EIS_Resource = 130,
    EIS_MonsterBot = 131,
    EIS_ALL_Info = 132,
    EIS_Liuyan = 133,
    EIS_PaoShang = 134,
    EIS_COMPOSITE_PEIFANG = 136,
    EIS_DuiZa = 137,
    EIS_ChangeBook = 138,
    EIS_BianPao = 139,
    EIS_PET_FOOD = 140,
    EIS_PET_CHENGTIFOOD = 141,
    EIS_PET_YOUTI_XIAOHUAJI = 142,
    EIS_PET_YOUTI_CHONGSHENG = 143,
    EIS_PET_CHENGTI_CHONGSHENG = 144,
    EIS_PET_ZUODANFUHUAQI = 145,
    EIS_PET_UPITEM = 146,
    EIS_MINGKE = 147,
    EIS_GET_BUF = 149,
    EIS_MON_PIC = 153,
    EIS_MON_HUN = 155,
    EIS_PLANT_SEED = 156,
    EIS_VIP = 158,
    EIS_VIP_LUCK = 159,
    EIS_VIP_LINGHUN = 160,
    EIS_VIP_RANDATTR = 161,
    EIS_VIP_LIFESTONE = 162,
    EIS_VIP_RUNSCRIPT = 163,
    EIS_VIP_CLEARATTR = 164,
    EIS_VIP_MOONBOX_UP = 165,
    EIS_VIP_XISHOU_ENDATTR = 166,
    EIS_VIP_NO_DELETE = 167,
    EIS_VIP_BANGDING = 168,
    EIS_VIP_XIUFUYOU = 169,
    EIS_GET_TAOZHUANG = 170,
    EIS_VIP_SHENGQI_JINGYAN = 171,
    EIS_VIP_FENGHUO = 172,
    EIS_VIP_LINHUN_SHUIJING = 173,
    EIS_VIP_RUNLUA = 174,
    EIS_LIWU = 175,
    EIS_YOUPIAO = 176,
    EIS_JIEHUN = 177,
    EIS_YANHUA = 181,
    EIS_CAIFEN = 182,
    EIS_6KANG = 183,
    EIS_GIANBIAN_6KANG = 184,
    EIS_JUN_XIAN = 185,
    EIS_JINGHUA = 186,
    EIS_UPDATA_ENDATTR = 187,
    EIS_UPDATA_ENDATTR_ONE = 188,
    EIS_CAIFEN_ZHUOQI = 189,
    EIS_PLANT_ACTIVATOR = 190,
    EIS_VIP_NO_MONEY = 191,
    EIS_VIP_NO_FAILDOWNLEVEL = 192,
    EIS_HUODONG_SUIPIAN = 193,
    EIS_KAOGU = 194,
    EIS_VIP_XISHOU_INLAYATTR = 195,
    EIS_INJECT_ENDATTR = 196,
    EIS_VIP_XISHOU_FUWEN = 197,
    EIS_VIP_CHANGE_GEM_ATTR = 198,
    EIS_VIP_ADD_INLAYATTR = 199,
    EIS_USE_ID = 200,
    EIS_PEUMA_GET = 202,
    EIS_WABAO_CHANZI = 203,
    EIS_ELF_TEAR = 204,
    EIS_SPECIFY_ENDATTR_INDEX_XISHOU = 205,
    EIS_SPECIFY_ENDATTR_INDEX_ENJECT = 206,
    EIS_ADD_ENDATTR_ENJECT = 207,
    EIS_INHERIT_STUFF = 208,
    EIS_CHEATS_REBIRTH_VIP = 209,
    EIS_PetSkillBook = 210,
    EIS_RideSkillBook = 211,
    EIS_VIP_LUCK_SOULATTR = 212,
    EIS_VIP_NO_FAILDOWNLEVEL_SOULATTR = 213,
    EIS_RIDE_SOUL = 214,
    EIS_SKILLBOOK_SHENGQI = 215,
    EIS_VIP_LUCK_AND_PROTECT = 216,
    EIS_CHONG_RELIVE = 217,
    EIS_ZHANSHOU_ATTR = 218,
    /// <summary>
    /// Highest value in the enum; EIS_END, declared after it, is much lower.
    /// </summary>
    EIS_Role_Quality = 219,
    /// <summary>Last type that may carry a capacity (the potions end here).</summary>
    EIS_END = EIS_PET_ONE_HP_PER,
}

/// <summary>
/// Negative members, from -10 up to ITEM_NULL at -1, sit below the real container numbers. Those
/// start at 0.
/// </summary>
public enum EItemContainer
{
    ITEM_FANPAI = -10,
    ITEM_SELCHONGEQUIP = -9,
    ITEM_NULLVIPITEM_TRY = -8,
    ITEM_NULLMAILITEM = -7,
    ITEM_NULLVIPITEM_HOT = -6,
    ITEM_NULLVIPITEM = -5,
    ITEM_NULLSHANGPUITEM = -4,
    ITEM_NULLTEAMITEM = -3,
    ITEM_NULLFIX = -2,
    ITEM_NULL = -1,
    ITEM_EQUIP = 0,
    ITEM_PACK = 1,
    ITEM_STORAGE = 2,
    ITEM_EXCHANGE = 3,
    ITEM_SHOP = 4,
    ITEM_VIPSTORAGE = 5,
    ITEM_SELL = 6,
    ITEM_DEBRIS = 7,
    ITEM_GEMS = 8,
    ITEM_OTHEREQUIP = 9,
    ITEM_SKILL = 10,
    ITEM_BASEACTION = 11,
    /// <summary>
    /// Value 12 is skipped. An array indexed by container value up to ITEM_PETEQUIPOTHER needs 16
    /// slots, and slot 12 has no member.
    /// </summary>
    ITEM_GUILDSTORAGE = 13,
    ITEM_PETEQUIP = 14,
    ITEM_PETEQUIPOTHER = 15,
}

public enum EMapDungeonType
{
    EDT_MAP = 0,
    EDT_TEAM = 1,
}

/// <summary>
/// EMD_None is -1, so it is not the default value; default(EMaterialDefault) is 0, which is
/// EMD_Mall.
/// </summary>
public enum EMaterialDefault
{
    EMD_None = -1,
    EMD_Mall = 0,
    EMD_Back = 1,
    EMD_WorldMap = 2,
    EMD_HuoYue = 3,
    EMD_ChouJiang = 4,
    EMD_ActivityTiLi = 5,
    EMD_ActivityHuSong = 6,
    EMD_ActivityBaoBox = 7,
    EMD_ActivityShiLian = 8,
    EMD_ActivityTiaoZhan = 9,
    EMD_RoleSkill = 10,
    EMD_RoleJinJie = 12,
    EMD_Sociality = 13,
    EMD_RoleMeiLi = 14,
    EMD_JinjiChang = 15,
    EMD_GongHui = 16,
    EMD_Task = 17,
    EMD_RoleZhuHun = 18,
    EMD_MapDIffMode = 19,
    EMD_Team = 20,
    EMD_HeroShiLian = 21,
    EMD_ShouChong = 22,
    EMD_VipLiBao = 23,
    EMD_FuLi = 24,
    EMD_YueKa = 25,
    EMD_JiBan = 26,
    EMD_WorldBoss = 27,
    EMD_ShopRongYu = 28,
    EMD_PrepareRecruit = 29,
    EMD_PrepareFenJie = 30,
    EMD_YongChuangLianYu = 31,
    EMD_MakeXiLian = 32,
    EMD_ShouHuNvShen = 33,
    EMD_MakeMingKe = 34,
    EMD_HeroQiYuan = 35,
    EMD_Challenge = 36,
    EMD_ShopZaHuo = 41,
    EMD_LibaoDengLu = 42,
    EMD_DengJi = 43,
    EMD_DiffMap = 44,
    EMD_LibaoChengJiu = 45,
    EMD_YuanZhengAward = 47,
    EMD_LueDuoAward_OK = 48,
    EMD_LueDuoAward_FAIL = 49,
    EMD_MiJingAward = 50,
    EMD_ShiLianAward = 51,
    EMD_GuildFuBen = 52,
    EMD_ChatPrivate = 53,
    EMD_ChatGuild = 54,
    EMD_Guild_LuanZhan = 55,
    EMD_Guild_DuoCheng = 56,
    EMD_OnlineGift = 60,
    EMD_FortuneWheel = 61,
    EMD_DailyConsume = 62,
    EMD_MallQuota = 63,
    EMD_CollectExchange = 68,
    EMD_StarReviews = 69,
    EMD_Onecharge = 70,
    EMD_OneAccumulative = 71,
    EMD_ManyDaysCharge = 72,
    EMD_HeroHuoYue = 73,
    EMD_ChapterBox = 90,
    EMD_Debris_DuiHuan = 91,
    EMD_Guild_Gonggao = 92,
    EMD_Guild_Rizhi = 93,
    EMD_Shop = 94,
    EMD_BlackList = 95,
    EMD_MakeJinjie = 96,
    EMD_MakeShengWu = 97,
    EMD_KuaGuoKuaFu = 98,
    EMD_GrowPlan = 99,
    EMD_CourageSea = 100,
    EMD_CourageSeaShop = 101,
    /// <summary>
    /// Shares the value 102 with EMD_ArenaTowerZhuShou, so the two names are equal. A switch cannot
    /// list both as case labels, because C# rejects duplicate case values.
    /// </summary>
    EMD_EquipZhaoHuan = 102,
    EMD_ArenaTowerZhuShou = 102,
    EMD_ArenaTower = 103,
    /// <summary>
    /// Values jump from 103 to 1027 and run consecutively through 1032.
    /// </summary>
    EMD_AddShop = 1027,
    EMD_GuildShop = 1028,
    EMD_FengMoshiShop = 1029,
    EMD_RongYuShop = 1030,
    eMaterial_Default_PromotionList = 1031,
    eMaterial_Default_PromotionBanding = 1032,
}

public enum EMoveModel
{
    EMoveModel_Able = 0,
    EMoveModel_Unable = 1,
}

public enum ENameType
{
    ENT_None = 0,
    ENT_Role = 1,
    ENT_Item = 2,
}

/// <summary>
/// NET_STATE_ZERO is 0 and is the default for a field of this type.
/// </summary>
public enum ENetState
{
    NET_STATE_ZERO = 0,
    NET_STATE_CONNECTING = 1,
    NET_STATE_WAITING_SEED = 2,
    NET_STATE_CONNECTED = 3,
    NET_STATE_DEAD = 4,
    NET_STATE_ERROR = 5,
}

/// <summary>
/// EGT_MAX equals the count of the contiguous values 0 to 40. EGT_None must be checked before using
/// a value as an index, because -1 is outside any array.
/// </summary>
public enum ENewGuideType
{
    EGT_None = -1,
    EGT_XiLian = 0,
    EGT_DuoBao = 1,
    EGT_Sociality = 2,
    EGT_HuSong = 3,
    EGT_JingJiChang = 4,
    EGT_BaoZang = 5,
    EGT_KunNamMoShi = 6,
    EGT_GongHui = 7,
    EGT_QiYuan = 8,
    EGT_FuMoRenWu = 9,
    EGT_FuMoZhiTa = 10,
    EGT_ShiLian = 11,
    EGT_XunBao = 12,
    EGT_ZhuHun = 13,
    EGT_MingKe = 14,
    EGT_ShouHuNvShen = 15,
    EGT_DanTiao = 16,
    EGT_YongChuangLianYu = 17,
    EGT_MaoXian = 18,
    EGT_QiangHua = 19,
    EGT_ShengXing = 20,
    EGT_JinJie = 21,
    EGT_JiNengShengJi = 22,
    EGT_TanSuoYiJi = 23,
    EGT_ZhaoHuan = 24,
    EGT_RongYuShangDian = 25,
    EGT_GongHuiDuiHuan = 26,
    EGT_FanPai = 27,
    EGT_DiJingShengXing = 28,
    EGT_FingerMove = 29,
    EGT_NormalAtt = 30,
    EGT_NormalAttPress = 31,
    EGT_SkillAtt = 32,
    EGT_FingerMoveNew = 33,
    EGT_FingerMoveFirst = 34,
    EGT_FingerMoveSecond = 35,
    EGT_AutoFight = 36,
    EGT_StrengthEquip = 37,
    EGT_JunXian = 38,
    EGT_YiJi = 39,
    EGT_GodGive = 40,
    EGT_MAX = 41,
}

public enum EOpenUIType
{
    EOpenUIType_BeiZhan = 1,
    EOpenUIType_UseItem = 2,
    EOpenUIType_StrengtuItem = 3,
}

/// <summary>
/// Declared without an access modifier, so it is internal to its assembly, unlike the public enums
/// around it.
/// </summary>
enum EPassportType
{
    PASSPORT_NULL = 0,
    PASSPORT_JALTEVO = 1,
    PASSPORT_TGBUS = 2,
    PASSPORT_KUNLUN = 3,
    PASSPORT_APPSTORE = 4,
    PASSPORT_91 = 5,
    PASSPORT_QQ = 6,
    PASSPORT_MAX = 7,
}

public enum EPetEggIndex
{
    ePetEggIndex_0 = 0,
    ePetEggIndex_1 = 1,
    ePetEggIndexMax = 2,
}

public enum EPhyleType
{
    EPhyle_Null = 0,
    EPhyle_Chaos = 1,
    EPhyle_Law = 2,
    EPhyle_Evil = 3,
    EPhyle_Max = 4,
}

/// <summary>
/// Only 0 and 17 are named. A table sized by EPingTai_MAX has 18 slots, and 16 of them match no
/// member.
/// </summary>
enum EPingTaiType
{
    EPingTai_JALTEVO = 0,
    EPingTai_MJ2_EVDELIN = 17,
    EPingTai_MAX = 18,
}

/// <summary>
/// Members 0 to 7 are contiguous, and EPlayerTime_Max is their count.
/// </summary>
public enum EPlayerTime
{
    EPlayerTime_TiLi = 0,
    EPlayerTime_Skill = 1,
    EPlayerTime_Rand_Jiang = 2,
    EPlayerTime_Pvp = 3,
    EPlayerTime_NaiLi = 4,
    EPlayerTime_QiYuan = 5,
    EPlayerTime_QiYuanWeek = 6,
    EPlayerTime_Rand_Item = 7,
    EPlayerTime_Max = 8,
}

enum EPolishedType
{
    POLISHED_COMMAN = 0,
    POLISHED_QUICK = 1,
}

/// <summary>
/// Starts at 1, so default(EPubBarAddType) is 0, which matches no member.
/// </summary>
public enum EPubBarAddType
{
    PUBBAR_ATTR = 1,
    PUBBAR_VER = 2,
    PUBBAR_FRIEND = 3,
    PUBBAR_FRIEND_ALL = 4,
}

public enum EPvpFightType
{
    Pvp = 0,
    LuanZhan = 1,
    KuaGuoFU = 2,
}

/// <summary>
/// EROLE_MAX is 13, but EROLE_BATTLESTATION (9) is declared after it and members 14 to 20 follow.
/// Comparisons against EROLE_MAX do not bound every member.
/// </summary>
public enum ERoleType
{
    EROLE_NULL = 0,
    EROLE_PLAYER = 1,
    EROLE_SERVANT = 2,
    EROLE_PET = 3,
    EROLE_NPC = 4,
    EROLE_MONSTER = 5,
    EROLE_MONSTER_ELITE = 6,
    EROLE_BOSS = 7,
    EROLE_MONSTER_UNDERLING = 8,
    EROLE_TRAP = 10,
    EROLE_CLONE = 11,
    EROLE_COLLECTION = 12,
    EROLE_MAX = 13,
    /// <summary>End of the monster kinds (monsters are 5 to 8).</summary>
    EROLE_BATTLESTATION = 9,
    /// <summary>
    /// Numbering continues past EROLE_MAX at 14. An array sized by EROLE_MAX cannot be indexed with
    /// these values, 14 through 20.
    /// </summary>
    ERT_ActivityBoss = 14,
    WORLD_BOSS = 15,
    ROLE_BOX = 16,
    MAGIC_FIGHT = 17,
    MONSTER_EVOLVE = 18,
    EROLE_STALL = 19,
    EROLE_MERMAID = 20,
}

public enum ERule_Type
{
    ERT_FuMoTa = 0,
    ERT_YongChuangLianYu = 1,
    ERT_QiYuan = 2,
    ERT_DuoCheng = 3,
    ERT_LuanZhan = 4,
    ERT_Challenge = 5,
    ERT_Mecenary = 6,
    ERT_Fuse = 7,
    ERT_CourageSea = 8,
    ERT_HeCheng = 9,
    ERT_None = 10,
}

/// <summary>
/// Null (-1) and None (0) are distinct values. A default-initialised field holds None, not Null.
/// </summary>
public enum ESDKType
{
    Null = -1,
    None = 0,
    ESDK_EYOU = 9,
    ESDK_MOL = 10,
    ESDK_def = 99,
    ESDK_i_IAP = 200,
    Max = 201,
}

/// <summary>
/// Every member is a distinct power of two, from 1 (bit 0) to 1048576 (bit 20), so states combine
/// with | and are tested with &amp;. For example, VipJiang | GemJiang is 1 | 16 = 17. The enum has
/// no [Flags] attribute, so ToString on a combination like 17 prints the number.
/// </summary>
public enum ESaveAttrStateType
{
    ESaveAttrState_VipJiang = 1,
    ESaveAttrState_AddTiLi_0 = 2,
    ESaveAttrState_AddTiLi_1 = 4,
    ESaveAttrState_TuanZhanTask = 8,
    ESaveAttrState_GemJiang = 16,
    ESaveAttrState_GemQiYuan = 32,
    ESaveAttrState_MoBai = 64,
    ESaveAttrState_Challenge = 128,
    /// <summary>
    /// The LianGou members occupy bits 8 to 16, so the n-th one equals 256 &lt;&lt; n. For example,
    /// n = 3 gives 2048, which is ESaveAttrState_LianGou_3.
    /// </summary>
    ESaveAttrState_LianGou_0 = 256,
    ESaveAttrState_LianGou_1 = 512,
    ESaveAttrState_LianGou_2 = 1024,
    ESaveAttrState_LianGou_3 = 2048,
    ESaveAttrState_LianGou_4 = 4096,
    ESaveAttrState_LianGou_5 = 8192,
    ESaveAttrState_LianGou_6 = 16384,
    ESaveAttrState_LianGou_7 = 32768,
    ESaveAttrState_LianGou_8 = 65536,
    ESaveAttrState_LueDuo = 131072,
    ESaveAttrState_CourageSea = 262144,
    ESaveAttrState_YuanZhengBox = 524288,
    ESaveAttrState_RandTenItem = 1048576,
}

public enum ESelectMecenaryType
{
    Type_YuanZheng = 0,
    Type_ShiLian = 1,
    Type_CourageSea = 2,
    Type_Max = 3,
}

/// <summary>
/// EServantDayState_ZhuZhan is bit 0. The second member is 1 &lt;&lt; 30, the highest single bit
/// that still fits in a positive int.
/// </summary>
public enum EServantDayState
{
    EServantDayState_ZhuZhan = 1,
    ESaveAttrState_Max = 1073741824,
}

/// <summary>
/// Type_Max is the count of the contiguous values 0 to 7.
/// </summary>
public enum EServantSelectType
{
    Type_Zhen = 0,
    Type_Servant = 1,
    Type_YongBing = 2,
    Type_Mecenary = 3,
    Type_DuoCheng = 4,
    Type_Challenge = 5,
    Type_ArenaTower = 6,
    Type_AssisTant = 7,
    Type_Max = 8,
}

/// <summary>
/// Values 0 to 3 line up with the first four values of EShopUiIndex, so a cast between the two
/// enums maps members by position. EShopUiIndex has one extra index, 4, with no money type.
/// </summary>
public enum EShopMoneyType
{
    EShopMoneyType_VipMoney = 0,
    EShopMoneyType_RongYu = 1,
    EShopMoneyType_FengMoShi = 2,
    EShopMoneyType_GongXian = 3,
    EShopMoneyType_Max = 4,
}

public enum EShopUiIndex
{
    ESysUi_Vip = 0,
    ESysUi_RongYu = 1,
    ESysUi_FengMoShi = 2,
    ESysUi_guild = 3,
    ESysUi_couragesea = 4,
    ESysUi_Max = 5,
}

/// <summary>
/// These numbers differ from EIsType; for example, Weapon is 0 here but 1 in EIsType. A value of
/// one enum cannot be cast to the other.
/// </summary>
public enum EStarUpType
{
    Weapon = 0,
    Armor = 1,
    Necklace = 2,
    Ring = 3,
    Amulets = 4,
    HuiJi = 5,
    ShiZHuang = 6,
    Ride = 7,
    Max = 8,
}

/// <summary>
/// TaskIndexError is -1, outside the index range 0 to 3 counted by MaxTaskIndex.
/// </summary>
public enum ETaskIndex
{
    TaskIndexError = -1,
    TaskNormal = 0,
    TaskDaily = 1,
    TaskTuanZhan = 2,
    GuildTuanZhan = 3,
    MaxTaskIndex = 4,
}

public enum ETaskType
{
    ETT_None = -1,
    ETT_Main = 0,
    ETT_FuMo = 1,
    ETT_Daily = 2,
}

/// <summary>
/// Msg_Succes is 0, so a default or zero-initialised result reads as success. The error codes run
/// from 3 up to Msg_Err_Max.
/// </summary>
public enum EToClientMsg
{
    Msg_Succes = 0,
    Msg_None = 1,
    Msg_Fail = 2,
    Msg_Err_Gold = 3,
    Msg_Err_Gem = 4,
    Msg_Err_TiLi = 5,
    Msg_Err_SkillPoint = 6,
    Msg_Err_MapStar = 7,
    Msg_Err_ShengWang = 8,
    Msg_Err_RongYu = 9,
    Msg_Err_NaiLi = 10,
    Msg_Err_FengMoShi = 11,
    Msg_Err_Item = 12,
    Msg_Err_Servant = 13,
    Msg_Err_Time = 14,
    Msg_Err_Lvl = 15,
    Msg_Err_VipLvl = 16,
    Msg_Err_FullBag = 17,
    Msg_Err_FullHeroList = 18,
    Msg_Err_MaxLvl = 19,
    Msg_Err_IsInMap = 20,
    Msg_Err_IsBaoMing = 21,
    Msg_Err_MainHero = 22,
    Msg_Err_Already = 23,
    Msg_Err_AlreadyCard = 24,
    Msg_Err_FriendOffLine = 25,
    Msg_Err_NoHaveFriend = 26,
    Msg_Err_NoFriend = 27,
    Msg_Err_IsGiveTiLi = 28,
    Msg_Err_IsMaxGiveTili = 29,
    Msg_Err_IsMaxGetTili = 30,
    Msg_Err_NoGiveTiLi = 31,
    Msg_Err_NoObject = 32,
    Msg_Err_PvpRankChange = 33,
    Msg_Err_DayNumMap = 34,
    Msg_Err_DayNoNum = 35,
    Msg_Err_NoEndAttr = 36,
    Msg_Err_FullEndAttr = 37,
    Msg_Err_FullMingKe = 38,
    Msg_Err_TeamFighting = 39,
    Msg_Err_FriendLvl = 40,
    Msg_Err_NoFriendFight = 41,
    Msg_Err_NoUpdateDaily = 42,
    Msg_Err_NoAddDailyNum = 43,
    Msg_Err_NoHuSong = 44,
    Msg_Err_IsZhuZhan = 45,
    Msg_Err_ZhenNoZhuZhan = 46,
    Msg_Err_JunXianLvl = 47,
    Msg_Err_ZhanXun = 48,
    Msg_Err_NoYuanZheng = 49,
    Msg_Err_YZ_Hero_Hp = 50,
    Msg_Err_YZ_LVL = 51,
    Msg_Err_FriendDayNoNum = 52,
    Msg_Err_NotFinish_Mijing = 53,
    Msg_Err_Mijng_All_End = 54,
    Msg_Err_ChapterStar = 55,
    Msg_Err_Metier = 56,
    Msg_Err_NoHeishiNum = 57,
    Msg_Err_NoHeishiMoney = 58,
    Msg_Err_NoYuanZhengMoney = 59,
    Msg_Err_NoGongXianMoney = 60,
    Msg_Err_HaveJiang = 61,
    Msg_Err_FullStar = 62,
    Msg_Err_NoSkill = 63,
    Msg_Err_NoDebris = 64,
    Msg_Err_KillBoss = 65,
    Msg_Err_Pvp = 66,
    Msg_Err_Pvp_Time = 67,
    Msg_Err_MecenaryNum = 68,
    Msg_Err_IsHaveMecenary = 69,
    Msg_Err_IsNoMecenary = 70,
    Msg_Err_NoGuild = 71,
    Msg_Err_ItemLvl = 72,
    Msg_Err_Delayed = 73,
    Msg_Err_PLAYERFULL = 74,
    Msg_Err_ExpandMax = 75,
    Msg_Err_IsFightMecenary = 76,
    Msg_Err_IsNo7Day = 77,
    Msg_Err_LiBaoTime = 78,
    Msg_Err_IsAlreadyGet = 79,
    Msg_Err_ForntLiBao = 80,
    Msg_Err_NoAward = 81,
    Msg_Err_QQ = 82,
    Msg_Err_TeamLink = 83,
    Msg_Err_NeverRestart = 84,
    Msg_Err_CardEmpty = 85,
    Msg_Err_CourageMoney = 86,
    Msg_Err_ArenaTowerEnd = 87,
    Msg_Err_Star = 88,
    Msg_Err_Quality = 89,
    /// <summary>
    /// Msg_Err_Max ends the error run, but two members with higher values, 91 and 92, are declared
    /// after it.
    /// </summary>
    Msg_Err_Max = 90,
    TOCLIENTMSG_COMMINPUT_DAILYAWARD = 91,
    TOCLIENTMSG_COMMINPUT_VIP_CHID = 92,
}

/// <summary>
/// Only RestartCourage (0) is named; values 1 to 9 below Max have no member.
/// </summary>
public enum EUseNumType
{
    RestartCourage = 0,
    Max = 10,
}

/// <summary>
/// EWaitTypeNone is 0, the default; the remaining members run contiguously up to 67.
/// </summary>
public enum EWaitType
{
    EWaitTypeNone = 0,
    EWaitTypeWeb = 1,
    EWaitTypeLogin = 2,
    EWaitTypeAgainLogin = 3,
    EWaitTypeCreate = 4,
    EWaitTypeArena = 5,
    EWaitTypePk = 6,
    EWaitTypeTask = 7,
    EWaitTypeActivity = 8,
    EWaitTypeHeroEquip = 9,
    EWaitTypeWorldMap = 10,
    EWaitTypeMakeItem = 11,
    EWaitTypeHero = 12,
    EWaitTypeFriend = 13,
    EWaitTypeMail = 14,
    EWaitTypeLottery = 15,
    EWaitTypeServant = 16,
    EWaitTypeSendDungeonKillMonster = 17,
    EWaitTypeGetCard = 18,
    EWaitTypeGetCJAward = 19,
    EWaitTypeLouEnd = 20,
    EWaitTypeCreateFriendFight = 21,
    EWaitTypeAddFriendFight = 22,
    EWaitTypeUpdateDailyTask = 23,
    EWaitTypeZhuZhan = 24,
    EWaitTypeUpJunXianSkill = 25,
    EWaitTypeYuanZhengReset = 26,
    EWaitTypeYuanZhengBegin = 27,
    EWaitTypeYuanZhengEnd = 28,
    EWaitTypeLueDuoUpdate = 29,
    EWaitTypeLueDuoFight = 30,
    EWaitTypeLueDuoAward = 31,
    EWaitTypeClientMap = 32,
    EWaitTypeMiJing = 33,
    EWaitTypeShiLian = 34,
    EWaitTypeUpStar = 35,
    EWaitTypeEnterMap = 36,
    EWaitTypeUseItem = 37,
    EWaitTypeMecenary = 38,
    EWaitTypeDuoCheng = 39,
    EWaitTypePaiHang = 40,
    EWaitTypeGiveItem = 41,
    EWaitTypeGetItem = 42,
    EWaitTypeLookPlayer = 43,
    EWaitTypeGuild = 44,
    EWaitTypeEscort = 45,
    EWaitTypeOnlineGift = 46,
    EWaitTypeFortuneWheel = 47,
    EWaitTypeDailyConsume = 48,
    EWaitTypeDailyCharge = 49,
    EWaitTypeLookHeiShi = 50,
    EWaitTypeChallenge = 51,
    EWaitTypeDailyAward = 52,
    EWaitTypeLevelAward = 53,
    EWaitTypeVipLiBao = 54,
    EWaitTypePromotion = 55,
    EWaitTypeQiRiActivity = 56,
    EWaitType7DayConsume = 57,
    EWaitTypeMonthCardAward = 58,
    EWaitTypeGrowthPlanAward = 59,
    EWaitTypeSDKPay = 60,
    EWaitTypeStarReview = 61,
    EWaitTypeRedEnvelope = 62,
    EWaitTypeCourageSea = 63,
    EWaitTypeRegister = 64,
    EWaitTypeHeroHuoYue = 65,
    EWaitTypeHeCheng = 66,
    EWaitTypeGodGive = 67,
}

public enum EWindowOpenType
{
    EWT_None = 0,
    EWT_Left = 1,
    EWT_Down = 2,
    EWT_Up = 3,
    EWT_LeftUp = 4,
}

enum EYaoYanType
{
    EYaoYanType_Msg = 0,
    EYaoYanType_GuanKa = 1,
    EYaoYanType_ChuangLou = 2,
    EYaoYanType_RandJiang = 3,
    EYaoYanType_Pvp = 4,
    EYaoYanType_StarUp = 5,
    EYaoYanType_VipUp = 6,
    EYaoYanType_GetItem = 7,
    EYaoYanType_AdvanceWing = 8,
    EYaoYanType_FuseWing = 9,
    EYaoYanType_RandItem = 10,
    EYaoYanType_HeroHuoYue = 11,
    EYaoYanType_ArenaTower = 12,
    EYaoYanType_Composite = 13,
    EYaoYanType_VipLiBao = 14,
    EYaoYanType_MonthCard = 15,
    EYaoYanType_FirstAddMoney = 16,
    EYaoYanType_BuyGold = 17,
    EYaoYanType_ItemStar = 18,
    EYaoYanType_Max = 19,
}

public enum EZuoJiPingZhi
{
    EZuoJiPingZhi_0 = 0,
    EZuoJiPingZhi_1 = 1,
    EZuoJiPingZhi_2 = 2,
    EZuoJiPingZhi_3 = 3,
}

/// <summary>
/// GemSlotState_unOpen is -1, so a default-initialised slot state is GemSlotState_Open (0).
/// </summary>
public enum GemSlotState
{
    GemSlotState_unOpen = -1,
    /// <summary>
    /// GemSlotState_canOpen is declared with this same value, so the two names are equal and cannot
    /// both be case labels in one switch.
    /// </summary>
    GemSlotState_Open = 0,
    GemSlotState_equipped = 1,
    /// <summary>The open, empty socket as the socket's view names it (IcGemSlotItem.setSlotInfo).</summary>
    GemSlotState_canOpen = GemSlotState_Open,
}

/// <summary>
/// A value type, so assignment copies all four fields. The string and m_entity fields are
/// references, so copies still point to the same objects. A default instance has a zero vector and
/// null references.
/// </summary>
public struct GestureParam
{
    public GestureType m_type;
    public UnityEngine.Vector3 m_vector3;
    public string m_strValue;
    public IcBaseEntity m_entity;
}

/// <summary>
/// Max is the count of the contiguous gesture kinds 0 to 6.
/// </summary>
public enum GestureType
{
    Tap_Ground = 0,
    Tap_Role = 1,
    DBTap_Ground = 2,
    LongPress_ShowHint = 3,
    LongPress_ReleaseSkill = 4,
    Swipe = 5,
    Custom = 6,
    Max = 7,
}

public enum Grade_Type
{
    GT_None = 0,
    GT_Qianghua = 1,
    GT_QianghuaXiLian = 2,
}

public enum Guide_State
{
    EGS_LvlGuide = 0,
    EGS_CityGuide = 1,
    EGS_None = 2,
}

public enum HongBao_Type
{
    HB_None = 0,
    HB_Money = 1,
    HB_Diamond = 2,
}

/// <summary>
/// Holds five floats and two ints with the default sequential struct layout, 28 bytes of blittable
/// data and no references.
/// </summary>
public struct IcHeightMapHeader
{
    public float beginx;
    public float beginz;
    public float boundx;
    public float boundz;
    public float resScale;
    public int xRes;
    public int zRes;
}

/// <summary>
/// failed is -1, below the other statuses. A default-initialised status is init (0).
/// </summary>
public enum IcPathStatus
{
    failed = -1,
    init = 0,
    processing = 1,
    OK = 2,
}

/// <summary>
/// A plain pair of ints; a default instance has both skillId and skillLvl set to 0.
/// </summary>
public struct IcRoleBornSkill
{
    public int skillId;
    public int skillLvl;
}

/// <summary>
/// All three members are getter-only, so code holding only this interface can read a slot's sprite,
/// text and type but cannot change them.
/// </summary>
public interface IcSlotObject
{
    string IconSprite { get; }
    string Text { get; }
    eSlotType Type { get; }
}
