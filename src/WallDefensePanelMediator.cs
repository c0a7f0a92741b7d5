/*
 * Runs the wall dialog, where the player picks one of three city defense modes, each identified by
 * a string code. On creation it fills the detail text, binds the set and dismiss troop callbacks,
 * and wires each mode button to a confirmation. Confirming toggles the mode through CityProxy,
 * which then broadcasts CITY_DEFENSE_CHANGED with the returned mode. That notification refreshes
 * the panel and shows a toaster matching the mode code, while city and job updates rebuild the
 * title from the wall building.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using PureMVC.Interfaces;

public class WallDefensePanelMediator : DialogMediator<WallDefensePanel> {
	public const string NAME = "wallDefensePanel";

	/// <summary>
	/// Codes are strings because HandleDialogNotification matches them against mode.ToString() from
	/// the toggle callback.
	/// </summary>
	public const string SET_CUSTOM = "2";
	public const string SET_DEFENSE = "1";
	public const string SET_EVADE = "0";

	public WallDefensePanelMediator () : base(NAME, "wallDialog") {

	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request) {

		base.OnDialogCreated(request);

		string orderTroopsDefendCity = PrivetorUtilities.DI18n.T("buildings.wall.order-troops-to-defend-city");
		string troopForDefend = PrivetorUtilities.DI18n.T("buildings.wall.troops-to-defend");
		string hideTroopSanctuary = PrivetorUtilities.DI18n.T("buildings.wall.hide-troops-in-sanctuary");
		string hideTroopSanctuaryDesc = PrivetorUtilities.DI18n.T("buildings.wall.troops-in-sanctuary-cannot-be-killed");
		string customMode = PrivetorUtilities.DI18n.T("buildings.wall.custom-mode");
		string customModeDesc = PrivetorUtilities.DI18n.T("buildings.wall.troops-to-custom");

		DialogContentComponent.setTroop = SetTroop;
		DialogContentComponent.dismissTroop = DismissTroop;

		DialogContentComponent.SetDetailPanel(orderTroopsDefendCity, troopForDefend, hideTroopSanctuary, hideTroopSanctuaryDesc, customMode, customModeDesc);
		// The panel is drawn from the city's current defense mode and defense troop.
		DialogContentComponent.UpdateDetailPanel(City.defense_mode, City.defense_troop);

		DialogContentComponent.CustomButtonPressed += delegate (object sender, System.EventArgs e){
			string msg;
			// The confirmation text depends on the current mode: mode 0 uses the hide-to-defense
			// message, any other mode uses the mode-specific one.
			if(City.defense_mode == 0)
				msg = "wall.errors.messages.hide-to-defense";
			else
				msg = "wall.errors.messages.alldefense-to-custom";
			ConfirmationVO CustomConfirmation = new ConfirmationVO(PrivetorUtilities.DI18n.T(msg), 
			                                                              string.Empty, 
			                                                              false, 
			                                                              ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, 
			                                                              PrivetorUtilities.DI18n.T("common.ok"),
			                                                              delegate{
				// Runs only after OK. The toggle callback broadcasts the mode as a string, which
				// the notification handler turns into a toaster.
				this.CityProxy.ToggleCityDefenseType( CityID, WallDefensePanelMediator.SET_CUSTOM, 
				                                     delegate (object mode){ 
					ApplicationFacade.Instance.SendNotification ("CITY_DEFENSE_CHANGED", mode.ToString()); 
				});
			}, null,
			                                                              true, 
			                                                              false, 
			                                                              PrivetorUtilities.DI18n.T("common.cancel"), 
			                                                              null, 
			                                                              string.Empty);
			
			SendNotification ("showConfirmation", CustomConfirmation);
		};
		
		DialogContentComponent.DefenseButtonPressed += delegate (object sender, System.EventArgs e){
			string msg;
			if(City.defense_mode == 0)
				msg = "wall.errors.messages.hide-to-defense";
			else
				msg = "wall.errors.messages.custom-to-alldefense";
			
			ConfirmationVO DefenseConfirmation = new ConfirmationVO(PrivetorUtilities.DI18n.T(msg), 
			                                                               string.Empty, 
			                                                               false, 
			                                                               ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, 
			                                                               PrivetorUtilities.DI18n.T("common.ok"),
			                                                               delegate{
				this.CityProxy.ToggleCityDefenseType( CityID, WallDefensePanelMediator.SET_DEFENSE, 
				                                     delegate (object mode){ 
					ApplicationFacade.Instance.SendNotification ("CITY_DEFENSE_CHANGED", mode.ToString()); 
				});
			}, null,
			                                                               true, 
			                                                               false, 
			                                                               PrivetorUtilities.DI18n.T("common.cancel"), 
			                                                               null, 
			                                                               string.Empty);
			
			SendNotification ("showConfirmation", DefenseConfirmation);
		};

		DialogContentComponent.EvadeButtonPressed += delegate (object sender, System.EventArgs e){
			string msg;
			if(City.defense_mode == 1)
				msg = "wall.errors.messages.defense-to-hide";
			else
				msg = "wall.errors.messages.defense-to-hide";
			
			ConfirmationVO EvadeConfirmation = new ConfirmationVO(PrivetorUtilities.DI18n.T(msg), 
			                                                             string.Empty, 
			                                                             false, 
			                                                             ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, 
			                                                             PrivetorUtilities.DI18n.T("common.ok"),
			                                                             delegate{
				this.CityProxy.ToggleCityDefenseType( CityID, WallDefensePanelMediator.SET_EVADE, 
				                                     delegate (object mode){ 
					ApplicationFacade.Instance.SendNotification ("CITY_DEFENSE_CHANGED", mode.ToString()); 
				});
			}, null,
			                                                             true, 
			                                                             false, 
			                                                             PrivetorUtilities.DI18n.T("common.cancel"), 
			                                                             null, 
			                                                             string.Empty);
			
			SendNotification ("showConfirmation", EvadeConfirmation);
		};
		
		// request.Data must be a BuildingVO, because the direct cast throws on any other type.
		BuildingVO buildingVO = (BuildingVO) request.Data;
		UpdateDialogTitle(buildingVO);
	}

	private void UpdateDialogTitle(BuildingVO buildingVO) {
		// Builds "<building name> (<level abbreviation><level>)" from the building's type and
		// level.
		Dialog.Title = PrivetorUtilities.DI18n.T("buildings." + buildingVO.type + ".name") + " (" + 
			PrivetorUtilities.DI18n.T("common.level-abbreviation") + buildingVO.level + ")";
	}

	protected override WallDefensePanel DialogContentComponent
	{
		get
		{
			// The component is looked up again on every access and is null while the dialog
			// content is absent, which the notification handlers check for.
			return this.DialogContent != null ? this.DialogContent.GetComponentInChildren<WallDefensePanel>() : null;
		}
	}

	private static string GetTranslation(string key)
	{
		return PrivetorUtilities.DI18n.T(key.ToLower());
	}

	protected CityProxy CityProxy
	{
		// Looked up through the facade on each access instead of being cached.
		get { return Facade.RetrieveProxy( "cityProxy" ) as CityProxy; }
	}

	protected CityDetail City
	{
		get { return CityProxy.City; }
	}

	protected string CityID
	{
		get { return City.id.ToString(); }
	}

	//========Notify==============
	public override IList<string> ListNotificationInterests ()
	{
		IList<string> notifications = base.ListNotificationInterests();
		notifications.Add("CITY_DEFENSE_CHANGED");
		notifications.Add("CITY_UPDATED");
		notifications.Add("JOB_COMPLETED");
		return notifications;
	}

	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);
		
		switch (notification.Name)
		{
		case "CITY_DEFENSE_CHANGED":
			// The panel refreshes only when it exists, but the toaster below is shown even when it
			// does not.
			if(DialogContentComponent != null) 
			{
				DialogContentComponent.resetDefenseTroop();
				DialogContentComponent.UpdateDetailPanel(City.defense_mode, City.defense_troop);
			}
			
			if( notification.Body != null )
			{
				// A body that is not a string, or an unknown code, leaves description empty, so no
				// toaster is shown.
				string defenseMode = (notification.Body as string);   		
				string description = string.Empty;				
				switch (defenseMode){
				case WallDefensePanelMediator.SET_CUSTOM:
					description = "toaster.customtroopdefend";
					break;	
				case WallDefensePanelMediator.SET_DEFENSE:
					description = "toaster.troopdefend";
					break;
				case WallDefensePanelMediator.SET_EVADE:
					description = "toaster.troophide";
					break;	
				}			
				
				if(!string.IsNullOrEmpty(description))
				{				
					ToasterProxy T= ApplicationFacade.Instance.RetrieveProxy( "toaster" ) as ToasterProxy;
					T.ShowMessage(PrivetorUtilities.DI18n.T(description), "toaster_i", false);
				}
			}
			break;
			
		case "JOB_COMPLETED":
		case "CITY_UPDATED":
			if(DialogContentComponent != null) 
			{
				// The title is rebuilt from the city's Wall building rather than from the opening
				// request.
				BuildingVO buildingVO = global::CityProxy.GetInstance().City.GetBuildingByType("Wall");
				UpdateDialogTitle(buildingVO);
			}
			break;
		}
	}

	private void SetTroop() {
		// The current defense troop is passed to a separate troop dialog for editing.
		ApplicationFacade.Instance.SendNotification("openWallDefenseTroopDialog", this.City.defense_troop);
	}

	private void DismissTroop() {
		// A warning confirmation appears only when a general is assigned (non-zero); otherwise the
		// press does nothing.
		if (this.City.defense_troop.general != 0) {
			ConfirmationVO DismissTroopConfirmation = new ConfirmationVO(PrivetorUtilities.DI18n.T("dialogs.walldefence.fightlist.dismisstroop.tip"), PrivetorUtilities.DI18n.T("common.warning"), false, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, PrivetorUtilities.DI18n.T("common.ok"), new ConfirmationVO.ConfirmCallback(DismissTroopHandler), null, false, false, string.Empty, null, string.Empty);
			this.SendNotification("showConfirmation", DismissTroopConfirmation);
		}
	}

	private void DismissTroopHandler() {
		// Runs only after the player confirms the warning.
		this.CityProxy.dismissDefenseTroops();
	}
}
