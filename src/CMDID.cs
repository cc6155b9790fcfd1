/// <summary>Skill request; the same number as the server's skill reply.</summary>
public enum CMDID
{
    C2R_SKILL = 1043,
}
