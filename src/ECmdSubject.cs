/// <summary>
/// Holds one command subject id, 1217, one above the last ECmdGroup id.
/// </summary>
public enum ECmdSubject
{
    ECS_Logic = 1217,
}
