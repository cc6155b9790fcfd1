/// <summary>
/// A group of monsters spawned together within a wave.
/// </summary>
public class stMonsterCluster
{
    public stMonsterData[] datas = new stMonsterData[0];
}
