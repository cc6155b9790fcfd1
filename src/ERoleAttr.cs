/// <summary>
/// Attribute indexes as the role panels name them; constants because they are also passed to
/// SetAttr without a cast. The ERA_ money entries are save attributes. The item stat pairs
/// (RA_Ap with RA_Apee, ERA_Speed with ERA_AddSpeed, 20 with ERA_PhyDefense) are the defence
/// pair 20 and 21.
/// </summary>
public static class ERoleAttr
{
    public const int ERA_Level = (int)IPD.LEVEL;
    public const int ERA_Exp = (int)IPD.LEVEL_EXP;
    public const int ERA_MainExp = (int)IPD.LEVEL_EXP;
    public const int ERA_Quality = (int)IPD.QUALITY;
    public const int ERA_MaxStar = (int)IPD.POWER;
    public const int ERA_ZhuHun = (int)IPD.ZHUHUN;
    public const int ERA_Flag = (int)IPD.FLAG;
    public const int RA_Metier = (int)IPD.METIER;
    public const int RA_MaxHp = (int)IPD.MAX_HP;
    public const int RA_PND = (int)IPD.DEFENCE;
    public const int RA_MND = (int)IPD.M_DEFENCE;
    public const int RA_Ap = (int)IPD.DEFENCE;
    public const int RA_Apee = (int)IPD.M_DEFENCE;
    public const int ERA_Speed = (int)IPD.DEFENCE;
    public const int ERA_AddSpeed = (int)IPD.M_DEFENCE;
    public const int ERA_PhyDefense = (int)IPD.M_DEFENCE;
    public const int ERA_GOLD_COIN = (int)ESaveAttrIndex.ESaveAttrIndex_Tongban;
    public const int ERA_MONEY_QIYUAN = (int)ESaveAttrIndex.ESaveAttrIndex_QiYuanMoney;
    public const int ERA_COURAGE_MONEY = (int)ESaveAttrIndex.ESaveAttrIndex_Courage;
    public const int ERA_VOLUME = (int)ESaveAttrIndex.ESaveAttrIndex_GongXian;
    public const int ERA_YUANZHENG_LVL = (int)ESaveAttrIndex.ESaveAttrIndex_YuanZhengLvl;
    public const int ERA_Zhuangtai = (int)ESaveAttrIndex.ESaveAttrIndex_Zhuangtai;
}
