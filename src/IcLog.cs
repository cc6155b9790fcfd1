using System;
using UnityEngine;

/// <summary>
/// The game's log: every line goes to the engine's Debug output (the console in the stand-in);
/// context names the object a line is about.
/// </summary>
public static class IcLog
{
    public static void Log(object message, UnityEngine.Object context = null)
    {
        Debug.Log(message, context);
    }

    public static void LogWarning(object message, UnityEngine.Object context = null)
    {
        Debug.LogWarning(message, context);
    }

    public static void LogError(object message, UnityEngine.Object context = null)
    {
        Debug.LogError(message, context);
    }

    public static void LogException(Exception exception)
    {
        Debug.LogException(exception);
    }

    /// <summary>
    /// Adds a line to the running log text (update, login and payment steps).
    /// </summary>
    public static void AddLogText(string text)
    {
        Debug.Log(text);
    }
}
