/// <summary>Difficulty of a dungeon map setting.</summary>
public enum eDungeonDifficulty
{
}
