/// <summary>First formation position of a friend's hero.</summary>
public enum eFormationPos
{
    FRIEND_FIRST = 0,
}
