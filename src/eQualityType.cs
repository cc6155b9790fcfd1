/// <summary>Offset of the red and golden qualities after the plain tiers.</summary>
public enum eQualityType
{
    EQT_WhyteToRedAndGolden = 10,
}
