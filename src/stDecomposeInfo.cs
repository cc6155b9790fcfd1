/// <summary>
/// What decomposing a hero of one star gives back: money, seal stones and up to Need_Max items.
/// </summary>
public class stDecomposeInfo
{
    /// <summary>Star rows, stars 1 to 5.</summary>
    public const int Max = 5;
    public const int Need_Max = 3;

    public int m_iMoney;
    public int m_iFengMoShi;
    public int[] m_iItemId = new int[Need_Max];
    public int[] m_iItemNum = new int[Need_Max];
}
