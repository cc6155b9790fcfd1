/// <summary>
/// One level of the trial tower (shilian floors): the role level it needs, the items it awards and
/// its monsters.
/// </summary>
public class stTrialLvl
{
    public const int MAX_AWARD_NUM = 4;

    public int level;
    public int minLvl;
    public int[] awardItemId = new int[MAX_AWARD_NUM];
    public int[] awardItemNum = new int[MAX_AWARD_NUM];
    /// <summary>The floor's monsters, fought as the tower map's wave of the floor's number.</summary>
    public stMonsterWave m_Monster;

    /// <summary>
    /// Bag slots the award at index needs: 1 when that award has an item, else 0; an index below 0
    /// counts every award item of the level.
    /// </summary>
    public int GetAwardCount(int index)
    {
        if (index >= MAX_AWARD_NUM)
        {
            return 0;
        }
        if (index >= 0)
        {
            return (awardItemId[index] > 0 && awardItemNum[index] > 0) ? 1 : 0;
        }

        int count = 0;
        for (int i = 0; i < MAX_AWARD_NUM; i++)
        {
            if (awardItemId[i] > 0 && awardItemNum[i] > 0)
            {
                count++;
            }
        }
        return count;
    }
}
