/*
 * Shows the "GENERAL_FILTER_DIALOG" dialog. On creation it loads the sort option and filter option
 * from the UI_filter_wapper passed as request data. On confirm it closes the dialog and sends
 * "general_filter_closed" with the chosen filter, which GeneralListMediator applies to the list.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;
using PrivetorUtilities;

public class GeneralFilterMediator : DialogMediator<GeneralFilterDialog> {
	public new const string NAME = "generalFilterMediator";

	public GeneralFilterMediator() : base(NAME, "GENERAL_FILTER_DIALOG") {
	}

	public override void OnRegister() {
		base.OnRegister();
	}

	public override IList<string> ListNotificationInterests() {
		IList<string> interests = base.ListNotificationInterests();
		interests.Add("generalDialogOpened");
		return interests;
	}

	public override void HandleNotification(INotification notification) {
		base.HandleNotification(notification);

		switch (notification.Name) {
		case "generalDialogOpened":
			break;
		}
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request) {
		base.OnDialogCreated(request);
		DialogContentComponent.onClickConfirm = ClickConfirm;
		// GeneralListMediator.SortHandler opens this dialog with a UI_filter_wapper holding the
		// list's current sort and filter options.
		UI_filter_wapper w = request.Data as UI_filter_wapper;
		DialogContentComponent.SetOption(w.option, w.filter_option);
	}

	void ClickConfirm(UI_Filter_option filter_option) {
		DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
	    // The dialog is closed before the result is broadcast, so the listener updates the list
	    // with the filter dialog already gone.
	    dialogsProxy.CloseDialogByID("GENERAL_FILTER_DIALOG");
	    this.SendNotification ("general_filter_closed", filter_option);
	}
}
