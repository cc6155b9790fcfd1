/// <summary>
/// The value 2 is a different bit from EStateAttr.ES_HIDE's 1, so the two states never overlap.
/// </summary>
public enum EState
{
    ES_TempYaoQing = 2,
}
