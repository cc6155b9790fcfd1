/// <summary>Attribute indexes as the advance panel names them (values of IPD).</summary>
public enum EBaseAttr
{
    EBA_Quality = (int)IPD.QUALITY,
    EBA_Lvl = (int)IPD.LEVEL,
    EBA_Star = (int)IPD.POWER,
}
