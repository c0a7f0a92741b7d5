/*
 * Builds the view layer from the MainContainer passed as the notification body. It registers
 * mediators for the dialog manager, for the city, map and AvA prefabs loaded from Resources, and
 * for the toaster, item popup and chrome. Next come the guidance masks and, while the tutorial is
 * unfinished, the storyboard. Finally it pushes the current player data and registers mediators
 * that wrap no scene object.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class InitializeViewCommand : SimpleCommand
{
	MainContainer mainContainer;

	public InitializeViewCommand() {
		
	}

    private void RegisterMediator(IMediator mediator)
    
    {
        Facade.RegisterMediator(mediator);
    }

	public override void Execute (INotification notification)
	{
		// A body that is not a MainContainer yields null here, and the next line then throws.
		mainContainer = notification.Body as MainContainer;
        RegisterMediator(new DialogsManagerMediator(mainContainer.DialogsManager));
        RegisterMediator(new CityMeditor(Resources.Load("Scenes/NCity/CityView") as GameObject));
		RegisterMediator(new MapMeditor(Resources.Load("Scenes/Map/MapView") as GameObject, "mapView"));
		RegisterMediator(new AvAMeditor(Resources.Load("Scenes/Map/AvAView") as GameObject));

		RegisterMediator(new ToasterMediator(mainContainer.Toaster));
		RegisterMediator(new ItemPopuMediator(mainContainer.itemPopuFrame));
		// The chrome is laid out (its chat bar's expand tween made) before its mediator applies the
		// saved expand states.
		mainContainer.mainchrome.Layout();
		RegisterMediator(new MainchromeMediator(mainContainer.mainchrome));

		InitGuidanceMask();
		InitGuidanceTaskMask();
		
		// The storyboard is kept only while the tutorial is incomplete; otherwise it is destroyed.
		if (!ApplicationVO.fte_complete)
		{
			RegisterMediator(new StoryboardMediator(mainContainer.Storyboard));
		}
        else
        {
            mainContainer.DestroyStoryBoard();
        }
		
		// Mediators registered below this line are not present yet when this player update is
		// sent.
		SendNotification("PLAYER_UPDATED", PlayerProxy.Instance.PlayerVO);
		RegisterMediator(new DeviceEscapeButtonMediator());
		RegisterMediator(new PaymentMediator()); // since we don't need GO for this we can simply register as Mediator
		RegisterMediator(new MarchMediator()); // since we don't need GO for this we can simply register as Mediator
		RegisterMediator(new AvAMarchMediator());
		RegisterMediator(new ConfirmationMediator());
		RegisterMediator(new SearchResultAlliancePanelMediator());
		RegisterMediator(new ShopItemDetailsMeditor());
		RegisterMediator(new SendResourcesMediator());
		RegisterMediator(new PromotionsDialogMediator());
		RegisterMediator(new ChatPanelMediator());
		RegisterMediator(new AvAChatPanelMediator());
		RegisterMediator(new GainToasterMediator());
		
		// The campaign map mediator is registered only when this feature flag is off.
		if (!ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.REDUCE_DRAGON_RECOVER_TIME))
			RegisterMediator(new CampaignMapMediator());
	}

	private void InitGuidanceMask()
	{
		// The mask is created first because its frame is what the mediator receives.
		mainContainer.CreateGuidanceMask();
		RegisterMediator(new GuidanceFrameMediator(mainContainer.GuidanceFrame));
	}

	private void InitGuidanceTaskMask()
	{
		mainContainer.CreateGuidanceTaskMask();
		RegisterMediator(new GuidanceTaskMaskMediator(mainContainer.GuidanceMaskFrame));
	}


}
