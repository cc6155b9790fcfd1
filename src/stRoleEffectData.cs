/// <summary>
/// Static effect data of a role type, read from the role effect table.
/// </summary>
public class stRoleEffectData
{
    public int deathEffectId;
    public eActorNode actorNode;
    public bool bFollow;
}
