/// <summary>
/// Careers (the metier attribute, 1 to 3), and the holiday heroes, which are their careers
/// shifted up by ECareer_HolidayBegin.
/// </summary>
public enum ECareer
{
    ECareer_Warrior = 1,
    ECareer_Marksman = 2,
    ECareer_Mage = 3,
    ECareer_HolidayBegin = 10,
    ECareer_SmallTalk = 11,
    ECareer_TheGirl = 12,
    ECareer_Holiday = 13,
}
