/// <summary>Sub ids of ECmdGroup.ECmdGroup_Role and ECmdGroup_Backpack.</summary>
public enum ERoleCmd
{
    ERoleCmd_ZhenClick = 1,
    ERoleCmd_ZhenClickNo = 2,
    ERoleCmd_DebrisCompound = 3,
    ERoleCmd_SetHelpServant = 4,
    ERoleCmd_ClearHelpServant = 5,
}
