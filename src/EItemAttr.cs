/// <summary>Item data index of the value of an item's first role attribute.</summary>
public enum EItemAttr
{
    EItemAttr_EItem = 2,
}
