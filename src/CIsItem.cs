/*
 * Holds one item definition: display strings, quality, equip part, role attribute bonuses, set
 * membership and other table-driven flags. Names formatted with the quality color are built on
 * first access and cached. Further table columns are read by LoadSameInfo, and helpers map the
 * item type to an equip part, a set index or an enhancement category, and work out combat value
 * and metier eligibility.
 */
using UnityEngine;

public class CIsItem : IcSlotObject
{
    public short m_iItemID;//物品ID
    public EIsType m_eType; // 类型*
    public string Name { get; set; } // 名字*
    public string Description { get; set; } // 描述*
    public string DisplayPic { get; set; } // 显示在Icon上的图片*
    public string GroudPrefab { get; set; } // 地图上显示的图片*
    /// <summary>
    /// Built once and cached. The cache is not rebuilt when Name or m_eQLvl change later, and an
    /// empty result is built again on each access.
    /// </summary>
    public string QualityName
    {
        get
        {
            if (string.IsNullOrEmpty(mQualityName))
                mQualityName = CItemDefine.GetColorFormatByQuality(m_eQLvl, Name);
            return mQualityName;
        }

    }
    /// <summary>
    /// Drops everything up to and including the first ']' or '】' before coloring, so "abc]def"
    /// gives "def". Names with neither character are colored as they are.
    /// </summary>
    public string TrimQualityName
    {
        get
        {
            if (string.IsNullOrEmpty(mTrimQualityName))
            {
                char[] delChars = { ']', '】' };
                int index = Name.IndexOfAny(delChars);
                if (index >= 0)
                {
                    string name = Name.Remove(0, index + 1);
                    mTrimQualityName = CItemDefine.GetColorFormatByQuality(m_eQLvl, name);
                }
                else
                    mTrimQualityName = CItemDefine.GetColorFormatByQuality(m_eQLvl, Name);
            }

            return mTrimQualityName;
        }

    }
    public string BracketsName
    {
        get
        {
            // Cached when non-null, unlike the other two names, which check for empty; the name is
            // wrapped in square brackets before coloring.
            if (mBracketsName == null)
                mBracketsName = CItemDefine.GetColorFormatByQuality(m_eQLvl, string.Format("[{0}]", Name));
            return mBracketsName;
        }
    }
    string mQualityName;
    string mTrimQualityName;
    string mBracketsName;

    public int m_iSmithingLvl;//锻造次数*
    public int m_iPrice = 0; // 价格*
    public int m_iPriceJinBi;//金币价格*
    
    public EIsQuality m_eQLvl = EIsQuality.EIS_White; // 品质*
    public int m_iCapacity = 1; // 容量*
    public CMhRange m_oDurability; // 耐久度*
    public int m_iVNum0;//最大存储数量*
    public int m_iVNum1;//初始值*
    public int m_iVNum2;//随机次数*
    public int m_iUseLvl;//使用等级下限*
    public int m_iUseMaxLvl;//使用等级上限*
    public int m_iMetier;//使用职业*
    public int m_iAdvanceDif; // 进阶难度*
    public int m_iCoolDown;//物品采集使用完毕的cd时间
    /// <summary>
    /// The equipment box compares this with == to count worn pieces of one set.
    /// </summary>
    public stTaoZhuang m_pTaoZhuang;     // 收集表中的套装*
    public int m_iZhuangBeiType;//装备类型
    public EStarUpType m_eStarUpType = EStarUpType.Max;//对应物品进阶表的类型
    public int m_iDropType; // 物品掉落类型
    public string m_strDropSound; // 物品掉落音效*
    public string m_strPickSound; // 物品拾起音效*
    public bool m_bUseable; // 能否使用*
    public bool m_bSell; // 能否售卖*
    public bool m_bUseableCopy;//副本是否可用
    public bool m_bUseableGuild; // 军团中是否可用*
    public bool m_bShop = true;// 商城能否购买*

    /// <summary>
    /// Set by CountPart from m_eType; values 0 to 8 match the nine equipment box slots.
    /// </summary>
    public EEquipPart m_ePart; // 装备部位*
    public bool m_bDecompose; // 能否分解*
    public int m_iScript; // 使用后调用脚本*
    /// <summary>
    /// Attribute index raised by m_iAttrNum1 in GetZhanLi and by data attr 2 when the item is
    /// equipped; it is also an index into g_oZhanLiFen.
    /// </summary>
    public short m_iRoleAttr1; // 角色加成属性1*
    public short m_iRoleAttr2; // 角色加成属性2*
    public int m_iAttrNum1; // 初始值1*
    public int m_iAttrNum2; // 初始值2*
    public CMhRange m_oRandStrength1 = new CMhRange(); // 1生长系数*
    public CMhRange m_oRandStrength2 = new CMhRange(); // 2生长系数*
    public int m_iXianZhiNum; // 限制数量*
    public int m_iGongGongCoolDown;//公共冷却
    public int m_iTeShuCoolDown;//特殊冷却
    public int m_iUseTime;//读条时间
    public int m_iUseNeedType;//类型要求
    public int m_iLifeXiangGuan; // 生活技能相关
    public int m_iPackType;//背包类型*
    public int m_iGongJiSudu; //攻击速度
    public short m_iChengJiuId;//成就id
    public int m_iChengJiuState;//成就状态
    public bool m_bLiKaiBeiBao = true;//离开视野
    public int m_iPublicSellAddMoney;//公共售价
    public int m_iShowRoman;//是否显示字母
    public int m_iFubenLevel; // 副本费消耗活力

    public int m_iMingKeMax;//铭刻次到达最大待遇

    public int m_iKillType;	//是否时杀怪任务的关联物品
    public int m_iCategory; // 物品展示种类*
    public int m_iSellPrice;	// 售价*
    public int m_iShowType;//显示的类型
    public int m_iShowIndex;//显示的位置

    public CIsItem() { }

    #region Util

    public string IconSprite
    {
        get { return DisplayPic; }
    }
    /// <summary>
    /// IcSlotObject text is always empty for items; the icon comes from DisplayPic.
    /// </summary>
    public string Text
    {
        get { return string.Empty; }
    }
    public eSlotType Type
    {
        get { return eSlotType.Item; }
    }
    #endregion

    /// <summary>
    /// Uses the same 0 to 8 range that the equipment box checks before filling a slot.
    /// </summary>
    public bool TryEquip()
    {
        if ((int)m_ePart < 0 || (int)m_ePart >= 9)
        {
            return false;
        }
        return true;
    }

    public bool IsSmithing()
    {
        if (m_iSmithingLvl > 0)
        {
            return true;
        }
        return false;
    }

    public bool IsSell()
    {
        return m_bSell;
    }

    public bool IsDecompose()
    {
        return m_bDecompose;
    }

    public bool IsExchange()
    {
        return true;
    }

    /// <summary>
    /// Only 1 to 6 are kept; for example 0 or 7 both become white.
    /// </summary>
    public void SetQLvl(int num)
    {
        if (num < 1 || num >= 7)
        {
            m_eQLvl = EIsQuality.EIS_White;
        }
        else
        {
            m_eQLvl = (EIsQuality)num;
        }
    }
    /// <summary>
    /// Needs m_eType to be set first, since both the part and the star-up type come from it.
    /// </summary>
    public void CountPart()
    {
        m_ePart = CItemDefine.GetPartByType(m_eType);
        m_eStarUpType = CItemDefine.GetStarUpTypeByType(m_eType);
    }
    /// <summary>
    /// Weapons map to 0, armor to 1, necklaces to 2 and rings to 3; any other type is logged and
    /// gives -1.
    /// </summary>
    public int GetTaoZhuangIndex()
    {
        int iIndex = -1;
        switch (m_eType)
        {
            case EIsType.EIS_ZS_Weapon:
            case EIsType.EIS_Weapon:
                iIndex = 0;
                break;
            case EIsType.EIS_Armor:
                iIndex = 1;
                break;
            case EIsType.EIS_ZS_Necklace:
            case EIsType.EIS_Necklace:
                iIndex = 2;
                
                break;
            case EIsType.EIS_Ring:
                iIndex = 3;
                break;
            default:
                IcLog.Log(string.Format("{0} 不是套装啊！！！！", Name));
                iIndex = -1;
                break;
        }
        return iIndex;
    }

    public void  SetPublicSellAddMoney(int iMoney)
    {
        // Integer five percent, rounded down: a sell price of 199 gives 995 / 100 = 9.
        m_iPublicSellAddMoney = iMoney * 5 / 100;
    }
    /// <summary>
    /// Reads a fixed sequence of columns. The first failure returns false, and fields read before
    /// it keep their new values.
    /// </summary>
    public bool LoadSameInfo(IcCSVFile csv)
    {
        if (csv == null)
        {
            return false;
        }

        int iTmp = 0;

        if (!csv.TextGetInt(out  iTmp, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (m_eType == EIsType.EIS_Life)
        {
            // The first column is stored as a cooldown only for life items; for other types it is
            // read and discarded.
            m_iCoolDown = iTmp;
        }
        if (!csv.TextGetInt(out m_iLifeXiangGuan, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        if (!csv.TextGetInt(out m_iAdvanceDif, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // Advance difficulty must be 0 to 5, or loading fails.
        if (m_iAdvanceDif < 0 || m_iAdvanceDif > 5)
        {
            IcLog.LogError("进阶阶段填错了！");
            return false;
        }
        if (!csv.TextGetInt(out m_iSellPrice, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        
        // Depends on m_iSellPrice, which is read just above, so this step must stay after that
        // read.
        SetPublicSellAddMoney(m_iSellPrice);
        if (!csv.TextGetInt(out m_iXianZhiNum, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (!csv.TextGetInt(out m_iPackType, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        if (!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // A 0 in this column clears the field; any other value sets it.
        m_bLiKaiBeiBao = iTmp != 0;
        if (!csv.TextGetInt(out m_iPriceJinBi, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        if (!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        // Cast to short, so values outside the short range wrap around.
        m_iChengJiuId = (short)iTmp;
        if (!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        m_iChengJiuState = iTmp;

        // The last column is read only so that the read position moves past it; its value is not
        // stored.
        if (!csv.TextGetInt(out iTmp, IcCSVFile.NEXTWORD))
        {
            return false;
        }
      
        return true;
    }

    /// <summary>
    /// Ids below 1 mean no set and count as success.
    /// </summary>
    public bool SetTaoZhuang(short iId)
    {
        if (iId < 1)
        {
            return true;
        }

        return CGameWorld.GetItemManager().AddTmpTaoZhuang(this,iId);
    }

    /// <summary>
    /// Each bonus is its base value times that attribute's weight, divided by 10 in integer math.
    /// Example: 50 with a weight of 30 gives 1500 / 10 = 150.
    /// </summary>
    public int GetZhanLi()
    {
        int iZhanLi = m_iAttrNum1 * CRoleManager.g_oZhanLiFen[m_iRoleAttr1] / 10;
        iZhanLi += m_iAttrNum2 * CRoleManager.g_oZhanLiFen[m_iRoleAttr2] / 10;
        return iZhanLi;
    }

    public EEnhanceType GetEnhanceType()
    {
        switch (this.m_eType)
        {
            case EIsType.EIS_ZS_Weapon:
            case EIsType.EIS_ZS_Necklace:
            case EIsType.EIS_Necklace:
            case EIsType.EIS_Ring:
            case EIsType.EIS_Weapon:
            case EIsType.EIS_Armor:
                return EEnhanceType.EEnhanceType_Common;
            case EIsType.EIS_Amulets:
                return EEnhanceType.EEnhanceType_Amulets;
            case EIsType.EIS_Huiji:
                return EEnhanceType.EEnhanceType_Medal;
            case EIsType.EIS_SZ_Armor:
                return EEnhanceType.EEnhanceType_Fashion;
			case EIsType.EIS_Wing:
				return EEnhanceType.EEnhanceType_Wing;
            case EIsType.EIS_Ride:
                return EEnhanceType.EEnhanceType_Ride;
            default:
                return EEnhanceType.EEnhanceType_Max;
        }
    }

    /// <summary>
    /// If the second minimum is positive, the result is the average of the two minima over 100;
    /// otherwise it is the first alone. Example: 120 and 80 give 200 / 200 = 1.0; 120 and 0 give
    /// 1.2.
    /// </summary>
    public float GetChengZhang()
    {
        if (this.m_oRandStrength2.Min > 0)
        {
            return ((float)this.m_oRandStrength1.Min + (float)(this.m_oRandStrength2.Min)) / 200f;
        }
        return ((float)this.m_oRandStrength1.Min) / 100f;
    }

    /// <summary>
    /// A metier of 0 or less allows every role. For metier-type items the role's type id is checked
    /// by the item manager; for other items the role's attribute 26 must equal m_iMetier.
    /// </summary>
    public bool CanUseByMetier(CBaseCreature pRole) //公用函数
    {
        if (pRole == null)
        {
            return false;
        }

        if (m_iMetier > 0)
        {
            if (CItemDefine.IsMetierType(this.m_eType))
            {
                if (!CItemManager.IsRoleMetier(this, pRole.GetTypeId()))
                {
                    return false;
                }
            }
            else if (pRole.GetAttr(26) != m_iMetier)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// For metier-type items, m_iMetier is looked up as a creature template and that template's
    /// attribute 26 is returned. Otherwise, or when the lookup finds nothing, the raw value is
    /// returned.
    /// </summary>
    public int GetRideMetier()
    {
        if (CItemDefine.IsMetierType(m_eType) && m_iMetier > 0)
        {
            IcRoleInfo pInfo = CGameWorld.GetRoleManager().FindCreatureTP(m_iMetier);
            if (pInfo != null)
            {
                return pInfo.GetAttr(26);
            }
        }

        return m_iMetier;
    }

    public bool IsDebris()
    {
        if (m_eType == EIsType.EIS_ITEM_DEBRIS || m_eType == EIsType.EIS_SEVANT_DEBRIS)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Allows writing if (item) as a null check.
    /// </summary>
    public static implicit operator bool(CIsItem item)
    {
        if (item == null)
        {
            return false;
        }
        return true;
    }
}
