/// <summary>
/// Index of a player's save attribute (IcPlayer.GetSaveAttr), 0 to ESaveAttrIndex_Max - 1.
/// The numbers the code names are kept: 0 money, 4 star count, 20 FengMoShi, 24 the expedition's
/// stage (IcActivityYuanZhengUI), 26 GongXian; the day counters (GetDoEven) live in 8, 9 and 35,
/// the extra bag cells (CIsContainer, IcHeroEquipManage) in 29. The other save attribute enums
/// alias these.
/// </summary>
public enum ESaveAttrIndex
{
    ESaveAttrIndex_Tongban = 0,
    ESaveAttrIndex_Tili = 1,
    ESaveAttrIndex_Naili = 2,
    ESaveAttrIndex_SkillPoint = 3,
    ESaveAttrIndex_Courage = 5,
    ESaveAttrIndex_ExpPool = 6,
    ESaveAttrIndex_Credits = 7,
    ESaveAttrIndex_QiYuanMoney = 10,
    ESaveAttrIndex_Reserved5 = 11,
    ESaveAttrIndex_Zhuangtai = 12,
    ESaveAttrIndex_SummonPoint = 13,
    ESaveAttrIndex_CourageInfo = 14,
    /// <summary>Endurance, as the secret realm's exploring checks it (its refusal offers to buy endurance).</summary>
    ESaveAttrIndex_PowerLose = ESaveAttrIndex_Naili,
    ESaveAttrIndex_Time_Act = 16,
    ESaveAttrIndex_State_Save = 17,
    ESaveAttrIndex_Huodong_State = 18,
    ESaveAttrIndex_UseNum = 19,
    ESaveAttrIndex_FengMoShi = 20,
    ESaveAttrIndex_MilitaryLvl = 21,
    ESaveAttrIndex_YZMcneaty = 22,
    ESaveAttrIndex_YuanZhengPass = 23,
    ESaveAttrIndex_YuanZhengLvl = 24,
    ESaveAttrIndex_YuanHao = 25,
    ESaveAttrIndex_GongXian = 26,
    ESaveAttrIndex_SignDay = 27,
    ESaveAttrIndex_GetDayAward = 28,
    ESaveAttrIndex_BagExtra = 29,
    ESaveAttrIndex_GetVipAward = 33,
    ESaveAttrIndex_GetLvlAward = 30,
    ESaveAttrIndex_MonthCardAward = 31,
    /// <summary>The new-player guide step the role is at (EGuideStep; EGS_NONE when it is over).</summary>
    ESaveAttrIndex_NewGuide = 32,
    ESaveAttrIndex_Max = 40,
}
