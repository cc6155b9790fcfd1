/// <summary>Columns of a military skill's level table.</summary>
public enum eSkillField
{
    SF_Experience = 32,
    SF_DayMaxExp = 33,
    SF_Peerage = 34,
}
