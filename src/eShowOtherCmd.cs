/// <summary>Sub ids of the scene server's show-other reply 1046.</summary>
public enum eShowOtherCmd
{
    SHOW_ITEM = 1,
    SHOW_PK_STATE = 2,
    SHOW_CHANGE_SHAPE = 3,
    SHOW_MOVE_SPEED = 4,
    SHOW_EQUIP = 5,
    SHOW_ROLE_LEVEL = 6,
    SHOW_VIP_LEVEL = 7,
    SHOW_TITLE = 8,
    SHOW_UNION = 9,
    SHOW_TEAM_LEADER = 10,
    SHOW_TEAM_MEMBER = 11,
}
