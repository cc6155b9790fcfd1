/// <summary>Sub ids of command 977 and of ECmdGroup.ECmdGroup_Activity, apart from ERoleCmdEx.</summary>
public enum EActSubCmd
{
    EActSubCmd_YuanZheng = 30,
    EActSubCmd_ScoreCard = 31,
    /// <summary>The trial tower's reset (answered by SMsgNew_2_Event.EVENT_C_TOWER_RESET).</summary>
    EActSubCmd_TowerReset = 32,
    /// <summary>A trial tower floor won (answered by SMsgNew_2_Event.EVENT_C_QUICK_TOWER).</summary>
    EActSubCmd_TowerFloor = 33,
}
