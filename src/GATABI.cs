/// <summary>
/// The game's business-intelligence events (login steps, payments, AvA): written to the log.
/// </summary>
public static class GATABI
{
    public static void SetEvent(string eventName)
    {
        Debuger.Log("[BI] " + eventName);
    }

    public static void Log(string eventName, string info)
    {
        Debuger.Log("[BI] " + eventName + ": " + info);
    }
}
