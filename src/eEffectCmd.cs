/// <summary>Sub ids of the scene server's effect list reply 1016.</summary>
public enum eEffectCmd
{
    REP_ADD_EFFECT = 1,
    REP_DELETE_EFFECT = 2,
    REP_ADD_CHIXU_SKILL = 3,
    REP_UPDATE_CHIXU_SKILL = 4,
    REP_DELETE_CHIXU_SKILL = 5,
}
