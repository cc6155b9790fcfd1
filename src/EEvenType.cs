/// <summary>Day counter block of the daily events; a constant because GetDoEven takes it without a cast.</summary>
public static class EEvenType
{
    public const int EVEN_9 = (int)EPlayerDayEx.EPlayerDayEx_Get;
}

// Kept beside EEvenType: file names may not differ by case alone.
/// <summary>Day counter of the soul exchange; a constant because GetDoEven takes it without a cast.</summary>
public static class eEvenType
{
    public const int Even_DuiHuanHun = (int)EPlayerDayEx.EPlayerDayEx_Get;
}
