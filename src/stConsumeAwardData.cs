/// <summary>
/// A spend or charge award tier: the awards and the diamonds needed.
/// </summary>
public class stConsumeAwardData
{
    public int[] iAwardId = new int[GameDefine.MAX_CONSUME_AWARD_COUNT];
    public int[] iAwardNum = new int[GameDefine.MAX_CONSUME_AWARD_COUNT];
    public int iNeedConsumeVipMoney;

    /// <summary>
    /// Awards of this kind; the item kind (or -1) counts the items.
    /// </summary>
    public int GetItemTypeCount(int iType)
    {
        return CItemDefine.GetAwardTypeCount(iAwardId, iAwardNum, iType);
    }
}
