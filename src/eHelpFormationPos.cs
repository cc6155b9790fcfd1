/// <summary>Third helping friend (helper positions are 0 to 2).</summary>
public enum eHelpFormationPos
{
    HELP_FRIEND_THIRD = 2,
}
