/// <summary>Kinds of the skill area marker; the shape is added to the effect id base.</summary>
public enum eSkillAttackAreaEffect
{
    DREW_RECT = 1001,
    DREW_FAN = 1011,
    DREW_CIRCLE = 1021,
}
