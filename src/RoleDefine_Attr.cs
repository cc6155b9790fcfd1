/// <summary>Item data index as the item use panels name it: AMOUNT is the count.</summary>
public enum RoleDefine_Attr
{
    AMOUNT = 0,
}
