/// <summary>
/// One black-market shop (hs_set table): name, art path, refresh period and refresh costs.
/// </summary>
public struct stHeiShiConfig
{
    public int m_iId;
    public string m_iName;
    public string m_iPath;
    public int m_iRefreshTime;
    public int m_iMoneyRefreshNum;
    public int m_iGemRefreshNum;
    public int m_iRefreshNumPerGroup;
    public int m_iPayType;
    public int m_iGroupNum;

    public static stHeiShiConfig Default
    {
        get
        {
            stHeiShiConfig info = new stHeiShiConfig();
            info.m_iName = string.Empty;
            info.m_iPath = string.Empty;
            return info;
        }
    }
}
