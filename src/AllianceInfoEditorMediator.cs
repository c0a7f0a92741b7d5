using System.Collections.Generic;
using PureMVC.Interfaces;

/// <summary>
/// The alliance's details dialog (alliance_info_editor_dialog, from the info page's description
/// button): name, power, chancellor, rank, members and description. The overlord's edit button
/// opens the description's editor (allianceMessageOfDay in its description mode); a saved
/// description shows at once; the ok button closes the dialog.
/// </summary>
public class AllianceInfoEditorMediator : DialogMediator<AllianceInfoEditorDialog>
{
	public new const string NAME = "allianceInfoEditor";
	public const string DIALOG_ID = "alliance_info_editor_dialog";

	public AllianceInfoEditorMediator() : base(NAME, DIALOG_ID)
	{
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> notifications = base.ListNotificationInterests();
		notifications.Add("updateAllianceDescription");
		return notifications;
	}

	public override void HandleDialogNotification(INotification notification)
	{
		if (notification.Name == "updateAllianceDescription")
		{
			DialogContentComponent.UpdateDescription(PlayerProxy.Instance.PlayerVO.alliance);
		}
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		AllianceInfoEditorDialog dialog = DialogContentComponent;
		dialog.UpdateContent(PlayerProxy.Instance.PlayerVO.alliance, PlayerProxy.Instance.PlayerVO.alliance_role);
		// Viewing is this dialog itself; editing opens the editor.
		dialog.descriptionEditHandler = edit =>
		{
			if (edit)
			{
				DialogsProxy.OpenDialog("allianceMessageOfDay", "description");
			}
		};
		dialog.CloseHandler = (sender, e) => DialogsProxy.CloseDialogByID(DIALOG_ID);
	}
}
