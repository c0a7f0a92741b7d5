/*
 * Holds the file, GUI and console logger configurations in one serializable object.
 */
namespace MiteTo
{
    [System.Serializable]
    public class PrivetorLoggerConfigures
    {
        public PrivetorFileLoggerConfigure PrivetorFileLoggerConfigure;
        public GuiLoggerConfigure GuiLoggerConfigure;
        public LoggerConfigure ConsoleLoggerConfigure;
    }
}
