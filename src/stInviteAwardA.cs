/// <summary>
/// Promoter award: id (-1 for none), item, text and whether it is taken.
/// </summary>
public class stInviteAwardA
{
    public int iId = -1;
    public int iItemId;
    public string strContent = string.Empty;
    public PromotionTakeState eFinishState;
}
