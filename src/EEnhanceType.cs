/// <summary>
/// Six enhance categories coded 0 to 5, and EEnhanceType_Max implicitly takes 6, their count.
/// </summary>
public enum EEnhanceType
{
	EEnhanceType_Common     = 0 ,   
    EEnhanceType_Amulets    = 1 ,   // 护身符
	EEnhanceType_Medal      = 2 ,   // 勋章
    EEnhanceType_Fashion    = 3 ,   // 时装
    EEnhanceType_Ride       = 4 ,   // 坐骑
	EEnhanceType_Wing	    = 5 ,	// 翅膀
	EEnhanceType_Max
}
