/// <summary>Skill attribute columns of buff and scene skills.</summary>
public enum eSkillFunctionType
{
    Appear = 19,
    AoeRoles = 20,
    DamageAngle = 21,
    AddClone = 22,
    Motion = 23,
    Prob = 24,
}
