/*
 * Defines the guidance scripts for research items, keyed by research identifier.
 * ResearchToGuidanceTaskMap returns a new dictionary of newly built task objects on each read.
 * Each task class adds two steps in its constructor through ResearchGuidanceTaskVO.AddStep, which
 * prefixes text keys with "guidance.research." before calling the eight-argument AddStep overload.
 */
using System.Collections.Generic;
using UnityEngine;


public class ResearchGuidanceTaskVOs
{
	public const string GUIDANCE_TASK_ID_PREFIX = "research_";

	/// <summary>
	/// Map keys such as "AerialCombat_1" differ in case from the text stems such as
	/// "aerialcombat_1". The keys are used for lookup; only the step strings become localization
	/// keys.
	/// </summary>
	public static Dictionary<string, GuidanceTaskVO> ResearchToGuidanceTaskMap
	{
		get
		{
			// Built with Dictionary.Add on every read, so a repeated key would throw
			// ArgumentException each time the property is read.
			return new Dictionary<string, GuidanceTaskVO>
			{
				{ "AerialCombat_1", new AerialCombat1() },
				{ "AerialCombat_2", new AerialCombat2() },
				{ "AerialCombat_3", new AerialCombat3() },
				{ "AerialCombat_4", new AerialCombat4() },
				{ "AerialCombat_5", new AerialCombat5() },
				{ "AerialCombat_6", new AerialCombat6() },
				{ "AerialCombat_7", new AerialCombat7() },
				{ "AerialCombat_8", new AerialCombat8() },
				{ "AerialCombat_9", new AerialCombat9() }
			};
		}
	}

	/// <summary>
	/// Same prefixing wrapper as the quest variant, but with the research prefix.
	/// </summary>
	public class ResearchGuidanceTaskVO : GuidanceTaskVO
	{
		public GuidanceStepVO AddStep(string text, GuidanceHighlightedObjectVO highlightedObject = null,
		string readyNotificationName = null, string completeNotificationName = null,
		string initNotificationName = null, GuidanceAvatarSettingsVO avatarSettings = null, string biID = null)
		{
			// Null text stays null and is not prefixed. For example, "aerialcombat_1.a" becomes
			// "guidance.research.aerialcombat_1.a".
			if (text != null)
			{
				text = "guidance.research." + text;
			}
			// The eight-argument call binds to the other overload, not back to this method. The
			// final argument is null.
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

	public class AerialCombat1 : ResearchGuidanceTaskVO
	{
		public AerialCombat1() : base()
		{
			// The first step carries the avatar settings; all nine research tasks use the same
			// texture path and position.
			AddStep("aerialcombat_1.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("aerialcombat_1.b");
		}
	}

	public class AerialCombat2 : ResearchGuidanceTaskVO
	{
		public AerialCombat2() : base()
		{
			AddStep("aerialcombat_2.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("aerialcombat_2.b");
		}
	}

	public class AerialCombat3 : ResearchGuidanceTaskVO
	{
		public AerialCombat3() : base()
		{
			AddStep("aerialcombat_3.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("aerialcombat_3.b");
		}
	}

	public class AerialCombat4 : ResearchGuidanceTaskVO
	{
		public AerialCombat4() : base()
		{
			AddStep("aerialcombat_4.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("aerialcombat_4.b");
		}
	}
    
	public class AerialCombat5 : ResearchGuidanceTaskVO
	{
		public AerialCombat5() : base()
		{
			AddStep("aerialcombat_5.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("aerialcombat_5.b");
		}
	}

	public class AerialCombat6 : ResearchGuidanceTaskVO
	{
		public AerialCombat6() : base()
		{
			AddStep("aerialcombat_6.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("aerialcombat_6.b");
		}
	}

	public class AerialCombat7 : ResearchGuidanceTaskVO
	{
		public AerialCombat7() : base()
		{
			AddStep("aerialcombat_7.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("aerialcombat_7.b");
		}
	}

	public class AerialCombat8 : ResearchGuidanceTaskVO
	{
		public AerialCombat8() : base()
		{
			AddStep("aerialcombat_8.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			AddStep("aerialcombat_8.b");
		}
	}

	public class AerialCombat9 : ResearchGuidanceTaskVO
	{
		public AerialCombat9() : base()
		{
			AddStep("aerialcombat_9.a",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra", false));
			// The second step of the last research task has no avatar settings and resolves to
			// guidance.research.aerialcombat_9.b.
			AddStep("aerialcombat_9.b");
		}
	}
}
