/// <summary>
/// Cost of one strengthen level for one enhance type: material, count, price, money coefficient
/// and base luck.
/// </summary>
public class stNewEnhanceInfo
{
    public int m_iItemId;
    public int m_iItemCount;
    public int m_iValue;
    public int m_iCoef;
    public short m_iBaseLuck;
}
