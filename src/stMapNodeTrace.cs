using System.Collections.Generic;

/// <summary>
/// One chapter (land) of the world map: its name, background icon and the stage map ids it holds,
/// normal-mode stages in the first half and hard-mode stages in the second.
/// </summary>
public class stMapNodeTrace
{
    public int id;
    public string name = string.Empty;
    public string strMapIcon = string.Empty;
    public List<int> nodeList = new List<int>();
}
