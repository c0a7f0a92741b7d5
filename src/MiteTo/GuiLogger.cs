/*
 * Shows log entries as text in an on-screen scroll view and folds runs of identical consecutive
 * messages into one line with a repeat count. Both Out overrides turn the entry into one string
 * and pass it to the private Out. That method trims the queue to the configured maximum, adds the
 * new text and rebuilds the cached _messages string. OnGUI only draws that cache, plus the count
 * of the run still in progress. The configuration must be a GuiLoggerConfigure, otherwise drawing
 * and enabled logging throw.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace MiteTo
{
    public class GuiLogger : Logger
    {
        /// <summary>
        /// How many times in a row _lastMessage has arrived; its "(xN)" line is queued only when a
        /// different message ends the run.
        /// </summary>
        private int _lastMessageNumber;
        private string _lastMessage = string.Empty;
        private readonly Queue<String> _messageQueue = new Queue<String>();
        private Vector2 _scrollPosition = new Vector2();
        private String _messages;

        private GuiLoggerConfigure GuiLoggerConfigure
        {
            get
            {
                var loggerConfigure = this.LoggerConfigure as GuiLoggerConfigure;
                if (loggerConfigure == null)
                {
                    throw new Exception("File Logger Configure must be a object of GuiConfigure");
                }
                return loggerConfigure;
            }
        }

        protected override void Out(object message, Level level)
        {
            Out(message + "\t" + level);
        }

        protected override void Out(ErrorType messageType, int errorCode, object message, Level level)
        {
            Out(messageType + "\t" + errorCode + "\t" + message + "\t" + level);
        }

        protected void OnGUI()
        {
            if (this.LoggerConfigure.Open == false) return;

            this._scrollPosition = GUILayout.BeginScrollView(this._scrollPosition, GUILayout.Width(this.GuiLoggerConfigure.Width), GUILayout.Height(this.GuiLoggerConfigure.Height));
            // While a run is still going, its count is appended here rather than stored in the
            // queue.
            GUILayout.Label(_lastMessageNumber <= 1 ? _messages : _messages + "\t" + "(x" + _lastMessageNumber + ")");
            GUILayout.EndScrollView();

            if (GUILayout.Button("Clear"))
            {
                this._messageQueue.Clear();
                // A message that is still repeating is put back, so the live "(xN)" suffix still
                // follows its text.
                if (_lastMessageNumber > 1)
                {
                    this._messageQueue.Enqueue(_lastMessage);
                }
                UpdateMessages();
            }
        }

        private void UpdateMessages()
        {
            var stringBuilder = new StringBuilder();
            foreach (String msg in this._messageQueue)
            {
                stringBuilder.Append(msg + "\n");
            }
            this._messages = stringBuilder.ToString();
        }


        private void Out(String msg)
        {
            // Reserves a slot for the "(xN)" line that a new message will queue after a finished
            // run. Example: with a max of 3, a queue of 2 and a run ending, 2+1>=3 drops one
            // entry, and the marker and message bring the queue back to 3. The loop stops on an
            // empty queue.
            while (this._messageQueue.Count + (msg != this._lastMessage && _lastMessageNumber > 1 ? 1 : 0) >= this.GuiLoggerConfigure.MaxMessageCount && _messageQueue.Count > 0)
            {
                this._messageQueue.Dequeue();
            }

            if (msg != this._lastMessage)
            {
                if (_lastMessageNumber > 1)
                {
                    // The marker goes in as its own line after the repeated message.
                    this._messageQueue.Enqueue("\t" + "(x" + _lastMessageNumber + ")");
                }
                _lastMessageNumber = 1;
                this._lastMessage = msg;
                this._messageQueue.Enqueue(msg);
                UpdateMessages();
            }
            else
            {
                // A repeat only raises the count and does not rebuild _messages; OnGUI adds the
                // count when it draws.
                _lastMessageNumber++;
            }
        }
    }

    [Serializable]
    public class GuiLoggerConfigure : LoggerConfigure
    {
        public float Width;
        public float Height;
        public int MaxMessageCount = 500;
    }
}
