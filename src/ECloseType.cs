/// <summary>
/// 主界面打开类型
/// </summary>
public enum ECloseType
{
    ECT_RolePanel = 0,
    ECT_ActivityPanel = 1,
    ECT_WorldMapPanel = 2,
    ECT_ChatPanel = 3,
    ECT_LibaoPanel = 4,
    ECT_ShopPanel = 5,
    ECT_FightSuccenssPanel = 6,
    ECT_MailPanel = 7,
    ECT_AchievementPanel = 8,
    ECT_GuildPanel = 9,
    ECT_ChargePanel = 10,
    ECT_OpActivity = 11,
    ECT_MakePanel = 12, //强化
    ECT_PeiYangPanel = 13, //培养
    ECT_EquipPanel = 14,
    /// <summary>
    /// Neither has an explicit value, so they continue from 14: ECT_None is 15 and ECT_UIClose is
    /// 16, and inserting a member above them shifts both.
    /// </summary>
    ECT_None,
    ECT_UIClose,
}
