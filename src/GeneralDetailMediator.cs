/*
 * Drives the "GNEERAL_DETAIL" dialog, which shows one GeneralVO. When the dialog is created, it
 * copies the request's general, upgrade flag, previous general and the upgrade and merge handlers
 * into the content component. It shrinks the dialog when the general has no skills. The back
 * button closes the dialog through the dialogs proxy, and an opening-complete notification for
 * this dialog ID is re-sent as "generalDetailDialogOpeningComplete".
 */
using PrivetorUtilities;
using System;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

public class GeneralDetailMediator : DialogMediator<GeneralDetail>
{
	public new const string NAME = "generalDetailMediator";

	public GeneralDetailMediator() : base (NAME, "GNEERAL_DETAIL")
	{
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);

		// The openers in this document pass a GeneralDetail.OpenRequest. MergeGeneralMediator sets
		// only general, so the upgrade flags and handlers keep their default values in that case.
		GeneralDetail.OpenRequest data = request.Data as GeneralDetail.OpenRequest;
		DialogContentComponent.SetData(data.general, data.upgradeSuccess, data.oldGeneral);
		DialogContentComponent.UpdateButton(data.hasUpgradeAndMerge);
		DialogContentComponent.Open();
		DialogContentComponent.ClickBackHandler = HandleCloseDialog;
		DialogContentComponent.ClickUpgradeHandler = data.ClickUpgradeHandler;
		DialogContentComponent.ClickMergeHandler = data.ClickMergeHandler;

		// A null skills list and an empty one are both treated as small; for example, skills with
		// Count 0 gives isSmall true.
		bool isSmall = data.general.skills == null || data.general.skills.Count == 0;
		UpdateSize(isSmall);
	}

	public override void OnRegister()
	{
		base.OnRegister();
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> interests = base.ListNotificationInterests();

		interests.Add("generalDialogOpened");
		interests.Add("dialogOpeningComplete");

		return interests;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);

		switch (notification.Name) {
		case "generalDialogOpened":
			break;

		case "dialogOpeningComplete":
			// The base mediator hears opening completion for every dialog. The notification Type
			// carries the dialog ID, so only this dialog's completion is forwarded.
			if(notification.Type == "GNEERAL_DETAIL")
			{
				SendNotification("generalDetailDialogOpeningComplete");
			}
			break;
		}
	}
	
	void HandleCloseDialog()
	{
		DialogsProxy dialogsProxy = this.Facade.RetrieveProxy("dialogs") as DialogsProxy;
		dialogsProxy.CloseDialogByID("GNEERAL_DETAIL");
	}

	void UpdateSize(bool isSmall)
	{
		// A general with skills keeps the default size. In the small case the content is resized
		// before the popup frame recomputes its size.
		if (isSmall) {
			this.DialogContentComponent.UpdateSize(isSmall);
			(this.Dialog as PopupDialog).UpdateSize();	
		}
	}
}
