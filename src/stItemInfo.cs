/// <summary>
/// An item id with a count.
/// </summary>
public class stItemInfo
{
    public int m_iItemId;
    public int m_iItemNum;

    public stItemInfo()
    {
    }

    public stItemInfo(int iItemId, int iItemNum)
    {
        m_iItemId = iItemId;
        m_iItemNum = iItemNum;
    }
}
