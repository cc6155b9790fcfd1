/// <summary>
/// One step of a command (a scripted sequence, see IcCmdDatabase): what it does, its words, and
/// the step after it (null at the end).
/// </summary>
public class IcStatement
{
    public EIcSemantic semantic;
    public string[] args;
    public IcStatement next;
}
