public enum EHeiShiType
{
	/// <summary>
	/// -1 means none, and the valid types run from 1 to 7.
	/// </summary>
	EHS_None = -1,
	EHS_HeiShi_YuanBao = 1, // 黑市：钻石
	EHS_HeiShi_01 = 2, // 黑市：荣誉
	EHS_HeiShi_YuanZheng = 3, //黑市：远征
	EHS_HeiShi_Guild = 4, //黑市：公会
	EHS_HeiShi_ZhuanPan = 5, //黑市：转盘
	EHS_HeiShi_XianGou = 6,//黑市：限购	
	EHS_HeiShi_Courage = 7,// 黑市：勇气
};
