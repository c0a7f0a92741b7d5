/*
 * Builds the dragon-arena guidance task as six steps, added in order in its constructor. It
 * extends GuidanceTaskVO directly, so its text keys are passed in full rather than prefixed. The
 * steps mix text prompts with highlights of arena controls named by the ids in
 * HighlightedObjectIDs, and several steps carry ready or finish notification names.
 */
using UnityEngine;

public class DragonArenaGuidanceTaskVO : GuidanceTaskVO
{
    public const string ID = "dragonArena";

	/// <summary>
	/// Each id is a compile-time concatenation, so ENTER_DEFAULT_ARENA is
	/// "dragonPVP_enterDefaultArena". The struct serves only to group these constants.
	/// </summary>
	public struct HighlightedObjectIDs
	{
		public const string PREFIX = "dragonPVP_";
		public const string ENTER_DEFAULT_ARENA = PREFIX + "enterDefaultArena";
		public const string CHANGE_FORMATION = PREFIX + "changeFormation";
		public const string SAVE_FORMATION = PREFIX + "saveFormation";
		public const string CHOOSE_OPPONENT = PREFIX + "chooseOpponent";
	}

    public DragonArenaGuidanceTaskVO()
    {
        // The same variable is reused, but each step receives a newly constructed highlight
        // object, so reassigning the variable later does not alter earlier steps.
        GuidanceHighlightedObjectVO highlightedObjectVO = new GuidanceHighlightedObjectVO(HighlightedObjectIDs.ENTER_DEFAULT_ARENA,
                                                                                            GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
                                                                                            GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP);

	    AddStep(text: "guidance.dragonarena.enter.arena", 
				highlightedObject: highlightedObjectVO,
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"),
				biID: "dragonarena.enter.arena");

	    highlightedObjectVO = new GuidanceHighlightedObjectVO(HighlightedObjectIDs.CHANGE_FORMATION,
	                                                            GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
	                                                            GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP);
	    // This highlight-only step has no text and uses "dragonArenaEnterResponse" as its ready
	    // notification.
	    AddStep(highlightedObject: highlightedObjectVO,
				readyNotificationName: "dragonArenaEnterResponse");

        AddStep(text: "guidance.dragonarena.change.formation",
                readyNotificationName: "dialogOpeningComplete",
				biID: "dragonarena.change.formation",
				finishNotificationName: "dragonArenaFteStart");

	    highlightedObjectVO = new GuidanceHighlightedObjectVO(HighlightedObjectIDs.SAVE_FORMATION,
			GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
			GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP);

	    // This is the only step that places the avatar at JobsPanelTopPositionOffset, and it
	    // passes an extra true argument to the avatar settings.
	    AddStep(text: "guidance.dragonarena.save.formation",
				highlightedObject: highlightedObjectVO,
	            readyNotificationName: "dragonArenaBattleFteComplete",
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.JobsPanelTopPositionOffset, "UITextures/quest_avatar/cassandra", true),
				biID: "dragonarena.save.formation");

	    AddStep(text: "guidance.dragonarena.choose.opponent",
		        avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"),
	            finishNotificationName: "dragonArenaFteComplete");

	    highlightedObjectVO = new GuidanceHighlightedObjectVO(HighlightedObjectIDs.CHOOSE_OPPONENT,
		        GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		        GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP);
	    // This last step highlights the opponent choice without text. It follows the text step
	    // that names "dragonArenaFteComplete" as its finish notification.
	    AddStep(highlightedObject: highlightedObjectVO,
				avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"),
				biID: "dragonarena.choose.opponent");
    }
}
