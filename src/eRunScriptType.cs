/// <summary>Script requests sent with MsgDefine.CG_RUNSCRIPT.</summary>
public enum eRunScriptType
{
    RunScriptNormal = 1,
    RunScriptClick = 2,
    RunScriptMapGamEnd = 3,
    RunScriptRoleAccumulation = 4,
}
