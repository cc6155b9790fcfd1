/// <summary>Skill slots of a role (three of each kind).</summary>
public enum ESkillIndex
{
    ESI_BornSkill = 0,
    ESI_PassiveSkill = 2,
}
