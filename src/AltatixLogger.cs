using MiteTo;

/// <summary>
/// The client's error log for the log server (the server lookup names it, with a switch and a
/// sample rate): entries carry the player's naid and session (UserId) and are written to the log.
/// </summary>
public static class AltatixLogger
{
    private static string naid;

    public static string UserId { get; set; }

    /// <summary>
    /// The log server the server lookup names: switcher "1" (or "on") switches it on; the rate is
    /// the sample rate in percent. Entries stay in the local log here.
    /// </summary>
    public static void InitFileLogger(string logServer, int sampleRate, string switcher)
    {
        bool enabled = switcher == "1" || switcher == "on";
        Debuger.Log("AltatixLogger: log server " + logServer + (enabled ? " on" : " off") + ", rate " + sampleRate + "%");
    }

    public static void InitNaid(string playerNaid)
    {
        naid = playerNaid;
    }

    public static void Error(ErrorType type, int code, object message)
    {
        Debuger.LogError("[" + type + " " + code + "] naid " + naid + " user " + UserId + ": " + message);
    }

    public static void Debug(object message)
    {
        Debuger.Log("[debug] naid " + naid + ": " + message);
    }

    /// <summary>
    /// Closes the log (before the game signs in again).
    /// </summary>
    public static void FinalizeLogger()
    {
        naid = null;
        UserId = null;
    }
}
