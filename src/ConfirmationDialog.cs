/// <summary>
/// Button layouts of the confirmation dialog, as ConfirmationVO flags: CLOSE_ONLY shows no button
/// but the close button.
/// </summary>
public static class ConfirmationDialog
{
	public static readonly uint CLOSE_ONLY = ConfirmationVO.NO_BUTTON_BIT;
}
