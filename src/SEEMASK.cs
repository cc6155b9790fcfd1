/// <summary>Flag bits of the first flag byte of a role's see data.</summary>
public enum SEEMASK
{
    TMP_ATTR_ID = 1,
    FIGHT_POWER = 2,
    NONSEEING = 4,
}
