/// <summary>
/// Level award of an invited player: index, item id (0 for none) and level.
/// </summary>
public struct stInviteAwardB
{
    public int iIndex;
    public int iId;
    public int iLvl;

    public static stInviteAwardB Default
    {
        get { return new stInviteAwardB(); }
    }
}
