/// <summary>
/// The world boss reward: the player's rank and the reward items; only the first itemCount entries
/// of items are valid.
/// </summary>
public struct WorldBossData
{
    public int rank;
    public int itemCount;
    public WorldBossItem[] items;
}
