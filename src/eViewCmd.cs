/// <summary>Sub ids of the scene server's view replies 1003 and 1004.</summary>
public enum eViewCmd
{
    SEE_PLAYER = 1,
    SEE_SPECIAL_PLAYER = 2,
    SEE_SERVANT = 3,
    SEE_SPECIAL_SERVANT = 4,
    SEE_HELP_JIANG = 5,
    SEE_DROP_ITEM = 6,
    SEE_SCENE_SKILL = 7,
}
