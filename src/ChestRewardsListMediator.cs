/*
 * Runs the level-up chest rewards dialog. When the dialog is created, it installs the collect
 * handler and requests levelup_chests.json; the response updates the player's chest flags, sends
 * "haveLevelUpChest" and fills the list. Later "updateLevelUpChestList" notifications refresh the
 * list and close the dialog once the player has claimed every chest. Collecting an item opens a
 * shop item details dialog built from the chest's prize data.
 */
using System.Collections;
using System.Collections.Generic;

using Hashtable = System.Collections.Hashtable;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PureMVC.Core;
using UnityEngine;
using PrivetorUtilities;

public class ChestRewardsListMediator : DialogMediator<ChestRewardsList> 
{
	public new const string			NAME					= "chestRewardsListMediator";
	
	public ChestRewardsListMediator():base(NAME, "chestRewardsDialog")
	{
		
	}
	
	override public void OnRegister()
	{
		base.OnRegister();
	}
	
	/**
	 * Get the list of message the mediator is interested in.
	 */
	override public IList<string> ListNotificationInterests()
	{
		IList<string> notifications = base.ListNotificationInterests();
		
		notifications.Add("updateLevelUpChestList");
		
		return notifications;
	}
	
	/**
	 * The event handler for the messages that the mediator is interested in.
	 * 
	 * @param	notification	the notification.
	 */
	override public void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		
		string type = notification.Name;
		object body = notification.Body;
		switch(type)
		{
		case "updateLevelUpChestList":
			// The notification can arrive before the dialog's content exists, so the update is
			// skipped then.
			if(DialogContentComponent != null)
			{		
				DialogContentComponent.UpdateList(body as List<LevelUpChestResponse.LevelUpChestItemVO>);
				// After the refresh, the dialog closes itself if the player's data says every
				// chest is claimed.
				if(PlayerProxy.Instance.PlayerVO.claimed_all_chest == true)
				{
					DialogsProxy dialogs = (DialogsProxy)Facade.RetrieveProxy("dialogs");
					dialogs.CloseDialogByID("chestRewardsDialog");
				}
			}
			break;
		}
	}
	
	protected override void OnDialogCreated (DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		DialogContentComponent.clickCollect = new ChestRewardsList.CollectHandler(ClickCollectHandler);

		DServerConnection.instance.Get<LevelUpChestResponse>("levelup_chests.json", LoadRewardsListCompleteHandler);
	}


	private void LoadRewardsListCompleteHandler (LevelUpChestResponse vo)
	{
		// The server flags are copied onto the shared player data before "haveLevelUpChest" is
		// sent, so listeners read the new values.
		PlayerProxy.Instance.PlayerVO.has_completed_chest = vo.has_completed_chest;
		PlayerProxy.Instance.PlayerVO.claimed_all_chest = vo.claimed_all_chest;
		SendNotification("haveLevelUpChest");

		DialogContentComponent.UpdateList(vo.levelup_chests);
	}

	private void ClickCollectHandler(LevelUpChestResponse.LevelUpChestItemVO vo, bool animation)
	{
		ShopItemVO shopItemVO =new ShopItemVO();
		shopItemVO.desc = vo.summary;
		shopItemVO.icon = vo.display_icon;
		shopItemVO.contained_items = vo.prize_datas.contained_items;
		shopItemVO.contained_rubies = vo.prize_datas.contained_rubies;
		// Status 0 hides the chest button and status 1 shows it; any other status leaves the
		// ShopItemVO default.
		if(vo.status == 0)//未完成
		{
			shopItemVO.haveChestButton = false;
		}
		else if(vo.status == 1)//能领
		{
			shopItemVO.haveChestButton = true;
		}
		shopItemVO.levelup_chest = true;
		shopItemVO.levelup_chest_id = vo.id;
		DialogsProxy dialogsProxy = (DialogsProxy)Facade.RetrieveProxy("dialogs");
		// The animation flag from the view picks the animated or plain variant of the details
		// dialog.
		if(animation)
		{
			dialogsProxy.OpenDialog("shopItemDetailsBoxAnim",shopItemVO);
		}
		else
		{
			dialogsProxy.OpenDialog("shopItemDetails",shopItemVO);
		}
	}

}
