/// <summary>Sub ids of the scene server's reply 1045 (task updates).</summary>
public static class SMsgTask
{
    /// <summary>
    /// Sub ids run from 1 to 8 without gaps and none is 0, so each value in that range names
    /// exactly one of these constants.
    /// </summary>
    public const int TASK_UPDATE_TASK = 1;
    public const int TASK_UPDATE_PROPERTY_SYNCH = 2;
    public const int TASK_UPDATE_SUB_TASK_SYNCH = 3;
    public const int TASK_UPDATE_LIST = 4;
    public const int TASK_UPDATE_FINISH_NUM = 5;
    public const int TASK_RESULT_OPT_DAILY_ANSWER = 6;
    public const int TASK_RESET_DAILY_ANSWER = 7;
    public const int TASK_UPDATE_ON_LINE_GIFT = 8;
}
