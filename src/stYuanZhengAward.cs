/// <summary>
/// Award of one expedition floor: the level needed and up to five (award type, value) pairs.
/// </summary>
public class stYuanZhengAward
{
    public int m_iMinLvl;
    public int m_iAwardNum;
    public int[] m_iAwardType = new int[5];
    public int[] m_iAwardValue = new int[5];
}
