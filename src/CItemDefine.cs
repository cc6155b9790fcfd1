using UnityEngine;

/// <summary>
/// Item type groups (the backpack tabs), the type to part and type to upgrade-kind tables, and the
/// quality colours and names.
/// </summary>
public class CItemDefine
{
    /// <summary>装备页: weapons and armour.</summary>
    public static readonly EIsType[] NewEquipType = new EIsType[]
    {
        EIsType.EIS_Weapon, EIsType.EIS_ZS_Weapon, EIsType.EIS_Armor,
    };

    /// <summary>饰品页: necklaces and rings.</summary>
    public static readonly EIsType[] ShiPinType = new EIsType[]
    {
        EIsType.EIS_Necklace, EIsType.EIS_ZS_Necklace, EIsType.EIS_Ring,
    };

    /// <summary>宝物页: amulets, badges, wings, fashion, rides and ride eggs.</summary>
    public static readonly EIsType[] BaoWuType = new EIsType[]
    {
        EIsType.EIS_Amulets, EIsType.EIS_Huiji, EIsType.EIS_Wing, EIsType.EIS_SZ_Armor,
        EIsType.EIS_Ride, EIsType.EIS_PET_EGG,
    };

    /// <summary>Everything that is not a prop: the three tabs above and the debris.</summary>
    public static readonly EIsType[] NoPropType = new EIsType[]
    {
        EIsType.EIS_Weapon, EIsType.EIS_ZS_Weapon, EIsType.EIS_Armor,
        EIsType.EIS_Necklace, EIsType.EIS_ZS_Necklace, EIsType.EIS_Ring,
        EIsType.EIS_Amulets, EIsType.EIS_Huiji, EIsType.EIS_Wing, EIsType.EIS_SZ_Armor,
        EIsType.EIS_Ride, EIsType.EIS_PET_EGG,
        EIsType.EIS_ITEM_DEBRIS, EIsType.EIS_SEVANT_DEBRIS,
    };

    /// <summary>Types that can be advanced, in the order the advance panel checks the parts.</summary>
    public static readonly EIsType[] AdvanceEquipType = new EIsType[]
    {
        EIsType.EIS_Weapon, EIsType.EIS_Armor, EIsType.EIS_Necklace, EIsType.EIS_Ring,
    };

    public static EEquipPart GetPartByType(EIsType eType)
    {
        switch (eType)
        {
            case EIsType.EIS_Weapon:
            case EIsType.EIS_ZS_Weapon:
                return EEquipPart.EEP_Weapon;
            case EIsType.EIS_Armor:
                return EEquipPart.EEP_Armor;
            case EIsType.EIS_Necklace:
            case EIsType.EIS_ZS_Necklace:
                return EEquipPart.EEP_Necklace;
            case EIsType.EIS_Ring:
                return EEquipPart.EEP_Ring;
            case EIsType.EIS_Amulets:
                return EEquipPart.EEP_Amulets;
            case EIsType.EIS_Huiji:
                return EEquipPart.EEP_HuiJi;
            case EIsType.EIS_Wing:
                return EEquipPart.EEP_Wing;
            case EIsType.EIS_SZ_Armor:
                return EEquipPart.EEP_SZ_Armor;
            case EIsType.EIS_Ride:
            case EIsType.EIS_PET_EGG:
                return EEquipPart.EEP_Ride;
        }
        return EEquipPart.EEP_NULL;
    }

    public static EStarUpType GetStarUpTypeByType(EIsType eType)
    {
        switch (eType)
        {
            case EIsType.EIS_Weapon:
            case EIsType.EIS_ZS_Weapon:
                return EStarUpType.Weapon;
            case EIsType.EIS_Armor:
                return EStarUpType.Armor;
            case EIsType.EIS_Necklace:
            case EIsType.EIS_ZS_Necklace:
                return EStarUpType.Necklace;
            case EIsType.EIS_Ring:
                return EStarUpType.Ring;
            case EIsType.EIS_Amulets:
                return EStarUpType.Amulets;
            case EIsType.EIS_Huiji:
                return EStarUpType.HuiJi;
            case EIsType.EIS_SZ_Armor:
                return EStarUpType.ShiZHuang;
            case EIsType.EIS_Ride:
                return EStarUpType.Ride;
        }
        return EStarUpType.Max;
    }

    /// <summary>
    /// Anything worn in one of the nine parts.
    /// </summary>
    public static bool IsEquipType(EIsType eType)
    {
        return GetPartByType(eType) != EEquipPart.EEP_NULL;
    }

    /// <summary>
    /// The four basic pieces: weapon, armour, necklace and ring.
    /// </summary>
    public static bool IsBaseEquipType(EIsType eType)
    {
        return eType == EIsType.EIS_Weapon || eType == EIsType.EIS_Armor
            || eType == EIsType.EIS_Necklace || eType == EIsType.EIS_Ring;
    }

    /// <summary>
    /// 专属装备: the exclusive weapon and necklace, which unlock extra attributes by strengthening.
    /// </summary>
    public static bool IsStrengthType(EIsType eType)
    {
        return eType == EIsType.EIS_ZS_Weapon || eType == EIsType.EIS_ZS_Necklace;
    }

    /// <summary>
    /// The basic pieces and the exclusive ones.
    /// </summary>
    public static bool IsOwnEquipType(EIsType eType)
    {
        return IsBaseEquipType(eType) || IsStrengthType(eType);
    }

    /// <summary>
    /// Types whose m_iMetier names a hero rather than a career.
    /// </summary>
    public static bool IsMetierType(EIsType eType)
    {
        return eType == EIsType.EIS_ZS_Weapon || eType == EIsType.EIS_ZS_Necklace
            || eType == EIsType.EIS_Ride || eType == EIsType.EIS_PET_EGG;
    }

    public static bool IsOwnSuiPianType(EIsType eType)
    {
        return eType == EIsType.EIS_ITEM_DEBRIS;
    }

    public static bool IsBaoWuType(EIsType eType)
    {
        return System.Array.IndexOf(BaoWuType, eType) >= 0;
    }

    public static bool IsAdvanceType(EIsType eType)
    {
        return System.Array.IndexOf(AdvanceEquipType, eType) >= 0;
    }

    /// <summary>
    /// True for the types in NoPropType (not props). The backpack opens a prop, which is outside
    /// it, in the equipment info popup that carries the Use button.
    /// </summary>
    public static bool IsNoPropType(EIsType eType)
    {
        return System.Array.IndexOf(NoPropType, eType) >= 0;
    }

    public static Color GetColorByQuality(EIsQuality eQuality)
    {
        switch (eQuality)
        {
            case EIsQuality.EIS_Green:
                return new Color(0f, 1f, 0f);
            case EIsQuality.EIS_Blue:
                return new Color(0f, 0.6f, 1f);
            case EIsQuality.EIS_Purple:
                return new Color(0.8f, 0.2f, 1f);
            case EIsQuality.EIS_Orange:
                return new Color(1f, 0.55f, 0f);
            case EIsQuality.EIS_Red:
                return new Color(1f, 0f, 0f);
        }
        return new Color(1f, 1f, 1f);
    }

    public static string GetColorFormatByQuality(EIsQuality eQuality, string str)
    {
        return IcColorDB.GetColorFormatStr(GetColorByQuality(eQuality), str);
    }

    public static string GetItemQualityString(EIsQuality eQuality)
    {
        return Language.Get(string.Format("ITEM_QUALITY_{0}", (int)eQuality));
    }

    /// <summary>
    /// Engraving levels 0 to 3 run white, green, blue, purple.
    /// </summary>
    public static Color GetColorByMingKeLvl(int iLvl)
    {
        switch (iLvl)
        {
            case 1:
                return GetColorByQuality(EIsQuality.EIS_Green);
            case 2:
                return GetColorByQuality(EIsQuality.EIS_Blue);
            case 3:
                return GetColorByQuality(EIsQuality.EIS_Purple);
        }
        return GetColorByQuality(EIsQuality.EIS_White);
    }

    /// <summary>
    /// Who may use the item: every career, a named hero or a career; red when the given role may
    /// not.
    /// </summary>
    public static string GetItemMetireString(CIsItem pItem, IcRole pRole)
    {
        if (pItem == null)
        {
            return string.Empty;
        }
        string str;
        if (pItem.m_iMetier < 1)
        {
            str = Language.Get("ROLE_METIER_0");
        }
        else if (IsMetierType(pItem.m_eType))
        {
            IcRoleInfo pInfo = CGameWorld.GetRoleManager().FindCreatureTP(pItem.m_iMetier);
            str = pInfo != null ? pInfo.GetName() : CRoleDefine.GetRoleMetierString(pItem.GetRideMetier());
        }
        else
        {
            str = CRoleDefine.GetRoleMetierString(pItem.m_iMetier);
        }
        if (pRole != null && !pItem.CanUseByMetier(pRole))
        {
            return IcColorDB.GetColorFormatStr(Color.red, str);
        }
        return str;
    }

    /// <summary>
    /// Label of an award kind with a {0} for the amount.
    /// </summary>
    public static string GetAwardTypeString(EAwardType eType)
    {
        string strKey = null;
        switch (eType)
        {
            case EAwardType.eAward_Money:
                strKey = "Gold";
                break;
            case EAwardType.eAward_Exp:
                strKey = "Exp";
                break;
            case EAwardType.eAward_YuanBao:
                strKey = "VIP_MONEY";
                break;
            case EAwardType.eAward_TiLi:
                strKey = "TILI";
                break;
            case EAwardType.eAward_Feng_Stone:
                strKey = "FengMoShi";
                break;
            case EAwardType.eAward_ShengWang:
                strKey = "ShengWang";
                break;
            case EAwardType.eAward_RongYu:
                strKey = "RongYu";
                break;
            case EAwardType.eAward_GongXian:
                strKey = "GongXian";
                break;
            case EAwardType.eAward_Courage:
                strKey = "YongQiZhi";
                break;
        }
        if (strKey == null)
        {
            return "{0}";
        }
        return Language.Get(strKey) + "{0}";
    }

    /// <summary>
    /// How many of the (award type, value) pairs with a value are of a kind. A negative type is an
    /// item id, so -1 (or the item kind) counts the items.
    /// </summary>
    public static int GetAwardTypeCount(int[] oType, int[] oValue, int iType)
    {
        bool bItem = iType < 0 || iType == (int)EAwardType.EAT_Item;
        int iNum = 0;
        for (int i = 0; i < oType.Length && i < oValue.Length; ++i)
        {
            if (oType[i] == 0 || oValue[i] <= 0)
            {
                continue;
            }
            if (bItem ? oType[i] < 0 : oType[i] == iType)
            {
                iNum++;
            }
        }
        return iNum;
    }
}
