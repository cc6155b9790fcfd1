/*
 * Keeps one role's skills in three lists plus a gesture map. Learned skills are copies made by the
 * skill manager and levelled in place. Buffs and projectiles get the owner as host, are
 * initialised when added, and are run each frame by Update, which then drops those marked deleted.
 * Buffs are keyed by type: adding one deletes any live buff of the same type first. Gesture
 * bindings store skill ids and resolve them through the learned list on each call.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The skills of one role: the learned skills, the buffs on the role (loop skills), the
/// projectiles it has fired (path skills), and the skills bound to gestures.
/// </summary>
public class CSkillContainer
{
    private IcRole m_owner;
    private List<CBaseSkill> m_skills = new List<CBaseSkill>();
    private List<CBaseSkill> m_loopSkills = new List<CBaseSkill>();
    private List<CBaseSkill> m_pathSkills = new List<CBaseSkill>();
    /// <summary>
    /// Holds skill ids rather than skills, so a binding outlives relearning. GetGestureSkill
    /// resolves it through FindSkill and returns null when the skill is not learned.
    /// </summary>
    private Dictionary<eSkillGestureType, int> m_gestureSkills = new Dictionary<eSkillGestureType, int>();

    public CSkillContainer(IcRole owner)
    {
        m_owner = owner;
    }

    #region Learned skills

    public bool TryLearnSkill(int skillId, int skillLvl)
    {
        // Only checks that the level is not negative and that the id is in the skill table; it
        // changes nothing.
        return skillLvl >= 0 && CGameWorld.GetSkillManager().FindSkill(skillId) != null;
    }

    /// <summary>
    /// Learns the skill, or sets its level when it is known already.
    /// </summary>
    public bool LearnSkill(int skillId, int skillLvl)
    {
        CBaseSkill skill = FindSkill(skillId);
        if (skill != null)
        {
            // A known skill is relevelled in place and no second instance is made.
            skill.LevelUp(skillLvl);
            return true;
        }
        // Copies the table's instance, so each role keeps its own level; an unknown id gives null,
        // reported as false.
        skill = CGameWorld.GetSkillManager().GetNewSkill(skillId, 0, skillLvl);
        if (skill == null)
        {
            return false;
        }
        skill.SetHost(m_owner);
        m_skills.Add(skill);
        return true;
    }

    public CBaseSkill FindSkill(int skillId)
    {
        // Linear search where the first match wins; LearnSkill never adds a second skill with an
        // id already present.
        for (int i = 0; i < m_skills.Count; ++i)
        {
            if (m_skills[i].m_iTypeId == skillId)
            {
                return m_skills[i];
            }
        }
        return null;
    }

    public CBaseSkill[] ToArray()
    {
        return m_skills.ToArray();
    }

    public void Clear()
    {
        m_skills.Clear();
        // Buffs and projectiles are left in place; ClearLoopSkill and ClearPathSkill remove those.
        m_gestureSkills.Clear();
    }

    public void ClearCoolDown()
    {
        foreach (CBaseSkill skill in m_skills)
        {
            skill.ClearCoolDown();
        }
    }

    public int GetZhanLi()
    {
        int zhanLi = 0;
        foreach (CBaseSkill skill in m_skills)
        {
            if (skill.m_pAttrInfo != null)
            {
                // Example: a weight of 20 at level 3 adds 60. Skills without a table row add
                // nothing.
                zhanLi += skill.m_pAttrInfo.m_iZhanLi * skill.m_iLevel;
            }
        }
        return zhanLi;
    }

    public void SetGestureSkill(eSkillGestureType gestureType, int skillId)
    {
        m_gestureSkills[gestureType] = skillId;
    }

    public CBaseSkill GetGestureSkill(eSkillGestureType gestureType)
    {
        int skillId;
        return m_gestureSkills.TryGetValue(gestureType, out skillId) ? FindSkill(skillId) : null;
    }

    /// <summary>
    /// The learned skill that chains after the given state, if any.
    /// </summary>
    public CBaseSkill GetQTESkill(eAnimatorState eState)
    {
        foreach (CBaseSkill skill in m_skills)
        {
            // Skills at level 0 are skipped, so a known but unlevelled skill does not chain; the
            // first match in learned order wins.
            if (skill.m_pAttrInfo != null && skill.m_pAttrInfo.m_eQTEState == eState && skill.m_iLevel > 0)
            {
                return skill;
            }
        }
        return null;
    }

    #endregion

    #region Buffs

    /// <summary>
    /// Puts a buff on the owner. A buff of the same type already there is replaced.
    /// </summary>
    public void AddBuf(CBaseSkill skill)
    {
        if (skill == null)
        {
            return;
        }
        // Only a live buff of this type counts. It is deleted and removed before the new one is
        // added, so at most one live buff per type is found.
        CBaseSkill old = FindLoopSkillByTypeId(skill.m_iTypeId);
        if (old != null)
        {
            old.Delete();
            m_loopSkills.Remove(old);
        }
        // An id of 0 means none is set yet; a fresh id lets FindLoopSkill and RemoveLoopSkill
        // address this instance.
        if (skill.m_oId == 0)
        {
            skill.m_oId = CGameWorld.GetApp().CreateId();
        }
        skill.SetHost(m_owner);
        m_loopSkills.Add(skill);
        // Init runs only after the host is set and the buff is in the list.
        skill.Init();
    }

    public bool HasBuf(int typeId)
    {
        return FindLoopSkillByTypeId(typeId) != null;
    }

    public CBaseSkill FindLoopSkill(long oId)
    {
        foreach (CBaseSkill skill in m_loopSkills)
        {
            if (skill.m_oId == oId && !skill.IsDelete())
            {
                return skill;
            }
        }
        return null;
    }

    public CBaseSkill FindLoopSkillByTypeId(int typeId)
    {
        foreach (CBaseSkill skill in m_loopSkills)
        {
            if (skill.m_iTypeId == typeId && !skill.IsDelete())
            {
                return skill;
            }
        }
        return null;
    }

    public CBaseSkill FindLoopSkillByOtherEven(int otherEven)
    {
        foreach (CBaseSkill skill in m_loopSkills)
        {
            if (skill.IsOtherEven(otherEven) && !skill.IsDelete())
            {
                return skill;
            }
        }
        return null;
    }

    /// <summary>
    /// Null when no buff has this other-even.
    /// </summary>
    public CBaseSkill[] FindAllLoopSkillByOtherEven(int otherEven)
    {
        List<CBaseSkill> found = null;
        foreach (CBaseSkill skill in m_loopSkills)
        {
            if (skill.IsOtherEven(otherEven) && !skill.IsDelete())
            {
                if (found == null)
                {
                    found = new List<CBaseSkill>();
                }
                found.Add(skill);
            }
        }
        // Callers must test for null, since an empty array is never returned.
        return found != null ? found.ToArray() : null;
    }

    public CBaseSkill[] SearchBufOfOtherEven(int otherEven)
    {
        return FindAllLoopSkillByOtherEven(otherEven);
    }

    public void RemoveLoopSkill(long oId)
    {
        CBaseSkill skill = FindLoopSkill(oId);
        if (skill != null)
        {
            skill.Delete();
            m_loopSkills.Remove(skill);
        }
    }

    public void ClearLoopSkill()
    {
        // The list is copied and cleared before anything is deleted, so the loop never walks a
        // list that Delete might change.
        CBaseSkill[] skills = m_loopSkills.ToArray();
        m_loopSkills.Clear();
        foreach (CBaseSkill skill in skills)
        {
            skill.Delete();
        }
    }

    public void LogBufDebug(StringBuilder strBuilder)
    {
        foreach (CBaseSkill skill in m_loopSkills)
        {
            strBuilder.Append(string.Format("\n buf {0} {1:F1}s", skill.GetLogName(), skill.GetRemainTime()));
        }
    }

    #endregion

    #region Projectiles

    public void AddPathSkill(CBaseSkill skill)
    {
        if (skill == null)
        {
            return;
        }
        // The owner fired it, so the owner is the caster of its hits.
        skill.SetHost(m_owner);
        m_pathSkills.Add(skill);
        skill.Init();
    }

    public void ClearPathSkill()
    {
        CBaseSkill[] skills = m_pathSkills.ToArray();
        m_pathSkills.Clear();
        foreach (CBaseSkill skill in skills)
        {
            skill.Delete();
        }
    }

    #endregion

    /// <summary>
    /// Runs the buffs and projectiles one frame and drops the finished ones.
    /// </summary>
    public void Update()
    {
        UpdateList(m_loopSkills);
        UpdateList(m_pathSkills);
    }

    private static void UpdateList(List<CBaseSkill> skills)
    {
        if (skills.Count == 0)
        {
            return;
        }
        // Loops over a snapshot, so buffs or projectiles added during the pass first run on the
        // next frame.
        CBaseSkill[] current = skills.ToArray();
        foreach (CBaseSkill skill in current)
        {
            if (!skill.IsDelete())
            {
                skill.Update();
            }
        }
        // Sweeps out everything marked deleted, including skills that finished inside their own
        // Update and those deleted elsewhere since the last frame.
        skills.RemoveAll(s => s.IsDelete());
    }
}
