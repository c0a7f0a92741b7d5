/*
 * Drives the troop-upgrade building unlock popup: once created, its OK button runs UnlockBuilding
 * and is registered with the guidance proxy, and pressing it stores the click status in
 * GameSettings and then has the city view play the building animation.
 */
using UnityEngine;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using System;


public class TroopUpgradeBuildingUnlockMediator : DialogMediator<TroopUngradeBuildingUnLockPopup>
{
	#region Constants

	/// <summary>
	/// The new modifier hides the base NAME, so Facade lookups find this mediator under its own
	/// name.
	/// </summary>
	public new const string NAME = "TroopUpgradeBuildingUnlockMediator";

	#endregion

	#region Constructors

	public TroopUpgradeBuildingUnlockMediator() : base( NAME, "troop_upgradebuilding_unlock_popup" )
	{
	}

	#endregion

	#region Mediator Overrides
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		DialogContentComponent.OkHandler += UnlockBuilding;
		this.GuidanceProxy.RegisterDisplayObject(this.DialogContentComponent.btnOK.gameObject, "troopUpgradeRepairBuildingButton"); // for guide note	
	}
	private void UnlockBuilding(object sender, EventArgs e){
		//setting for user end
		GameSettings.SetTroopUpgradeClickStatus (true);
	
		((Facade.RetrieveMediator("cityview") as CityMeditor).GetCityView() as CityView).PlayTroopupgradeBuildingAnimation();
	}
	#endregion

}
