/// <summary>
/// Level gift: index, level needed and three (award type, value) pairs.
/// </summary>
public class stLevelAward
{
    public int m_iIndex;
    public int m_iNeedLvl;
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
