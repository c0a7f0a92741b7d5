/// <summary>
/// Dialog ids used where the mediator of the dialog is not at hand.
/// </summary>
public static class DialogIDConstants
{
	public const string DRAGON_BATTLEFOMATION_DIALOG = "DRAGON_BATTLEFOMATION_DIALOG";
}
