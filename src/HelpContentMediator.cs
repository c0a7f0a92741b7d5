/*
 * Opens a help popup with one text item built from the request data: a translation key string, a
 * key with parameters, or a preset title with a description. Any other data closes the dialog at
 * once. The item is cloned from the dialog's template, and its collider is sized to the measured
 * text height. The OK button is placed relative to the content collider before the item is added
 * to the help list. Closing from the content component asks the dialogs proxy to close this dialog
 * by its id.
 */
using System;
using PureMVC.Interfaces;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

public class HelpContentMediator : DialogMediator<HelpContentDialog>
{
	public const string NAME = "HelpContentMediator";
	public class DescParam
	{
		public string key;
		public Dictionary<string, object> param;
	}
	public class ExclParam
	{
		public string title;
		public string desc;
	}


	public HelpContentMediator() : base(NAME, "helpContentDialog")
	{}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		(Dialog as PopupDialog).HasCloseButton = false;
		DialogContentComponent.OnCloseHandler += HandleDialogContentComponentOnCloseHandler;

		DListItem itemTemplate = DialogContentComponent.itemTemplate;
		Dictionary<string, string> data = new Dictionary<string, string>();

		if(request.Data is string)
		{
			string key = request.Data as string;
			data.Add("desc", DI18n.T(key));
		}
		else if(request.Data is DescParam)
		{
			DescParam desc = request.Data as DescParam;
			data.Add("desc", DI18n.T(desc.key, desc.param));
		}
		else if(request.Data is ExclParam)
		{
			ExclParam param = request.Data as ExclParam;
			(Dialog as PopupDialog).Title = DI18n.T(param.title);
			// Only the title goes through translation here; the description is shown exactly as
			// passed.
			data.Add("desc", param.desc);
		}
		else
		{
			CloseCurrentDialog();
			return;
		}


		AskQuestionItem item = UnityEngine.Object.Instantiate(itemTemplate) as AskQuestionItem;
		item.SetData(data);
		// The rendered text size is scaled by the label's x scale. For example, a relative size of
		// (400, 80) at scale 0.5 gives a height of 40, so the collider below spans y 0 to -40 and
		// is 500 wide from x 0.
		Vector2 size = item.description.relativeSize * item.description.transform.localScale.x;
		if(item.collider != null)
		{
			BoxCollider col = item.collider as BoxCollider;
			col.center = new Vector3(250, -size.y / 2, -1);
			col.size = new Vector3(500, size.y, 1);
		}

		Vector3 pos = DialogContentComponent.btnOk.transform.localPosition;
		// This places the button 60 units above the content collider's bottom edge. A collider
		// height of 300 gives y -240.
		pos.y = -(DialogContentComponent.collider as BoxCollider).size.y + 60;
		DialogContentComponent.btnOk.transform.localPosition = pos;

		DialogContentComponent.helpList.AddItem(item.gameObject);

	}

	void HandleDialogContentComponentOnCloseHandler (object sender, EventArgs e)
	{
		var dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		dialogsProxy.CloseDialogByID("helpContentDialog");
	}

	public override IList<string> ListNotificationInterests ()
	{
		IList<string> notificationList = base.ListNotificationInterests();
		return notificationList;
	}

	public override void HandleNotification (INotification notification)
	{
		base.HandleNotification(notification);
	}
}
