/// <summary>Attribute indexes as the combat code names them (values of IPD).</summary>
public enum RoleAttr
{
    ATTR_HP = (int)IPD.HP,
    ATTR_HP_MAX = (int)IPD.MAX_HP,
    ATTR_MP = (int)IPD.MP,
    ATTR_MOVE_SPEED = (int)IPD.SPEED,
    ATTR_COMBO = (int)IPD.COMBO,
    ATTR_FORWARD_DAMAGE = (int)IPD.FORWARD_DAMAGE,
}
