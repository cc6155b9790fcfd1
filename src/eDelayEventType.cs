/// <summary>
/// Delay event kinds, numbered 0 to 5 in declared order.
/// </summary>
public enum eDelayEventType
{
    eDelayEventScript,
    eDelayEventCreateRole,
    eDelayEventCallFunc,
    eDelayAccumulation,
    eDelayAccumulationDamage,
    eDelaySkill_NoCasterAction,
}
