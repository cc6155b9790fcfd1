/// <summary>
/// The battle formation: three positions.
/// </summary>
public class CFormation
{
    public const int MAX_POS_NUM = 3;
}
