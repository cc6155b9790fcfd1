/// <summary>
/// Gives six named kinds fixed integer codes 0 through 5.
/// </summary>
public enum CoinType
{
	ECT_JingBi = 0,
	ECT_ZhuanShi = 1,
	ECT_FengMoShi = 2,
	ECT_GongXian = 3,
	ECT_YongQiZhi = 4,
	ECT_RongYuZhi = 5,
}
