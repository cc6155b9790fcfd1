/// <summary>Class of a skill.</summary>
public enum eClassType
{
    CS_MAGIC,
    CS_EFFECT,
    CS_IMPACT,
    CS_SUMMON,
}
