/// <summary>
/// The target reached by a nearest-role path search.
/// </summary>
public class stDijPathTarget
{
    public IcRole role;
}
