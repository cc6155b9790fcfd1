/// <summary>
/// Compound success chance of one item type (hecheng table).
/// </summary>
public class stHeChengProbablity
{
    public int m_iType;
    public int m_iProbablity;
}
