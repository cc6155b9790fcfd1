/// <summary>Number of combat score weights: one per attribute index (IPD.ATTR_MAX).</summary>
public enum EQzlLvl
{
    Max = 52,
}
