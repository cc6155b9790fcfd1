/// <summary>
/// 英雄活跃度类型
/// </summary>
public enum EHeroHuoYueType
{ 
    /// <summary>
    /// Login is 0 and every later value depends on its position. Max is the count of 8.
    /// </summary>
    Login   = 0 ,
    LuoDuo      , // 自动游历
    Danguage    , // 单挑
    Pvp         , // PVP
    ShiLian     , // 试炼/困难任务
    YZ          , // 远征
    GZ_BOSS     , // 公会出征
    RandItem    , // 随机道具
    Max         ,
}
