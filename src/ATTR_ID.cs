/// <summary>
/// Attribute indexes as the summon code names them; constants because they are passed to
/// GetAttr without a cast.
/// </summary>
public static class ATTR_ID
{
    public const int ATTR_HP = (int)IPD.HP;
    public const int ATTR_CUR_HP = (int)IPD.HP;
    public const int ATTR_MAX_HP = (int)IPD.MAX_HP;
}
