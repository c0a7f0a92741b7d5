/*
 * Drives the offer page of the info-bar dialog. When the dialog opens, it takes the dialog's
 * offerPage and asks InfoBarProxy for the offer list. Both the full-list and the new-offer
 * notifications hand their body to ReloadData, which replaces the stored list and rewires the
 * table. Each row that is built also sets the PromotionsProxy's current promotion. Opening a row's
 * details makes that row's offer current and opens the promotion dialog for it.
 */
using System;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using System.Collections.Generic;

public class InfoBarOfferMediator : Mediator
{
	public const string NAME = "infoBarOfferMediator";
	
	private List<PromotionVO> offerItems;
	/// <summary>
	/// Looked up in ReloadData, so GetItem and HandleOpenDetails depend on a list having been
	/// loaded first.
	/// </summary>
	private PromotionsProxy promotionsProxy;
	
	public InfoBarOfferMediator() : base(NAME)
	{
	}
	
	public override void OnRegister()
	{
		base.OnRegister();
	}
	
	public override System.Collections.Generic.IList<string> ListNotificationInterests ()
	{
		var ret = base.ListNotificationInterests ();
		ret.Add("infoBarDialogOpened");
		ret.Add("inforbarofferlist");
		ret.Add("newinforbaroffer");

		return ret;
	}
	
	public override void HandleNotification (INotification notification)
	{
		base.HandleNotification (notification);
		
		switch (notification.Name)
		{
		case "infoBarDialogOpened":
			ViewComponent = (notification.Body as InfoBarDialog).offerPage;
			InfoBarProxy proxy = Facade.RetrieveProxy("InfoBarProxy") as InfoBarProxy;
			proxy.RequestOfferList();
			break;
		case "inforbarofferlist":
			ReloadData(notification.Body as List<PromotionVO>);
			break;
		case "newinforbaroffer":
			// A new-offer body replaces the whole list rather than being appended to it.
			ReloadData(notification.Body as List<PromotionVO>);
			break;
		}
	}
	
	public InfoBarOfferPage ViewComponent
	{
		get { return m_viewComponent as InfoBarOfferPage; }
		set { m_viewComponent = value; }
	}
	
	private void ReloadData(List<PromotionVO> offerList)
	{
		promotionsProxy = ApplicationFacade.Instance.RetrieveProxy ("PromotionsProxy") as PromotionsProxy;
		offerItems = offerList;
		// The table callbacks are wired on every reload, not when the dialog opens.
		ViewComponent.tableView.numOfRows = GetNumOfRow;
		ViewComponent.tableView.itemForRowAtIndexPath = GetItem;
		ViewComponent.tableView.ReloadData ();
	}
	
	private ListItem GetItem(TableView tableView, int index)
	{
		InfoBarOfferItem gumpItem = tableView.DequeueReusableItem (InfoBarOfferItem.TypeName) as InfoBarOfferItem;
		
		if (gumpItem == null) {
			gumpItem = tableView.CreatNewItem (ViewComponent.itemTemplate) as InfoBarOfferItem;
		}

		if (index >= 0 && index < offerItems.Count) {
			var offer = offerItems[index];
			// This runs for each row built, so after a reload the proxy's current promotion is the
			// offer of the last row built.
			promotionsProxy.SetPromotion(offer);
            // Removing each handler before adding it keeps recycled items from holding duplicate
            // subscriptions.
            gumpItem.OpenDetailsHandler -= HandleOpenDetails;
            gumpItem.OpenDetailsHandler += HandleOpenDetails;
            gumpItem.PaymentHandler -= HandlePayment;
            gumpItem.PaymentHandler += HandlePayment;
			gumpItem.Data = offer;
        }

		return gumpItem;
	}
	
	private int GetNumOfRow(TableView tableView)
	{
		return offerItems != null ? offerItems.Count : 0;
	}
	
	private void HandleOpenDetails(object sender, EventArgs e)
	{
		InfoBarOfferItem item = sender as InfoBarOfferItem;
		promotionsProxy.SetPromotion (item.Data);
		// The dialog is opened with proxy.Promotion, the value set on the line above from the
		// tapped row.
		promotionsProxy.OpenPromotionDialogByTheme (promotionsProxy.Promotion, false);
	}

	private void HandlePayment(object sender, EventArgs e)
	{
	}
}
