/*
 * Mediates the quests campaign map dialog and keeps its view in step with CampaignProxy. Player,
 * campaign and message notifications all lead to the same redraw. When the dialog is created, it
 * hooks the tile click handler and draws the map. A tile click has three possible outcomes. A
 * stage with a pending report opens the battle report. Tile 10 with armor chests opens a drop
 * chest. The current stage opens its fight dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class CampaignMapMediator : DialogMediator<CampaignMap>
{
	public const string NAME = "CampaignMapMediator";
	
	private static Dictionary<string, int> cbr;
	public CampaignMapMediator () : base(NAME, "quests")
	{

	}
	
	PlayerProxy playerProxy 
	{
		get
		{
			return Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
		}
	}
	
	CampaignProxy campaignProxy 
	{
		get
		{
			return Facade.RetrieveProxy("CampaignProxy") as CampaignProxy;
		}
	}
	
	MessageProxy messageProxy
	{
	    get
	    {
	        return MessageProxy.GetInstance();
	    }
	}
	
	/// <summary>
	/// Every added name is routed by HandleNotification to UpdateUI.
	/// </summary>
	public override IList<string> ListNotificationInterests ()
	{
		var result = base.ListNotificationInterests();
		result.Add("PLAYER_UPDATED");
		result.Add("CAMPAIGN_UPDATE");
		result.Add("MESSAGE_DOWNLOAD");
		result.Add("MESSAGE_READ");
		return result;
	}
	

	public override void HandleNotification (INotification notification)
	{
		base.HandleNotification(notification);
		switch(notification.Name)
		{
			case "PLAYER_UPDATED":
			case "CAMPAIGN_UPDATE":
			case "MESSAGE_DOWNLOAD":
			case "MESSAGE_READ":
			{
				UpdateUI();
				break;
			}
			default:
				break;
		}
	}
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		// The handler is set before the first UpdateUI, so clicks on the drawn tiles reach
		// OnCampaignMapTileClick.
		DialogContentComponent.OnCampaignMapTileClickHander = OnCampaignMapTileClick;
		UpdateUI();
	}
    
	private void OnCampaignMapTileClick(int campaignid)
	{
	    var bReportStatus = campaignProxy.ReportStatus;
        // ReportStatus is read zero-based while campaign ids start at 1, so tile 3 checks index 2.
        if (bReportStatus[campaignid - 1])
        {
			// This mediator also handles CAMPAIGN_UPDATE by redrawing the map.
			SendNotification("CAMPAIGN_UPDATE");
			var m = campaignProxy.GetReportMessage(campaignid);
			
			var h = new Hashtable();
			h["currentMessageVo"] = m;
			// The report dialog opens at message item index 0.
			h["messageItemIndex"] = 0;
			
			var messageDialog = Facade.RetrieveProxy("dialogs") as DialogsProxy;
			messageDialog.OpenDialog("battlereportDialog", h, false);
            return;
        }
        else if (campaignid == 10 && campaignProxy.CampaignArmorChestCount > 0)
        {
            PlayerProxy.Instance.UseDropChest(campaignProxy.GetChestName(), (response) =>
            {
                // The armor box opens only when the chest response holds at least one equipment. A
                // null or empty list shows nothing.
                if(null != response.result.item_response.chest_equipments && 0 < response.result.item_response.chest_equipments.Count)
                {
                    var item = new DropItemAndArmor.ItemArmors();
                    item.armors.AddRange(response.result.item_response.chest_equipments);
                    DialogContentComponent.BattleReportBox.OpenArmorBox(item);
                }
            });
            return;
        }
		else if (campaignid == campaignProxy.CurCampaignID || (campaignid == 10 && 10 <= campaignProxy.CurCampaignID))
		{
            // The stage starts only while no attack or spy is under way (NONE). Stage 10 stays
            // playable once CurCampaignID reaches 10 or more.
            if(CampaignProxy.kCampaignStatus.NONE == campaignProxy.CurCampaignStatus)
            {
                campaignProxy.TargetCampaignID = campaignid;
                var dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;

                // No stage dialog is opened while the battle report dialog is current.
                if ("battlereportDialog" != dialogsProxy.CurrentOpenedDialogID)
                {
                    // Tile 10 opens the boss dialog, and any other tile opens the ordinary
                    // campaign dialog. For example, with CurCampaignID 12 a click on tile 10 opens
                    // "campaignboss".
                    var dialogName = (campaignid == 10)
                            ? "campaignboss"
                            : "campaign";
                    dialogsProxy.OpenDialog(dialogName, null, false);
                }
            }
		}
		return;
	}
	
	
	private void UpdateUI()
	{
		// The report check runs even while the dialog is closed, so the proxy's report state stays
		// current.
		campaignProxy.CheckCampaignReport();
		// Notifications can arrive while the quests dialog is closed (its frame may hold another).
		if (DialogOpened)
		{
			DialogContentComponent.UpdateUI(campaignProxy.CurCampaignID, campaignProxy.CurCampaignStatus, campaignProxy.ReportStatus, campaignProxy.CampaignArmorChestCount > 0);
		}
		return;
	}
}
