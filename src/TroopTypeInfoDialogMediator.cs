/// <summary>
/// Dialog mediator for TroopTypeInfoDialog, registered under NAME and the "troop_type_info_dialog"
/// key.
/// </summary>
public class TroopTypeInfoDialogMediator : DialogMediator<TroopTypeInfoDialog>
{
	new public const string NAME = "TroopTypeInfoDialogMediator";
	public TroopTypeInfoDialogMediator() : base(NAME, "troop_type_info_dialog") {}
}
