using UnityEngine;

/// <summary>
/// What one VIP level grants (vippower table). The day, activity and authority counts pack one
/// small count per decimal digit.
/// </summary>
public class stVipLevel
{
    public int m_iMoney;
    public int m_iAttr1;
    public int m_iAttr2;
    public int m_iAddDayNum;
    public int m_iAddHuoDongNum;
    public int m_iAddAuthorityNum;
    public int m_iAddTongBang;
    public int m_iGuild_GongXian;
    public int m_iItemTypeId;
    public int m_iEffectCount;
    public Color m_effectColor;
    public int m_iAddCityNum;
    public int m_iZhuanPanNum;
}
