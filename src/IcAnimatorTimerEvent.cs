/// <summary>
/// An event at a point of an animator state (normalizedTime 0..1 of its length), e.g. a hit.
/// </summary>
public class IcAnimatorTimerEvent
{
    public eAnimatorState state;
    public string stateName;
    public string eventType;
    public float normalizedTime;
    public string stringParamter;
    public float floatParameter;
    public int intParameter;
}
