/*
 * Queues guidance tasks when a building dialog opens, and starts them one at a time. On
 * "dialogSystem_openDialog" it matches the building against the guidance ids of the current split
 * test. For "researchDialog" it also matches each researched item, and every match is enqueued. On
 * "guidanceTaskStopped" it starts the next queued task. The queue is static, so tasks still
 * waiting carry over to the next notification.
 */
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HandleBuildingGuidanceCommand : SimpleCommand
{
    /// <summary>
    /// Holds prefixed task ids ("building_…", "research_…") in the order they were found.
    /// TriggerPendingGuidance is the only reader.
    /// </summary>
    private static Queue<string> pendingGuidanceTaksIds = new Queue<string>();

    public override void Execute(INotification notification)
    {
        base.Execute(notification);
        switch (notification.Name)
        {
            case "dialogSystem_openDialog":
                HandleOpenDialog(notification);
                break;
            case "guidanceTaskStopped":
                TriggerPendingGuidance();
                break;
        }
    }

    private void HandleOpenDialog(INotification notification)
    {
        var dialogId = notification.Type.ToString();
        // Nothing is queued until the first-time experience is complete, and dialogs outside
        // BuildingDialogIDs are ignored.
        if (!ApplicationVO.fte_complete)
        {
            return;
        }
        if (!DialogID.BuildingDialogIDs.Contains(dialogId))
        {
            return;
        }
        var data = (notification.Body as DialogOpeningRequestVO).Data;
        // The dialog data is either a BuildingVO or a BuildingsList.Parameters whose Slot gives
        // the building. Any other type fails the cast.
        var building = (data is BuildingVO) ? data as BuildingVO : ((BuildingsList.Parameters)data).Slot;
        var location = FixLocation(building.location);
        // The manifest multiplier, as text, selects which set of guidance ids applies.
        var splitTest = (Facade.RetrieveProxy("ManifestProxy") as ManifestProxy).ManifestVO.multiplier.ToString();
        foreach (var guidanceTaskId in BuildingGuidanceTaskVOs.GuidancesSplitTestMap[splitTest].Keys)
        {
            // The id is rebuilt on each pass. For example, type "farm" at level 3 gives "farm_3".
            // If that is not the key, the location form "city_farm_3" is tried.
            var bldId = building.type + "_" + building.level;
            var bingo = false;
            if (guidanceTaskId == bldId)
            {
                bingo = true;
            }
            else
            {
                bldId = location + "_" + bldId;
                if (guidanceTaskId == bldId)
                {
                    bingo = true;
                }
            }
            if (bingo)
            {
                pendingGuidanceTaksIds.Enqueue("building_" + bldId);
                // Only the first matching key is queued, in the form that matched, e.g.
                // "building_city_farm_3".
                break;
            }
        }
        // Each researched entry whose "key_value" id has a research guidance task is queued after
        // any building task.
        if (dialogId == "researchDialog")
        {
            var researched = (Facade.RetrieveProxy("PlayerProxy") as PlayerProxy).PlayerVO.research;
            foreach (var kvp in researched)
            {
                var researchId = kvp.Key + "_" + kvp.Value;
                if (ResearchGuidanceTaskVOs.ResearchToGuidanceTaskMap.ContainsKey(researchId))
                {
                    pendingGuidanceTaksIds.Enqueue("research_" + researchId);
                }
            }
        }
        TriggerPendingGuidance();
    }

    /// <summary>
    /// The prefix depends only on whether the water dragon island mediator is registered:
    /// "waterdragon" if it is, otherwise "city".
    /// </summary>
    private string FixLocation(string location)
    {
        return Facade.HasMediator("WaterDragon_island") ? "waterdragon" : "city";
    }

    /// <summary>
    /// Each id is dequeued before StartTask is tried. If StartTask returns false, that id is
    /// dropped and the next one is tried by recursion. The first success stops the loop, and an
    /// empty queue ends it.
    /// </summary>
    private void TriggerPendingGuidance()
    {
        if (pendingGuidanceTaksIds.Count == 0)
        {
            return;
        }

        string nextGuidance = pendingGuidanceTaksIds.Dequeue();
        var guidanceProxy = Facade.RetrieveProxy("guidance") as GuidanceProxy;
        var result = guidanceProxy.StartTask(nextGuidance);
        if (!result)
        {
            TriggerPendingGuidance();
        }
    }
}
