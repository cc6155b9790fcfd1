/// <summary>
/// Lists camera move kinds coded 0 to 7 by position, and Max equals their count.
/// </summary>
public enum CameraMoveStyle
{
	MoveTo,
	MoveBy,
	PivotTo,	
	FocusOn,	
	BezierPath,
	Reset,
	SetFov,
	SetRotation,
	Max
}
