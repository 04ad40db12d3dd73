using UnityEngine;

/// <summary>
/// The game's own log calls, passed on to Unity's log.
/// </summary>
public static class DebugNew
{
    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
