using System;
using System.Text;
using NLua;

/// <summary>
/// Runs the game's Lua scripts (otherdata/lua/..., text resources) through NLua. The state loads
/// the CLR package and the game's assembly, so a script reaches the game's classes by name, e.g.
/// CGameWorld.g_ScriptRole for the role it acts on.
/// </summary>
public static class IcLuaEngine
{
    private static Lua s_lua = null;

    public static void InitLuaEngine()
    {
        if (s_lua != null)
        {
            s_lua.Dispose();
        }
        s_lua = new Lua();
        s_lua.State.Encoding = Encoding.UTF8;
        s_lua.LoadCLRPackage();
        s_lua.DoString("import('Game', '')", "IcLuaEngine");
    }

    /// <summary>Loads the script of that resource path and runs it; false when it is missing or fails.</summary>
    public static bool ExecLuaFile(string strPath)
    {
        string text = IcResources.LoadText(strPath);
        if (text == null)
        {
            IcLog.LogWarning(string.Format("lua file {0} not found.", strPath));
            return false;
        }
        if (s_lua == null)
        {
            InitLuaEngine();
        }
        try
        {
            s_lua.DoString(text, strPath);
            return true;
        }
        catch (Exception e)
        {
            IcLog.LogError(string.Format("lua file {0} failed: {1}", strPath, e.Message));
            return false;
        }
    }
}
