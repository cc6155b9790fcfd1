/// <summary>Careers as the fight screen names them (values of ECareer).</summary>
public enum ERoleJob
{
    ROLE_WARRIOR = (int)ECareer.ECareer_Warrior,
    ROLE_HUNTER = (int)ECareer.ECareer_Marksman,
    ROLE_MAGE = (int)ECareer.ECareer_Mage,
}
