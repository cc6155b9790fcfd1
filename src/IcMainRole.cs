/// <summary>
/// The main role as the dungeon screens read it (stars won in each level). Got from the main
/// role by an explicit conversion.
/// </summary>
public class IcMainRole
{
    private IcPlayer m_player;

    private IcMainRole(IcPlayer player)
    {
        m_player = player;
    }

    public static explicit operator IcMainRole(IcPlayer player)
    {
        return player != null ? new IcMainRole(player) : null;
    }

    public int GetGuanStar(short iGuanId)
    {
        return m_player.GetGuanStar(iGuanId);
    }
}
