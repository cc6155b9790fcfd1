/// <summary>Role state bits. Each state enum takes its own bit so that none overlaps another.</summary>
public enum EStateAttr
{
    ES_HIDE = 1,
}
