/// <summary>
/// The result codes of the task reply (net_r2c_task), read as the first byte of the reply.
/// </summary>
public class STask
{
    public const int TASK_REMOVE_FAILT_ITEM_NUM = 0;    //背包满，不能交付
    public const int TASK_RESULT_TASK_OK = 1;           //接取任务成功
    public const int TASK_REMOVE_TASK_OK = 2;           //移除任务成功
    public const int TASK_RESULT_FINISH_OK = 3;         //任务完成
    public const int TASK_RESULT_AWARD_OK = 4;          //领取奖励成功
    public const int TASK_RESULT_STATE_CHANGE_OK = 5;   //任务状态变化
    public const int TASK_RESULT_NEXTAC_OK = 6;         //接取下一日常任务
}
