/// <summary>How many roles around the player are shown.</summary>
public enum eSurroundCount
{
    Low,
    Normal,
    High,
}
