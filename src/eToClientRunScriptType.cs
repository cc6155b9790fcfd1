/// <summary>Sub ids of the scene server's script reply 1039. The switch over them also has a raw case 4 (the daily award), so 4 is skipped.</summary>
public enum eToClientRunScriptType
{
    R2C_RUNSCRIPT = 1,
    R2C_RUNSCRIPT_EX = 2,
    R2C_RUNGOALSCRIPT = 3,
    R2C_TISHI = 5,
    R2C_TISHI2 = 6,
}
