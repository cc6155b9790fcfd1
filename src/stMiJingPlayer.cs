/// <summary>
/// The player's progress in one secret realm: one bit per fight done.
/// </summary>
public class stMiJingPlayer
{
    public int iState;
    public int iNowFightIndex;
    public stMiJingData pMiJingInfo;

    public bool IsCheckEven(int iFlag)
    {
        return (iState & iFlag) != 0;
    }

    public void SetCheckEven(int iFlag)
    {
        iState |= iFlag;
    }
}
