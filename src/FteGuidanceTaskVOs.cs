/*
 * Defines the first-time-experience guidance tasks and a lookup that builds them by key. Each
 * task's constructor calls FTEGuidanceTaskVO.AddStep once per step, in order. Each call gives the
 * step's text, a UI object to highlight, notification names that mark when the step is ready,
 * starts or completes, avatar settings and a BI id. AddStep adds the "fte.avatar." prefix to the
 * text and passes the rest to the base GuidanceTaskVO. TaskA runs through summoning a dragon,
 * TaskB through quests, building a home and a beginner chest, and AllianceBuilding has one
 * highlight step.
 */
using System.Collections.Generic;
using UnityEngine;

public class FTEGuidanceTaskVOs
{
	public const string GUIDANCE_TASK_ID_PREFIX = "fte_";
	/// <summary>
	/// A new dictionary and new task objects are created on each read. The three keys are "taskA",
	/// "taskB" and "allianceBuilding".
	/// </summary>
	public static IDictionary<string, GuidanceTaskVO> GuidancesMap
	{
		get
		{
			return new Dictionary<string, GuidanceTaskVO>
			{
				{ "taskA", new TaskA() },
				{ "taskB", new TaskB() },
				{ "allianceBuilding", new AllianceBuilding() }
			};
		}
	}

	/// <summary>
	/// Step base for the first-time tasks. It works like MiscGuidanceTaskVO but uses a different
	/// text prefix.
	/// </summary>
	public class FTEGuidanceTaskVO : GuidanceTaskVO
	{
		public FTEGuidanceTaskVO()
		{
		}
		
		/// <summary>
		/// The last parameter is named finishNotification, not finishNotificationName as in the
		/// dragon file. Callers that pass it by name, as TaskA does, must use this spelling.
		/// </summary>
		public GuidanceStepVO AddStep
		(
			string text,
			GuidanceHighlightedObjectVO highlightedObject = null,
			string readyNotificationName = null,
			string completeNotificationName = null,
			string initNotificationName = null,
			GuidanceAvatarSettingsVO avatarSettings = null,
			string biID = null,
			string finishNotification = null
		)
		{
			// Null text is kept as null for steps that only highlight a control. For example,
			// "intro-a" becomes "fte.avatar.intro-a".
			if (text != null)
			{
				text = "fte.avatar." + text;
			}
			
			return base.AddStep
			(
				text,
				highlightedObject,
				readyNotificationName,
				completeNotificationName,
				initNotificationName,
				avatarSettings,
				biID,
				finishNotification
			);
		}
	}

	/// <summary>
	/// Sets SaveBI to false before adding any step, then adds five steps, each with a numeric biID
	/// string.
	/// </summary>
	public class TaskA : FTEGuidanceTaskVO
	{
		public TaskA()
		{
			SaveBI = false;
			
			AddStep("intro-a",
				avatarSettings: new GuidanceAvatarSettingsVO(
					GuidanceAvatarPosition.ScreenBottomPositionOffset,
					"UITextures/quest_avatar/cassandra"
					),
				biID: "3001010");
			
			// Positionally, the second argument is the highlighted object and the third fills
			// readyNotificationName. The object here is "dragonKeepBuilding", a TRIGGER highlight
			// with an upward arrow.
			AddStep("content-introduce",
				new GuidanceHighlightedObjectVO(
					"dragonKeepBuilding",
					GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
					GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP),
				"cityCameraFocusComplete ",
				avatarSettings:new GuidanceAvatarSettingsVO(
					GuidanceAvatarPosition.ScreenBottomPositionOffset,
					"UITextures/quest_avatar/cassandra"
					),
				biID: "3004010");
			
			// This step has no text and only highlights the summon button. Its ready notification
			// is "dialogOpeningComplete".
			AddStep(null,
				new GuidanceHighlightedObjectVO(
					"dragonkeepsummonbutton",
					GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
					GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP),
				"dialogOpeningComplete",
				avatarSettings: new GuidanceAvatarSettingsVO(
					GuidanceAvatarPosition.ScreenBottomPositionOffset,
					"UITextures/quest_avatar/cassandra"
					),
				biID: "3004120");
			
			// This step sets ready, init and finish notifications. Its finish name,
			// "before_got_new_dragon", is the same one the dragon hatch tasks use.
			AddStep("dragon-upgrade-complete-a",
				readyNotificationName: "dialogClosingComplete", 
				initNotificationName: "fteDragonZoom",
				avatarSettings: new GuidanceAvatarSettingsVO(
					GuidanceAvatarPosition.ScreenBottomPositionOffset,
					"UITextures/quest_avatar/cassandra"
				),
				biID: "3004130",
				finishNotification: "before_got_new_dragon"
			);
			
			// Pairs with the previous step through "after_got_new_dragon" as its ready
			// notification. No avatar settings are passed here.
			AddStep("dragon-upgrade-complete-b",
			readyNotificationName: "after_got_new_dragon", 
			biID: "3004140"
			);
		}
	}
	/// <summary>
	/// Sets SaveBI to false, then adds thirteen steps. The quest panel, building-list and chest
	/// steps wait on "dialogOpeningComplete" wherever they pass a ready name.
	/// </summary>
	public class TaskB : FTEGuidanceTaskVO
	{
		public TaskB()
		{
			SaveBI = false;
			
			AddStep("content-questicon",
				new GuidanceHighlightedObjectVO(
					"ftetaskquesta",
					GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
					GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP),
				initNotificationName: "questupdate",
				avatarSettings: new GuidanceAvatarSettingsVO(
					GuidanceAvatarPosition.ScreenBottomPositionOffset,
					"UITextures/quest_avatar/cassandra"
				),
				biID: "3006010");
			
			// Uses HighlightType.ANY where most steps use TRIGGER. Its avatar settings are built
			// from a position alone, with no texture path.
			AddStep("content-questtarget",
				new GuidanceHighlightedObjectVO(
					"questsDetailSubdesc",
					GuidanceHighlightedObjectVO.HighlightType.ANY,
					GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP),
				"dialogOpeningComplete",
				avatarSettings: new GuidanceAvatarSettingsVO(
					GuidanceAvatarPosition.ScreenBottomPositionOffset
					),
				biID: "3006020");
			
			// This step has no text and no ready notification, only a close-button highlight with
			// a downward arrow. The same button comes back at the 482 step.
			AddStep(null,
				new GuidanceHighlightedObjectVO(
					"questsPanelCloseButton",
					GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
					GuidanceHighlightedObjectVO.ArrowOrientationSetting.DOWN),
				biID: "3006030");
			
			AddStep("click-empty-slot-for-home",
				new GuidanceHighlightedObjectVO(
					"cityEmptySlot",
					GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
					GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP),
				"cityCameraFocusComplete ",
				avatarSettings: new GuidanceAvatarSettingsVO(
					GuidanceAvatarPosition.ScreenBottomPositionOffset,
					"UITextures/quest_avatar/cassandra"
					),
				biID: "3001030");
			
			AddStep(null,
				new GuidanceHighlightedObjectVO(
					"buildingsListHomeItem",
					GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
					GuidanceHighlightedObjectVO.ArrowOrientationSetting.DOWN),
				"dialogOpeningComplete",
				biID: "3001040");
			
			AddStep(null,
				new GuidanceHighlightedObjectVO(
					"buildingDetailsConstructButton",
					GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
					GuidanceHighlightedObjectVO.ArrowOrientationSetting.DOWN),
				"dialogOpeningComplete",
				biID: "3001050");
			
			// The only step in this file with a completeNotificationName ("JOB_COMPLETED"). It is
			// also the only one using FOCUS highlighting and the JobsPanelTopPositionOffset avatar
			// position.
			AddStep("wait-home-build-complete",
				new GuidanceHighlightedObjectVO(
					"jobProgress",
					GuidanceHighlightedObjectVO.HighlightType.FOCUS,
					GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP),
				readyNotificationName: "dialogClosingComplete",
				completeNotificationName: "JOB_COMPLETED",
				avatarSettings: new GuidanceAvatarSettingsVO(
					GuidanceAvatarPosition.JobsPanelTopPositionOffset,
					"UITextures/quest_avatar/cassandra"
					),
				biID: "3001060");
			
			AddStep("tap-quests",
				new GuidanceHighlightedObjectVO(
					"questsButton",
					GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
					GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP),
				biID: "3001070");
			
			AddStep(null,
				new GuidanceHighlightedObjectVO(
					"claimRecommendedQuestButton",
					GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
					GuidanceHighlightedObjectVO.ArrowOrientationSetting.DOWN),
				"dialogOpeningComplete",
				biID: "3001080");
			
			AddStep(null,
				new GuidanceHighlightedObjectVO(
					"questsPanelCloseButton",
					GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
					GuidanceHighlightedObjectVO.ArrowOrientationSetting.DOWN),
				biID: "3001090");
			
			AddStep("beginner-chest-intro",
				biID: "3005010");
			
			// Mixes positional and named arguments: the ready name is given by position and the
			// init name, "openBeginnerChest", by name.
			AddStep(null,
				new GuidanceHighlightedObjectVO(
					"chestDetailsUseButton",
					GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
					GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP),
				"dialogOpeningComplete", initNotificationName: "openBeginnerChest",
				biID: "3005020");
			
			AddStep("beginner-chest-outro",
				biID: "3005030");
		}
	}
	
	/// <summary>
	/// Does not set SaveBI, so it keeps the base class's value. Its single step has no text, and
	/// its biID is "intro" rather than a numeric string.
	/// </summary>
	public class AllianceBuilding : FTEGuidanceTaskVO
	{
		public AllianceBuilding()
		{
			AddStep(null,
					new GuidanceHighlightedObjectVO(                "cityAllianceBuilding",
                                                                   GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
                                                                   GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP),
                    "cityCameraFocusComplete ",
					initNotificationName: "focusOnAllianceBuilding",
                    biID:"intro");
		}
	}
}
