/*
 * Opens the jump-to dialog: once it is created, reads the request data as a list of JumpToBag,
 * passes it to the dialog content to build the rows, and then updates the popup size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JumpToMediator : DialogMediator<JumpToDialog>{
	public const string NAME = "jumptodialog";
	public class JumpToBag{
		public string icon;
		public string desc;
		public System.Action action;
		public JumpToBag(string icon, string desc, System.Action action){
			this.icon = icon;
			this.desc = desc;
			this.action = action;
		}
	}

	public JumpToMediator() : base (NAME, "jumpto_dialog"){}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		// Request data of any other type makes this null.
		List<JumpToBag> dialogBags = request.Data as List<JumpToBag>;
		DialogContentComponent.Init(dialogBags);
		(Dialog as PopupDialog).UpdateSize ();
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> notificationInterests = base.ListNotificationInterests();
		return notificationInterests;
	}
}
