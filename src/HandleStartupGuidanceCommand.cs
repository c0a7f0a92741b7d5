/*
 * Starts the alliance building guidance after a session that included the first-time experience,
 * once the base checks pass. Before it starts, the chat bar and job view are collapsed. Their
 * earlier expanded states are kept in a static snapshot, which RestoreChromeBar can put back and
 * ClearExpandableStatus discards.
 */
using PureMVC.Interfaces;
using UnityEngine;
using PrivetorUtilities;
using System.Collections.Generic;

public class HandleStartupGuidanceCommand : HandleSlotBuildComponentGuidanceCommand
{
    /// <summary>
    /// Null until the first collapse. While set, it is not retaken, so it keeps the states from
    /// before that collapse.
    /// </summary>
    private static Dictionary<MainchromeMediator.IExpandable, bool> ExpandableStatus;

    protected override void Run(INotification notification)
    {
        if (!ApplicationVO.SessionHadFTE)
        {
            return;
        }
        string allianceBuildingGuidance = "fte_allianceBuilding";
        var cityView = Facade.RetrieveMediator("cityview") as CityMeditor;
        var guidanceProxy = Facade.RetrieveProxy("guidance") as GuidanceProxy;
        // Registers the city's guidance objects before the check below looks up
        // "cityAllianceBuilding".
        cityView.RegisterGuidanceObjects();
        string selectedGuidance = null;
        int ios = 0;
        string osVersion = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
        int.TryParse(osVersion.Substring(0, 1), out ios);
        // Chosen only if this realm has not saved the task as complete and the alliance building
        // is registered.
        if (!guidanceProxy.IsTaskSavedAsComplete(allianceBuildingGuidance, ApplicationVO.realmId) &&
                guidanceProxy.IsDisplayObjectIDRegistred("cityAllianceBuilding"))
        {
            selectedGuidance = allianceBuildingGuidance;
        }
		// Also requires a loaded city view, no running OTA loading screen and no touch down.
		if (selectedGuidance != null && cityView.GetCityView() != null && MainContainer.Instance.otaScreenLoading.IsRunning() == false
		    && MainContainer.Instance.HasTouchDown == false) {
			ForceHideChromeBar();
			guidanceProxy.StartTask(selectedGuidance);
        }
    }

    public override void Execute(INotification notification)
    {
        base.Execute(notification);
    }

    /// <summary>
    /// Leaves the snapshot null when the mainchrome mediator or its Mainchrome view is missing, and
    /// ForceHideChromeBar then does nothing.
    /// </summary>
    private void InitExpandableStatus()
    {
        if (ExpandableStatus != null)
        {
            return;
        }
        var mainchromeMediator = Facade.RetrieveMediator("mainchrome") as MainchromeMediator;
        if (mainchromeMediator == null)
        {
            return;
        }
        var mainchrome = mainchromeMediator.ViewComponent as Mainchrome;
        if (mainchrome == null)
        {
            return;
        }
        var chatBar = mainchrome.chatBar;
        var jobView = mainchrome.jobView;
        ExpandableStatus = new Dictionary<MainchromeMediator.IExpandable, bool>{
            {chatBar, chatBar.IsExpanded}, 
            {jobView, jobView.IsExpanded}
        };
    }

    private void ForceHideChromeBar()
    {
        InitExpandableStatus();
        if (ExpandableStatus == null)
        {
            return;
        }
        foreach (var iExpandable in ExpandableStatus.Keys)
        {
            iExpandable.SetExpanded(false);
        }
    }

    /// <summary>
    /// Puts back each saved state, then clears the snapshot so the next collapse takes a fresh one.
    /// </summary>
    private void RestoreChromeBar()
    {
        foreach (var statusPair in ExpandableStatus)
        {
            statusPair.Key.SetExpanded(statusPair.Value);
        }
        ClearExpandableStatus();
    }

    public static void ClearExpandableStatus()
    {
        ExpandableStatus = null;
    }
}
