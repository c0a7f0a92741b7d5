/*
 * Opens the info bar dialog on the tab page named by the request data's string form. It sends
 * notifications when the dialog opens, passing the content component, and when it closes. The
 * version page also gets a go-back button that closes the current dialog. Registering this
 * mediator registers the event and version mediators with it, and removing it removes them by
 * name.
 */
using PureMVC.Patterns;
using System;
using PureMVC.Interfaces;
using System.Collections.Generic;

public class InfoBarDialogMediator : DialogMediator<InfoBarDialog>
{
	public const string NAME = "infoBarDialog";
	public InfoBarDialogMediator() : base(NAME, "infoBarDlg")
	{}

	protected override void OnDialogCreated(DialogOpeningRequestVO request) {
		base.OnDialogCreated(request);
		// Request data must be non-null, because it is converted with ToString.
		string selectedPage = request.Data.ToString();
		InfoBarDialog dialogContent = DialogContentComponent;
		dialogContent.tabPanel.OpenPage(selectedPage, null);
		if (selectedPage == "versionpageid") {
			MainDialog mainDialog = m_viewComponent as MainDialog;
			mainDialog.HasGoBackButton = true;
			// Clearing the old handlers first keeps repeated openings from stacking several close
			// handlers on the shared main dialog.
			mainDialog.ClearGoBackHandlers();
			mainDialog.GoBack += (object sender, EventArgs e) => {
				CloseCurrentDialog();
			};
		}
		SendNotification("infoBarDialogOpened", DialogContentComponent);
	}

	protected override void OnDialogClosed(DialogVO dialog) {
		base.OnDialogClosed(dialog);
		SendNotification("infoBarDialogClosed");
	}

	public override IList<string> ListNotificationInterests ()
	{
		IList<string> notificationList = base.ListNotificationInterests();
		return notificationList;
	}

	public override void HandleDialogNotification (INotification notification)
	{
		base.HandleDialogNotification(notification);
	}

	public override void OnRegister()
	{
		base.OnRegister();
		Facade.RegisterMediator(new InfoBarEventMediator());
		Facade.RegisterMediator(new InfoBarVersionMediator());
	}

	public override void OnRemove()
	{
		base.OnRemove();
		Facade.RemoveMediator("infoBarEventMediator");
		Facade.RemoveMediator("infoBarVersionMediator");
	}

}
