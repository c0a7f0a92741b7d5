/// <summary>
/// The notifications the pages of the dragon keep dialog (DragonKeepPageMediators.cs) send to the
/// dialog's mediator, DragonKeepDialogXMediator, which listens to them under these names.
/// </summary>
public static class DragonKeepMediator
{
	public const string JUMP_DRAGON_KEEP_STATS = "JUMP_DRAGON_KEEP_STATS";
	public const string UPDATE_DRAGON_ATTR = "UPDATE_DRAGON_ATTR";
}
