/// <summary>
/// A feature that opens at a level: the panel, its name and the panels it leads to.
/// </summary>
public class IcGradeGuild
{
    public int iLvl;
    public int iPanel;
    public string iName;
    public int iChildIndex;
    public int iCount;
    public int[] iContents;
}
