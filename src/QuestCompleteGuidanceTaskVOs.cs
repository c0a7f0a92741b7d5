/*
 * Defines the guidance scripts shown after a quest is completed, keyed by quest name.
 * QuestNameToGuidanceTaskMap builds a new dictionary on each read, pairing each quest key with a
 * freshly constructed task object. Each nested task class fills in its steps in its constructor
 * through QuestCompleteGuidanceTaskVO.AddStep, which prefixes every non-null text key with
 * "guidance.quest-completed." before handing it to the eight-argument AddStep overload. Every task
 * here has two steps: an "a" step that carries avatar settings and a "b" step that leaves them
 * null.
 */
using System.Collections.Generic;
using UnityEngine;


public class QuestCompleteGuidanceTaskVOs
{
	public const string GUIDANCE_TASK_ID_PREFIX = "quest_";

	/// <summary>
	/// Callers get a new dictionary and new task objects on every read, so changing one result does
	/// not affect later reads. Each read also runs all the task constructors again. A lookup with a
	/// name missing from the list throws KeyNotFoundException through the indexer, or returns false
	/// through TryGetValue.
	/// </summary>
	public static Dictionary<string, GuidanceTaskVO> QuestNameToGuidanceTaskMap
	{
		get
		{
			// The collection initializer calls Dictionary.Add for each pair. Adding a key that is
			// already present would throw ArgumentException on every read of the property, so each
			// quest name must appear only once.
			return new Dictionary<string, GuidanceTaskVO>
			{
				{ "home_build_2", new HomeBuild2() },
				{ "home_upgrade_1", new HomeUpgrade1() },
				{ "mine_build_1", new MineBuild1() },
				{ "quarry_build_1", new QuarryBuild1() },
				{ "lumbermill_build_1", new LumbermillBuild1() },
				{ "agriculture_research_1", new AgricultureResearch1() },
				{ "garrison_build_1", new GarrisonBuild1() },
				{ "train_conscripts", new TrainConscripts() },
				{ "join_alliance_1", new JoinAlliance1() },
				{ "theater_build_1", new TheaterBuild1() },
				{ "hire_general_1", new HireGeneral1() },
				{ "fortress_upgrade_1", new FortressUpgrade1() },
				{ "adjust_taxes", new AdjustTaxes() },
				{ "science_center_upgrade_1", new ScienceCenterUpgrade1() },
				{ "masonry_research_1", new MasonryResearch1() },
				{ "garrison_upgrade_1", new GarrisonUpgrade1() },
				{ "farm_upgrade_1", new FarmUpgrade1() },
				{ "mine_upgrade_1", new MineUpgrade1() },
				{ "lumbermill_upgrade_1", new LumbermillUpgrade1() },
				{ "quarry_upgrade_1", new QuarryUpgrade1() },
				{ "factory_build_1", new FactoryBuild1() },
				{ "metalsmith_build_1", new MetalsmithBuild1() },
				{ "storage_vault_1", new StorageVault1() },
				{ "mining_research_1", new MiningResearch1() },
				{ "woodcraft_research_1", new WoodcraftResearch1() },
				{ "wall_upgrade_1", new WallUpgrade1() },
				{ "rookery_build_1", new RookeryBuild1() },
				{ "metallurgy_research_1", new MetallurgyResearch1() },
				{ "train_porters", new TrainPorters() },
				{ "train_halberdsman", new TrainHalberdsman() },
				{ "train_minotaur", new TrainMinotaur() },
				{ "sentinel_build_1", new SentinelBuild1() }
			};
		}
	}

	/// <summary>
	/// Base class for all quest-completion tasks here. It adds only the text-key prefixing; step
	/// storage comes from GuidanceTaskVO.
	/// </summary>
	public class QuestCompleteGuidanceTaskVO : GuidanceTaskVO
	{
		/// <summary>
		/// Takes the same parameters as the eight-argument overload, minus the last one. Because of
		/// that, the subclasses' short calls such as AddStep("x.a") bind here and pick up the
		/// prefix.
		/// </summary>
		public GuidanceStepVO AddStep(string text, GuidanceHighlightedObjectVO highlightedObject = null,
		string readyNotificationName = null, string completeNotificationName = null,
		string initNotificationName = null, GuidanceAvatarSettingsVO avatarSettings = null, string biID = null)
		{
			// A null text is passed through unchanged, with no prefix, so the step still receives
			// null rather than the bare prefix. For example, "home_build_2.a" becomes
			// "guidance.quest-completed.home_build_2.a".
			if (text != null)
			{
				text = "guidance.quest-completed." + text;
			}
			// Passes eight arguments, which binds to the other overload rather than back to this
			// method, so there is no recursion. The final argument is always null from this path.
			return AddStep(
				text,
				highlightedObject,
				readyNotificationName,
				completeNotificationName,
				initNotificationName,
				avatarSettings,
				biID,
				null);
		}
	}

	/// <summary>
	/// Completion guidance for the home_build_2 quest. Like every class below it, the constructor
	/// adds its steps in order "a" then "b".
	/// </summary>
	public class HomeBuild2 : QuestCompleteGuidanceTaskVO
	{
		public HomeBuild2() : base()
		{
			// The named avatarSettings argument skips the optional parameters before it, leaving
			// them null. The settings use the bottom-of-screen offset position, a texture path
			// under UITextures/quest_avatar, and false for the third argument.
			AddStep("home_build_2.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			// With no avatar settings passed, this step gets null for avatarSettings and every
			// other optional value. Only the text key differs.
			AddStep("home_build_2.b");
		}
	}

	public class HomeUpgrade1 : QuestCompleteGuidanceTaskVO
	{
		public HomeUpgrade1() : base()
		{
			AddStep("home_upgrade_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("home_upgrade_1.b");
		}
	}

	public class MineBuild1 : QuestCompleteGuidanceTaskVO
	{
		public MineBuild1() : base()
		{
			AddStep("mine_build_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("mine_build_1.b");
		}
	}

	public class QuarryBuild1 : QuestCompleteGuidanceTaskVO
	{
		public QuarryBuild1() : base()
		{
			AddStep("quarry_build_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("quarry_build_1.b");
		}
	}

	public class LumbermillBuild1 : QuestCompleteGuidanceTaskVO
	{
		public LumbermillBuild1() : base()
		{
			AddStep("lumbermill_build_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("lumbermill_build_1.b");
		}
	}

	/// <summary>
	/// Same two-step shape, but the first step uses a different avatar texture from the home and
	/// resource-building tasks above.
	/// </summary>
	public class AgricultureResearch1 : QuestCompleteGuidanceTaskVO
	{
		public AgricultureResearch1() : base()
		{
			AddStep("agriculture_research_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/daedalus", false));
			AddStep("agriculture_research_1.b");
		}
	}

	public class GarrisonBuild1 : QuestCompleteGuidanceTaskVO
	{
		public GarrisonBuild1() : base()
		{
			// Garrison and unit-training tasks use a third avatar texture path. Changing a path
			// here changes the avatar only for that one task.
			AddStep("garrison_build_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto", false));
			AddStep("garrison_build_1.b");
		}
	}

	public class TrainConscripts : QuestCompleteGuidanceTaskVO
	{
		public TrainConscripts() : base()
		{
			AddStep("train_conscripts.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto", false));
			AddStep("train_conscripts.b");
		}
	}

	public class JoinAlliance1 : QuestCompleteGuidanceTaskVO
	{
		public JoinAlliance1() : base()
		{
			AddStep("join_alliance_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("join_alliance_1.b");
		}
	}

	/// <summary>
	/// The text keys use theatre_build_1 while the map key is theater_build_1. The localization key
	/// comes only from the strings passed to AddStep, never from the map key.
	/// </summary>
	public class TheaterBuild1 : QuestCompleteGuidanceTaskVO
	{
		public TheaterBuild1() : base()
		{
			AddStep("theatre_build_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("theatre_build_1.b");
		}
	}

	public class HireGeneral1 : QuestCompleteGuidanceTaskVO
	{
		public HireGeneral1() : base()
		{
			AddStep("hire_general_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto", false));
			AddStep("hire_general_1.b");
		}
	}

	public class FortressUpgrade1 : QuestCompleteGuidanceTaskVO
	{
		public FortressUpgrade1() : base()
		{
			AddStep("fortress_upgrade_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("fortress_upgrade_1.b");
		}
	}

	/// <summary>
	/// The keys follow the pattern quest name, then ".a" or ".b". After prefixing, they resolve to
	/// guidance.quest-completed.adjust_taxes.a and .b.
	/// </summary>
	public class AdjustTaxes : QuestCompleteGuidanceTaskVO
	{
		public AdjustTaxes() : base()
		{
			AddStep("adjust_taxes.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("adjust_taxes.b");
		}
	}

	public class ScienceCenterUpgrade1 : QuestCompleteGuidanceTaskVO
	{
		public ScienceCenterUpgrade1() : base()
		{
			AddStep("science_center_upgrade_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/daedalus", false));
			AddStep("science_center_upgrade_1.b");
		}
	}

	public class MasonryResearch1 : QuestCompleteGuidanceTaskVO
	{
		public MasonryResearch1() : base()
		{
			AddStep("masonry_research_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/daedalus", false));
			AddStep("masonry_research_1.b");
		}
	}

	public class GarrisonUpgrade1 : QuestCompleteGuidanceTaskVO
	{
		public GarrisonUpgrade1() : base()
		{
			AddStep("garrison_upgrade_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("garrison_upgrade_1.b");
		}
	}

	public class FarmUpgrade1 : QuestCompleteGuidanceTaskVO
	{
		public FarmUpgrade1() : base()
		{
			AddStep("farm_upgrade_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("farm_upgrade_1.b");
		}
	}

	public class MineUpgrade1 : QuestCompleteGuidanceTaskVO
	{
		public MineUpgrade1() : base()
		{
			AddStep("mine_upgrade_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("mine_upgrade_1.b");
		}
	}

	public class LumbermillUpgrade1 : QuestCompleteGuidanceTaskVO
	{
		public LumbermillUpgrade1() : base()
		{
			AddStep("lumbermill_upgrade_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("lumbermill_upgrade_1.b");
		}
	}

	public class QuarryUpgrade1 : QuestCompleteGuidanceTaskVO
	{
		public QuarryUpgrade1() : base()
		{
			AddStep("quarry_upgrade_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("quarry_upgrade_1.b");
		}
	}

	/// <summary>
	/// Building tasks switch between avatar textures case by case. The texture for a quest is set
	/// only in its own first AddStep call.
	/// </summary>
	public class FactoryBuild1 : QuestCompleteGuidanceTaskVO
	{
		public FactoryBuild1() : base()
		{
			AddStep("factory_build_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto", false));
			AddStep("factory_build_1.b");
		}
	}

	public class MetalsmithBuild1 : QuestCompleteGuidanceTaskVO
	{
		public MetalsmithBuild1() : base()
		{
			AddStep("metalsmith_build_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/daedalus", false));
			AddStep("metalsmith_build_1.b");
		}
	}

	/// <summary>
	/// The map key storage_vault_1 and the text-key stem match exactly, so the lookup name and the
	/// localization key line up for this task.
	/// </summary>
	public class StorageVault1 : QuestCompleteGuidanceTaskVO
	{
		public StorageVault1() : base()
		{
			AddStep("storage_vault_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("storage_vault_1.b");
		}
	}

	public class MiningResearch1 : QuestCompleteGuidanceTaskVO
	{
		public MiningResearch1() : base()
		{
			AddStep("mining_research_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/daedalus", false));
			AddStep("mining_research_1.b");
		}
	}

	public class WoodcraftResearch1 : QuestCompleteGuidanceTaskVO
	{
		public WoodcraftResearch1() : base()
		{
			AddStep("woodcraft_research_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/daedalus", false));
			AddStep("woodcraft_research_1.b");
		}
	}

	public class WallUpgrade1 : QuestCompleteGuidanceTaskVO
	{
		public WallUpgrade1() : base()
		{
			AddStep("wall_upgrade_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto", false));
			AddStep("wall_upgrade_1.b");
		}
	}

	public class RookeryBuild1 : QuestCompleteGuidanceTaskVO
	{
		public RookeryBuild1() : base()
		{
			AddStep("rookery_build_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto", false));
			AddStep("rookery_build_1.b");
		}
	}

	public class MetallurgyResearch1 : QuestCompleteGuidanceTaskVO
	{
		public MetallurgyResearch1() : base()
		{
			AddStep("metallurgy_research_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/daedalus", false));
			AddStep("metallurgy_research_1.b");
		}
	}

	/// <summary>
	/// The unit-training tasks from here to the end share one avatar texture path and the same
	/// two-step shape.
	/// </summary>
	public class TrainPorters : QuestCompleteGuidanceTaskVO
	{
		public TrainPorters() : base()
		{
			AddStep("train_porters.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto", false));
			AddStep("train_porters.b");
		}
	}

	public class TrainHalberdsman : QuestCompleteGuidanceTaskVO
	{
		public TrainHalberdsman() : base()
		{
			AddStep("train_halberdsman.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto", false));
			AddStep("train_halberdsman.b");
		}
	}

	public class TrainMinotaur : QuestCompleteGuidanceTaskVO
	{
		public TrainMinotaur() : base()
		{
			AddStep("train_minotaur.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto", false));
			AddStep("train_minotaur.b");
		}
	}

	/// <summary>
	/// Last entry in the map. A new task class only appears in QuestNameToGuidanceTaskMap if a
	/// matching pair is also added to the initializer.
	/// </summary>
	public class SentinelBuild1 : QuestCompleteGuidanceTaskVO
	{
		public SentinelBuild1() : base()
		{
			// As in every task above, only this first step gets avatar settings; the following "b"
			// step passes none.
			AddStep("sentinel_build_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto", false));
			AddStep("sentinel_build_1.b");
		}
	}
}
