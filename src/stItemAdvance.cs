/// <summary>
/// Advancing an item: level, the item it becomes, the material and the success rate.
/// </summary>
public class stItemAdvance
{
    public int m_iLvl;
    public int m_iNextItemId;
    public int m_iNeedItemId;
    public int m_iNeedItemNum;
    public int m_iRate;
}
