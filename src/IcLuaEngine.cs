/// <summary>
/// Runs the game's Lua scripts (otherdata/lua/...). No Lua interpreter is available to the
/// stand-in, so a script is only reported as not run.
/// </summary>
public static class IcLuaEngine
{
    public static void InitLuaEngine()
    {
    }

    /// <summary>Always false: the script was not run.</summary>
    public static bool ExecLuaFile(string strPath)
    {
        IcLog.LogWarning(string.Format("lua script {0} not run: no Lua engine.", strPath));
        return false;
    }
}
