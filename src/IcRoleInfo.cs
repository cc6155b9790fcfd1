/*
 * Holds one role's static definition, filled from a CSV row by Load and then read through getters
 * by the rest of the game. Numeric stats live in two 52-slot int arrays indexed by attribute id: a
 * base array and a temporary array, which GetValidAttr adds together. Load resolves skill ids
 * through CGameWorld's skill manager and show ids through its role manager, so those tables must
 * already be loaded; a missing role show fails the load, while a missing skill is just skipped.
 * LoadMonLvlInfo parses a shorter per-level row into a template object, and SetMonAttrByLvl later
 * copies stats from that template into this role.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcRoleInfo : IcSlotObject
{
    /// <summary>
    /// Base attributes indexed by attribute id; 52 slots, the same count GetZhanLi loops over, so
    /// any index outside 0..51 throws.
    /// </summary>
    private int[] m_attr = new int[52];

    /// <summary>
    /// Temporary attributes with the same indexing, added onto m_attr by GetValidAttr; Load writes
    /// slot 19 here from its own column.
    /// </summary>
    private int[] m_tmpAttr = new int[52];

    private int m_iTypeId;

    /// <summary>
    /// Row key into the monster level table used by SetMonAttrByLvl; stays -1 until Load reads it.
    /// </summary>
    private int m_iMonlvlIndex = -1;

    private string m_name;

    private string m_strDesc = string.Empty;

    private string m_topInfo;

    private ERoleType m_PlayerType;

    private eFightPosition m_fightPosition;

    private bool m_bWorldBoss;

    private bool m_bDungeonClear = true;

    private int m_iHiddenCoefficient;

    /// <summary>
    /// Default of 5 applies only when Load is not called, since Load overwrites it with an integer
    /// column cast to float.
    /// </summary>
    private float m_ReliveTime = 5f;

    /// <summary>
    /// Five values read by Load from consecutive columns; GetNewEvenNum returns 0 for any index
    /// outside 0..4.
    /// </summary>
    private int[] m_iNewEvenNum = new int[5];

    /// <summary>
    /// Three skill ids per group; a value below 1 counts as an empty slot in GetSkillList, and 0
    /// never matches in IsPassiveSkill.
    /// </summary>
    private int[] m_oOrdinarySkill = new int[3];

    private int[] m_oActiveSkill = new int[3];

    private int[] m_oPassiveSkill = new int[3];

    /// <summary>
    /// Level-specific copies made with CreateTmpCopy, appended by Load and never cleared, so
    /// loading twice would hold both sets.
    /// </summary>
    private List<CBaseSkill> m_oUseSkill = new List<CBaseSkill>();

    /// <summary>
    /// Up to two entries, one per HP trigger block in the row that names a skill found by the
    /// manager.
    /// </summary>
    private List<stHpTriggerSkillInfo> m_pHpTriggerSkill = new List<stHpTriggerSkillInfo>();

    private IcRoleShowData m_roleShowData;

    private IcRoleShowData m_modelShowData;

    private string m_footStep;

    private string m_dialogAudio;

    private EAttackModel m_eAttackMode;

    private EBeatenModel m_eBeatenModel;

    private EMoveModel m_eMoveModel;

    private eTrapActivateType m_eTrapActivateType;

    private int m_stateEffectId;

    private int m_commandOnDead;

    private float m_runBackLimit;

    private float m_climbSpeed;

    private int m_pathId;

    private int m_iAccumulationSkillInterval;

    private int m_iHpSliderNum;

    private int m_iNpcDoType;

    private int m_bornType;

    private int m_dieType;

    private CBaseSkill m_pDeadSkill;

    private CBaseSkill m_pReactSkill;

    private CBaseSkill m_pImpactSkill;

    private bool m_bMagicDamage;

    /// <summary>
    /// Cosine of half the configured angle, set in Load; the raw angle in degrees stays in
    /// attribute 40.
    /// </summary>
    private float m_fovCache;

    private stRoleEffectData m_staticEffectData;    // 角色身上的静态特效数据

    private int m_iNeedDebrisTypeId;

    /// <summary>
    /// Indexed by star level 0..3 when GetNeedDebrisNumByStar is given an explicit star.
    /// </summary>
    private static int[] g_needStarNum = new int[]{50, 150, 450, 800};

    /// <summary>
    /// Indexed by the role's own attribute 43 when GetNeedDebrisNumByStar is called with no star;
    /// index 4 or more never reaches this table.
    /// </summary>
    private static int[] g_zhaoStarNum = new int[]{10, 30, 90, 270, 630};

    /// <summary>
    /// Indexed by attribute 43 in GetReturnDebrisNum; the last entry returns 0.
    /// </summary>
    private static int[] g_returnStarNum = new int[]{10, 20, 30, 40, 0};

    public string IconSprite
    {
        get
        {
            // Both the show data and its model must exist; otherwise the fallback sprite name
            // below is used.
            if (this.m_roleShowData != null && this.m_roleShowData.model != null)
            {
                return this.m_roleShowData.model.icon;
            }

            // Fallback sprite name used when no role show data has been loaded.
            return "0";
        }
    }

    public string Text
    {
        get
        {
            return string.Empty;
        }
    }

    public eSlotType Type
    {
        get
        {
            return eSlotType.Role;
        }
    }

    private void SetFov(float val)
    {
        this.m_fovCache = val;
    }

    public stRoleEffectData GetStaticEffectData()
    {
        return this.m_staticEffectData;
    }

    public void SetStaticEffectData(stRoleEffectData val)
    {
        this.m_staticEffectData = val;
    }

    public int GetNeedDebrisTypeId()
    {
        return this.m_iNeedDebrisTypeId;
    }

    public void SetNeedDebrisTypeId(int val)
    {
        this.m_iNeedDebrisTypeId = val;
    }

    /// <summary>
    /// Reads only the base value; use GetValidAttr to include the temporary part.
    /// </summary>
    public int GetAttr(int idx)
    {
        return this.m_attr[idx];
    }

    private void SetAttr(int idx, int value)
    {
        this.m_attr[idx] = value;
    }

    /// <summary>
    /// Adds onto the existing base value instead of replacing it, so the array is not
    /// bounds-checked beyond the normal array exception.
    /// </summary>
    private void AddAttr(int idx, int add)
    {
        this.m_attr[idx] = this.m_attr[idx] + add;
    }

    public int GetTmpAttr(int idx)
    {
        return this.m_tmpAttr[idx];
    }

    private void SetTmpAttr(int idx, int value)
    {
        this.m_tmpAttr[idx] = value;
    }

    private void AddTmpAttr(int idx, int add)
    {
        this.m_tmpAttr[idx] = this.m_tmpAttr[idx] + add;
    }

    /// <summary>
    /// Effective value is base plus temporary. Example: base attribute 19 of 30 and temporary 19 of
    /// 5 gives 35.
    /// </summary>
    public int GetValidAttr(int attr)
    {
        return this.m_attr[attr] + this.m_tmpAttr[attr];
    }

    /// <summary>
    /// Returns the backing array itself, so a caller writing into it changes this role's attributes
    /// directly.
    /// </summary>
    public int[] GetAttr()
    {
        return this.m_attr;
    }

    /// <summary>
    /// Same as GetAttr(): the live temporary array, not a snapshot.
    /// </summary>
    public int[] GetTmpAttr()
    {
        return this.m_tmpAttr;
    }

    /// <summary>
    /// Collection roles count as monsters only when collectIncluded is true, which is the default;
    /// with false only the four combat types below match.
    /// </summary>
    public bool IsMonster(bool collectIncluded = true)
    {
        if (collectIncluded && this.m_PlayerType == ERoleType.EROLE_COLLECTION)
        {
            return true;
        }

        return this.m_PlayerType == ERoleType.EROLE_MONSTER
               || this.m_PlayerType == ERoleType.EROLE_BOSS 
               || this.m_PlayerType == ERoleType.EROLE_MONSTER_ELITE 
               || this.m_PlayerType == ERoleType.ERT_ActivityBoss;
    }

    public bool IsTrap()
    {
        return this.m_PlayerType == ERoleType.EROLE_TRAP;
    }

    /// <summary>
    /// True only for an NPC whose attack mode is EAM_XUNLUO; other role types return false whatever
    /// their attack mode.
    /// </summary>
    public bool IsPathNpc()
    {
        if (this.m_PlayerType == ERoleType.EROLE_NPC)
        {
            if (this.m_eAttackMode == EAttackModel.EAM_XUNLUO)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Pure type id check against a fixed list of six ids; it does not look at the role type.
    /// </summary>
    public bool IsJianXian()
    {
        return m_iTypeId == 1002 || m_iTypeId == 1212 || m_iTypeId == 1502 || m_iTypeId == 6033 || m_iTypeId == 6133 ||
               m_iTypeId == 1005;
    }

    public bool IsPlayerType()
    {
        return m_PlayerType == ERoleType.EROLE_PLAYER ||
               m_PlayerType == ERoleType.EROLE_PLAYER;
    }

    public string GetName()
    {
        return this.m_name;
    }

    public int GetTypeId()
    {
        return this.m_iTypeId;
    }

    public ERoleType GetPlayerType()
    {
        return this.m_PlayerType;
    }

    public eFightPosition GetFightPosition()
    {
        return this.m_fightPosition;
    }

    public bool IsWorldBoss()
    {
        return this.m_bWorldBoss;
    }

    public string GetTopInfo()
    {
        return this.m_topInfo;
    }

    public IcRoleShowData GetRoleShowData()
    {
        return this.m_roleShowData;
    }

    public IcRoleShowData GetModelShowData()
    {
        return this.m_modelShowData;
    }

    public string GetFootStep()
    {
        return this.m_footStep;
    }

    public string GetDialogAudio()
    {
        return this.m_dialogAudio;
    }

    public EAttackModel GetAttackMode()
    {
        return this.m_eAttackMode;
    }

    public EBeatenModel GetBeatenModel()
    {
        return this.m_eBeatenModel;
    }

    public EMoveModel GetMoveModel()
    {
        return this.m_eMoveModel;
    }

    public eTrapActivateType GetTrapActivateType()
    {
        return this.m_eTrapActivateType;
    }

    public int GetStateEffectId()
    {
        return this.m_stateEffectId;
    }

    public int GetCommandOnDead()
    {
        return this.m_commandOnDead;
    }

    public float GetRunBackLimit()
    {
        return this.m_runBackLimit;
    }

    public float GetClimbSpeed()
    {
        return this.m_climbSpeed;
    }

    public int GetPathId()
    {
        return this.m_pathId;
    }

    public int GetAccumulationSkillInterval()
    {
        return this.m_iAccumulationSkillInterval;
    }

    public int GetMonlvlIndex()
    {
        return this.m_iMonlvlIndex;
    }

    public string GetDesc()
    {
        return this.m_strDesc;
    }

    /// <summary>
    /// Returns the column Load stores as the HP slider count.
    /// </summary>
    public int getHpSliderNum()
    {
        return this.m_iHpSliderNum;
    }

    public bool IsDungeonClear()
    {
        return this.m_bDungeonClear;
    }

    /// <summary>
    /// Bit test against the NPC flags column: with flags 5, itype 4 gives true and itype 2 gives
    /// false; itype 0 always gives false.
    /// </summary>
    public bool IsNpcDoType(int itype)
    {
        if ((this.m_iNpcDoType & itype) != 0)
        {
            return true;
        }
        return false;
    }

    public int GetBornType()
    {
        return this.m_bornType;
    }

    public int GetDieType()
    {
        return this.m_dieType;
    }

    public float GetReliveTime()
    {
        return this.m_ReliveTime;
    }

    /// <summary>
    /// Index range 0..4 matches the five columns read by Load; out-of-range indexes give 0, the
    /// same as an empty slot.
    /// </summary>
    public int GetNewEvenNum(int idx)
    {
        if (idx < 0 || idx >= 5)
        {
            return 0;
        }
        return this.m_iNewEvenNum[idx];
    }

    /// <summary>
    /// Out-of-range indexes return 0, which callers cannot tell apart from an empty slot.
    /// </summary>
    public int GetOrdinarySkill(int idx)
    {
        if (idx < 0 || idx >= 3)
        {
            return 0;
        }
        return this.m_oOrdinarySkill[idx];
    }

    public int GetActiveSkill(int idx)
    {
        if (idx < 0 || idx >= 3)
        {
            return 0;
        }
        return this.m_oActiveSkill[idx];
    }

    /// <summary>
    /// Builds a new list on each call: active skills first, then passive, skipping ids below 1 and
    /// ids the manager cannot find. Ordinary skills are not included, and these are the manager's
    /// shared skill objects, not per-role copies.
    /// </summary>
    public List<CBaseSkill> GetSkillList()
    {
        CBaseSkill skill = null;
        List<CBaseSkill> list = new List<CBaseSkill>();
        CSkillManager manager = CGameWorld.GetSkillManager();
        for (int i = 0; i < 3; i++)
        {
            if (this.m_oActiveSkill[i] >= 1)
            {
                skill = manager.FindSkill(this.m_oActiveSkill[i]);
                if (skill != null)
                {
                    list.Add(skill);
                }
            }
        }
        for (int j = 0; j < 3; j++)
        {
            if (this.m_oPassiveSkill[j] >= 1)
            {
                skill = manager.FindSkill(this.m_oPassiveSkill[j]);
                if (skill != null)
                {
                    list.Add(skill);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Zero slots are excluded, so IsPassiveSkill(0) is false even when a slot is empty.
    /// </summary>
    public bool IsPassiveSkill(int iSkillId)
    {
        for (int i = 0; i < 3; i++)
        {
            if (this.m_oPassiveSkill[i] != 0 && iSkillId == this.m_oPassiveSkill[i])
            {
                return true;
            }
        }
        return false;
    }

    public int GetPassiveSkill(int idx)
    {
        if (idx < 0 || idx >= 3)
        {
            return 0;
        }
        return this.m_oPassiveSkill[idx];
    }

    public bool GetMagicDamage()
    {
        return this.m_bMagicDamage;
    }

    public float GetFov()
    {
        return this.m_fovCache;
    }

    public int GetHiddenCoefficient()
    {
        return this.m_iHiddenCoefficient;
    }

    /// <summary>
    /// Returns the live list, so additions by a caller affect this role.
    /// </summary>
    public List<CBaseSkill> GetUseSkill()
    {
        return this.m_oUseSkill;
    }

    public int GetUseSkillCount()
    {
        return this.m_oUseSkill.Count;
    }

    /// <summary>
    /// Returns null instead of throwing for an out-of-range index.
    /// </summary>
    public CBaseSkill GetUseSkill(int idx)
    {
        if (idx < 0 || idx >= this.GetUseSkillCount())
        {
            return null;
        }
        return this.m_oUseSkill[idx];
    }

    public List<stHpTriggerSkillInfo> GetHpTriggerSkill()
    {
        return this.m_pHpTriggerSkill;
    }

    public int GetHpTriggerSkillCount()
    {
        return this.m_pHpTriggerSkill.Count;
    }

    /// <summary>
    /// Returns null for an out-of-range index, like GetUseSkill(int).
    /// </summary>
    public stHpTriggerSkillInfo GetHpTriggerSkill(int idx)
    {
        if (idx < 0 || idx >= this.GetHpTriggerSkillCount())
        {
            return null;
        }
        return this.m_pHpTriggerSkill[idx];
    }

    public CBaseSkill GetDeadSkill()
    {
        return this.m_pDeadSkill;
    }

    public CBaseSkill GetReactSkill()
    {
        return this.m_pReactSkill;
    }

    public CBaseSkill GetImpactSkill()
    {
        return this.m_pImpactSkill;
    }

    /// <summary>
    /// Parses one role row column by column. Every read uses NEXTWORD, so each TextGet call
    /// consumes the next word and the reads must stay in the row's exact column order. Any failed
    /// read or failed range check returns false at once, leaving the fields set so far in place;
    /// nothing is rolled back.
    /// </summary>
    public bool Load(IcCSVFile csv)
    {
        if (csv == null)
        {
            return false;
        }
        int num = 0;
        string value = string.Empty;
        if (!csv.TextGetString(out value, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_name = value;
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_iTypeId = num;
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_eAttackMode = (EAttackModel) num;
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_eBeatenModel = (EBeatenModel) num;
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_eMoveModel = (EMoveModel)num;
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // Role types outside 1..12 are rejected with a warning that names the type id.
        if (num >= 13 || num <= 0)
        {
            IcLog.LogWarning(string.Format("Load Role failed, typeId={0} roleType={1}", this.m_iTypeId, num), null);
            return false;
        }
        this.m_PlayerType = (ERoleType)num;

        // This comparison depends on the declared order of ERoleType: every type at or after
        // EROLE_MONSTER gets camp 3 in attribute 24 and all the others get 1, so the player's side
        // can attack monsters. Reordering the enum changes which roles are hostile.
        if (this.m_PlayerType >= ERoleType.EROLE_MONSTER)
        {
            this.SetAttr(24, 3);
        }
        else
        {
            this.SetAttr(24, 1);
        }

        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_eTrapActivateType = (eTrapActivateType) num;

        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // The range check on this column applies only to EROLE_PLAYER rows and accepts 1 to 3. Other
        // role types store any value unchecked.
        if (this.m_PlayerType == ERoleType.EROLE_PLAYER)
        {
            if (num >= 4 || num <= 0)
            {
                IcLog.LogWarning(string.Format("Load Role failed, typeId={0} metier={1}", this.m_iTypeId, num), null);
                return false;
            }
        }
        this.SetAttr(26, num);

        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_iNpcDoType = num;

        // This column is read and discarded; the read keeps the later columns aligned.
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // Fight position must be 0, 1 or 2; a value outside that range fails the load without a
        // warning.
        if (num < 0 || num >= 3)
        {
            return false;
        }
        this.m_fightPosition = (eFightPosition) num;
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(22, num);
        
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // This column must be at least 1; it becomes both attribute 14 and attribute 1.
        // SetMonAttrByLvl later sets 14 from the valid value of 1 again.
        if (num < 1)
        {
            IcLog.LogWarning(string.Format("Load Role failed, typeId={0} hp={1}", this.m_iTypeId, num), null);
            return false;
        }
        this.SetAttr(14, num);
        this.SetAttr(1, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(15, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(20, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(21, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // Only the exact value 1 turns this flag on; any other number, including 2, leaves it
        // false.
        this.m_bMagicDamage = ((num != 1) ? false : true);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(4, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(5, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(2, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(3, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // The column is doubled before storing; a value of 15 becomes 30 in attribute 19.
        num = num * 2;
        this.SetAttr(19, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(40, num);
        // The column is an angle in degrees. Half of it is converted to radians and its cosine is
        // cached: 120 gives cos(60°) = 0.5, and 360 gives cos(180°) = -1.
        this.m_fovCache = Mathf.Cos(((float) num / 2f) * 0.017453292f);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(41, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(34, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // This comparison relies on the declared order of ERoleType. For roles ordered before
        // EROLE_BOSS the column is still consumed but attribute 23 keeps its previous value.
        if (this.m_PlayerType >= ERoleType.EROLE_BOSS)
        {
            this.SetAttr(23, num);
        }
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(17, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(18, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(16, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(31, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(32, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(30, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(38, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(43, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_iHiddenCoefficient = num;
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(39, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_ReliveTime = (float)num;
        // Discarded column, read only to advance to the skill id blocks.
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // The three ordinary, three active and three passive skill ids are read straight into
        // their arrays; if a read fails partway, the earlier slots keep the new values.
        for (int i = 0; i < 3; i++)
        {
            if (!csv.TextGetInt(out this.m_oOrdinarySkill[i], IcCSVFile.NEXTWORD))
            {
                return false;
            }
        }
        for (int j = 0; j < 3; j++)
        {
            if (!csv.TextGetInt(out this.m_oActiveSkill[j], IcCSVFile.NEXTWORD))
            {
                return false;
            }
        }
        for (int i = 0; i < 3; i++)
        {
            if (!csv.TextGetInt(out this.m_oPassiveSkill[i], IcCSVFile.NEXTWORD))
            {
                return false;
            }
        }
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_bornType = num;
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_dieType = num;
        // Two consecutive columns are read and dropped here.
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        for (int j = 0; j < 5; j++)
        {
            if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            this.m_iNewEvenNum[j] = num;
        }

        int iSkillId = 0;
        int iSkillLvl = 0;
        int value2 = 0;
        int value3 = 0;
        // Three id and level pairs. Each pair with an id above 0 and a known skill adds a copy
        // made at that level, so a 3-slot row can still yield fewer than three use skills.
        for (int j = 0; j < 3; j++)
        {
            if (!csv.TextGetInt(out iSkillId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out iSkillLvl, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (iSkillId > 0)
            {
                CBaseSkill skill = CGameWorld.GetSkillManager().FindSkill(iSkillId);
                if (skill != null)
                {
                    CBaseSkill copySkill = skill.CreateTmpCopy(iSkillLvl);
                    if (copySkill != null)
                    {
                        this.m_oUseSkill.Add(copySkill);
                    }
                }
            }
        }
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(27, num);
        // Two HP trigger blocks of four columns each. The first two columns are passed to
        // stHpTriggerSkillInfo in reverse order: the first column read (value3) becomes the third
        // constructor argument.
        for (int i = 0; i < 2; i++)
        {
            if (!csv.TextGetInt(out value3, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out value2, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out iSkillId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csv.TextGetInt(out iSkillLvl, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (iSkillId > 0)
            {
                CBaseSkill skill2 = CGameWorld.GetSkillManager().FindSkill(iSkillId);
                if (skill2 != null)
                {
                    CBaseSkill skill3 = skill2.CreateTmpCopy(iSkillLvl);
                    if (skill3 != null)
                    {
                        // Marks the copy as an HP trigger skill so it is kept apart from the
                        // ordinary skill copies in m_oUseSkill.
                        skill3.m_bHpTriggerSkill = true;
                        stHpTriggerSkillInfo item = new stHpTriggerSkillInfo(skill3, value2, value3);
                        this.m_pHpTriggerSkill.Add(item);
                    }
                }
            }
        }
        // The dead, react and impact skills follow the same id and level pair pattern; an id of 0
        // or an unknown skill leaves the field null.
        if (!csv.TextGetInt(out iSkillId, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (!csv.TextGetInt(out iSkillLvl, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (iSkillId > 0)
        {
            CBaseSkill skill4 = CGameWorld.GetSkillManager().FindSkill(iSkillId);
            if (skill4 != null)
            {
                CBaseSkill skill5 = skill4.CreateTmpCopy(iSkillLvl);
                if (skill5 != null)
                {
                    this.m_pDeadSkill = skill5;
                }
            }
        }
        if (!csv.TextGetInt(out iSkillId, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (!csv.TextGetInt(out iSkillLvl, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (iSkillId > 0)
        {
            CBaseSkill skill6 = CGameWorld.GetSkillManager().FindSkill(iSkillId);
            if (skill6 != null)
            {
                CBaseSkill skill7 = skill6.CreateTmpCopy(iSkillLvl);
                if (skill7 != null)
                {
                    this.m_pReactSkill = skill7;
                }
            }
        }
        if (!csv.TextGetInt(out iSkillId, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (!csv.TextGetInt(out iSkillLvl, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (iSkillId > 0)
        {
            CBaseSkill skill8 = CGameWorld.GetSkillManager().FindSkill(iSkillId);
            if (skill8 != null)
            {
                CBaseSkill skill9 = skill8.CreateTmpCopy(iSkillLvl);
                if (skill9 != null)
                {
                    this.m_pImpactSkill = skill9;
                }
            }
        }
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_iAccumulationSkillInterval = num;
        // Discarded column before the top info string.
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (!csv.TextGetString(out value, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_topInfo = value;
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_pathId = num;
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(37, num);
        if (!csv.TextGetString(out value, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_strDesc = value;
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_iHpSliderNum = num;
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_iMonlvlIndex = num;
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(29, num);
        // Discarded column before the world boss flag.
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // Any non-zero value marks a world boss.
        this.m_bWorldBoss = num != 0;
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (num == 0) // 小宇宙灭绝标记
        {
            // The flag starts true and is only ever cleared here, so a later Load with a non-zero
            // value does not set it back to true.
            this.m_bDungeonClear = false;
        }
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // This goes into the temporary array, so it adds to the doubled base attribute 19 set
        // earlier when read through GetValidAttr.
        this.SetTmpAttr(19, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // Both show ids must resolve in the role manager; either lookup failing logs a warning and
        // fails the whole row.
        this.m_roleShowData = CGameWorld.GetRoleManager().GetRoleShow(num);
        if (this.m_roleShowData == null)
        {
            IcLog.LogWarning(string.Format("role {0} : roleShow {1} not found.", this.m_iTypeId, num), null);
            return false;
        }
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_modelShowData = CGameWorld.GetRoleManager().GetRoleShow(num);
        if (this.m_modelShowData == null)
        {
            IcLog.LogWarning(string.Format("role {0} : model role show {1} not found.", this.m_iTypeId, num), null);
            return false;
        }
        if (!csv.TextGetString(out this.m_footStep, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (!csv.TextGetString(out this.m_dialogAudio, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_stateEffectId = num;
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_commandOnDead = num;
        // The last two columns are floats, read directly into their fields.
        if (!csv.TextGetFloat(out this.m_runBackLimit, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (!csv.TextGetFloat(out this.m_climbSpeed, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Parses a row of the monster level table into a template object. The second column is stored
    /// both as the type id and as attribute 22, which SetMonAttrByLvl also uses for the level.
    /// Several columns are read and thrown away only to keep the remaining ones aligned.
    /// </summary>
    public bool LoadMonLvlInfo(IcCSVFile csv)
    {
        if (csv == null)
        {
            return false;
        }
        int num = 0;
        string value = string.Empty;
        if (!csv.TextGetString(out value, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_name = value;
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.m_iTypeId = num;
        this.SetAttr(22, num);
        
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // Same check as in Load: this column must be at least 1 and fills both attribute 14 and
        // attribute 1.
        if (num < 1)
        {
            IcLog.LogWarning(string.Format("Load Role failed, typeId={0} hp={1}", this.m_iTypeId, num), null);
            return false;
        }
        this.SetAttr(14, num);
        this.SetAttr(1, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(15, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(20, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(21, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(4, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(5, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(2, num);
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(3, num);
        
        // Discarded column.
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // m_PlayerType is not read from this row, so this depends on whatever role type the object
        // already holds.
        if (this.m_PlayerType >= ERoleType.EROLE_BOSS)
        {
            this.SetAttr(23, num);
        }
        
        // Discarded column before attribute 31.
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        this.SetAttr(31, num);
        // The final column is read only to require that it exists, and its value is dropped.
        if (!csv.TextGetInt(out num, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        return true;
    }

    private void CheckSkillActionState()
    {
    }

    private void CheckSkillActionState(int skillId)
    {
        CBaseSkill skill = CGameWorld.GetSkillManager().FindSkill(skillId);
        this.CheckSkillActionState(skill);
    }

    /// <summary>
    /// Checks the skill's animator state against the role's model. It logs an error when a buff
    /// skill or a summon skill has more than one hit in that state, and a warning when the model
    /// lacks the state. It returns quietly for a null skill.
    /// </summary>
    private void CheckSkillActionState(CBaseSkill skill)
    {
        if (skill == null)
        {
            return;
        }
        eAnimatorState actionState = skill.GetActionState();
        IcAnimatorStateInfo animatorStateInfo = this.GetAnimatorStateInfo(actionState);
        if (animatorStateInfo != null)
        {
            if (skill.IsBufSkill() && animatorStateInfo.hitCount > 1)
            {
                IcLog.LogError(string.Format("role {0}'s skill {1} actionState={2} error (buf skill, hitCount={3}).", new object[]
                {
                    this.GetLogName(), 
                    skill.GetLogName(), 
                    actionState, 
                    animatorStateInfo.hitCount
                }), null);
            }
            else if (skill.m_eClassType == eClassType.CS_SUMMON && animatorStateInfo.hitCount > 1)
            {
                IcLog.LogError(string.Format("role {0}'s skill {1} actionState={2} error (summon skill, hitCount={3}).", new object[]
                {
                    this.GetLogName(), 
                    skill.GetLogName(), 
                    actionState, 
                    animatorStateInfo.hitCount
                }), null);
            }
        }
        else
        {
            IcLog.LogWarning(string.Format("{0} don't has actionState {1}.", this.GetLogName(), actionState), null);
        }
    }

    public IcAnimatorStateInfo GetAnimatorStateInfo(eAnimatorState eState)
    {
        // Returns null when either the show data or its model is missing, which
        // CheckSkillActionState reports as a missing state.
        if (this.m_roleShowData != null && this.m_roleShowData.model != null)
        {
            return this.m_roleShowData.model.GetAnimatorStateInfo(eState);
        }
        return null;
    }

    public string GetLogName()
    {
        return this.m_name;
    }

    public string GetRelativeResourcePath()
    {
        string prefabName = string.Empty;
        if (this.GetRoleShowData() != null && this.GetRoleShowData().model != null)
        {
            // Path and model name are joined with no separator, so the path column must already
            // end with one.
            prefabName = string.Format("{0}{1}", this.GetRoleShowData().model.path, this.GetRoleShowData().model.modelName);
        }
        // Empty string when no show data or model has been loaded.
        return prefabName;
    }

    public string QualityName
    {
        get
        {
            // Wraps the name in a bracketed colour code and a closing [-] tag for rich-text
            // labels; BracketsName adds literal square brackets inside the same tags.
            return string.Format("[00ffff]{0}[-]", this.m_name);
        }
    }

    public string BracketsName
    {
        get
        {
            return string.Format("[00ffff][{0}][-]", this.m_name);
        }
    }

    public string IconHorSprite
    {
        get
        {
            // Only tank and healer positions have a sprite; any other position returns an empty
            // name.
            if (this.m_fightPosition == eFightPosition.Tank)
            {
                return "tank";
            }
            if (this.m_fightPosition == eFightPosition.Healer)
            {
                return "healer";
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// An explicit star of 0 or more indexes g_needStarNum, so star 2 gives 150. With no star, the
    /// role's attribute 43 indexes g_zhaoStarNum, so attribute 43 = 1 gives 30. Any index of 4 or
    /// more returns 999999999.
    /// </summary>
    public int GetNeedDebrisNumByStar(int iStar = -1)
    {
        int index = iStar;
        if (iStar < 0)
        {
            index = this.GetAttr(43);
        }
        if (index >= 4)
        {
            return 999999999;
        }
        if (iStar >= 0)
        {
            return g_needStarNum[index];
        }
        return g_zhaoStarNum[index];
    }

    /// <summary>
    /// Uses attribute 43 as the index and returns 0 outside 0..4. For example, attribute 43 = 3
    /// gives 40.
    /// </summary>
    public int GetReturnDebrisNum()
    {
        int index = this.GetAttr(43);
        if(index >= 0 && index < 5)
            return g_returnStarNum[index];
        return 0;
    }

    /// <summary>
    /// Attribute 22 is set to the level before the lookup, so it changes even when no template
    /// exists for that index and level.
    /// </summary>
    public void SetMonAttrByLvl(int iLvl)
    {
        this.SetAttr(22, iLvl);
        IcRoleInfo monsterattr = CGameWorld.GetRoleManager().GetMonLvl(this.GetMonlvlIndex(), iLvl);
        if (monsterattr == null)
            return;
        int iIndex = 0;
        int iAttrValue = 0;
        // Copies the ten attribute ids listed in CRoleDefine.g_iFuBenMonAttrIndex from the
        // template's base values, overwriting this role's base values for those ids.
        for (iIndex = 0; iIndex < 10; ++iIndex)
        {
            int iProp = CRoleDefine.g_iFuBenMonAttrIndex[iIndex];
            iAttrValue = monsterattr.GetAttr(iProp);
            SetAttr(iProp, iAttrValue);
        }
        // Resets attribute 14 to the new effective value of attribute 1, including any temporary
        // part, after the copy.
        this.SetAttr(14, this.GetValidAttr(1));
    }

    /// <summary>
    /// Power score: for every attribute with a positive effective value, adds value times its
    /// weight in CRoleManager.g_oZhanLiFen, divided by 10. The division truncates per attribute, so
    /// 250 with weight 3 adds 75, and 5 with weight 1 adds 0. Each active skill found by the
    /// manager then adds its attribute 14 times its level.
    /// </summary>
    public int GetZhanLi()
    {
        int iZhanLi = 0;
        int iValue = 0;
        for (int i = 0; i < 52; ++i)
        {
            iValue = GetValidAttr(i);
            if (iValue <= 0)
            {
                continue;
            }

            int iAttrZhanLi = iValue * CRoleManager.g_oZhanLiFen[i] / 10;
            iZhanLi += iAttrZhanLi;
        }

        int iSkillId = 0;
        for (int i = 0; i < 3; ++i)
        {
            iSkillId = GetActiveSkill(i);
            if (iSkillId <= 0)
            {
                continue;
            }

            CBaseSkill oSkill = CGameWorld.GetSkillManager().FindSkill(iSkillId);
            if (oSkill == null)
            {
                continue;
            }

            // Uses the manager's shared skill and its m_iLevel, not a per-role copy made at a
            // row-specific level.
            iZhanLi += oSkill.GetAttr(14) * oSkill.m_iLevel;
        }
        return iZhanLi;
    }


    /// <summary>
    /// Lets an IcRoleInfo be used directly as a condition, so it is false only for a null
    /// reference.
    /// </summary>
    public static implicit operator bool(IcRoleInfo role)
    {
        if (role == null) return false;
        return true;
    }

}
