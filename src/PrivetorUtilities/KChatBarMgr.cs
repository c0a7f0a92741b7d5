namespace PrivetorUtilities
{
    /// <summary>
    /// The game's bridge to the native chat bar of the Android build. On this host there is no
    /// native side: the bar's state (shown, hint, send label, length limit, text) and the handler
    /// of its actions are kept here, and the player's typing and send press come from the host's
    /// hooks (DeviceType, DevicePressSend).
    /// </summary>
    public static class KChatBarMgr
    {
        private static IActionHandler handler;
        private static bool shown;
        private static bool fullScreen;
        private static int maxChars;
        private static string hint;
        private static string sendButtonText;
        private static string text;

        public static void setAcitionHandler(IActionHandler actionHandler)
        {
            handler = actionHandler;
        }

        public static void showChatBar(bool isFullScreen)
        {
            shown = true;
            fullScreen = isFullScreen;
        }

        public static void closeChatBar()
        {
            shown = false;
        }

        public static void SetMaxChars(int count)
        {
            maxChars = count;
        }

        public static void SetHint(string value)
        {
            hint = value;
        }

        public static void setSendButtonText(string value)
        {
            sendButtonText = value;
        }

        /// <summary>
        /// Text longer than the limit is cut to it, as the native field does.
        /// </summary>
        public static void SetText(string value)
        {
            if (value != null && maxChars > 0 && value.Length > maxChars)
            {
                value = value.Substring(0, maxChars);
            }
            text = value;
        }

        /// <summary>
        /// The host's hook (the device's side): the player types into the shown bar. False, and
        /// nothing typed, while it is not shown.
        /// </summary>
        public static bool DeviceType(string value)
        {
            if (shown) SetText(value);
            return shown;
        }

        /// <summary>
        /// The host's hook (the device's side): the player presses the shown bar's send, which
        /// clears the field and raises "kchat_ac_send" with its text. False while it is not shown.
        /// </summary>
        public static bool DevicePressSend()
        {
            if (!shown) return false;
            string sent = text ?? string.Empty;
            text = string.Empty;
            handler.handleAction("kchat_ac_send", sent, null);
            return true;
        }
    }
}
