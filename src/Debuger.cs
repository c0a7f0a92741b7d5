using UnityEngine;

/// <summary>
/// The game's logger: every file writes through Debuger.Log/LogWarning/LogError, and MiteTo's
/// ConsoleLogger hands its entries to Debuger.Log too. Entries go to the engine's console.
/// EnableLog (switched off in release builds by LoadingPanel) silences the log and warning lines;
/// errors are always written.
/// </summary>
public static class Debuger
{
    public static bool EnableLog = true;

    public static void Log(object message)
    {
        if (!EnableLog) return;
        Debug.Log(message);
    }

    public static void LogWarning(object message)
    {
        if (!EnableLog) return;
        Debug.LogWarning(message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }
}
