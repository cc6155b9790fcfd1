/// <summary>
/// UI helpers; GameQualityLev names the picture quality levels, as numbered by the engine's
/// quality settings (1 low, 2 standard, 3 high).
/// </summary>
public static class NGUIUtility
{
    public enum GameQualityLev
    {
        NORMAL = 1,
        GOOD = 2,
        HIGH = 3,
    }
}
