/// <summary>
/// Animator parameter states: show1 is the only member, with value 1.
/// </summary>
public enum eAnimatorParameterState
{
    show1 = 1,
}
