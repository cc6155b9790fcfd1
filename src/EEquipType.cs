/// <summary>Number of base equipment slots (weapon to emblem); the wing, fashion and mount slots follow.</summary>
public enum EEquipType
{
    EQUIP_MAXNUM = 6,
}
