using UnityEngine;

/// <summary>
/// The game's log calls, written to the engine's console.
/// </summary>
public class DebugLog
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void ForceLog(string message)
    {
        Debug.Log(message);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
