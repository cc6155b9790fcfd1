using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every skill of the skill table, one instance per skill type. Roles learn copies of these
/// (GetNewSkill); the main role's active skill use is reported to the server from here.
/// </summary>
public class CSkillManager
{
    private const string SKILL_PATH = "otherdata/attrres/skill";
    private const string SKILL_EXT_PATH = "otherdata/attrres/skillext";

    private Dictionary<int, CBaseSkill> m_skills = new Dictionary<int, CBaseSkill>();
    private CBaseSkill m_mainSkill = null;
    /// <summary>
    /// Seconds between the last two uses of each skill, measured by the client.
    /// </summary>
    private Dictionary<int, float> m_useSkillCd = new Dictionary<int, float>();

    public bool InitAll()
    {
        m_skills.Clear();
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(SKILL_PATH);
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        for (int i = 0; i < count; ++i)
        {
            CSkillInfo info = ReadSkillInfo(csv);
            if (info == null)
            {
                IcLog.LogWarning(string.Format("skill table row {0} error.", i));
                return false;
            }
            m_skills[info.m_iId] = CreateSkill(info, null, 1);
            csv.NextLine();
        }
        return InitExt();
    }

    /// <summary>
    /// The ext table is optional: skills without a row are ordinary skills.
    /// </summary>
    private bool InitExt()
    {
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(SKILL_EXT_PATH);
        if (csv == null)
        {
            return true;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        for (int i = 0; i < count; ++i)
        {
            int id, preAction, preState, preFollow, preNode, preTime, extAction, extTime, useTargetPos;
            CSkillInfoExt ext = new CSkillInfoExt();
            if (!csv.TextGetInt(out id, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out preAction, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out preState, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out ext.m_preEffectId, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out preFollow, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out preNode, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out preTime, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out extAction, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out extTime, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out useTargetPos, IcCSVFile.NEXTWORD))
            {
                IcLog.LogWarning(string.Format("skill ext table row {0} error.", i));
                return false;
            }
            ext.m_iId = id;
            ext.m_preExtAction = (eRoleSkillExtAction)preAction;
            ext.m_preAnimatorState = (eAnimatorState)preState;
            ext.m_bPreEffectFollow = preFollow != 0;
            ext.m_preEffectNode = (eActorNode)preNode;
            ext.m_preTime = preTime / 1000f;
            ext.m_extAction = (eRoleSkillExtAction)extAction;
            ext.m_extTime = extTime / 1000f;
            ext.m_bExtUseTargetPosition = useTargetPos != 0;
            CBaseSkill skill;
            if (m_skills.TryGetValue(id, out skill))
            {
                skill.m_pInfoExt = ext;
            }
            csv.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Columns: id, name, description, class type, effect object, client effect object, its
    /// parameter, effect type, action state, category, QTE state, actor node, metier,
    /// prerequisite skill, role attribute, must state, accept state, aoyi rand, big group, magic,
    /// need turn, joystick state, end do, hit state, fight power, path skill, role state bits,
    /// appearance, model scale %, use sound, hit sound, last time ms, interval ms, fly time ms,
    /// attack range, damage range, fly speed, fly collider size (hundredths), attack angle, max
    /// targets, other evens ('|' separated, 0 for none), level count, attribute count, then the
    /// attributes of each level.
    /// </summary>
    private CSkillInfo ReadSkillInfo(IcCSVFile csv)
    {
        CSkillInfo info = new CSkillInfo();
        int classType, effectObject, effectObjectClient, effectType, actionState, category, qteState, actorNode;
        int magic, needTurn, pathSkill, roleState, levelCount, attrCount;
        float clientParam;
        string otherEvens;
        if (!csv.TextGetInt(out info.m_iId, IcCSVFile.NEXTWORD)
            || !csv.TextGetString(out info.m_szName, IcCSVFile.NEXTWORD)
            || !csv.TextGetString(out info.m_szInfo, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out classType, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out effectObject, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out effectObjectClient, IcCSVFile.NEXTWORD)
            || !csv.TextGetFloat(out clientParam, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out effectType, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out actionState, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out category, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out qteState, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out actorNode, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iMetier, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iQianTiSkillId, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iRoleAttr1, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_nMustState, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_nAcceptState, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iAoYiRand, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iBigGroup, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out magic, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out needTurn, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iJoystickState, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iEndDo, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iHitState, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iZhanLi, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out pathSkill, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out roleState, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iAppearance, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iModelScale, IcCSVFile.NEXTWORD)
            || !csv.TextGetString(out info.m_szUseSkillSound, IcCSVFile.NEXTWORD)
            || !csv.TextGetString(out info.m_szSkillHitSound, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iSkillLastTime, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iIntervalTime, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iFlyTime, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iAttackRange, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iDamageRange, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iFlySpeed, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iFlyColliderSize, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iAttackAngle, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out info.m_iMaxTargets, IcCSVFile.NEXTWORD)
            || !csv.TextGetString(out otherEvens, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out levelCount, IcCSVFile.NEXTWORD)
            || !csv.TextGetInt(out attrCount, IcCSVFile.NEXTWORD))
        {
            return null;
        }
        info.m_eClassType = (eClassType)classType;
        info.m_eEffectObject = (eEffectObject)effectObject;
        info.m_eEffectObjectClient = (eEffectObjectClient)effectObjectClient;
        info.m_fEffectObjectClientParam = clientParam;
        info.m_eSkillEffectType = (eSkillEffectType)effectType;
        info.m_eActionState = (eAnimatorState)actionState;
        info.m_eCategory = (eSkillCategroy)category;
        info.m_eQTEState = (eAnimatorState)qteState;
        info.m_actorNode = (eActorNode)actorNode;
        info.m_bMagic = magic != 0;
        info.m_bNeedTurn = needTurn != 0;
        info.m_bPathSkill = pathSkill != 0;
        info.m_lRoleState = roleState;
        if (!string.IsNullOrEmpty(otherEvens) && otherEvens != "0")
        {
            foreach (string even in otherEvens.Split('|'))
            {
                int value;
                if (int.TryParse(even, out value))
                {
                    info.AddEven(value);
                }
            }
        }
        // Level 0 is the base row and holds the first level's values.
        int[][] levelInfo = new int[Mathf.Max(0, levelCount) + 1][];
        for (int level = 1; level <= levelCount; ++level)
        {
            levelInfo[level] = new int[Mathf.Max(0, attrCount)];
            for (int j = 0; j < attrCount; ++j)
            {
                if (!csv.TextGetInt(out levelInfo[level][j], IcCSVFile.NEXTWORD))
                {
                    return null;
                }
            }
        }
        levelInfo[0] = levelCount > 0 ? levelInfo[1] : new int[0];
        info.SetLevelInfo(levelInfo);
        return info;
    }

    /// <summary>
    /// Projectiles are IcSkillPath, effect and impact skills are buffs (IcSkillBuf), the rest are
    /// plain skills.
    /// </summary>
    private static CBaseSkill CreateSkill(CSkillInfo info, CSkillInfoExt ext, int level)
    {
        CBaseSkill skill;
        if (info.m_bPathSkill)
        {
            skill = new IcSkillPath();
        }
        else if (info.m_eClassType == eClassType.CS_EFFECT || info.m_eClassType == eClassType.CS_IMPACT)
        {
            skill = new IcSkillBuf();
        }
        else
        {
            skill = new CBaseSkill();
        }
        skill.m_iTypeId = info.m_iId;
        skill.m_eClassType = info.m_eClassType;
        skill.m_pAttrInfo = info;
        skill.m_pInfoExt = ext;
        skill.LevelUp(level);
        return skill;
    }

    /// <summary>
    /// The table's instance of the skill; null when the id is unknown.
    /// </summary>
    public CBaseSkill FindSkill(int typeId)
    {
        CBaseSkill skill;
        return m_skills.TryGetValue(typeId, out skill) ? skill : null;
    }

    /// <summary>
    /// A new skill of this type at the given level, for a role to own.
    /// </summary>
    public CBaseSkill GetNewSkill(int typeId, int skillType, int level)
    {
        CBaseSkill skill = FindSkill(typeId);
        if (skill == null)
        {
            return null;
        }
        return CreateSkill(skill.m_pAttrInfo, skill.m_pInfoExt, level);
    }

    public void SetMainSkill(CBaseSkill skill)
    {
        m_mainSkill = skill;
    }

    public void SetUseSkillCd(int typeId, float time)
    {
        m_useSkillCd[typeId] = time;
    }

    /// <summary>
    /// Reports the main role's active skill to the server: its type, the time measured between
    /// its last two uses and its cooldown, both in hundredths of a second.
    /// </summary>
    public void SendUseMainSkillInfo()
    {
        if (m_mainSkill == null)
        {
            return;
        }
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
        {
            return;
        }
        CG_CmdPacket cmd = net.BeginWrite();
        if (cmd == null)
        {
            return;
        }
        int coolDown = (int)(m_mainSkill.GetCoolDown() * 100);
        float used;
        int useCd = m_useSkillCd.TryGetValue(m_mainSkill.m_iTypeId, out used) ? (int)(used * 100) : coolDown;
        cmd.WriteShort(1030);
        cmd.WriteByte((sbyte)(ERoleTypeEx.ERoleTypeSub_ReleaseActiveSkill));
        cmd.WriteInt(m_mainSkill.m_iTypeId);
        cmd.WriteInt(useCd);
        cmd.WriteInt(coolDown);
        net.Send(cmd);
    }
}
