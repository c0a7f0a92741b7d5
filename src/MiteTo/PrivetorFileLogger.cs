using System;
using System.IO;
using UnityEngine;

namespace MiteTo
{
    /// <summary>
    /// Appends each entry as a tab-separated line, time first and level last, to the configured
    /// file under the persistent data folder.
    /// </summary>
    public class PrivetorFileLogger : Logger
    {
        /// <summary>
        /// Throws if the assigned configuration is not a PrivetorFileLoggerConfigure, for example
        /// the default LoggerConfigure the base creates.
        /// </summary>
        private PrivetorFileLoggerConfigure FileLoggerConfigure
        {
            get
            {
                var loggerConfigure = this.LoggerConfigure as PrivetorFileLoggerConfigure;
                if (loggerConfigure == null)
                {
                    throw new Exception("File Logger Configure must be a object of PrivetorFileLoggerConfigure");
                }
                return loggerConfigure;
            }
        }

        protected override void Out(object message, Level level)
        {
            Write(message + "\t" + level);
        }

        protected override void Out(ErrorType messageType, int errorCode, object message, Level level)
        {
            Write(messageType + "\t" + errorCode + "\t" + message + "\t" + level);
        }

        private void Write(string entry)
        {
            string path = Path.Combine(Application.persistentDataPath, this.FileLoggerConfigure.FileName);
            File.AppendAllText(path, DateTime.UtcNow.ToString("o") + "\t" + entry + Environment.NewLine);
        }
    }

    [Serializable]
    public class PrivetorFileLoggerConfigure : LoggerConfigure
    {
        public string FileName = "privetor.log";
    }
}
