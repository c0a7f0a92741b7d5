/// <summary>
/// The game's traced log lines (LogData: a type such as FTE or PVP, and a severity), written to
/// the log by severity.
/// </summary>
public static class Logs
{
    public static void log(string content, int type = 0, LogData.LogSeverity severity = LogData.LogSeverity.NORMAL, string stacktrace = "")
    {
        LogData data = new LogData(content, type, severity);
        data.stacktrace = stacktrace;
        string line = "[" + data.logType + "] " + data.condition + (string.IsNullOrEmpty(stacktrace) ? string.Empty : "\n" + stacktrace);
        switch (data.logSeverity)
        {
            case LogData.LogSeverity.NORMAL:
                Debuger.Log(line);
                break;
            case LogData.LogSeverity.WARNING:
                Debuger.LogWarning(line);
                break;
            default:
                Debuger.LogError(line);
                break;
        }
    }
}
