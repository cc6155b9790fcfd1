/// <summary>
/// The system clipboard's text (copying a role name). The stand-in keeps it in the process.
/// </summary>
public static class ClipBoardHelp
{
    static string s_text = string.Empty;

    public static string clipBoard
    {
        get { return s_text; }
        set { s_text = value ?? string.Empty; }
    }
}
