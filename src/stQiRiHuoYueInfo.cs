/// <summary>
/// One seven-day activity task: type, text and icon.
/// </summary>
public class stQiRiHuoYueInfo
{
    public int m_iType;
    public string m_szInfo;
    public string m_szIcon;
}
