/// <summary>Sub ids of the scene server's reply 1040 (life skills and gems).</summary>
public static class SMsgLifeSkill
{
    public const int LIFE_SKILL_RESULT_VIP_BAO = 1;
    public const int LIFE_SKILL_RESULT_HP_CHANGE = 2;
    public const int LIFE_SKILL_RESULT_GET_MONTH_CARD = 3;
    public const int LIFE_SKILL_RESULT_REFRESH_CRYSTAL = 4;
    public const int LIFE_SKILL_RESULT_EQUIP_GEM = 5;
    public const int LIFE_SKILL_RESULT_UNEQUIP_GEM = 6;
    public const int LIFE_SKILL_RESULT_OPEN_GEM_SLOT = 7;
    public const int LIFE_SKILL_RESULT_COMBINE_GEM = 8;
}
