/// <summary>Attribute indexes as the HP recovery and skill upgrade code names them (values of IPD).</summary>
public enum EAttributeIndex
{
    ATTR_HP_AUTO_RECOVER = (int)IPD.HP_AUTO_RECOVER,
    ATTR_HP_RATE_ADD = (int)IPD.HP_RATE_ADD,
    ATTR_LVL = (int)IPD.LEVEL,
    ATTR_RANK = (int)IPD.RANK,
    ATTR_CHANGE = (int)IPD.MINGKE_EFFECT,
}
