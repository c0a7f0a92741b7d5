/*
 * Shows the rewards from the request data in a table and sets the dialog up from the proxy's total
 * and tier rubies plus the request's "flag". Flag 1 counts as reached: closing the dialog may then
 * ask for the app rater once. Flag 0 makes the claim button open the payment list before closing.
 * Rows are drawn by callbacks the table calls for its row count and for each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivetorUtilities;
using PureMVC.Interfaces;

public class BlueLightDialogMediator : DialogMediator<BlueLightDialog>
{
	public new const string NAME = "blueLightDialog";
	private List<ShopItemVO> reward_items;
	
	private DialogsProxy dialogsProxy;
	private int flag;
	private bool isReach;
	
	public BlueLightDialogMediator () : base (NAME, NAME) {
	}
	
	public override void OnRegister ()
	{
		base.OnRegister ();
	}
	
	protected override void OnDialogCreated (DialogOpeningRequestVO request)
	{
		base.OnDialogCreated (request);
		dialogsProxy = (DialogsProxy)Facade.RetrieveProxy (DialogsProxy.NAME);
		BlueLightProxy proxy = (BlueLightProxy)Facade.RetrieveProxy ("blueLightProxy");
		var dict = request.Data as Dictionary<string, object>;
		// The request data must be a dictionary holding "flag" and "items"; a flag of 1 marks the
		// tier as reached.
		flag = Convert.ToInt32 (dict["flag"]);
		var total_rubies = proxy.Player_blue_light.total_rubies;
		var tier_rubies = proxy.Player_blue_light.tier_rubies;
		isReach = flag == 1;
		DialogContentComponent.InitUI (flag == 1, total_rubies, tier_rubies);
		
		reward_items = dict ["items"] as List<ShopItemVO>;
		
		DialogContentComponent.tableView.numOfRows = GetTotalNum;
		DialogContentComponent.tableView.itemForRowAtIndexPath = CellOfList;
		DialogContentComponent.OnClaimHandler += HandleOnClaimHandler;
		
		// The table callbacks above read reward_items, so it is assigned before the dialog is
		// asked to update.
		DialogContentComponent.UpdateUI(reward_items.Count);
		
	}
	
	void HandleOnClaimHandler (object sender, EventArgs e)
	{
		// With flag 0 the claim button opens the payment list, unless a payment dialog is already
		// open; the dialog closes whatever the flag is.
		if (flag == 0 && !dialogsProxy.IsDialogOpened ( "paymentDialog" )) {
			SendNotification ( "requestPaymentList", StoreKitManager.TYPE_CHROME );
		}
		dialogsProxy.CloseDialogByID (NAME);
	}
	
	public override void HandleNotification (INotification notification)
	{
		base.HandleNotification (notification);
		
		switch (notification.Name) {
		case NotificationConstant.DIALOGS_CLOSE_CURRENT_DIALOG: {	
			// Only a close of this dialog counts; CheckAppRate clears isReach, so this path and
			// CloseCurrentDialog together raise the rater at most once.
			if (notification.Type == NAME && isReach) {
				CheckAppRate ();
			}
		}
			break;
		}
	}
	
	private ListItem CellOfList (TableView tableView, int index) {
		var itemView = tableView.DequeueReusableItem (BlueLightListItem.TypeName) as BlueLightListItem;
		if (itemView == null) {
			// The details handler is attached only to newly made items, so reused items keep a
			// single subscription.
			itemView = tableView.CreatNewItem (DialogContentComponent.itemTemplate) as BlueLightListItem;
			itemView.OpenDetailsHandler += HandleOpenDetailsHandler;
		}

		if (index >= 0 && index < reward_items.Count) {
			itemView.Data = reward_items[index];
			itemView.UpdateContent ();
			// The separator line is hidden on the last row; with 3 items, rows 0 and 1 show it and
			// row 2 does not.
			itemView.line.gameObject.SetActive (index < reward_items.Count - 1);
		}
		return itemView;
	}
	
	protected override void CloseCurrentDialog ()
	{
		base.CloseCurrentDialog ();
		CheckAppRate ();
	}
	
	private void CheckAppRate ()
	{
		// Fires only when the tier was reached and the manifest's blue_light setting is on;
		// clearing isReach stops a second prompt.
		if (isReach && ManifestProxy.manifestVO.blue_light) {
			isReach = false;
			SendNotification ("showAppRater", "blue_light");
		}
	}
	
	private void HandleOpenDetailsHandler (object sender, ListItem.ItemEventArgs e) {
		var args = e;
		dialogsProxy.OpenDialog ("shopItemDetails", args.body as ShopItemVO, false );
	}
	
	private int GetTotalNum (TableView tableView) {
		// A null list counts as zero rows.
		return reward_items != null ? reward_items.Count : 0;
	}
}
