/*
 * Defines the guided step sequences shown when the player gets each of nine dragons, and a lookup
 * from event-style keys to those sequences. GuidancesMap builds one task object per dragon, and
 * each task's constructor calls the shared AddStep in the order its steps should run.
 * MiscGuidanceTaskVO.AddStep adds the "guidance.dragons." localisation prefix to each step's text
 * and passes everything else to the base GuidanceTaskVO. Every dragon task has the same shape: an
 * opening step with an avatar, a step before the hatch, a step after it, then plain text steps.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonsGuidanceTaskVOs
{
	public const string GUIDANCE_TASK_ID_PREFIX = "dragons_";
	/// <summary>
	/// The getter builds a new dictionary and new task instances on every read, so no state is
	/// shared between callers. Each key is "gotNewDragon_" plus a dragon name. One key does not
	/// match its class name: "gotNewDragon_DarkDragon" maps to HatchBlackDragon.
	/// </summary>
	public static IDictionary<string, GuidanceTaskVO> GuidancesMap
	{
		get
		{
			return new Dictionary<string, GuidanceTaskVO>
			{
				{"gotNewDragon_WaterDragon", new HatchWaterDragon()},
				{"gotNewDragon_NightshadeDragon", new HatchNightshadeDragon()},
				{"gotNewDragon_EarthDragon", new HatchEarthDragon()},
				{"gotNewDragon_FireDragon", new HatchFireDragon()},
				{"gotNewDragon_ToxicDragon", new HatchToxicDragon()},
				{"gotNewDragon_FrostDragon", new HatchFrostDragon()},
				{"gotNewDragon_DarkDragon", new HatchBlackDragon()},
				{"gotNewDragon_SilverDragon", new HatchSilverDragon()},
				{"gotNewDragon_VoidDragon", new HatchVoidDragon()},
			};
		}
	}

	/// <summary>
	/// This is the base class for all nine hatch tasks. It only changes how step text is built and
	/// leaves every other step setting as the caller gives it.
	/// </summary>
	public class MiscGuidanceTaskVO : GuidanceTaskVO
	{
		public MiscGuidanceTaskVO()
		{
		}
		
		/// <summary>
		/// The eight arguments are passed on by position, so their order must stay the same as the
		/// base AddStep's parameter order. Renaming or reordering a parameter here changes which
		/// base setting each value fills.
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
			string finishNotificationName = null
		)
		{
			// Null text stays null, so a step with no text never becomes the bare prefix. For
			// example, "hatch-water-dragon.a" becomes "guidance.dragons.hatch-water-dragon.a".
			if (text != null)
			{
				text = "guidance.dragons." + text;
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
				finishNotificationName
			);
		}
	}
	
	/// <summary>
	/// Adds six steps. Nightshade, Earth and Fire follow the same six-step pattern. Toxic, Frost,
	/// Black, Silver and Void stop after the ".c" step, so they have five.
	/// </summary>
	public class HatchWaterDragon : MiscGuidanceTaskVO
	{
		public HatchWaterDragon()
		{
			// Only the opening step gets avatar settings: the ScreenBottomPositionOffset position
			// and the cassandra texture path. Every later step passes null for avatarSettings.
			AddStep("hatch-water-dragon.a",
				avatarSettings: new GuidanceAvatarSettingsVO(
						GuidanceAvatarPosition.ScreenBottomPositionOffset,
						"UITextures/quest_avatar/cassandra"
					)
			);
			
			// This is the only step given a finish notification, "before_got_new_dragon". The next
			// step is the only one given a ready notification, "after_got_new_dragon". FTE TaskA
			// pairs the same two names around the same point in its flow.
			AddStep("hatch-water-dragon.b",
				finishNotificationName:"before_got_new_dragon"
			);
			
			// From this step on, the text keys switch from the "hatch-" form to the "-hatched"
			// form.
			AddStep("water-dragon-hatched.a",
				readyNotificationName: "after_got_new_dragon"
			);
			
			// These closing steps pass text only, so every other argument keeps its null default.
			AddStep("water-dragon-hatched.b");
			AddStep("water-dragon-hatched.c");
			AddStep("water-dragon-hatched.d");
		}
	}

	public class HatchNightshadeDragon : MiscGuidanceTaskVO
	{
		public HatchNightshadeDragon()
		{
			AddStep("hatch-nightshade-dragon.a",
				avatarSettings: new GuidanceAvatarSettingsVO(
					GuidanceAvatarPosition.ScreenBottomPositionOffset,
					"UITextures/quest_avatar/cassandra"
				)
			);
			
			AddStep("hatch-nightshade-dragon.b",
				finishNotificationName: "before_got_new_dragon"
			);
			
			AddStep("nightshade-dragon-hatched.a",
				readyNotificationName: "after_got_new_dragon"
			);
			
			AddStep("nightshade-dragon-hatched.b");
			AddStep("nightshade-dragon-hatched.c");
			AddStep("nightshade-dragon-hatched.d");
		}
	}

	public class HatchEarthDragon : MiscGuidanceTaskVO
	{
		public HatchEarthDragon()
		{
			AddStep("hatch-earth-dragon.a",
				avatarSettings: new GuidanceAvatarSettingsVO(
					GuidanceAvatarPosition.ScreenBottomPositionOffset,
					"UITextures/quest_avatar/cassandra"
				)
			);
			
			AddStep("hatch-earth-dragon.b",
				finishNotificationName: "before_got_new_dragon"
			);
			
			AddStep("earth-dragon-hatched.a",
				readyNotificationName: "after_got_new_dragon"
			);
				
			AddStep("earth-dragon-hatched.b");
			AddStep("earth-dragon-hatched.c");
			AddStep("earth-dragon-hatched.d");
		}
	}

	public class HatchFireDragon : MiscGuidanceTaskVO
	{
		public HatchFireDragon()
		{
			AddStep("hatch-fire-dragon.a",
				avatarSettings: new GuidanceAvatarSettingsVO(
					GuidanceAvatarPosition.ScreenBottomPositionOffset,
					"UITextures/quest_avatar/cassandra"
				)
			);
			
			AddStep("hatch-fire-dragon.b",
				finishNotificationName: "before_got_new_dragon"
			);
			
			AddStep("fire-dragon-hatched.a",
				readyNotificationName: "after_got_new_dragon"
			);
				
			AddStep("fire-dragon-hatched.b");
			AddStep("fire-dragon-hatched.c");
			AddStep("fire-dragon-hatched.d");
		}
	}

	/// <summary>
	/// Same pattern as HatchWaterDragon, but it ends at "toxic-dragon-hatched.c", giving five
	/// steps.
	/// </summary>
	public class HatchToxicDragon : MiscGuidanceTaskVO
	{
		public HatchToxicDragon()
		{
			AddStep("hatch-toxic-dragon.a",
				avatarSettings: new GuidanceAvatarSettingsVO(
					GuidanceAvatarPosition.ScreenBottomPositionOffset,
					"UITextures/quest_avatar/cassandra"
				)
			);

			AddStep("hatch-toxic-dragon.b",
				finishNotificationName:"before_got_new_dragon"
			);

			AddStep("toxic-dragon-hatched.a",
				readyNotificationName: "after_got_new_dragon"
			);
			AddStep("toxic-dragon-hatched.b");
			AddStep("toxic-dragon-hatched.c");
		}
	}

	public class HatchFrostDragon : MiscGuidanceTaskVO
	{
		public HatchFrostDragon()
		{
			AddStep("hatch-frost-dragon.a",
				avatarSettings: new GuidanceAvatarSettingsVO(
					GuidanceAvatarPosition.ScreenBottomPositionOffset,
					"UITextures/quest_avatar/cassandra"
				)
			);
			
			AddStep("hatch-frost-dragon.b",
				finishNotificationName:"before_got_new_dragon"
			);
			
			AddStep("frost-dragon-hatched.a",
				readyNotificationName: "after_got_new_dragon"
			);
			AddStep("frost-dragon-hatched.b");
			AddStep("frost-dragon-hatched.c");
		}
	}

	/// <summary>
	/// This task is registered under "gotNewDragon_DarkDragon" and all its text keys use
	/// "dark-dragon". "Black" appears only in the class name.
	/// </summary>
	public class HatchBlackDragon : MiscGuidanceTaskVO
	{
		public HatchBlackDragon()
		{
			AddStep("hatch-dark-dragon.a",
				avatarSettings: new GuidanceAvatarSettingsVO(
					GuidanceAvatarPosition.ScreenBottomPositionOffset,
					"UITextures/quest_avatar/cassandra"
				)
			);

			AddStep("hatch-dark-dragon.b",
				finishNotificationName:"before_got_new_dragon"
			);

			AddStep("dark-dragon-hatched.a",
				readyNotificationName: "after_got_new_dragon"
			);
			AddStep("dark-dragon-hatched.b");
			AddStep("dark-dragon-hatched.c");
		}
	}

	public class HatchSilverDragon : MiscGuidanceTaskVO
	{
		public HatchSilverDragon()
		{
			AddStep("hatch-silver-dragon.a",
				avatarSettings: new GuidanceAvatarSettingsVO(
					GuidanceAvatarPosition.ScreenBottomPositionOffset,
					"UITextures/quest_avatar/cassandra"
				)
			);
			
			AddStep("hatch-silver-dragon.b",
				finishNotificationName:"before_got_new_dragon"
			);
			
			AddStep("silver-dragon-hatched.a",
				readyNotificationName: "after_got_new_dragon"
			);
			AddStep("silver-dragon-hatched.b");
			AddStep("silver-dragon-hatched.c");
		}
	}

	/// <summary>
	/// This is the last entry in GuidancesMap. It has the five-step form, ending at
	/// "void-dragon-hatched.c".
	/// </summary>
	public class HatchVoidDragon : MiscGuidanceTaskVO
	{
		public HatchVoidDragon()
		{
			AddStep("hatch-void-dragon.a",
				avatarSettings: new GuidanceAvatarSettingsVO(
					GuidanceAvatarPosition.ScreenBottomPositionOffset,
					"UITextures/quest_avatar/cassandra"
				)
			);
			
			AddStep("hatch-void-dragon.b",
				finishNotificationName:"before_got_new_dragon"
			);
			
			AddStep("void-dragon-hatched.a",
				readyNotificationName: "after_got_new_dragon"
			);
			AddStep("void-dragon-hatched.b");
			AddStep("void-dragon-hatched.c");
		}
	}
}
