/// <summary>
/// Polishing cost for one part and quality: chance coefficient and material.
/// </summary>
public class stPolishedInfo
{
    public int m_iCoef;
    public int m_iItemId;
    public int m_iItemCount;
}
