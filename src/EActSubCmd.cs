/// <summary>Sub ids of command 977 and of ECmdGroup.ECmdGroup_Activity, apart from ERoleCmdEx.</summary>
public enum EActSubCmd
{
    EActSubCmd_YuanZheng = 30,
    EActSubCmd_ScoreCard = 31,
}
