/// <summary>
/// Only the value 4, EPetState_Disable_Skill, is defined here.
/// </summary>
public enum EPetState
{
    EPetState_Disable_Skill = 4,
}
