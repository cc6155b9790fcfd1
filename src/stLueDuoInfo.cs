/// <summary>
/// A plunderable item: page, item and count.
/// </summary>
public class stLueDuoInfo
{
    public ushort m_iId;
    public ushort m_iPage;
    public int m_iItemId;
    public int m_iItemNum;
}
