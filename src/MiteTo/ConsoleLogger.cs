/*
 * Each log entry is written as one tab-separated line that ends with its level and is passed to
 * Debuger.Log.
 */
namespace MiteTo
{
    public class ConsoleLogger : Logger
    {
        protected override void Out(object message, Level level)
        {
            Debuger.Log(message + "\t" + level);
        }

        protected override void Out(ErrorType messageType, int errorCode, object message, Level level)
        {
            Debuger.Log(messageType + "\t" + errorCode + "\t" + message + "\t" + level);
        }
    }
}
