/// <summary>
/// Scripted guidance sequence built entirely in the constructor through the inherited AddStep,
/// which localizes each non-null text under the fte.avatar. prefix. The calls walk the player
/// through building a home in a city slot, claiming a quest, moving to the field to build a farm,
/// returning to the city, starting an agriculture research and upgrading the dragon keep. Each call
/// supplies, in order, a text key, a highlighted UI object, ready, complete and init notification
/// names, avatar settings, a biID string and a finish notification. Steps that pass null text skip
/// the lookup entirely.
/// </summary>
public class FTEGuidanceTaskAVO : FTEGuidanceTaskVO
{
	/// <summary>
	/// There are no other members; the steps come only from these AddStep calls, made in the order
	/// shown, so moving a call moves its step in the sequence.
	/// </summary>
	public FTEGuidanceTaskAVO()
	{
		// Opening step: text key fte.avatar.intro-a, no highlight or notifications, avatar at the
		// chrome bottom menu offset with the cassandra texture.
		AddStep("intro-a", null, null, null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ChromeBottomMenuTopPositionOffset, 
		                                                                        "UITextures/quest_avatar/cassandra"), "3001010", null);
		// Follow-up text with every other argument null, avatar settings included; nothing is
		// highlighted.
		AddStep("intro-b", null, null, null, null, null, "3001020", null);
		// Highlights cityEmptySlot as a trigger with an upward arrow; the avatar moves to the
		// screen bottom offset with a null texture path.
		AddStep("click-empty-slot-for-home", new GuidanceHighlightedObjectVO("cityEmptySlot", GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                                                     GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), null, null, null,
		        new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, null), "3001030", null);
		// Textless step: ready notification dialogOpeningComplete, trigger highlight on
		// buildingsListHomeItem with a downward arrow.
		AddStep(null, new GuidanceHighlightedObjectVO("buildingsListHomeItem", GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                              GuidanceHighlightedObjectVO.ArrowOrientationSetting.DOWN), "dialogOpeningComplete", 
		                                                                      null, null, null, "3001040", null);
		// Same ready notification; the building details construct button is the next trigger.
		AddStep(null, new GuidanceHighlightedObjectVO("buildingDetailsConstructButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                              GuidanceHighlightedObjectVO.ArrowOrientationSetting.DOWN), "dialogOpeningComplete",
		                                                                      null, null, null, "3001050", null);
		// A FOCUS rather than TRIGGER highlight on jobProgress, with dialogClosingComplete as
		// ready and JOB_COMPLETED as complete notification; the three wait steps are the only ones
		// in this sequence that name a complete notification.
		AddStep("wait-home-build-complete", new GuidanceHighlightedObjectVO("jobProgress", GuidanceHighlightedObjectVO.HighlightType.FOCUS, 
		                                                                     GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP),
		        															  "dialogClosingComplete", "JOB_COMPLETED",
		        null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.JobsPanelTopPositionOffset, null), "3001060", null);
		// Text key tap-quests is reused verbatim at the farm stage, so both steps resolve to the
		// same translated string.
		AddStep("tap-quests", new GuidanceHighlightedObjectVO("questsButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                                      GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), null, null, null, 
		                                                      null, "3001070", null);
		// Trigger on claimBuildHomeQuest after dialogOpeningComplete.
		AddStep(null, new GuidanceHighlightedObjectVO("claimBuildHomeQuest", GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                              GuidanceHighlightedObjectVO.ArrowOrientationSetting.DOWN), "dialogOpeningComplete", 
		                                                                      null, null, null, "3001080", null);
		// The close button step has no ready notification, unlike the claim step before it.
		AddStep(null, new GuidanceHighlightedObjectVO("questsPanelCloseButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                              GuidanceHighlightedObjectVO.ArrowOrientationSetting.DOWN), null, null, null, 
		                                              null, "3001090", null);
		// goto-field waits for dialogClosingComplete before highlighting fieldButton.
		AddStep("goto-field", new GuidanceHighlightedObjectVO("fieldButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, 
		                                                      GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), "dialogClosingComplete",
		                                                      null, null, null, "3002010", null);
		// Pure text step; the avatar returns to the chrome bottom menu offset with no texture
		// path.
		AddStep("field-intro", null, null, null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ChromeBottomMenuTopPositionOffset, null),
		        															  "3002020", null);
		// FOCUS highlight on resourcesButton with no notifications at all.
		AddStep("resources-panel", new GuidanceHighlightedObjectVO("resourcesButton", GuidanceHighlightedObjectVO.HighlightType.FOCUS,
		                                                           GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), null, null,
		        															  null, null, "3002030", null);
		// fieldEmptySlot trigger, same shape as the city empty slot step but without avatar
		// settings.
		AddStep("empty-slot-for-farm", new GuidanceHighlightedObjectVO("fieldEmptySlot", GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                                               GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), null, null, null,
		        															  null, "3002040", null);
		// Farm item in the buildings list, gated by dialogOpeningComplete.
		AddStep(null, new GuidanceHighlightedObjectVO("buildingsListFarmItem", GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                              GuidanceHighlightedObjectVO.ArrowOrientationSetting.DOWN), "dialogOpeningComplete",
		                                                                      null, null, null, "3002050", null);
		// Reuses the buildingDetailsConstructButton highlight id from the home stage.
		AddStep(null, new GuidanceHighlightedObjectVO("buildingDetailsConstructButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                              GuidanceHighlightedObjectVO.ArrowOrientationSetting.DOWN), "dialogOpeningComplete",
		                                                                      null, null, null, "3002060", null);
		// Mirror of wait-home-build-complete: focus on jobProgress, ready dialogClosingComplete,
		// complete JOB_COMPLETED, avatar at the jobs panel top offset.
		AddStep("wait-farm-build-complete", new GuidanceHighlightedObjectVO("jobProgress", GuidanceHighlightedObjectVO.HighlightType.FOCUS,
		                                                                    GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), 
		        															  "dialogClosingComplete", "JOB_COMPLETED",
		                                                  null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.JobsPanelTopPositionOffset, null), "3002070", null);
		// Second tap-quests step; its arguments match the first one except for the biID.
		AddStep("tap-quests", new GuidanceHighlightedObjectVO("questsButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                                      GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), null, null, null, 
		                                                      null, "3002080", null);
		AddStep(null, new GuidanceHighlightedObjectVO("claimBuildHomeQuest", GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                              GuidanceHighlightedObjectVO.ArrowOrientationSetting.DOWN), "dialogOpeningComplete", 
		                                                                      null, null, null, "3002090", null);
		AddStep(null, new GuidanceHighlightedObjectVO("questsPanelCloseButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                              GuidanceHighlightedObjectVO.ArrowOrientationSetting.DOWN), null, null, null, 
		                                              null, "3002095", null);
		// goto-city highlights fieldCityButton after dialogClosingComplete and puts the avatar
		// back at the chrome bottom menu offset.
		AddStep("goto-city", new GuidanceHighlightedObjectVO("fieldCityButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                              GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), "dialogClosingComplete",
		        															  null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ChromeBottomMenuTopPositionOffset, null), 
		        															  "3002100", null);
		// The only step gated by showcityview; the avatar moves to the screen bottom offset.
		AddStep("click-research-center", new GuidanceHighlightedObjectVO("cityResearchCenter", GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                                                 GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), 
		        															"showcityview", null, null,
		        															new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, null), 
		        															"3003010", null);
		// Ready on dialogOpeningComplete; avatar settings give a null position together with the
		// daedalus texture path.
		AddStep("research-center-intro-a", null, "dialogOpeningComplete", null, null, 
		        															new GuidanceAvatarSettingsVO(null, "UITextures/quest_avatar/daedalus"), 
		        															"3003020", null);
		// intro-b carries only text; all other arguments are null.
		AddStep("research-center-intro-b", null, null, null, null, null, "3003030", null);
		// Research tab trigger with a downward arrow and no ready notification.
		AddStep("click-research-tab", new GuidanceHighlightedObjectVO("researchCenterResearchesTab", 
		                                                              GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                                              GuidanceHighlightedObjectVO.ArrowOrientationSetting.DOWN),
		        															   null, null, null, null, "3003040", null);
		// Upward arrow on the agriculture entry; no notifications.
		AddStep("click-agriculture-research", new GuidanceHighlightedObjectVO("researchCenterAgriculture", 
		                                                                      GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                                                      GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), 
		        															   null, null, null, null, "3003050", null);
		// The research button waits for swapPanelOpeningComplete, one of two steps using that
		// ready notification.
		AddStep(null, new GuidanceHighlightedObjectVO("researchCenterResearchButton",
		                                                                GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                                                GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), "swapPanelOpeningComplete", 
		        															   null, null, null, "3003060", null);
		// Outro text with the avatar at the jobs panel top offset and no highlight.
		AddStep("research-center-outro-a", null, null, null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.JobsPanelTopPositionOffset, null), "3003070", null);
		AddStep("research-center-outro-b", null, null, null, null, null, "3003080", null);
		// The dragon keep stage begins by restoring the cassandra texture at the chrome bottom
		// menu offset.
		AddStep("click-dragon-keep", new GuidanceHighlightedObjectVO("dragonKeepBuilding", 
		                                                              GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                                              GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), null, null, null, 
		                                                              new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ChromeBottomMenuTopPositionOffset, 
		                                                                                           "UITextures/quest_avatar/cassandra"), "3004010", null);
		// Text-only step gated by dialogOpeningComplete.
		AddStep("upgrade-dragon", null, "dialogOpeningComplete", null, null, null, "3004020", null);
		// Upgrade button trigger with no ready notification.
		AddStep(null, new GuidanceHighlightedObjectVO("dragonKeepUpgradeButton", 
		                                                              GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                                              GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), null, null, null, null, "3004030", null);
		// The construct button waits for swapPanelOpeningComplete.
		AddStep(null, new GuidanceHighlightedObjectVO("dragonKeepConstructButton", 
		                                                              GuidanceHighlightedObjectVO.HighlightType.TRIGGER,
		                                                              GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), 
		        																	"swapPanelOpeningComplete", null, null, null, 
		        																   "3004040", null);
		// Third jobProgress focus step, with the same notifications and avatar offset as the home
		// and farm waits.
		AddStep("wait-for-dragon-upgrade-complete", new GuidanceHighlightedObjectVO("jobProgress", GuidanceHighlightedObjectVO.HighlightType.FOCUS, 
		                                                                     GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP),
		        															  "dialogClosingComplete", "JOB_COMPLETED",
		        null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.JobsPanelTopPositionOffset, null), "3004050", null);
		// The only step in this sequence with an init notification, fteDragonZoom, passed in the
		// initNotificationName slot.
		AddStep("dragon-upgrade-complete-a", null, null, null, "fteDragonZoom", 
		        new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ChromeBottomMenuTopPositionOffset, null), "3004060", null);
		// Final step: text only, with no finish notification, unlike the last step of
		// FTEGuidanceTaskBVO.
		AddStep("dragon-upgrade-complete-b", null, null, null, null, null,
		        "3004070", null);
	}
}
