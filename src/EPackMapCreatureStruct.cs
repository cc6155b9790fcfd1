/// <summary>Sub ids of EPackStart.MapCreatureC2S.</summary>
public enum EPackMapCreatureStruct
{
    eMapCreature_Advance = 1,
}
