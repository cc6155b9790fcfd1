/// <summary>
/// eOtherEven kinds, explicitly numbered 1 to 5, so 0 matches none.
/// </summary>
public enum eOtherEven
{
    AddClone = 1,
    CRE_Cure = 2,
    ChangeTarget = 3,
    RestMp = 4,
    ThrowAtBoom = 5,
}
