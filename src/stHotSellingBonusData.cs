/// <summary>
/// Seven-day hot selling bonus: the awards.
/// </summary>
public class stHotSellingBonusData
{
    public int[] iAwardId = new int[GameDefine.MAX_BONUS_AWARD_COUNT];
    public int[] iAwardNum = new int[GameDefine.MAX_BONUS_AWARD_COUNT];
}
