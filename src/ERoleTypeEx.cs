/// <summary>
/// Second-level ids after ERoleCmdEx_MijingMessage, and sub ids of ECmdGroup_Act and command
/// 1030; numbered apart from ERoleCmdEx and the other ids of those commands.
/// </summary>
public enum ERoleTypeEx
{
    ERoleTypeSub_Mijing_Look = 1,
    ERoleTypeSub_Mijing_Result = 2,
    ERoleTypeSub_qiyuan = 10,
    ERoleTypeSub_ReleaseActiveSkill = 11,
}
