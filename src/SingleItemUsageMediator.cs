/*
 * Mediates the single item usage dialog. When the dialog is created, it sets the dialog title from
 * the request's ItemDialogArgs and fetches the dialogs proxy. A "dialogSystem_closeCurrentDialog"
 * notification makes the content run its cancel handler.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

public class SingleItemUsageMediator : DialogMediator<SingleItemUsage>
{
	public new const string NAME = "SingleItemUsage";
	public DialogsProxy dialogProxy;
	
	public SingleItemUsageMediator() : base(NAME, "singleItemUsage")
	{
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add("dialogSystem_closeCurrentDialog");
		return list;
	}
	
	public override void HandleNotification (INotification notification)
	{
		base.HandleNotification (notification);
		
		switch( notification.Name )
		{
			case "dialogSystem_closeCurrentDialog":
				// The null check lets the close notification arrive when no content component is
				// present without failing.
				if(DialogContentComponent!=null){
					DialogContentComponent.CancelHandler();
				}
				break;
		}
	}
	
	public override void OnRegister()
	{
		base.OnRegister();
	}
	
	protected override void OnDialogCreated (DialogOpeningRequestVO request)
	{
		base.OnDialogCreated (request);

		Dialog.Title = (request.Data as ItemDialogArgs).title;
		dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
	}
	
}
