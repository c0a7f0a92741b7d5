/*
 * Base MonoBehaviour for the loggers. Each public level method asks IsLevelEnabled first and, if
 * allowed, passes the entry to one of the two abstract Out overloads that a subclass implements.
 * Debug, Info and Warn carry only a message, while Error and Fatal also carry an ErrorType and a
 * code.
 */
using System;
using UnityEngine;

namespace MiteTo
{
    public abstract class Logger : MonoBehaviour
    {
        protected LoggerConfigure InternalLoggerConfigure;
        public virtual LoggerConfigure LoggerConfigure
        {
            // Creates a default configuration on first read, or after null is set. Its Open is
            // false, so nothing is logged until it is turned on.
            get { return this.InternalLoggerConfigure ?? (this.InternalLoggerConfigure = new LoggerConfigure()); }
            set { this.InternalLoggerConfigure = value; }
        }

        protected abstract void Out(object message, Level level);
        protected abstract void Out(ErrorType messageType, int errorCode, object message, Level level);

        public virtual void Debug(object message)
        {
            if (IsLevelEnabled(Level.Debug) == false) return;
            Out(message, Level.Debug);
        }

        public virtual void Info(object message)
        {
            if (IsLevelEnabled(Level.Info) == false) return;
            Out(message, Level.Info);
        }

        public virtual void Warn(object message)
        {
            if (IsLevelEnabled(Level.Warn) == false) return;
            Out(message, Level.Warn);
        }

        public virtual void Error(ErrorType messageType, int errorCode, object message)
        {
            if (IsLevelEnabled(Level.Error) == false) return;
            Out(messageType, errorCode, message, Level.Error);
        }

        public virtual void Fatal(ErrorType messageType, int errorCode, object message)
        {
            if (IsLevelEnabled(Level.Fatal) == false) return;
            Out(messageType, errorCode, message, Level.Fatal);
        }

        // 0:off 1:on
        public virtual void StateChanged(Int32 new_state)
        {
            // Any nonzero value turns logging on.
            this.LoggerConfigure.Open = new_state != 0;
        }

        protected bool IsLevelEnabled(Level level)
        {
            if (this.LoggerConfigure.Open == false) return false;
            // An entry whose level enum value is below LogLevel is dropped; an entry at LogLevel
            // passes.
            if (level < this.LoggerConfigure.LogLevel) return false;
            return true;
        }
    }

    [Serializable]
    public class LoggerConfigure
    {
        public bool Open;
        public Level LogLevel;
    }
}
