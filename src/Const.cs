/// <summary>Game-wide constants.</summary>
public static class Const
{
    /// <summary>Map of the opening story on the main street, entered on the first login.</summary>
    public const int FisrtStroyMapId = 100;
    /// <summary>Task ids run from 1 to this.</summary>
    public const int MaxTaskDataCount = 2000;
    /// <summary>Highest level of the trial tower.</summary>
    public const int MaxTrialLevelCount = 50;
}
