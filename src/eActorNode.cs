/// <summary>
/// Named attachment points on a role model. Parsed by name from the effect table, so the names
/// must match the node names there.
/// </summary>
public enum eActorNode
{
    head,
    center,
    blood,
    damage,
    missile,
}
