/// <summary>
/// 大Boss类型
/// </summary>
public enum EBigBossType
{
    /// <summary>队长</summary>
    Team = 0,
    /// <summary>女神庇护</summary>
    NvShen = 1,
}
