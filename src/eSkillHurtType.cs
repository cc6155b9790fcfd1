public enum eSkillHurtType
{
    TYPE_Miss = 1,
}
