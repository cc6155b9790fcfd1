/// <summary>
/// Online gift: the awards and the online time needed.
/// </summary>
public class stOnlineGift
{
    public int[] iAwardId = new int[GameDefine.MAX_ONLINE_GIFT_AWARD];
    public int[] iAwardNum = new int[GameDefine.MAX_ONLINE_GIFT_AWARD];
    public int iNeedTime;
}
