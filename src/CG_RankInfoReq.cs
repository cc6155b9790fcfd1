/// <summary>
/// Ranking boards asked for with LookPaiHang (the same numbers as the ranking panel's buttons);
/// CG_RANK_NONE counts them.
/// </summary>
public enum CG_RankInfoReq
{
    CG_RANK_PVP_DAY = 2,
    CG_RANK_NONE = 8,
}
