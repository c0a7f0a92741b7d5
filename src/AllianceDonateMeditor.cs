/*
 * Runs the alliance donate dialog. When the dialog is created, it binds the panel's table view to
 * the donation list from AllianceBaseProxy and shows the player's alliance tokens. Each row's
 * donate event reaches OnclickDonateItem, which posts the donation through AllianceDonateProxy. On
 * success it copies the returned alliance and player state into the proxies, shows a toast with
 * the tokens gained and reloads the table; on failure it shows an error dialog. An
 * "allianceDismiss" notification closes the dialog.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

public class AllianceDonateMeditor : DialogMediator<AllianceDonatePanel>
{
	public const string NAME = "allianceDonatePanel";
	
	private AllianceDonatePanel _panel;
	
	private AllianceBaseManifestResponse allianceBaseMainfestVO;

	public AllianceDonateMeditor() : base("allianceDonatePanel", "allianceDonatePanel")
	{
	}

	private AllianceDonateProxy allianceDonateProxy
	{
		get
		{
			return base.Facade.RetrieveProxy("allianceDonateProxy") as AllianceDonateProxy;
		}
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		this._panel = base.DialogContentComponent;
		// This reference is taken only here, so the row count and row data both come from this one
		// object for the life of the dialog.
		this.allianceBaseMainfestVO = AllianceBaseProxy.Instance.FormInfo;
		this._panel.tabView.itemForRowAtIndexPath = new TableView.GetItem(this.CellOfList);
		this._panel.tabView.numOfRows = new TableView.NumOfRows(this.TroopNumOfRows);
		this._panel.tabView.heightForRowAtIndexPath = new TableView.ItemHeight(this.ItemHeight);
		this._panel.ownToken.text = PlayerProxy.Instance.PlayerVO.alliance_tokens.ToString();
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add("allianceDismiss");
		return list;
	}

	public override void HandleNotification(PureMVC.Interfaces.INotification notification)
	{
		base.HandleNotification(notification);
		string name = notification.Name;
		// The dialog closes only while its content component exists.
		if (name != null && name == "allianceDismiss")
		{
			if (base.DialogContentComponent != null)
			{
				(base.Facade.RetrieveProxy("dialogs") as DialogsProxy).CloseDialogByID("allianceDonatePanel");
				return;
			}
		}
	}

	private IListItem CellOfList(TableView tableView, int index)
	{
		// The handler is added only when a new row is created, so a recycled row never gets a
		// second subscription and one click sends one request.
		AlliaceDonateListItem alliaceDonateListItem = tableView.DequeueReusableItem(ListItem.TypeName) as AlliaceDonateListItem;
		if (alliaceDonateListItem == null)
		{
			alliaceDonateListItem = (tableView.CreatNewItem(this._panel.itemTemplate) as AlliaceDonateListItem);
			alliaceDonateListItem.DonateItemHandler += new EventHandler (this.OnclickDonateItem);
		}
		// For an out-of-range index the row is returned without new data.
		if (index >= 0 && index < this.allianceBaseMainfestVO.alliance_base_donation.Count)
		{
			alliaceDonateListItem.Data = this.allianceBaseMainfestVO.alliance_base_donation[index];
			alliaceDonateListItem.UpdateContent();
		}
		return alliaceDonateListItem;
	}

	private void OnclickDonateItem(object sender, EventArgs e)
	{
		ListItem.ItemEventArgs itemEventArgs = e as ListItem.ItemEventArgs;
		DonateItemVO donateItemVO = itemEventArgs.body as DonateItemVO;
		// The alliance id, item name and count are sent as strings; the callback runs with the
		// server's reply.
		AllianceDonateProxy.Instance.RequestAllianceDonateResponse(PlayerProxy.Instance.PlayerVO.alliance.id.ToString(), donateItemVO.name, donateItemVO.count.ToString(), delegate(AllianceDonateVO response)
		{
			if (response.status)
			{
				// The alliance's resources and items, the player's items and capital resources,
				// and all three token limits are replaced before the reload, so rebuilt rows use
				// fresh counts and caps.
				AllianceBaseProxy.Instance.AllianceBaseInstanceVO.resources = response.result.alliance.resources;
				AllianceBaseProxy.Instance.AllianceBaseInstanceVO.items = response.result.alliance.items;
				PlayerProxy.Instance.PlayerVO.UpdateItems(response.result.player.items);
				CityProxy.GetInstance().UpdateCapitalRessources(response.result.player.resources);
				PlayerProxy.Instance.PlayerVO.normal_resources_tokens_limit = response.result.player.normal_resources_tokens_limit;
				PlayerProxy.Instance.PlayerVO.dragon_resources_tokens_limit = response.result.player.dragon_resources_tokens_limit;
				PlayerProxy.Instance.PlayerVO.items_tokens_limit = response.result.player.items_tokens_limit;
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				string text = string.Empty;
				text = ("common." + donateItemVO.name.ToLower()).T();
				if (donateItemVO.name == "BuildingGI1" || donateItemVO.name == "BuildingGI2" || donateItemVO.name == "BuildingGI3" || donateItemVO.name == "ResearchGI1" || donateItemVO.name == "ResearchGI2" || donateItemVO.name == "ResearchGI3" || donateItemVO.name == "ShopGI1" || donateItemVO.name == "ShopGI2" || donateItemVO.name == "ShopGI3" || donateItemVO.name == "UpgradeUnitA" || donateItemVO.name == "DarkWarpDevice")
				{
					text = ("items." + donateItemVO.name.ToLower() + ".name").T();
				}
				dictionary["item_name"] = text;
				// The gain must be taken before the stored total is overwritten below. For
				// example, local 120 and returned 150 give "30".
				dictionary["token_value"] = (response.result.player.alliance_tokens - PlayerProxy.Instance.PlayerVO.alliance_tokens).ToString();
				ToasterProxy.ShowToaster("alliancebase.toaster.donate".T(dictionary), "toaster_i");
				PlayerProxy.Instance.PlayerVO.alliance_tokens = response.result.player.alliance_tokens;
				this._panel.ownToken.text = PlayerProxy.Instance.PlayerVO.alliance_tokens.ToString();
				// Reloading makes each row run SetData again against the updated dictionaries and
				// limits.
				this._panel.tabView.ReloadData();
			}
			else
			{
				// The server's error message is shown in a confirm dialog; no local state changes.
				ConfirmationVO msg = new ConfirmationVO(response.error_msg, "confirm.error.title".T(), true, ConfirmationVO.CONFIRM_BIT, string.Empty, null, null, true, false, string.Empty, null, string.Empty);
				ApplicationFacade.Instance.PopupConfirmDialog(msg);
			}
		});
	}

	public float ItemHeight(TableView tableView, int index)
	{
		// Every row has the same fixed height.
		return 190f;
	}

	private int TroopNumOfRows(TableView tableView)
	{
		return this.allianceBaseMainfestVO.alliance_base_donation.Count;
	}
}
