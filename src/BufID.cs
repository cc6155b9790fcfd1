/// <summary>Buff type ids the combat code looks up.</summary>
public enum BufID
{
    BUFFER_ID_ATTACK_FORWARD = 1,
}
