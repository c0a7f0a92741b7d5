/*
 * One purchase row. It shows an item, offers quantities x1 to x100, prices the selection and
 * enables buying only while the player's rubies cover it. A purchase at or over the warning
 * threshold asks for confirmation first.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyItemsListItem : MonoBehaviour 
{    
	public LoadTexture icon;

	public UILabel lblOwned;

	public UILabel lblTitle;

	public UILabel lblDesc;

	public UILabel lblPrices;

	public UIPopupList popupList;
	
	public UIImageButton buyBtn;
	
	public System.Action<long, int> buyAction;
	
	private int unitPrice = 0;
	
	private long id;
	
	private int selectedQuantity = 0;
	
	public long ID 
	{
		get { return id; }
	}
	
	public void Init(string iconName, string title, string desc, int unitPrice, long ownedQty, long id = 0)
	{
		icon.spriteName = iconName;
		lblTitle.text = title;
		lblDesc.text = desc;
		lblOwned.text = PrivetorUtilities.DI18n.T("common.owned") + ": " + DOAMath.NumSimlify(ownedQty);
		
		this.unitPrice = unitPrice;
		this.id = id;
		
		popupList.items.Clear();
		popupList.items.AddRange(new List<string>() {"x1", "x5", "x10", "x100"});
		
		// A selection kept from an earlier Init is re-applied, so the price label and button
		// reflect the new unitPrice.
		if (!string.IsNullOrEmpty(popupList.selection))
		{
			OnSelectionChange(popupList.selection);	
		}
		
		popupList.onSelectionChange = OnSelectionChange;
        popupList.onCreateDropList = OnCreateDropList;
	}
	
	private void OnSelectionChange(string item)
	{
		int qty = 1;
		// Drops the leading "x" before parsing: "x10" at a unit price of 25 shows 250. A failed
		// TryParse sets qty to 0, not 1.
		int.TryParse(item.Substring(1), out qty);
		lblPrices.text = qty * unitPrice + "";
		selectedQuantity = qty;
		buyBtn.isEnabled = qty * unitPrice <= PlayerProxy.Instance.PlayerVO.rubies;
	}
	
	private void OnCreateDropList(GameObject dropList)
	{
		if (dropList != null)
		{
			UIPanel panel = dropList.AddComponent<UIPanel>();
			panel.sortByDepth = false;
		}
	}
    
	private void BuyItem()
	{
		// The threshold defaults to 100 unless the CSV row "ruby_spend_warn"/"0" exists. Example:
		// unit price 30 at x5 totals 150, which is at least 100, so the confirmation dialog opens.
		int warningThreshold = 100;
		if(CSVReader.DT_MAP_NUM_MULTIPLIER != null)
		{
			if(CSVReader.DT_MAP_NUM_MULTIPLIER.Contains("ruby_spend_warn", "0"))
			{
				warningThreshold = CSVReader.DT_MAP_NUM_MULTIPLIER.GetItem<CSV_MapNumMultiplier>(
					"ruby_spend_warn", "0").value;
			}
		}
		
		if(unitPrice * selectedQuantity < warningThreshold)
		{
			if (buyAction != null)
			{
				buyAction(id, selectedQuantity);
			}
			return;
		}

		//double check
		Dictionary<string, object> paramDict = new Dictionary<string, object>();
		paramDict.Add("itemname", lblTitle.text);
		paramDict.Add("price", unitPrice * selectedQuantity);
		
		string msg = PrivetorUtilities.DI18n.T("warning.purchase-confirm", paramDict);
		ApplicationFacade.Instance.PopupConfirmDialog(new ConfirmationVO(msg, 
			PrivetorUtilities.DI18n.T("common.warning"), false, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, 
			PrivetorUtilities.DI18n.T("common.confirm"), 
			delegate() {
				if (buyAction != null)
				{
					buyAction(id, selectedQuantity);
				}
			},
			null));
	}
}
