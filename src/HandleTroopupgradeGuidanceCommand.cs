/*
 * Sends "startRepairTroopUpgradeBuildingGuidance" when all of these hold: the troop upgrade
 * building is unlocked, not yet clicked and shown in the city view; its FTE is allowed; and no
 * hit, loading screen or touch is in progress. It also registers the building's game object under
 * "troopUpgradeBuilding" on the way.
 */
using PureMVC.Interfaces;

public class HandleTroopupgradeGuidanceCommand : HandleSlotBuildComponentGuidanceCommand
{
    protected override void Run(INotification notification)
    {		
		// Without a loaded city view there is nothing to register or guide.
		if ((Facade.RetrieveMediator("cityview") as CityMeditor).GetCityView () == null) {
			return;
		}
        var isAnythingInProgress = BuildingSlot.HasHitInProgress;
        var guidanceProxy = Facade.RetrieveProxy("guidance") as GuidanceProxy;
        var troopUpgradeProxy = Facade.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
        var isTroopupgradeBuildingOK = (troopUpgradeProxy.IsTroopBuildingUnLock && !GameSettings.GetTroopUpgradeClickStatus());
		var cityView = (Facade.RetrieveMediator("cityview") as CityMeditor).GetCityView() as CityView;
        var isTroopUpgradeBuildingShown = false;
        if (cityView != null)
        {
            isTroopUpgradeBuildingShown = cityView.isTroopupgradeBuildingOK;
            var troopUpgradeBuilding = cityView.GetSpecialBuilding(CityView.SpecialBuildingType.TROOPUPGRADE_CLOSE);
            // Null is registered when the special building is missing.
            guidanceProxy.RegisterDisplayObject(
                troopUpgradeBuilding == null ? null : troopUpgradeBuilding.gameObject,
                "troopUpgradeBuilding");
        }
        var isTroopUpgradeGuidanceCanFTE = troopUpgradeProxy.CanFTE;
		// Stays false when the main container or its loading screen is absent.
		var screenLoadingVisible = false;
		if (ApplicationFacade.Instance.MainContainer != null && ApplicationFacade.Instance.MainContainer.screenLoading != null)
		{
			screenLoadingVisible = ApplicationFacade.Instance.MainContainer.screenLoading.Visible;
		}
        if (!isAnythingInProgress && isTroopupgradeBuildingOK && isTroopUpgradeBuildingShown && isTroopUpgradeGuidanceCanFTE && !screenLoadingVisible &&
				MainContainer.Instance.HasTouchDown == false && MainContainer.Instance.otaScreenLoading.IsRunning() == false)
        {
            SendNotification("startRepairTroopUpgradeBuildingGuidance");
        }
    }
}
