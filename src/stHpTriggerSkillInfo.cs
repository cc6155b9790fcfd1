/// <summary>
/// A skill that a role casts when its HP falls to a share of the maximum.
/// </summary>
public class stHpTriggerSkillInfo
{
    public CBaseSkill skill;
    /// <summary>
    /// Percent chance (0-100) to cast once the HP condition holds.
    /// </summary>
    public int triggerRate;
    /// <summary>
    /// HP percent of the maximum at or below which the skill may trigger.
    /// </summary>
    public int hpRate;

    public stHpTriggerSkillInfo(CBaseSkill skill, int triggerRate, int hpRate)
    {
        this.skill = skill;
        this.triggerRate = triggerRate;
        this.hpRate = hpRate;
    }
}
