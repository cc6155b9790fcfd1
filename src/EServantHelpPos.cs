/// <summary>Positions of helping heroes: ESHP_NULL is the first, EMAX_PET counts them.</summary>
public enum EServantHelpPos
{
    ESHP_NULL = 0,
    EMAX_PET = 3,
}
