/// <summary>Item data indexes as the item manager names them; constants because they are passed without a cast.</summary>
public static class VariableID
{
    /// <summary>Item data attribute of the enhance level.</summary>
    public const int ROLE_ENHANCE_LEVEL = 1;
    /// <summary>Item data attribute of the count.</summary>
    public const int ITEM_COUNT = 0;
}
