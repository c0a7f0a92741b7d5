/// <summary>
/// The dialog ids that the dragon screens name through DialogsProxy.
/// </summary>
public partial class DialogsProxy
{
	/// <summary>
	/// These are plain dialog id strings, kept exactly as written: lower-case ids and upper-case
	/// ids sit side by side here.
	/// </summary>
	public const string DRAGON_QUEST_DIALOG = "dragon_quest_dialog";
	public const string DRAGON_ARENA_REQUIREMENT_DIALOG = "DRAGON_ARENA_REQUIREMENT_DIALOG";
	public const string DRAGON_BATTLERESPONSE_DIALOG = "DRAGON_BATTLERESPONSE_DIALOG";
	public const string DRAGON_BATTLEREWARD_DIALOG = "DRAGON_BATTLEREWARD_DIALOG";
	public const string QUICK_SHOP_DIALOG = "quick_shop_dialog";
	public const string DIALOG_SPEEDUP_JOB = "jobSpeedupDialog";
	public const string HELP_CONTENT_DIALOG = "helpContentDialog";
	public const string SINGLE_ITEM_USAGE_IDENTIFIER = "singleItemUsage";
	/// <summary>
	/// This takes its value from ConfirmationMediator.DIALOG_ID instead of repeating a literal, so
	/// the two always agree. Because it is const, that field must itself be a compile-time
	/// constant.
	/// </summary>
	public const string CONFIRMATION_DIALOG_IDENTIFIER = ConfirmationMediator.DIALOG_ID;
}
