using System.Collections.Generic;

/// <summary>
/// One NPC dialog entry: its text and the voice files played with it.
/// </summary>
public class IcNPCDialog
{
    public int iId;
    public string iDialog = string.Empty;
    public int iMusicCount;
    public List<string> iMusicList = new List<string>();
}
