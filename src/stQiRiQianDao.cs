/// <summary>
/// Seven-day sign-in award of one day.
/// </summary>
public class stQiRiQianDao
{
    public int m_iDay;
    public System.Collections.Generic.List<stItemInfo> m_awardItems = new System.Collections.Generic.List<stItemInfo>();
}
