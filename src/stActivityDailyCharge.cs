/// <summary>
/// One tier of an operating daily-charge activity as the server sends it.
/// </summary>
public class stActivityDailyCharge
{
    public int activityType;
    public int startTime;
    public int endTime;
    public int iNeedConsumeVipMoney;
    public int isSatisfy;
    public int isAward;
    public int playerValueIndex;
    public int playerValueAttr;
    public int[] iAwardId = new int[GameDefine.MAX_CONSUME_AWARD_COUNT];
    public int[] iAwardNum = new int[GameDefine.MAX_CONSUME_AWARD_COUNT];

    /// <summary>
    /// Awards of this kind; the item kind (or -1) counts the items.
    /// </summary>
    public int GetItemTypeCount(int iType)
    {
        return CItemDefine.GetAwardTypeCount(iAwardId, iAwardNum, iType);
    }
}
