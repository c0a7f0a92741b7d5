/// <summary>
/// Ids of dialogs opened through DialogsProxy.OpenDialog.
/// </summary>
public static class EnumDialogType
{
    public const string GENERAL_ASSISTANT = "GENERAL_ASSISTANT";
    public const string GNEERAL_DETAIL = "GNEERAL_DETAIL";
    public const string DUMMY_REALMRANK_DIALOG = "DUMMY_REALMRANK_DIALOG";
    /// <summary>
    /// Same text as ExpBackActivityMediator.NAME, which that mediator passes to CloseDialogByID.
    /// </summary>
    public const string expBackActivity = "expBackActivity";
    public const string fieldBossPanel = "fieldBossPanel";
}
