/// <summary>Claimed state of a promoter award.</summary>
public enum PromotionTakeState
{
    PTS_NO_TAKE,
}
