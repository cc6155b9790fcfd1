/// <summary>Award pairs copied from a level or daily award (stLevelAward holds three).</summary>
public enum AWARD_NUM
{
    MAX_AWARD_NUM = 3,
}
