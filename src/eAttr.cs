/// <summary>Passed to GetAttr without a cast, so a constant.</summary>
public static class eAttr
{
    public const int Attr_Star = (int)IPD.POWER;
}
