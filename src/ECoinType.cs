/// <summary>
/// 商城货币类型
/// 清修改 Plane_Refresh.cs
/// </summary>
public enum ECoinType
{
    /// <summary>
    /// -1 means no currency, and the other values start at 0.
    /// </summary>
    ECT_None = -1,
    ECT_GongXian = 0,
    ECT_JunXian = 1,
    ECT_FengMoShi = 2,
    ECT_Jingji = 3,
	ECT_Courage = 4
}
