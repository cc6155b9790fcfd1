/// <summary>ESTAR_MAX counts the stars; ESTAR_STEP is the quality per star.</summary>
public enum EStarLvl
{
    ESTAR_MAX = 5,
    ESTAR_STEP = 10,
}
