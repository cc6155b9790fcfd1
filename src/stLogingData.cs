/// <summary>
/// Loading-screen tips for a level range.
/// </summary>
public class stLogingData
{
    public string[] contents;
    public int iCount;
}
