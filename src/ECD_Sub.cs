/// <summary>Sub ids of CG_CmdID.CG_ENTITY_CMD.</summary>
public enum ECD_Sub
{
    ECD_ADD_SERVANT = 1,
    ECD_GET_FREE_TILI = 2,
    ECD_HERO_UPSTAR = 3,
    ECD_HERO_UPQZL = 4,
}
