/// <summary>
/// Fight AI phases of a role: idle 0, findTarget 1, usingSkill 2.
/// </summary>
public enum eRoleFightAIPhase
{
    idle,
    findTarget,
    usingSkill,
}
