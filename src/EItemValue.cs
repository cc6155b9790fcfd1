/// <summary>Item data indexes as the equipment sort names them.</summary>
public enum EItemValue
{
    EIT_EquAttrRatePoint = 6,
    EIT_Attr2 = 3,
}
