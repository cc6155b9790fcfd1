/// <summary>
/// An effect that a role keeps track of: the effect type and the id the effect manager gave it.
/// </summary>
public struct FollowEffect
{
    public static readonly FollowEffect Default = new FollowEffect(0, 0);

    public int typeId;
    public long effectId;

    public FollowEffect(int typeId, long effectId)
    {
        this.typeId = typeId;
        this.effectId = effectId;
    }
}
