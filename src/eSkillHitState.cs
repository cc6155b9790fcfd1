/// <summary>
/// Hit states of a skill result. 20 to 29 are the numbers the HP display tests: 20 absorbed,
/// 22 physical immunity, 23 magic immunity, 24 immunity, 25 group war healing, 26 to 29 the
/// four element hits. eSkillType is the offset added to a skill id to tag its HP events.
/// </summary>
public enum eSkillHitState
{
    eNormal = 0,
    eNoHurt = 1,
    eDouble = 2,
    eKilled = 3,
    eHoldOn = 4,
    eCapture = 5,
    HIT_STOP = 6,
    eCure = 7,
    eAbsorb = 20,
    eImmunePhysic = 22,
    eImmuneMagic = 23,
    eImmune = 24,
    eFightAddHp = 25,
    eEleAttackBegin = 26,
    eEleAttackEnd = 29,
    eSkillType = 10000,
}
