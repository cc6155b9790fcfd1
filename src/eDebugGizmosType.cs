/// <summary>
/// Debug gizmo kinds, 0 to 2; general is the default value.
/// </summary>
public enum eDebugGizmosType
{
    general,
    serverRolePosition,
    sendRolePosition,
}
