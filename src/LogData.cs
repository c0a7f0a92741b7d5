using UnityEngine;

/// <summary>
/// LogType values count from COMMON = 0 up to END, which equals the number of real types before it.
/// </summary>
public class LogData
{
    /// <summary>
    /// log的类型，用于做回溯的面板显示
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// 通用类型
        /// </summary>
        COMMON = 0,

        /// <summary>
        /// 新手引导
        /// </summary>
        FTE,

        /// <summary>
        /// 锻造
        /// </summary>
        FEED,

        /// <summary>
        /// 竞技场
        /// </summary>
        DRAGON_ARENA,

        /// <summary>
        /// Pvp历程
        /// </summary>
        PVP,

        /// <summary>
        /// 聊天
        /// </summary>
        CHAT,

        /// <summary>
        /// 每日练习
        /// </summary>
        Daily,
        /// <summary>
        /// 结束
        /// </summary>
        END,
    };

    public enum LogSeverity
    {
        /// <summary>
        /// 正常
        /// </summary>
        NORMAL = 0,

        /// <summary>
        /// 警告
        /// </summary>
        WARNING,

        /// <summary>
        /// 异常的日志
        /// </summary>
        EXCEPTION,

        /// <summary>
        /// 需要拍错误报告的日志
        /// </summary>
        ERROR,
    };
    public LogType logType;
    public LogSeverity logSeverity;
    public string condition;
    public string stacktrace;
    public int sampleId;
    /// <summary>
    /// A new record counts as one occurrence.
    /// </summary>
    public int count = 1;

    public LogData(string content, int type, LogSeverity severity)
    {
        condition = content;
        // Any int is accepted; one outside the declared range becomes an unnamed LogType value.
        logType = (LogType)type;
        logSeverity = severity;
    }

}
