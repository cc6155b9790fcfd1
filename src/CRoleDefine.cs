using UnityEngine;

/// <summary>
/// Role constants shared by the creature code and the panels: attribute array sizes, the stats
/// computed from the level table, star and quality limits, and attribute, career and element
/// names and colours.
/// </summary>
public class CRoleDefine
{
    /// <summary>Number of role attributes.</summary>
    public const int ROLE_ATTR_NUM = 52;
    /// <summary>Size in bytes of a role attribute array.</summary>
    public const int ROLE_ATTR_BYTE = ROLE_ATTR_NUM * sizeof(int);

    /// <summary>Heroes fighting in a formation.</summary>
    public const int FIGHT_SERVANT_COUNT = 3;

    /// <summary>Stats taken from the level table, one column each.</summary>
    public const int IPD_AUGM_NUM = 7;
    /// <summary>
    /// Role attribute of each level table column: max HP, attack, defence, magic defence,
    /// critical, dodge and speed.
    /// </summary>
    public static readonly int[] g_iCountAttrIndex = new int[] { 1, 20, 4, 5, 15, 6, 2 };

    /// <summary>Stats a dungeon monster takes from the monster level table.</summary>
    public const int FUBEN_MON_ATTR_NUM = 10;
    public static readonly int[] g_iFuBenMonAttrIndex = new int[] { 1, 15, 20, 21, 4, 5, 2, 3, 19, 40 };

    /// <summary>Percent base of the hidden coefficient: this value changes nothing.</summary>
    public const int HIDDEN_COEFFICIENT = 100;
    public const int FACTOR = 100;
    /// <summary>Divisor of the combat score weights.</summary>
    public const int ZHANLI_FACTOR = 10;

    /// <summary>Quality values per star.</summary>
    public const int ROLE_QUALITY_RATE = 10;
    /// <summary>Highest star a hero reaches.</summary>
    public const int g_iMaxStar = 4;
    /// <summary>Number of star values, 0 to g_iMaxStar.</summary>
    public const int MAX_STAR_NUM = g_iMaxStar + 1;
    /// <summary>Debris asked for when nothing more can be bought with debris.</summary>
    public const int memberStarDebrisMAX = 999999999;

    public static string GetRoleAttrString(int iAttr)
    {
        return Language.Get(string.Format("ROLE_ATTR_{0}", iAttr));
    }

    public static string GetRoleMetierString(int iMetier)
    {
        return Language.Get(string.Format("ROLE_METIER_{0}", iMetier));
    }

    /// <summary>
    /// Colour of an element (attack attribute 1 to 4: fire, ice, poison, thunder).
    /// </summary>
    public static Color GetAttrColor(int iAttr)
    {
        switch (iAttr)
        {
            case 1:
                return new Color(1f, 0.3f, 0f);
            case 2:
                return new Color(0.3f, 0.8f, 1f);
            case 3:
                return new Color(0.4f, 1f, 0.2f);
            case 4:
                return new Color(0.8f, 0.4f, 1f);
        }
        return new Color(1f, 1f, 1f);
    }

    /// <summary>
    /// Name of a fighting position.
    /// </summary>
    public static string GetHeroHor(eFightPosition ePos)
    {
        return Language.Get(string.Format("HERO_HOR_{0}", (int)ePos));
    }

    /// <summary>
    /// Large amounts in ten-thousands: 123456 shows as "12万".
    /// </summary>
    public static string GetUnitByNum(int iNum)
    {
        if (iNum >= 100000)
        {
            return string.Format("{0}{1}", iNum / 10000, Language.Get("UNIT_WAN"));
        }
        return iNum.ToString();
    }
}
