/*
 * Drives the campaign dialog for the "campaign" and "campaignboss" dialog IDs. When the dialog is
 * created, it wires the dialog's button delegates to its own handlers and fills the content from
 * CampaignProxy. Boss campaigns get a chest list; other campaigns get a popup title and
 * recommended troops. The chat plays automatically the first time any campaign dialog opens,
 * tracked through GameSettings. Attack and Spy close the dialog and hand a CampaignTaskVO for the
 * target campaign to the attack or spy dialog through a notification.
 */
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class CampaignDialogMediator : DialogMediator<CampaignDialog>
{
	public const string NAME = "CampaignDialogMediator";

	public CampaignDialogMediator() : base (NAME,new string[]{"campaign","campaignboss"})
	{
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated (request);
		
		DialogContentComponent.OnAttackClickHandler = OnAttackClick;
		DialogContentComponent.OnSpyClickHandler = OnSpyClick;
		DialogContentComponent.OnChatClickHandler = OnChatClick;

		CampaignProxy campaignProxy = Facade.RetrieveProxy ("CampaignProxy") as CampaignProxy;
		if (request.DialogSettings.ID == "campaignboss")
		{
			DialogContentComponent.TitleLabel.text = campaignProxy.CampaignTitle();

			List<ShopItemVO> chestlist = new List<ShopItemVO>();
			ItemProxy itemProxy = (Facade as ApplicationFacade).ItemProxy;
			// Lists a chest for every city dragon whose type is "GreatDragon" or whose NPC armor
			// drop is unlocked. The shop item name is the dragon type plus "Chest".
			foreach(GreatDragon dragon in CityProxy.GetInstance().City.Dragons)
			{
				if(dragon.type == "GreatDragon"
					|| DragonProxy.Instance.IsNpcArmorDropUnlocked (dragon.type)){
					ShopItemVO chestItem = itemProxy.GetShopItemByName(dragon.type + "Chest",ItemType.chest,false);
					chestlist.Add(chestItem);
				}
			}
			DialogContentComponent.SetChest(chestlist.ToArray());
		}
        else
		{
			(Dialog as PopupDialog).Title = campaignProxy.CampaignTitle();
			ManifestProxy manifestProxy = Facade.RetrieveProxy ("ManifestProxy") as ManifestProxy;
			int campaignID = campaignProxy.CurCampaignID;
			IList<PVERecommendedTroopVO> TroopList = manifestProxy.GetPVERecommendedTroops(ManifestVO.PVEType.CAMPAIGN, campaignID);
			DialogContentComponent.RecommendedTroops = TroopList;
		}
		DialogContentComponent.DescLabel.text = campaignProxy.CampaignDescription();
		// The flag is set after the check, so the chat starts automatically only on the first
		// open.
		if (!GameSettings.GetCampaignDialgOpenned())
		{
			OnChatClick();
		}
		GameSettings.SetCampaignDialgOpenned(true);
	}
	
	public void OnAttackClick()
	{
		// Closes the campaign dialog before requesting the attack dialog.
		dialogProxy.CloseCurrentDialog ();

		CampaignTaskVO taskVO = new CampaignTaskVO ();
		taskVO.campaignId = campaignProxy.TargetCampaignID;
		taskVO.marchType = MarchType.ATTACK_CAMPAIGN;

		// Set before the notification so the attack flow that follows sees it.
		ApplicationVO.forceDownloadMessage = true;
		SendNotification ("open_attack_campaign_dialog", taskVO);
	}
	
	public void OnSpyClick()
	{
		dialogProxy.CloseCurrentDialog ();

		CampaignTaskVO taskVO = new CampaignTaskVO ();
		taskVO.campaignId = campaignProxy.TargetCampaignID;
		taskVO.marchType = MarchType.SPY_CAMPAIGN;

		ApplicationVO.forceDownloadMessage = true;
		SendNotification ("open_spy_campaign_dialog", taskVO);
	}


	public void OnChatClick()
	{
		CampaignProxy campaignProxy = Facade.RetrieveProxy ("CampaignProxy") as CampaignProxy;
		DialogContentComponent.ShowCampaignChat(campaignProxy.CampaignChatAvatars(),campaignProxy.CampaignChatMessages());
    }




	/// <summary>
	/// Each access fetches the proxy from the facade again, so none is cached in the mediator.
	/// </summary>
	private PlayerProxy playerProxy { get { return this.Facade.RetrieveProxy ("PlayerProxy") as PlayerProxy; } }

	private DialogsProxy dialogProxy { get {return this.Facade.RetrieveProxy("dialogs") as DialogsProxy; }}

	private CampaignProxy campaignProxy { get {return this.Facade.RetrieveProxy ("CampaignProxy") as CampaignProxy; }}
}
