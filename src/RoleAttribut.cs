/// <summary>Passed to SetAttr without a cast, so a constant. Shares the slot of the role flag.</summary>
public static class RoleAttribut
{
    public const int ROLE_ATT_ARENA_FLAG = (int)IPD.FLAG;
}
