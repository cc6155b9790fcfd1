/// <summary>
/// Save attribute indexes of the day counter blocks, as the VIP limits name them. Constants
/// because they are compared with ints without a cast.
/// </summary>
public static class VariableID
{
    public const int SAVE8_DATA0_INDEX = (int)EPlayerDayEx.EPlayerDayEx_Challenge;
    public const int SAVE9_DATA0_INDEX = (int)EPlayerDayEx.EPlayerDayEx_Get;
    public const int SAVE35_DATA0_INDEX = (int)EPlayerDayEx.EPlayerDayEx_8DayOpen;
    /// <summary>Role attribute of the career.</summary>
    public const int ROLE_UNIQUE_ATTR = (int)IPD.METIER;
    /// <summary>Item data attribute of the enhance level.</summary>
    public const int ROLE_ENHANCE_LEVEL = 1;
    /// <summary>Item data attribute of the count.</summary>
    public const int ITEM_COUNT = 0;
}
