/*
 * Runs a rename dialog for four kinds of target: player, city, dragon and alliance. When the
 * dialog is created, the request data gives the target, which sets the title. SetData then looks
 * up the matching shop item and passes it to the dialog content. The dialog's submit calls
 * ChangeName, which uses the item if one is owned and otherwise buys and uses it. On success it
 * shows a toast, refreshes the home map tile and closes the dialog. Item or player update
 * notifications run SetData again so the owned count shown stays current.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;

using UnityEngine;
using PrivetorUtilities;

public class GeneralRenameDialogMediator : DialogMediator<GeneralRenameDialog>
{
	
	/// <summary>
	/// `new` hides the base NAME. The second base argument is the dialog ID that ChangeName's
	/// callback compares with the currently opened dialog before closing it.
	/// </summary>
	public new const string NAME = "generalRenameDLG";
	private GeneralRenameDialog dlg;
	/// <summary>
	/// Expected to be "player", "city", "dragon" or "alliance". Any other value leaves the title
	/// unset but still loads the general rename item.
	/// </summary>
	private string target;
	/// <summary>
	/// Set only for city and dragon targets; for the others it stays null and is passed to the
	/// dialog as null.
	/// </summary>
	private string city_id;
	private string dragonname;
	private ShopItemVO shopItem;
	
	public GeneralRenameDialogMediator() : base(NAME, "generalRenameDialog")
	{
		
	}	

	/// <summary>
	/// Kept from the opening request so that ChangeName can read "dragon_type" at submit time.
	/// </summary>
	private Dictionary<string,object> requestDict;
	protected override void OnDialogCreated (DialogOpeningRequestVO request)
	{
		base.OnDialogCreated (request);
		if(Dialog != null) {
			// The request data must be a dictionary with a "target" key. City and dragon targets
			// also need "city_id", and dragon needs "dragon_type" when the name is submitted.
			requestDict = request.Data as Dictionary<string,object>;
            target = requestDict["target"] as string;
            Debuger.LogWarning("target = " + target);
            switch(target)
            {
                case "player":
                    (Dialog as PopupDialog).Title = DI18n.T("dialogs.rename.player");
                    break;
                case "city":
    				city_id = requestDict["city_id"] as string;
    				(Dialog as PopupDialog).Title = DI18n.T("dialogs.rename.city");
                    break;
                case "dragon":
                    city_id = requestDict["city_id"] as string;
                    (Dialog as PopupDialog).Title = DI18n.T("dialogs.rename.dragon");
                    break;
                case "alliance":
                    (Dialog as PopupDialog).Title = DI18n.T("alliancerename.rename.title");
                    break;
            }
			
			dlg = DialogContentComponent;
			// Routes the dialog's submit to ChangeName, which receives the dictionary holding the
			// new name.
			dlg.ChangeGeneralName   = this.ChangeName;
			SetData();
		}
	}
	
	private void SetData()
	{
        if(target == "alliance")
        {
            // Alliance renames use their own shop item, and every other target shares the general
            // rename item.
            shopItem = ItemProxy.getInstance().GetShopItemByName("AllianceRename", string.Empty);
        }
        else
        {
    		shopItem = ItemProxy.getInstance().GetShopItemByName("GeneralRename", string.Empty);
        }
		GeneralRenameDialog.DlgVO vo = new GeneralRenameDialog.DlgVO();
		vo.target 	= target;
		vo.city_id 	= city_id;
		vo.item 	= shopItem;
		dlg.SetData(vo);
		// For alliances, a second line with the cooldown tip, wrapped in a colour tag, is appended
		// to the item description.
		dlg.lblItemDesc.text = shopItem.desc + (target == "alliance" ? "\n[ff0000]" + DI18n.T("alliancerename.cdtime.tips") : string.Empty);
	}
	
	public void ChangeName(Dictionary<string,string> dict)
	{
        PlayerProxy playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        // Runs only after the server accepts the use or purchase. It toasts the target type and
        // new name, refreshes the home tile, notifies alliance listeners, and closes this dialog
        // only if it is still the one currently opened.
        Action callBack = ()=>{
            ToasterProxy toasterProxy = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
            toasterProxy.ShowMessage(DI18n.T("items.identityalternator.toaster-use",new Dictionary<string, object>{{"typename",DI18n.T("common." + target)},{"newname",dict["name"]}}), 
			                                  "toaster_i", false);

            this.UpdateMapCity ();
            if (target == "alliance")
            {
                SendNotification("updateAllianceName");
            }

            DialogsProxy dialogsProxy = Facade.RetrieveProxy ("dialogs") as DialogsProxy;
            if (dialogsProxy.CurrentOpenedDialogID == "generalRenameDialog") {

                dialogsProxy.CloseCurrentDialog ();

            }
        };
        if(target == "dragon")
        {
            // Dragon renames also send the dragon type taken from the opening request.
            dict["dragon_type"] = requestDict["dragon_type"].ToString();
        }
        // An owned item is consumed directly. Otherwise the item type is added and the
        // buy-then-use path runs with the quick-shop type; both paths end in callBack.
        if(shopItem.ownedNum > 0)
        {
            playerProxy.UseItem(shopItem.name,dict,(vo)=>callBack(),null,true);    
        }else{
            dict.Add("item_type",shopItem.name);
            playerProxy.BuyAndUse(shopItem.name,dict, string.Empty,StoreKitManager.TYPE_QUICK_SHOP,callBack);
        }
        
		
	}

    /// <summary>
    /// Looks up the terrain tile at the city's coordinates. If the tile is present, it copies the
    /// current player and city names onto it and broadcasts it. This runs for every target, not
    /// only cities.
    /// </summary>
    private void UpdateMapCity()
    {
        // Update map terrain information (player name, city name) after city renamed.
        MapTerrainVO oldTerrainVO = MapProxy.Instance.GetTerrainVO(CityProxy.GetInstance().City.x,CityProxy.GetInstance().City.y);
        if(oldTerrainVO != null)
        {
            oldTerrainVO.playerName = PlayerProxy.Instance.PlayerVO.name;
            oldTerrainVO.cityName = CityProxy.GetInstance().City.name;

            SendNotification("update_terrain_data", oldTerrainVO);
        }
    }
    
    #region override
    /// <summary>
    /// Item and player updates are added so the cost display refreshes when the owned count
    /// changes, for example after a purchase.
    /// </summary>
    public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add("ITEM_UPDATED");
        list.Add("PLAYER_UPDATED");
		return list;
	}
	
	public override void HandleDialogNotification (INotification notification)
	{
		base.HandleDialogNotification (notification);
		// Notifications can arrive while the dialog is not open; the Dialog check skips SetData in
		// that case.
		if(Dialog != null) {
			switch (notification.Name) {
				case "ITEM_UPDATED":
                case "PLAYER_UPDATED":
					SetData();
					break;
			}
		}
	}
	#endregion
}
