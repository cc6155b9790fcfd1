/// <summary>
/// Daily sign-in award: three (award type, value) pairs; a negative type is an item id.
/// </summary>
public class stDayAward
{
    public int[] m_iAwardType = new int[3];
    public int[] m_iAwardValue = new int[3];

    /// <summary>
    /// Pairs of this award type; -1 counts the items.
    /// </summary>
    public int GetAwardTypeCount(int iType)
    {
        return CItemDefine.GetAwardTypeCount(m_iAwardType, m_iAwardValue, iType);
    }
}
