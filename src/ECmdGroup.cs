/// <summary>
/// Command group ids, numbered 1212 to 1216 in the order declared.
/// </summary>
public enum ECmdGroup
{
    ECmdGroup_Act = 1212,
    ECmdGroup_Role = 1213,
    ECmdGroup_OutMsg = 1214,
    ECmdGroup_Backpack = 1215,
    ECmdGroup_Activity = 1216,
}
