/// <summary>Item that can be spent to make an advance certain.</summary>
public enum AdvanceCanUseItem
{
    QIANG_YUN = 20001,
}
