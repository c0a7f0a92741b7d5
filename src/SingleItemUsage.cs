/*
 * Drives a dialog that lets the player use an owned item, or buy enough of it to reach a required
 * quantity. Assigning Data stores the ItemDialogArgs and redraws at once through UpdateState.
 * UpdateState picks the visible buttons, price, icon and sale markers by comparing the owned count
 * with the needed count. Clicks reach OnButtonClicked through UIButtonMessage components added in
 * Awake, and are passed to the handlers carried in the args. An ITEM_UPDATED notification fetches
 * the item again and redraws.
 */
using PureMVC.Patterns;
using PureMVC.Interfaces;
using System;
using UnityEngine;
using System.Collections.Generic;
using PrivetorUtilities;

public class SingleItemUsage: UIPageMediator
{

	public GameObject UseItemButton;
	public GameObject CancelButton;
	public GameObject BuyAndUseButton;
	public GameObject BuyButton;
	public GameObject ItemPriceBox;
	public UILabel ItemPriceLabel;
	public UILabel NumItemsOwnedLabel;
	public UILabel lDescription;
	public UILabel lName;
	public LoadTexture icon;
	public UILabel lUse;
	public UILabel lBuyAndUse;
	public UILabel lBuyLabel;

	public UISprite costIco;
	public UISprite GemBG;
	public UISlicedSprite saleIco;
	public UISprite saleGemIco;
	public UILabel saleGemLabel;
	public UISlicedSprite saleLineIco;
	public UIPopupList popupBuy;

/// <summary>
/// The setter redraws immediately, so the assigned value must be an ItemDialogArgs with a non-null
/// item, because UpdateState reads both without checks.
/// </summary>
public override System.Object Data
{
    get
    {
        return base.Data;
    }
    set
    {
        base.Data = value;

        UpdateState();
    }
}

/// <summary>
/// Reads and writes the item held in the dialog args; if Data is not an ItemDialogArgs, the cast
/// gives null and any access throws.
/// </summary>
public ShopItemVO Item
{
    get
    {
        return (Data as ItemDialogArgs).item;
    }
    set
    {
        (Data as ItemDialogArgs).item = value;
    }
}

public void Awake()
{
    base.Awake();
    
    // In edit mode the method returns early, so button message components and the popup callback
    // are attached only at runtime.
    if (!Application.isPlaying)
    {
        return;
    }
    
    AddButtonClickedMessage(this.CancelButton);
    AddButtonClickedMessage(this.UseItemButton);
    AddButtonClickedMessage(this.BuyAndUseButton);
    AddButtonClickedMessage(this.BuyButton);
    popupBuy.onSelectionChange = OnBuySelectionChange;
}

/// <summary>
/// Called by NGUI when the user has finished choosing how much gems to pay
/// </summary>
/// <param name="item"></param>
public void OnBuySelectionChange(string item)
{
	if (Item == null)
	{
		return;
	}
	
	// Stores the index of the chosen entry, matching the order built in SetPopupItems; if no entry
	// matches, buy_selection keeps its previous value.
	for (int i = 0; i < popupBuy.items.Count; ++i)
	{
		if (popupBuy.items[i] == item)
		{
			Item.buy_selection = i;
			break;
		}
	}

	SetPriceLabel();
}

private void SetPriceLabel()
{
	int salePrice = Item.sale_price;
	int totalQuantity = 1;
	try
	{
		// Drops the leading "x" added by SetPopupItems, so "x50" gives 50; with a sale price of 3
		// the label shows the formatted 150. If parsing fails, the quantity stays 1.
		totalQuantity = Convert.ToInt32(popupBuy.selection.Substring(1, popupBuy.selection.Length - 1));
	}
	catch (Exception)
	{
		Debuger.LogError("TroopUpgradeBuyItem::SetPriceLabel(): Bad Item Count");
	}

    this.saleGemLabel.text = PrivetorUtilities.Utils.FormattedNumber(salePrice * totalQuantity);
}

public override IList<string> ListNotificationInterests()
{
    IList<string> InterestList = base.ListNotificationInterests();
    // Extends the base interests rather than replacing them.
    InterestList.Add("ITEM_UPDATED");
    return InterestList;
}

public override void HandleNotification(INotification notification)
{
    base.HandleNotification(notification);
    switch (notification.Name)
    {
        case "ITEM_UPDATED":
            ItemProxy itemProxy = Facade.RetrieveProxy("itemsProxy") as ItemProxy;
            // Looks the item up again by name so that owned counts and prices are current before
            // the redraw.
            Item = itemProxy.GetShopItemByName(Item.name, String.Empty, false);
            UpdateState();
            break;
    }
}

public void CancelHandler()
{
    if ((data as ItemDialogArgs).cancelHandler != null)
    {
        (data as ItemDialogArgs).cancelHandler(Item);
    }
}

private void AddButtonClickedMessage(GameObject button)
{
    // The message component calls OnButtonClicked on this object by name, which is how the private
    // handler below is reached.
    UIButtonMessage buttonMessage = button.AddComponent<UIButtonMessage>();
    buttonMessage.target = this.gameObject;
    buttonMessage.functionName = "OnButtonClicked";
}

private void OnButtonClicked(GameObject button)
{
    // The checks are separate ifs; for Cancel, the dialog is closed before the cancel handler
    // receives the item.
    if (button == this.CancelButton)
    {
        this.DialogsProxy.CloseCurrentDialog();
        CancelHandler();
    }
    
    if (button == this.UseItemButton)
    {
		(Data as ItemDialogArgs).useHandler(Item);
    }
    
    if (button == this.BuyAndUseButton)
    {
        // This one item name is bought and used directly through PlayerProxy instead of through
        // the args handler.
        if (Item.name == "TrainingQueue1Day")
        {
            PlayerProxy pProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
            pProxy.BuyAndUse(Item.name,Item.tabType);
        }
        else
        {
            (Data as ItemDialogArgs).buyAndUseHandler(Item);
        }
    }
    
    // Plain Buy calls the same handler as Buy and Use.
    if (button == this.BuyButton)
    {
        (Data as ItemDialogArgs).buyAndUseHandler(Item);
    }
}

/// <summary>
/// sets popup items.
/// </summary>
/// <param name="popup"></param>
/// <param name="realQuantity"></param>
/// <param name="needQuantity"></param>
private void SetPopupItems(UIPopupList popup,int realQuantity, int needQuantity)
{
    popup.items.Clear();
    // The first entry is the shortfall and the rest are multiples of the need; need 4 and own 1
    // gives x3, x20, x40, x400.
    popup.items.Add("x" + realQuantity);
    popup.items.Add("x" + needQuantity * 5);
    popup.items.Add("x" + needQuantity * 10);
    popup.items.Add("x" + needQuantity * 100);
}

private void UpdateState()
{

	ItemDialogArgs displayData = (data as ItemDialogArgs);

	int ownedQuantity = Item.ownedNum;

    int needQuantity = displayData.needQuantity;
	
    if (displayData.multiSelect)
    {
        popupBuy.gameObject.SetActive(true);
        SetPopupItems(popupBuy, needQuantity - ownedQuantity, needQuantity);
    }
    else
    {
        popupBuy.gameObject.SetActive(false);
    }


	NumItemsOwnedLabel.text = DI18n.T("common.owned") + ": " + ownedQuantity;
    // Total equals unit price times shortfall: price 10, need 4, own 1 gives 30. SetSaleStatus
    // writes the same value again later.
    ItemPriceLabel.text =  (Item.price * (needQuantity - ownedQuantity)).ToString();
    
	lName.text = Item.title;
	lDescription.text = Item.desc;
    
    lUse.text = (Data as ItemDialogArgs).okString;
    lBuyAndUse.text = DI18n.T("common.buyanduse");
	lBuyLabel.text = DI18n.T("common.buy");
	
	if ((data as ItemDialogArgs).buyAndUse)
	{
		BuyAndUseButton.SetActive(true);
		BuyButton.SetActive(false);
	}
	else
	{
		BuyAndUseButton.SetActive(false);
		BuyButton.SetActive(true);
	}

    if (string.IsNullOrEmpty(displayData.customIco))
    {
        icon.spriteName = Item.icon;
    }
    else
    {
        icon.spriteName = displayData.customIco;
    }
    
    // Needs a positive owned count that also covers the need; owning 0 when 0 are needed still
    // counts as not enough.
    bool bEnoughSPROCKET = (ownedQuantity > 0 && ownedQuantity >= needQuantity);
	if (bEnoughSPROCKET)
    {
        BuyAndUseButton.SetActive(false);
		BuyButton.SetActive(false);
    }
	
	ItemPriceBox.SetActive(!bEnoughSPROCKET);
	
	// Lines up the price box with whichever buy button is shown, offset by the cost icon's local x
	// plus 20.
	if ((data as ItemDialogArgs).buyAndUse)
	{
	    Vector3 pos = ItemPriceBox.transform.localPosition;
        pos.x = BuyAndUseButton.gameObject.transform.localPosition.x - costIco.transform.localPosition.x + 20;
        ItemPriceBox.transform.localPosition = pos;
    }
    else
    {
	    
	    Vector3 pos = ItemPriceBox.transform.localPosition;
        pos.x = BuyButton.gameObject.transform.localPosition.x - costIco.transform.localPosition.x + 20;
        ItemPriceBox.transform.localPosition = pos;
    }

   // Use and Cancel appear only when enough is owned; otherwise the buy buttons set above remain.
   UseItemButton.SetActive(bEnoughSPROCKET);
    CancelButton.SetActive(bEnoughSPROCKET);

    if (bEnoughSPROCKET)
    {
        //Update Sale info, but hide it
        SetSaleStatus(false);
        
        //But only show the pic
        saleIco.gameObject.SetActive(Item.on_sale);
    }
    else
    {
        // Sale details are shown only when the item is on sale and the sale price is lower than
        // the normal price.
        SetSaleStatus(Item.on_sale && Item.sale_price < Item.price);
    }

}

    private void SetSaleStatus(bool isVisible)
    {
        if (this.saleIco != null)
        {
            int needQuantity = (data as ItemDialogArgs).needQuantity;
            // The price label is passed to SetSalesLabel and then rewritten with the shortfall
            // total. The whole step is skipped when saleIco is not assigned.
            ShopListItem.SetSalesLabel(isVisible, -2, Item, this.saleIco, this.saleGemIco, this.saleGemLabel, this.costIco,
                                       this.ItemPriceLabel, this.GemBG, this.saleLineIco);
            ItemPriceLabel.text = (Item.price * (needQuantity - Item.ownedNum)).ToString();
        }
    }

    /// <summary>
/// gets dialogProxy
/// </summary>
protected DialogsProxy DialogsProxy
{
    get
    {
        // Looks the proxy up by name on every access instead of caching it.
        return Facade.RetrieveProxy("dialogs") as DialogsProxy;
    }
}

protected PlayerProxy playerProxy
{
    get
    {
        return Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
    }
}

/// <summary>
/// Linear membership test of the type against the DARGON_ACTIONS array.
/// </summary>
protected bool IsDragonAction(string type)
{
    for (int i = 0; i < ItemConstants.DARGON_ACTIONS.Length; i++)
    {
        if (type == ItemConstants.DARGON_ACTIONS[i])
        {
            return true;
        }
    }
    return false;
}

}
