/// <summary>
/// 公会职位类型
/// </summary>
public enum EGuildPowerType
{
    /// <summary>
    /// The values rise with rank, so the leader has the highest number.
    /// </summary>
    EPT_None    = 0,
    EPT_HuiYuan = 1,
    EPT_FuHuiZhang = 2,
    EPT_HuiZhang = 3,
}
