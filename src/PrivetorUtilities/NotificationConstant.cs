namespace PrivetorUtilities
{
    /// <summary>
    /// Notification names of the dialog system (the body is the dialog's opening request, the
    /// type its id).
    /// </summary>
    public static class NotificationConstant
    {
        public const string DIALOGS_DIALOG_CREATED = "dialogSystem_dialogCreated";
        public const string DIALOGS_CLOSE_CURRENT_DIALOG = "dialogSystem_closeCurrentDialog";
    }
}
