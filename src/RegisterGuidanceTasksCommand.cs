/*
 * Fills the "guidance" proxy with every guidance task when the command executes. Each static table
 * is passed to RegisterGuidancesMap, which puts a category prefix such as "fte_" or "quest_"
 * before each key, so equal keys in different tables get distinct IDs. The building table is first
 * chosen by the manifest multiplier, and three tasks are registered one by one under fixed IDs.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Patterns;
using PureMVC.Interfaces;

public class RegisterGuidanceTasksCommand : SimpleCommand
{
	public RegisterGuidanceTasksCommand ()
	{
	}

	protected GuidanceProxy guidanceProxy
	{
		get
		{
			return Facade.RetrieveProxy ("guidance") as GuidanceProxy;
		}
	}
	
	protected void RegisterGuidanceTask (GuidanceTaskVO task, string id)
	{
		guidanceProxy.RegisterTask (task, id);
	}

	protected void RegisterGuidancesMap (IDictionary<string, GuidanceTaskVO> map, string taskIDPrefix)
	{
		foreach (var pair in map) {
			RegisterGuidanceTask (pair.Value, taskIDPrefix + pair.Key);
		}
	}

	public override void Execute (INotification notification)
	{
		base.Execute (notification);
		//FTE
		RegisterGuidancesMap (FTEGuidanceTaskVOs.GuidancesMap, "fte_");
		//Quest
		RegisterGuidancesMap (QuestCompleteGuidanceTaskVOs.QuestNameToGuidanceTaskMap, "quest_");
		//Building
		string multiplierKey = (Facade.RetrieveProxy ("ManifestProxy") as ManifestProxy).ManifestVO.multiplier.ToString ();
		// The multiplier's string form picks one split-test table; a multiplier of 2 gives the key
		// "2", so the map needs an entry for each multiplier the manifest can hold.
		RegisterGuidancesMap (BuildingGuidanceTaskVOs.GuidancesSplitTestMap [multiplierKey], "building_");
		//Research
		RegisterGuidancesMap (ResearchGuidanceTaskVOs.ResearchToGuidanceTaskMap, "research_");
		//Misc
		RegisterGuidancesMap (MiscGuidanceTaskVOs.GuidancesMap, "misc_");
		//FTEDragon
		RegisterGuidancesMap (DragonsGuidanceTaskVOs.GuidancesMap, "dragons_");
		//General
		guidanceProxy.RegisterTask(new MiscGuidanceTaskVOs.General(), "general");
		guidanceProxy.RegisterTask(new DragonArenaGuidanceTaskVO(), "dragonArena");
		guidanceProxy.RegisterTask(new MiscGuidanceTaskVOs.DragonFeed(), "dragonFeed");
	}
}
