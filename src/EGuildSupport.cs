/// <summary>
/// Three explicit codes: 0 for none, then 1 and 2.
/// </summary>
public enum EGuildSupport
{
    EGS_None = 0,
    EGS_Fang = 1 ,
    EGS_Gong = 2 
}
