/// <summary>
/// One equipment set (taozhuang table): names and the bonus for 2, 3 and 4 pieces worn.
/// </summary>
public class stTaoZhuang
{
    public int m_iId;
    public string m_strName;
    public string m_strFirstName;
    public string m_strTitleName;
    public int m_iHuoDongNum;
    public CIsAttrData[] m_pInfo = new CIsAttrData[3];
}
