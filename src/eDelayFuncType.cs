/// <summary>
/// Delay function kinds; eDelayFuncProp, value 0, is the only member.
/// </summary>
public enum eDelayFuncType
{
    eDelayFuncProp,
}
