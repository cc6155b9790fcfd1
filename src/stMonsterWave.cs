/// <summary>
/// One wave of monsters, made of clusters.
/// </summary>
public class stMonsterWave
{
    public stMonsterCluster[] clusters = new stMonsterCluster[0];
}
