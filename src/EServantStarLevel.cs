/// <summary>
/// Four stars is one below EStarLvl.ESTAR_MAX, which is five stars.
/// </summary>
public enum EServantStarLevel
{
    ESS_STAR_FOUR = 4,
}
