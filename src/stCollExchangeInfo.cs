/// <summary>
/// One collect-and-exchange entry: the items handed in and the item given.
/// </summary>
public class stCollExchangeInfo
{
    public int iIndex;
    public stItemInfo[] itemInfos = new stItemInfo[GameDefine.MAX_JIZI_ITEM_COUNT];
    public int iGiveItemId;
}
