/// <summary>
/// Starts the animator side of the game: the animator state names are hashed once here.
/// </summary>
public class IcAnimatorManager
{
    public bool InitAll()
    {
        IcAnimatorState.GetState(0);
        return true;
    }
}
