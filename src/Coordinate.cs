/// <summary>
/// Screen and World differ in which axis holds height.
/// </summary>
public enum Coordinate
{
	/// <summary>
	/// 数据用的世界坐标系，高度y轴也是水平面
	/// </summary>
	Screen,
	/// <summary>
	/// 渲染用的世界坐标系，高度z轴
	/// </summary>
	World,
	ViewPort,
}
