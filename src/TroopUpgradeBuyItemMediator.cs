/*
 * Shows a dialog listing items related to a target shop item, each of which can be used or bought
 * and used. The item names and the callbacks come from the ItemDialogArgs passed when the dialog
 * opens. The list is built when the dialog is created and rebuilt on every ITEM_UPDATED
 * notification. Purchases above a CSV-configured ruby threshold first go through a confirmation
 * popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using PrivetorUtilities;
using PureMVC.Interfaces;

public class TroopUpgradeBuyItemMediator : DialogMediator<TroopupgradeBuyItemDialog>
{
	#region Constants
	public new const string NAME = "TroopUpgradeBuyItemMediator";
	#endregion
	#region Fields
	public DialogsProxy dialogProxy;
	static Dictionary<string,int> boy;
	#endregion
	#region Constructors
	public TroopUpgradeBuyItemMediator() : base(NAME, "TROOP_UPGRADE_BUY_ITEM_DIALOG")
	{
	}
	#endregion
	
		#region Mediator Overrides
	/// <summary>
	/// Adding ITEM_UPDATED to the base interests makes inventory changes rebuild the list while the
	/// dialog is open.
	/// </summary>
	public override IList<string> ListNotificationInterests()
	{
		IList<string> notificationInterests = base.ListNotificationInterests();
		notificationInterests.Add("ITEM_UPDATED");
		return notificationInterests;
	}
	
	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		switch (notification.Name)
		{
		case "ITEM_UPDATED":
			// The list is rebuilt from the same opening args used in OnDialogCreated, so it
			// reflects current item state.
			var data2 = this.DialogOpeningRequestVO.Data as ItemDialogArgs;
			this.DialogContentComponent.initItemList(GetRelatedItemList( data2.related_items,data2.item));
			break;
		}
	}
	public override void OnRegister()
	{
		base.OnRegister();
		
	}
	/// <summary>
	/// Handlers are assigned before initItemList so the rows are built with working buttons.
	/// </summary>
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		var data = request.Data as ItemDialogArgs;
		this.Dialog.Title = data.title;
		dialogProxy =Facade.RetrieveProxy("dialogs") as DialogsProxy;
		this.DialogContentComponent.BuyAndUseItemHandler = this.buyAndUseHandler;
		this.DialogContentComponent.UseItemHandler =  this.useHandler;
		this.DialogContentComponent.tableView.GetTotalHeight = getTotalHeight;
		this.DialogContentComponent.initItemList (GetRelatedItemList( data.related_items,data.item));
	}
	
	#endregion
	
	public float getTotalHeight()
	{
		// Adds a fixed 130 to the table's own height.
		return DialogContentComponent.tableView.getTotalHeight () + 130;
	}
	
	#region form japan custom
	/// <summary>
	/// Resolves each related name through the item proxy and flags every result with haveUseAndBuy.
	/// </summary>
	private List<ShopItemVO> getRelatedList(ShopItemVO targetVO){
		List<ShopItemVO> targetShopItemList = new List<ShopItemVO> ();
		var items = targetVO.ext_args.related_items;	
		var itemProxy =  Facade.RetrieveProxy("itemsProxy") as ItemProxy;
		for (int i = 0; i < items.Count; i++) {
			var sivo = itemProxy.GetShopItemByName(items[i]);
			sivo.haveUseAndBuy = true;
			targetShopItemList.Add(sivo);
			
		}
		return targetShopItemList;
		
	}
	/// <summary>
	/// Falls back to the target item's related_items when no names are given. Each name is looked
	/// up in order and flagged haveUseAndBuy, so the list keeps the given order.
	/// </summary>
	private List<ShopItemVO> GetRelatedItemList(List<string> relatedNames,ShopItemVO targetVO ){	
		if (relatedNames == null || relatedNames.Count == 0) {
			relatedNames = targetVO.ext_args.related_items;
		}
		
		List<ShopItemVO> targetShopItemList = new List<ShopItemVO> ();
	
	
		var itemProxy =  Facade.RetrieveProxy("itemsProxy") as ItemProxy;
		for (int i = 0; i < relatedNames.Count; i++) {
			var sivo = itemProxy.GetShopItemByName(relatedNames[i]);
			sivo.haveUseAndBuy = true;
			targetShopItemList.Add(sivo);
			
		}
		return targetShopItemList;

	}
	#endregion

	#region ListItem.ItemEventArgs handler

	private void buyAndUseHandler(object sender, ListItem.ItemEventArgs e)
	{
		var args = e ;
		var vo = args.body as ShopItemVO;
		// The warning threshold defaults to 100 rubies unless the ruby_spend_warn row exists in
		// the multiplier table.
		int maxRuby=100;
		if(CSVReader.DT_MAP_NUM_MULTIPLIER != null && 
		   CSVReader.DT_MAP_NUM_MULTIPLIER.Contains("ruby_spend_warn","0") )
		{
			maxRuby = CSVReader.DT_MAP_NUM_MULTIPLIER.GetItem<CSV_MapNumMultiplier>("ruby_spend_warn","0").value;	
		}
		// With price 30 and quantity 3 the total is 90, which is below 100, so the purchase runs
		// at once. With quantity 4 the total is 120 and a confirmation is shown first.
		if (vo.price * args.quantity    < maxRuby)
		{
			// After the purchase, the item is passed on to the buyAndUseHandler from the opening
			// args.
			PlayerProxy.Instance.BuyAndUse(vo.name, string.Empty, string.Empty, () => {
				(DialogOpeningRequestVO.Data as ItemDialogArgs).buyAndUseHandler(vo);
			}, args.quantity, args.quantity);
		}
		else
		{
			
			var parameters = new Dictionary<string, object>();
			// The item's localized name and the total price fill in the confirmation message.
			parameters.Add("itemname", DI18n.T("items."+ vo.name.ToLower()+".name"));
			parameters.Add("price", vo.price * args.quantity);
			var msg = DI18n.T ("warning.purchase-confirm",parameters);
			ApplicationFacade.Instance.PopupConfirmDialog(new ConfirmationVO(msg,
			                                                                 DI18n.T("common.warning"), false, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
			                                                                 DI18n.T("common.confirm"), 
			                                                                 delegate {
				PlayerProxy.Instance.BuyAndUse(vo.name, string.Empty, string.Empty, () => {
					(DialogOpeningRequestVO.Data as ItemDialogArgs).buyAndUseHandler(vo);
				}, args.quantity, args.quantity);
			})); 
		}

	}
	
	
	/// <summary>
	/// Uses owned items without buying them, then forwards the item to the opening args'
	/// useHandler.
	/// </summary>
	private void useHandler(object sender, ListItem.ItemEventArgs e)
	{
		var args = e ;
		var vo = args.body as ShopItemVO;
		PlayerProxy.Instance.UseItem(vo.name, () => {
			(DialogOpeningRequestVO.Data as ItemDialogArgs).useHandler(vo);
		}, args.quantity);
	}
	
	
	
	#endregion
}
