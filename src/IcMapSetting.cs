/*
 * Holds one map's configuration record: type and subtype, dungeon link, scene paths, entry limits,
 * awards, spawn point and star events. The name copy and the description split on '@' are computed
 * on first read and cached. A shared static table turns 1–10 into Roman numerals once SetNoMaCode
 * has filled it. The Is...Map predicates classify a map by checking mapType and subType together.
 */
using System;
using System.Collections.Generic;

public class IcMapSetting
{
    public int id;
    public string name;

    private string mTrimName = null;

    public string trimName
    {
        get
        {
            // The getter caches name on the first read where name is non-empty. While name is null
            // or empty it returns null and checks again on the next read. Once cached, later
            // changes to name are not seen.
            if (mTrimName == null)
            {
                if (!string.IsNullOrEmpty(name))
                {
                    mTrimName = name;
                }
            }
            return mTrimName;
        }
    }

    public eMapType mapType;

    public eMapTypeSub subType;
    public int dungeonId;
    public eDungeonDifficulty dungeonDifficulty;
    public long stateAttr;
    public string display;
    public int weather;
    public string path;
    public string streamedPath;
    public string fileName;
    public string sceneMusic;
    public int[] m_awardItemId = new int[4];
    public int intoLvl;
    public int recomFight;
    public int exhaustion;
    public int limitTime;
    public int limitNum;
    public int m_awardExp;
    public int m_awardMoney;
    public int randomTypeId;
    public int randomCount;
    public string mapDesc;

    //是否和账号绑定
    public bool bAccount = false;


    /// <summary>
    /// 缓存副本描述 拆分成string数组
    /// </summary>
    private string[] mSplitDesc = null;


    //载入地点(玩家中心点)
    public int bornPointX;

    public int bornPointY;

    public float bornRotation;

    // 到此为止怪物与玩家等级差距在指定范围内， 则不会动态调整怪物等级 .
    public int dynamicLvlDiff = 0;

    //星级奖励
    public stStarEvent[] m_pStarEvent = new stStarEvent[3];

    static private Dictionary<int, string> m_NuoMaCode = new Dictionary<int, string>();


    /// <summary>
    /// Fills the numeral table with keys 1 through 10. Dictionary.Add throws ArgumentException on a
    /// duplicate key, so a second call throws.
    /// </summary>
    public static void SetNoMaCode()
    {
        m_NuoMaCode.Add(1, "I");
        m_NuoMaCode.Add(2, "II");
        m_NuoMaCode.Add(3, "III");
        m_NuoMaCode.Add(4, "IV");
        m_NuoMaCode.Add(5, "V");
        m_NuoMaCode.Add(6, "VI");
        m_NuoMaCode.Add(7, "VII");
        m_NuoMaCode.Add(8, "VIII");
        m_NuoMaCode.Add(9, "IX");
        m_NuoMaCode.Add(10, "X");
    }

    /// <summary>
    /// Looks up the numeral for index, e.g. 4 gives "IV". An index outside 1–10, or any index
    /// before SetNoMaCode has run, yields the literal "unkown".
    /// </summary>
    public static string GetNoMaCodeWithIndex(int index)
    {
        string result;
        if (m_NuoMaCode.TryGetValue(index, out result))
        {
            return result;
        }
        return "unkown";
    }

    /// <summary>
    /// 用于多语言解析mapdesc的属性
    /// </summary>
    public string[] SplitDesc
    {
        get
        {
            // The split result is cached, so edits to mapDesc after the first read are not
            // reflected. A null or empty mapDesc returns null and is checked again on the next
            // read. For example "A@B@" yields three entries: "A", "B" and an empty string.
            if (mSplitDesc == null)
            {
                if (!string.IsNullOrEmpty(mapDesc))
                {
                    char[] delSplit = { '@' };
                    mSplitDesc = mapDesc.Split(delSplit);
                }
            }
            return mSplitDesc;
        }
    }

    //否属性匹配
    public bool IsStateAttr(long v)
    {
        // True when any bit of v is also set in stateAttr, not only when all are. With stateAttr 6
        // (binary 110), v 2 gives true and v 9 (binary 1001) gives false.
        long res = v & stateAttr;
        if (res == 0)
            return false;
        else
            return true;
    }


    //副本怪物动态调整属性
    public bool IsDynamicLvl()
    {
        // Requires both the dynamic-level bit and the plain dungeon map type.
        if (IsStateAttr((long)eMapStateAttr.eMapStateAttr_DynamicLvl) && mapType == eMapType.eMapType_dungeon)
            return true;
        return false;
    }

    public bool IsYuanZhengMap()
    {
        if (this.mapType == eMapType.eMapType_dungeon && this.subType == eMapTypeSub.eMapTypeSub_YuanZheng)
            return true;
        return false;
    }

    public bool IsDungeonMap()
    {
        if (this.mapType == eMapType.eMapType_dungeon && this.subType == eMapTypeSub.eMapTypeSub_Dungeon)
            return true;

        return false;
    }

    public bool IsShiLianMap()
    {
        if (this.mapType == eMapType.eMapType_dungeon && this.subType == eMapTypeSub.eMapTypeSub_ShiLian)
            return true;

        return false;
    }

    public bool IsMoWangBoxMap()
    {
        if (this.mapType == eMapType.eMapType_dungeon && this.subType == eMapTypeSub.eMapTypeSub_Box)
            return true;

        return false;
    }

    public bool IsGuildMap()
    {
        if (this.mapType == eMapType.eMapType_dungeon && this.subType == eMapTypeSub.eMapTypeSub_Guild)
            return true;

        return false;
    }

    public bool IsSkillShowMap()
    {
        if (this.mapType == eMapType.eMapType_dungeon && this.subType == eMapTypeSub.eMapTypeSub_SkillShow)
            return true;

        return false;
    }

    public bool IsTaskMap()
    {
        // Unlike the other predicates, this one requires the team dungeon map type rather than the
        // plain dungeon type.
        if (this.mapType == eMapType.eMapType_dungeon_team && this.subType == eMapTypeSub.eMapTypeSub_FuMuo)
            return true;

        return false;
    }

    public bool IsChallengeMap()
    {
        if (this.mapType == eMapType.eMapType_dungeon && this.subType == eMapTypeSub.eMapTypeSub_Challenge)
            return true;

        return false;
    }

    public bool IsCourageSeaMap()
    {
        if (this.mapType == eMapType.eMapType_dungeon && this.subType == eMapTypeSub.eMapTypeSub_CourageSea)
            return true;

        return false;
    }
}
