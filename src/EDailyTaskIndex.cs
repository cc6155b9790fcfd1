/// <summary>Number of daily task slots.</summary>
public enum EDailyTaskIndex
{
    EDTI_Max = 5,
}
