/// <summary>
/// Motion constraint kinds; its one member, ConstraintTime, has the value 0.
/// </summary>
public enum eMotionConstraint
{
    ConstraintTime,
}
