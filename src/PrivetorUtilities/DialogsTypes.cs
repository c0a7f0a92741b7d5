namespace PrivetorUtilities
{
    /// <summary>
    /// Dialog type templates (MAIN_DEFAULT, MAIN_NO_BACKGROUND, PAYMENT) and the ids of the chat
    /// and alliance dialogs.
    /// </summary>
    public static class DialogsTypes
    {
        public const string MAIN_DEFAULT = "mainDefault";
        public const string MAIN_NO_BACKGROUND = "mainNoBackground";
        public const string PAYMENT = "payment";

        public const string CHAT = "chat";
        public const string AVA_CHAT = "AVA_chat";
        public const string ALLIANCE = "allianceDialog";
        public const string AVA_ALLIANCE = "AvA_AllianceDialog";
    }
}
