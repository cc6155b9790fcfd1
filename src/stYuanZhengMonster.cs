/// <summary>
/// Monsters of one expedition floor and the map it is fought on.
/// </summary>
public class stYuanZhengMonster
{
    public int m_iMapId;
    public stMonsterWave m_Monster;
}
