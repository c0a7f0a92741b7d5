/// <summary>
/// The general detail dialog's id and the dialog system's closing notification.
/// </summary>
public static class DialogConstants
{
    public const string GENERAL_DETAIL = "GNEERAL_DETAIL";
    public const string DIALOG_CLOSING_COMPLETE = "dialogClosingComplete";
}
