/// <summary>Number of combat score rows per quality step.</summary>
public enum EQzlLvl
{
    Max = 5,
}
