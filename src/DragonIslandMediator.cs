/*
 * Mediates a dragon island view in the PureMVC city scene and adds dragon-slot locking and
 * hospital status to the base city mediator. On register it wires the view's lock-cloud click to
 * an unlock flow that shows either an info confirmation or a purchase dialog for the slot-unlock
 * item. Show, hide and dragon level-up notifications are handled here, job and city updates also
 * refresh the hospital, and the rest go to the base mediator. DragonType is read from the view, so
 * it works only while the view is a DragonIsland.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;
using PrivetorUtilities;

public class DragonIslandMediator : CitySceneMediator
{
	public const string NAME = "dragonIsland";
	
	public DragonIslandMediator (string name, GameObject view):base(name, view)
	{
	}
	
	public override void OnRegister ()
	{
		base.OnRegister ();
		// Routes taps on the view's lock cloud to the unlock flow below.
		DragonIsland.OnLockCloudClicked = OnLockCloudClicked;
	}
	
	public override IList<string> ListNotificationInterests ()
	{
		List<string> notifications = new List<string> (base.ListNotificationInterests ());
		notifications.AddRange (new List<string> () {
				NotificationName.SHOW_DRAGONISLAND,
				NotificationName.HIDE_DRAGONISLAND,
				NotificationName.DRAGON_LEVEL_UP,
		});
		return notifications;
	}
	
	public override void HandleNotification (INotification notification)
	{
		// Without a view nothing is handled, not even the notifications the base mediator would
		// take.
		if (GetCityView () == null) return;
		switch (notification.Name) {
		case NotificationName.SHOW_DRAGONISLAND:
			ShowView (true);
			break;
		case NotificationName.DRAGON_LEVEL_UP:
			// Redraws the view from the current city's data, fetched again by its id, so the new
			// dragon level shows.
			GetCityView ().Show (CityProxy.GetInstance ().GetCityById (CityProxy.GetInstance ().City.id));
			break;
		case NotificationName.HIDE_DRAGONISLAND:
			HideView ();
			break;
		case NotificationName.NEW_JOB:
		case NotificationName.UPDATED_JOB:
		case NotificationName.COMPLETED_JOB:
		case NotificationName.CANCEL_JOB:
		case NotificationName.CITY_UPDATED:
			// The base mediator handles these first, and the hospital markers are then redrawn
			// from the latest troop state.
			base.HandleNotification (notification);
			RefreshHospital ();
			break;
		case NotificationName.REFRESH_DRAGON_VISIBILITY_IN_VIEW:
			RefreshDragonVisibility ();
			break;
		default:
			base.HandleNotification (notification);
			break;
		}
	}
	
	public override void OnClickEmptySlot (int slotId)
	{
		// A locked slot opens the unlock flow instead of the normal empty-slot handling.
		if (DragonProxy.Instance.IsDragonIslandSlotLocked(DragonType, slotId)) {
			OnLockCloudClicked();
		}
		else {
			base.OnClickEmptySlot(slotId);
		}
	}
	
	public override bool HaveBuilding (int slot, string location, string type)
	{
		// A location equal to the dragon type, ignoring case, always counts as holding a building.
		if (location.ToLower() == DragonType.ToLower()) {
			return true;
		}
		return CityView.IsDragonKeep (slot, type);
	}
	
	public override BuildingVO GetBuilding (int slotId)
	{
		
		BuildingVO building = CityProxy.instance.City.GetBuildingByType(DragonConstants.DragonType2DragonKeep(DragonType));
		// The dragon keep matches by slot number alone; any other slot is looked up with the
		// view's location.
		if (slotId == building.slot) {
			return building;
		}
		return CityProxy.instance.City.GetBuilding (slotId, GetCityView ().location);
	}
	
	protected override void SetJobBuild (BuildingVO building)
	{
		// Only buildings this mediator accepts get the build animation and become the view's
		// current building.
		if (HaveBuilding (building)) {
			GetCityView ().CurrentBuilding =building;
			GetCityView ().AddBuildingAnimation (building.slot, building.location, building.type);
		}
	}
	
	public override void ShowView (bool isRefresh)
	{
		base.ShowView (isRefresh);
		RefreshLockCloud ();
		RefreshHospital ();
	}
	
	private void RefreshLockCloud ()
	{
		DragonIsland.RefreshLockCloud (DragonProxy.Instance.IsDragonIslandSlotLocked(DragonType));
	}
	
	private void RefreshHospital ()
	{
		HospitalProxy proxy = Facade.RetrieveProxy (HospitalProxy.NAME) as HospitalProxy;
		// Both flags are negated, so the first is true when no troops are recovering and the
		// second when none are available.
		DragonIsland.RefreshHospital (!proxy.HasTroopsRecovering, !proxy.HasAvailableTroops);
	}

	private void OnLockCloudClicked ()
	{
		// Dragon types with no unlock item do nothing on a cloud tap.
		if (!ItemConstants.DRAGON_SLOT_UNLOCK.ContainsKey(DragonType))
			return;
		
		DialogsProxy dialogsProxy = Facade.RetrieveProxy (DialogsProxy.NAME) as DialogsProxy;

		// Does nothing while a confirmation or item dialog is already open, so a second dialog
		// cannot stack on top.
		if ( dialogsProxy.OpenedDialogIdentifiers.Contains(DialogsProxy.CONFIRMATION_DIALOG_IDENTIFIER) 
			|| dialogsProxy.OpenedDialogIdentifiers.Contains(DialogsProxy.SINGLE_ITEM_USAGE_IDENTIFIER) )
				return;
		
		string slotItemName = ItemConstants.DRAGON_SLOT_UNLOCK[DragonType];
		ShopItemVO itemVO = ItemProxy.getInstance ().GetShopItemByName(slotItemName, string.Empty, false);
		// Drops the last six characters of the type and lowercases the rest; this fragment builds
		// the localisation keys below.
		string lockedDragonName = DragonType.Substring(0, DragonType.Length - 6).ToLower();
		// An unlock item that cannot be bought only gets a one-button notice with no callback.
		if (!itemVO.buyable) {
			ConfirmationVO confirmation = new ConfirmationVO (DI18n.T ("confirm."+lockedDragonName+"slotlocked.desc"), // message
		        DI18n.T ("confirm."+lockedDragonName+"slotlocked.title"), // title
		        true, // htmlText
		        ConfirmationVO.CONFIRM_BIT,// type
		        DI18n.T ("common.confirm"),// firstButtonText
		        null, // firstButtonCallback
		        null, // secondButtonText
		        false, // denyStyle
		        false, // showCloseButton
		        string.Empty, // closeDisabledMessage
		        null,
		        string.Empty);
			
			SendNotification (NotificationName.SHOW_CONFIRMATION, confirmation);
		}
		else {
			ItemDialogArgs args = new ItemDialogArgs ();
			args.title = DI18n.T("dialog.unlock"+lockedDragonName+".unlocktitle");
			args.okString = DI18n.T (FlowConstants.KEY_FLOW_ACTION_OKBUTTON);
			args.buyAndUse = true;
			// Use and buy-and-use share this handler, which buys one unit and then, in the
			// purchase callback, redraws the lock cloud and closes the dialog.
			ItemDialogArgs.UseItem useCallback = delegate(ShopItemVO item) {
				PlayerProxy.Instance.BuyItem (itemVO.name, itemVO.tabType, string.Empty, delegate {
					RefreshLockCloud();
					dialogsProxy.CloseCurrentDialog();
				}, 1, null);
			};
			args.useHandler = useCallback;
			args.buyAndUseHandler = useCallback;
			args.item = itemVO;
			dialogsProxy.OpenDialog (DialogsProxy.SINGLE_ITEM_USAGE_IDENTIFIER, args, false);
		}
	}
	
	#region Property
	public DragonIsland DragonIsland {
		get {
			// Gives null when the view is not a DragonIsland.
			return GetCityView () as DragonIsland;
		}
	}
	
	public string DragonType {
		get {
			return DragonIsland.dragonType;
		}
	}
	
	#endregion
	/// <summary>
	/// A slot is empty only when the city has no building there and the slot object carries no
	/// CityBuilding component.
	/// </summary>
	public bool IsEmptySlotByLocation (int slotId, string location)
	{
		CityDetail city = CityProxy.GetInstance ().City;
		
		BuildingVO building = city.GetBuilding (slotId, location);
		return (building == null)
				&& (DragonIsland.GetSlotByIndex (slotId).GetComponent<CityBuilding> () == null);
	}
	
	private void RefreshDragonVisibility ()
	{
		CityDetail city = CityProxy.GetInstance ().City;
		for (int i=0,count=city.Dragons.Count; i<count; i++){
			GreatDragon dragon = city.Dragons[i];
			DragonMediator mediator = ApplicationFacade.Instance.RetrieveMediator(dragon.type) as DragonMediator;
			// Only the dragon whose type matches this island stays active, and every other city
			// dragon is hidden.
			mediator.Dragon.gameObject.SetActive(dragon.type == DragonType);
		}
	}
}
