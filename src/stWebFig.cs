/// <summary>
/// The notice board page read from the notice list (IcOpActivityManager): its address and title.
/// </summary>
public class stWebFig
{
    public string strUrl;
    public string szName;
}
