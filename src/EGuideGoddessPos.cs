/// <summary>
/// 女神位置
/// </summary>
public enum EGuideGoddessPos
{
	EGG_NONE = -1,
	EGG_LEFTUP = 0,			// 左上
	EGG_UP,					// 上面
	EGG_RIGHTUP,			// 右上
	EGG_LEFT,				// 左边
	EGG_MIDDLE,				// 中间
	EGG_RIGHT,				// 右边
	EGG_LEFTDOWN,			// 左下
	EGG_DOWN,				// 下面
	EGG_RIGHTDOWN,			// 右下
	/// <summary>
	/// EGG_Max is 10, even though the last position is 8.
	/// </summary>
	EGG_Max = 10,				// 最大值
}
