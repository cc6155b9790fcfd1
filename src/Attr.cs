/// <summary>Attribute indexes as the death and scan code names them (values of IPD).</summary>
public enum Attr
{
    ATTR_HP = (int)IPD.HP,
    ATTR_LEVEL = (int)IPD.LEVEL,
    ATTR_PHYLE = (int)IPD.PHYLE,
    ATTR_SCAN_RADIUS = (int)IPD.SCAN_RADIUS,
}
