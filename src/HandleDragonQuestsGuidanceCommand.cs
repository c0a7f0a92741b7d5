/*
 * Sends "startDragonQuestsGuidance" when all of these hold: the city view is current, the great
 * dragon is in the city and uninjured, no building hit is in progress, neither loading screen is
 * showing or running, and no touch is down. It runs only after the base class checks pass, and it
 * logs every flag first.
 */
using PureMVC.Interfaces;

public class HandleDragonQuestsGuidanceCommand : HandleSlotBuildComponentGuidanceCommand
{
	protected override void Run(INotification notification)
    {
        var isAnythingInProgress = BuildingSlot.HasHitInProgress;
		var _DragonProxy = (DragonProxy)Facade.RetrieveProxy("DragonProxy");
        var isDragonIn = _DragonProxy.IsDragonInCity("GreatDragon");
        var isDragonInjured = _DragonProxy.IsDragonInjured("GreatDragon");
        // The queue, research and proximity flags are fixed values here, so the test below turns
        // on the other flags only.
        var isBuildingQueueFull = true;
        var isMarshalQueueFull = false;
        var isResearchQueueFull = true;
        var isResearching = false;
        var isNearAllianceCastle = true;
        var isNearAttackable = false;
		// Both loading flags stay false when the main container or that screen is absent, so a
		// missing screen does not hold guidance back.
		bool screenLoadingVisible = false;
		if (ApplicationFacade.Instance.MainContainer != null && ApplicationFacade.Instance.MainContainer.screenLoading != null)
		{
			screenLoadingVisible = ApplicationFacade.Instance.MainContainer.screenLoading.Visible;
		}
		bool otaScreenLoadingActFlag = false;
		if (ApplicationFacade.Instance.MainContainer != null && ApplicationFacade.Instance.MainContainer.otaScreenLoading != null)
		{
			otaScreenLoadingActFlag = ApplicationFacade.Instance.MainContainer.otaScreenLoading.gameObject.activeInHierarchy;
		}

		bool isCurInCityView = MainContainer.Instance.sceneSwitch.CurSceneName == "cityview";
		// Joins all fourteen flags as True/False words with no separators, in the same order as
		// the condition below.
		Logs.log ("HHH:" + 
		                                        isCurInCityView + isDragonIn +
		                                        !isAnythingInProgress + !isDragonInjured + isBuildingQueueFull +
		                                        !isMarshalQueueFull + isResearchQueueFull + !isResearching +
		                                        isNearAllianceCastle + !isNearAttackable + !screenLoadingVisible +
		                                        !otaScreenLoadingActFlag +
		                                        !MainContainer.Instance.HasTouchDown + !MainContainer.Instance.otaScreenLoading.IsRunning()
		                                        );
		if (isCurInCityView && isDragonIn && !isAnythingInProgress && !isDragonInjured && isBuildingQueueFull && 
		    !isMarshalQueueFull && isResearchQueueFull && !isResearching && isNearAllianceCastle && !isNearAttackable && !screenLoadingVisible && !otaScreenLoadingActFlag &&
		    !MainContainer.Instance.HasTouchDown && !MainContainer.Instance.otaScreenLoading.IsRunning()) {
			SendNotification("startDragonQuestsGuidance");
		}
    }
	
}
