/// <summary>Item data index as the prop panels name it: ATTR_SIZE is the count.</summary>
public enum enumATTRIBUTE
{
    ATTR_SIZE = 0,
}
