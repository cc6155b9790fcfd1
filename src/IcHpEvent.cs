/// <summary>
/// A pending change of HP (damage or healing) that a role applies once startTime is reached.
/// </summary>
public class IcHpEvent
{
    public eHpEventType eType;
    public int hitState;
    public int num;
    public float startTime;
    public IcRole caster;
}
