//星级评定
public enum eStarEventType
{
    EventPassMap = 0,               //完成副本
    EventKillMonster = 1,           //杀死怪物
    EventKillBox = 2,               //开启宝箱
    EventHeroDead = 3,              //英雄死亡少于指定数
    EventJiGuanDamage = 4,          //受到伤害少于指定值
    EventNpc = 5,                   //杀死指定NPC回满HP少于指定次数
    EventHeroZhen = 6,              //英雄指定血量以下
    EventPlayerHp = 7,              //玩家低于指定%
    EventFriend = 8,                //参与人数超过指定人数
    EventNoFriend = 9,              //参与人数低于指定人数
    EventUseHero = 10,              //使用指定英雄
    EventBossTime = 11,             //在指定时间内击杀指定NPC
    /// <summary>
    /// Default type for a new stStarEvent. GetName has no case for it, so it returns m_strName
    /// unchanged.
    /// </summary>
    EventMax,
    /// <summary>
    /// GetName has no case for this either, so it also falls through to m_strName.
    /// </summary>
    EventLastDead,
}

/// <summary>
/// One star-rating condition for a map. m_eType selects how m_iValue1 and m_iValue2 are read when
/// its display text is built.
/// </summary>
public class stStarEvent
{
    public int m_iId;
    public string m_strName = string.Empty;
    public eStarEventType m_eType = eStarEventType.EventMax;
    public string m_strFormatName = string.Empty;
    public int m_iDefault;      //默认是否满足条件
    /// <summary>
    /// Depending on m_eType, this is a creature template id, a count or threshold, or a fight
    /// position cast to eFightPosition.
    /// </summary>
    public int m_iValue1;
    /// <summary>
    /// Second argument for the NPC and timed-boss texts, and the only argument for the player HP
    /// text.
    /// </summary>
    public int m_iValue2;

    /// <summary>
    /// Builds the display text by formatting m_strFormatName with arguments chosen by type. It
    /// falls back to m_strName when pMap is null, the type has no case, or a creature lookup
    /// returns null. The format string must use no more placeholders than that type passes, or
    /// string.Format throws FormatException.
    /// </summary>
    public string GetName(IcMapSetting pMap)
    {
        if (pMap == null)
            return m_strName;

        string strName = m_strName;
        switch (m_eType)
        {
            case eStarEventType.EventPassMap:
                {
                    // For example, the format "Clear {0}" with the map name "Cave" gives "Clear
                    // Cave".
                    strName = string.Format(m_strFormatName, pMap.name);
                }
                break;
            case eStarEventType.EventKillMonster:
            case eStarEventType.EventKillBox:
                {
                    // The creature name comes from the role manager's template lookup keyed by
                    // m_iValue1.
                    IcRoleInfo pRole = CGameWorld.GetRoleManager().FindCreatureTP(m_iValue1);
                    if (pRole != null)
                    {
                        strName = string.Format(m_strFormatName, pRole.GetName());
                    }
                }
                break;
            case eStarEventType.EventHeroDead:
                {
                    strName = string.Format(m_strFormatName, m_iValue1);
                }
                break;
            case eStarEventType.EventJiGuanDamage:
                {
                    strName = string.Format(m_strFormatName, m_iValue1);
                }
                break;
            case eStarEventType.EventNpc:
                {
                    IcRoleInfo pRole = CGameWorld.GetRoleManager().FindCreatureTP(m_iValue1);
                    if (pRole != null)
                    {
                        strName = string.Format(m_strFormatName, pRole.GetName(), m_iValue2);
                    }
                }
                break;
            case eStarEventType.EventHeroZhen:
                {
                    IcRoleInfo pRole = CGameWorld.GetRoleManager().FindCreatureTP(m_iValue1);
                    if (pRole != null)
                    {
                        strName = string.Format(m_strFormatName, pRole.GetName());
                    }
                }
                break;
            case eStarEventType.EventPlayerHp:
                {
                    // Passes m_iValue2, not m_iValue1, as the only format argument.
                    strName = string.Format(m_strFormatName, m_iValue2);
                }
                break;
            case eStarEventType.EventFriend:
                {
                    // Used as is with no formatting, so any braces in it appear as typed.
                    strName = m_strFormatName;                    
                }
                break;
            case eStarEventType.EventNoFriend:
                {
                    strName = m_strFormatName; 
                }
                break;
            case eStarEventType.EventUseHero:
                {
                    strName = string.Format(m_strFormatName, CRoleDefine.GetHeroHor((eFightPosition)m_iValue1));
                }
                break;
            case eStarEventType.EventBossTime:
                {
                    IcRoleInfo pRole = CGameWorld.GetRoleManager().FindCreatureTP(m_iValue1);
                    if (pRole != null)
                    {
                        strName = string.Format(m_strFormatName, pRole.GetName(), m_iValue2);
                    }
                }
                break;
        }

        return strName;
    }
}
