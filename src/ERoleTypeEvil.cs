/// <summary>Role flag of the special hero.</summary>
public enum ERoleTypeEvil
{
    ERoleType_Hero812 = 8,
}
