/*
 * Defines scripted guidance sequences as nested subclasses of GuidanceTaskVO. Each constructor
 * builds its sequence by calling AddStep in display order, one call per step. MiscGuidanceTaskVO
 * puts a shared "guidance.misc." prefix on step text keys before handing them to the base AddStep,
 * so its subclasses pass only short keys. DragonFeed derives from GuidanceTaskVO directly and so
 * writes its keys out in full. GuidancesMap pairs trigger names with new instances of some of
 * these tasks.
 */
using System.Collections.Generic;
public class MiscGuidanceTaskVOs
{
    /// <summary>
    /// Base for the misc tasks. Its only job is to turn short text keys into fully qualified ones,
    /// so that the keys in the subclass constructors stay short.
    /// </summary>
    public class MiscGuidanceTaskVO : GuidanceTaskVO
    {
        /// <summary>
        /// Declared with new, so it hides GuidanceTaskVO.AddStep rather than overriding it. The
        /// prefix is applied only when the call is bound through a MiscGuidanceTaskVO type, as in
        /// the subclass constructors here. A call made through a GuidanceTaskVO reference reaches
        /// the base method unprefixed. Example: "goto-field.a" becomes
        /// "guidance.misc.goto-field.a".
        /// </summary>
        public new GuidanceStepVO AddStep(string text, GuidanceHighlightedObjectVO highlightedObject = null, string readyNotificationName = null, string completeNotificationName = null, string initNotificationName = null, GuidanceAvatarSettingsVO avatarSettings = null, string biID = null, string finishNotificationName = null)
        {
            // The null check matters because in C# "guidance.misc." + null yields
            // "guidance.misc.". Without it, the highlight-only steps that pass null text would get
            // a bare prefix instead of keeping null.
            if (text != null)
            {
                text = "guidance.misc." + text;
            }
            // Forwards every argument unchanged and in the same positional order, so the optional
            // parameters keep their meaning in the base call.
            return base.AddStep(text, highlightedObject, readyNotificationName, completeNotificationName, initNotificationName, avatarSettings, biID, finishNotificationName);
        }
    }

    public class GotoField : MiscGuidanceTaskVO
    {
        public GotoField()
        {
            // Only the opening step sets avatar settings, with the bottom screen offset and a
            // portrait texture path. The two later steps pass just a text key and leave every
            // other parameter null.
            AddStep("goto-field.a", null, null, null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"));
            AddStep("goto-field.b");
            AddStep("goto-field.c");
        }
    }

    public class GotoMap : MiscGuidanceTaskVO
    {
        public GotoMap()
        {
            AddStep("goto-map.a", null, null, null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto"));
            AddStep("goto-map.b");
            AddStep("goto-map.c");
        }
    }

    public class DragonArmor : MiscGuidanceTaskVO
    {
        public DragonArmor()
        {
            // Same pattern as the other short tasks: an opening step with a portrait, then plain
            // text steps.
            AddStep("dragon-armor.a", null, null, null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"));
            AddStep("dragon-armor.b");
        }
    }

    public class DragonSkills : MiscGuidanceTaskVO
    {
        public DragonSkills()
        {
            // A single-step task. The whole sequence is one prefixed text key with an avatar.
            AddStep("dragon-skills.a", null, null, null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"));
        }
    }

    public class CampaignMap : MiscGuidanceTaskVO
    {
        public CampaignMap()
        {
            AddStep("campaign-map.a", null, null, null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto"));
            AddStep("campaign-map.b");
        }
    }

    public class DragonInjured : MiscGuidanceTaskVO
    {
        public DragonInjured()
        {
            AddStep("dragon-injured.a", null, null, null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"));
            AddStep("dragon-injured.b");
        }
    }

    public class DragonQuests : MiscGuidanceTaskVO
    {
        public DragonQuests() {
            // Positional arguments map to AddStep's parameters in order. Here the second is the
            // highlighted object (a FOCUS highlight with a down arrow), and the third,
            // "dragon_quest_opened", is readyNotificationName. This is also the only step here
            // whose avatar uses the top screen offset.
            AddStep("dragonquest.fte.001", new GuidanceHighlightedObjectVO("dragonQuests_tableview", GuidanceHighlightedObjectVO.HighlightType.FOCUS, GuidanceHighlightedObjectVO.ArrowOrientationSetting.DOWN), "dragon_quest_opened", null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenTopPositionOffset, "UITextures/quest_avatar/cassandra"));
            // TRIGGER highlights are used for buttons the player taps, while the list above uses
            // FOCUS. Both buttons have their arrows pointing up.
            AddStep("dragonquest.fte.002", new GuidanceHighlightedObjectVO("dragonQuestsStartButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP));
            AddStep("dragonquest.fte.003", new GuidanceHighlightedObjectVO("dragonQuestsTrainButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP));
            // Here the third positional argument, "dragon_quest_started", is
            // readyNotificationName, and there is no highlight.
            AddStep("dragonquest.fte.004", null, "dragon_quest_started");
        }
    }

    public class RepairTroopUpgradeBuilding : MiscGuidanceTaskVO
    {
        public RepairTroopUpgradeBuilding() {
            // The parameters in order are the highlight, readyNotificationName, a null
            // completeNotificationName, initNotificationName "focusOnTroopUpgradeBuilding", the
            // avatar, and biID "click-building". The biID is the seventh argument, which is why
            // the intervening nulls are written out.
            AddStep("repair-troop-upgrade-building.click-building", new GuidanceHighlightedObjectVO("troopUpgradeBuilding", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), "cityCameraFocusComplete ", null, "focusOnTroopUpgradeBuilding", new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"), "click-building");
            // Text is null, so the prefixing is skipped and this step is highlight-only. It waits
            // on "dialogOpeningComplete" and carries its own biID.
            AddStep(null, new GuidanceHighlightedObjectVO("troopUpgradeRepairBuildingButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), "dialogOpeningComplete", null, null, null, "after-click-building");
            // The outro passes only text and biID, so five nulls stand in for the parameters
            // between them.
            AddStep("repair-troop-upgrade-building.outro", null, null, null, null, null, "outro");
        }
    }

    public class TroopUpgradeDialog : MiscGuidanceTaskVO
    {
        public TroopUpgradeDialog()
        {
            // The steps in this task alternate between a text step and a text-less highlight step.
            // Each one carries a distinct biID except two steps that leave it unset.
            AddStep("troop-upgrade-dialog.select-troop-item", new GuidanceHighlightedObjectVO("troopUpgradeTroopListItem", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), null, null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"), "select-troop-item");
            // This step has no biID and no highlight. It only shows text once
            // "swapPanelOpeningComplete" arrives.
            AddStep("troop-upgrade-dialog.click-unlock", null, "swapPanelOpeningComplete");
            AddStep(null, new GuidanceHighlightedObjectVO("troopUpgradeUnlockButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), null, null, null, null, "click-unlock");
            AddStep("troop-upgrade-dialog.free-upgrade", null, "swapPanelOpeningComplete", null, null, null, "free-upgrade");
            // The same upgrade button is highlighted again at the second step after this one. The
            // two steps are told apart only by their biIDs, "after-free-upgrade" and
            // "after-troop-upgrade".
            AddStep(null, new GuidanceHighlightedObjectVO("troopUpgradeUpgradeButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), null, null, null, null, "after-free-upgrade");
            // This step waits for "troopUpgradeDialogUpgradeButtonEnabled" before showing the
            // upgrade text and then highlighting the same button a second time.
            AddStep("troop-upgrade-dialog.upgrade", null, "troopUpgradeDialogUpgradeButtonEnabled", null, null, null, "upgrade");
            AddStep(null, new GuidanceHighlightedObjectVO("troopUpgradeUpgradeButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), null, null, null, null, "after-troop-upgrade");
            AddStep("troop-upgrade-dialog.outro", null, "troopUpgradeDialogLevelUpComplete", null, null, null, "outro");
        }
    }

    public class ScienceCenter : MiscGuidanceTaskVO
    {
        public ScienceCenter()
        {
            // Uses a different portrait texture from most tasks, and waits for
            // "dialogOpeningComplete" before the intro.
            AddStep("sciencecenter.intro", null, "dialogOpeningComplete", null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/daedalus"));
            AddStep("sciencecenter.click-research-tab", new GuidanceHighlightedObjectVO("researchCenterResearchesTab", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.DOWN));
            AddStep("sciencecenter.click-agriculture-research", new GuidanceHighlightedObjectVO("researchCenterAgriculture", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP));
            // This is a highlight-only step with null text, gated on "swapPanelOpeningComplete".
            // No biID is passed.
            AddStep(null, new GuidanceHighlightedObjectVO("researchCenterResearchButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), "swapPanelOpeningComplete");
            // The outro keeps the same portrait but moves the avatar to
            // JobsPanelTopPositionOffset.
            AddStep("sciencecenter.outro", null, null, null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.JobsPanelTopPositionOffset, "UITextures/quest_avatar/daedalus"));
        }
    }

    public class General : MiscGuidanceTaskVO
    {
        public General()
        {
            // The longest sequence here, with fifteen steps. The avatar switches between
            // ScreenBottomPositionOffset and JobsPanelTopPositionOffset, and the portrait changes
            // after the intro.
            AddStep("general.intro", null, null, null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/luck"), "intro");
            // The fifth argument, "makeScrollViewMoveToBottom", is initNotificationName. No
            // readyNotificationName is set.
            AddStep(null, new GuidanceHighlightedObjectVO("generalGetFree", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), null, null, "makeScrollViewMoveToBottom", new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.JobsPanelTopPositionOffset, "UITextures/quest_avatar/cassandra"), "get-one-free-general");
            // The back button is highlighted after "generalGatchaOneEffectComplete". The same
            // button id is reused for the rare-general step further down.
            AddStep("general.uncommon-general", new GuidanceHighlightedObjectVO("generalGetFreeBackButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), "generalGatchaOneEffectComplete", null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"), "uncommon-general");
            AddStep(null, new GuidanceHighlightedObjectVO("generalGetTime1", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), "swapPanelOpeningComplete", null, null, null, "buy-one-general");
            AddStep("general.rare-general", new GuidanceHighlightedObjectVO("generalGetFreeBackButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), "generalGatchaOneEffectComplete", null, null, null, "rare-general");
            AddStep(null, new GuidanceHighlightedObjectVO("generalUpgradeTabButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), "swapPanelOpeningComplete", null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.JobsPanelTopPositionOffset, "UITextures/quest_avatar/cassandra"), "upgrade-tab");
            AddStep("general.power-up-fusion", null, null, null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"), "enhance-button-intro");
            AddStep(null, new GuidanceHighlightedObjectVO("generalUpgradeButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), null, null, null, null, "enhance-button");
            AddStep("general.base-general-slot", new GuidanceHighlightedObjectVO("generalUpgradeMainSlot", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), "swapPanelOpeningComplete", null, null, null, "base-general-slot");
            // "generalListItem" is highlighted for both base selection and material selection.
            // Only the biID separates the two steps.
            AddStep(null, new GuidanceHighlightedObjectVO("generalListItem", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), "swapPanelOpeningComplete", null, null, null, "select-base-general-list-item");
            AddStep("general.material-general", new GuidanceHighlightedObjectVO("generalUpgradeSmallSlot", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), "swapPanelOpeningComplete", null, null, null, "material-general");
            AddStep(null, new GuidanceHighlightedObjectVO("generalListItem", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), "swapPanelOpeningComplete", null, null, null, "select-material-general-list-item");
            AddStep(null, new GuidanceHighlightedObjectVO("generalListConfirmButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), null, null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.JobsPanelTopPositionOffset, "UITextures/quest_avatar/cassandra"), "confirm-base-general");
            AddStep(null, new GuidanceHighlightedObjectVO("generalUpgradeConfirmButton", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), "swapPanelOpeningComplete", null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"), "confirm-enhance");
            // The final step waits on "generalDetailDialogOpeningComplete" before showing the
            // outro text.
            AddStep("general.outro", null, "generalDetailDialogOpeningComplete", null, null, null, "outro");
        }
    }

    /// <summary>
    /// Derives from GuidanceTaskVO, not MiscGuidanceTaskVO, so AddStep here is the base method. For
    /// that reason every text key is given in full, starting with "guidance.misc.".
    /// </summary>
    public class DragonFeed : GuidanceTaskVO
    {
        /// <summary>
        /// A public constant with the value "dragonFeed". Nothing in this class reads it.
        /// </summary>
        public const string ID = "dragonFeed";
        public DragonFeed()
        {
            // The eighth argument, "showDragonFeedDragFoodGuide", is finishNotificationName. The
            // seventh, biID, is null.
            AddStep("guidance.misc.dragonfeed.intro", new GuidanceHighlightedObjectVO("feedfoodslot", GuidanceHighlightedObjectVO.HighlightType.TRIGGER, GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP), null, null, null, new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.JobsPanelTopPositionOffset, "UITextures/quest_avatar/cassandra"), null, "showDragonFeedDragFoodGuide");
            // Null text with a FOCUS highlight and no arrow. The third argument is
            // readyNotificationName and the fourth is completeNotificationName.
            AddStep(null, new GuidanceHighlightedObjectVO("feedfoodfirstslot", GuidanceHighlightedObjectVO.HighlightType.FOCUS, GuidanceHighlightedObjectVO.ArrowOrientationSetting.NONE), "dragonfeedshowcomplete", "dragonfeedfteanicomplete");
            AddStep("guidance.misc.dragonfeed.outro");
        }
    }

    public const string GENERAL_TASK_ID = "general";
    public const string GUIDANCE_TASK_ID_PREFIX = "misc_";

    /// <summary>
    /// The getter builds a new dictionary with new task instances on every read. Any state a caller
    /// changes on a returned task is therefore not seen by later reads. Keys use the default string
    /// comparer, so lookups are case-sensitive. A duplicate key in the initializer would throw
    /// ArgumentException at the moment the property is read.
    /// </summary>
    public static IDictionary<string, GuidanceTaskVO> GuidancesMap
    {
        get
        {
            // The keys mix naming styles, such as "showmapview", "dragon_injured_fte" and
            // "startDragonQuestsGuidance". Each must match its trigger string exactly.
            return new Dictionary<string, GuidanceTaskVO>()
            {
                { "showmapview", new GotoMap() },
				{ "openCampaignMap", new CampaignMap () },
                { "show_dragon_armor", new DragonArmor() },
                { "show_dragon_skill", new DragonSkills() },
                { "dragon_injured_fte", new DragonInjured() },
                { "startDragonQuestsGuidance", new DragonQuests() },
                { "startRepairTroopUpgradeBuildingGuidance", new RepairTroopUpgradeBuilding() },
                { "startTroopUpgradeDialogGuidance", new TroopUpgradeDialog() },
                { "startScienceCenterGuidance", new ScienceCenter() }
            };
        }
    }
}
