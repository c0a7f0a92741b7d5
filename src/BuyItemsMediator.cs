/*
 * Opens the buy-items dialog from a List of ItemVO passed as request data and sends purchases to
 * SanctuaryProxy.BuyStone. When a purchase completes, it refreshes every row's owned count and
 * sends a stone-quantity notification.
 */
using PureMVC.Interfaces;
using System.Collections.Generic;

using comm;

public class BuyItemsMediator : DialogMediator<BuyItemsDialog>
{
	public const string NAME = "buyitemsmediator";
	
	public BuyItemsMediator() : base(NAME, "buyitems_dialog")
    {}
	
	private List<ItemVO> items;
	
    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
		items = request.Data as List<ItemVO>;		
		DialogContentComponent.buyAction = buyAction;
        DialogContentComponent.Init(items); 
		(Dialog as PopupDialog).UpdateSize();
    }

	public override IList<string> ListNotificationInterests()
	{
		IList<string> interests = base.ListNotificationInterests();
		return interests;
	}


	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
	}
	
	private void buyAction(long id, int quantity)
	{
		SanctuaryProxy.Instance.BuyStone(id, quantity, delegate(object obj)
		{
			long qty = 0;
			// Ids below 4 read the blue stone count and all others the purple: id 2 gives blue, id
			// 5 gives purple.
			if (id < 4)
			{
				qty = SanctuaryProxy.Instance.GetStoneQty(AltarStoneType.BLUE);
			}
			else
			{
				qty = SanctuaryProxy.Instance.GetStoneQty(AltarStoneType.PURPLE);
			}
			
			// Every item in the list gets the same quantity, whichever id was bought.
			for (int i = 0; i < items.Count; ++i)
			{
				items[i].owned = qty;
				DialogContentComponent.FreshItem(items[i]);
			}
			
			SendNotification("sanctuary_stone_quantity_fresh");
		});
	}
	
	public class ItemVO
	{
		public string icon;
		
		public string title;
		
		public string desc;
		
		public long owned;
		
		public int unitPrice;
		
		public int id;
	}
}
