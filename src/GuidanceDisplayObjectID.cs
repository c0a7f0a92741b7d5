/// <summary>
/// Holds a fixed set of string keys as public constants, with no fields, state or methods. Code
/// elsewhere can refer to a key by the constant's name instead of repeating the string literal.
/// </summary>
public class GuidanceDisplayObjectID
{
	/// <summary>
	/// Each value is a const, so the C# compiler copies the string into every caller at build time.
	/// Changing a value therefore needs callers in other assemblies rebuilt. String equality with
	/// == is ordinal and case-sensitive, so the exact spelling and casing of each value matters.
	/// </summary>
	public const string CITY_EMPTY_SLOT = "cityEmptySlot";
	public const string CITY_RESEARCH_CENTER = "cityResearchCenter";
	public const string BUILDINGS_LIST_HOME_ITEM = "buildingsListHomeItem";
	public const string BUILDING_DETAILS_CONSTRUCT_BUTTON = "buildingDetailsConstructButton";
	public const string RESEARCH_CENTER_RESEARCHES_TAB = "researchCenterResearchesTab";
	public const string RESEARCH_CENTER_AGRICULTURE = "researchCenterAgriculture";
	public const string RESEARCH_CENTER_RESEARCH_BUTTON = "researchCenterResearchButton";
	public const string JOB_PROGRESS = "jobProgress";
	public const string QUESTS_BUTTON = "questsButton";
	public const string CLAIM_RECOMMENDED_QUEST_BUTTON = "claimRecommendedQuestButton";
	public const string QUESTS_PANEL_CLOSE_BUTTON = "questsPanelCloseButton";
	public const string QUESTS_DETAIL_SUBDESC = "questsDetailSubdesc";
	public const string FIELD_BUTTON = "fieldButton";
	public const string FIELD_EMPTY_SLOT = "fieldEmptySlot";
	public const string FIELD_CITY_BUTTON = "fieldCityButton";
	public const string BUILDINGS_LIST_FARM_ITEM = "buildingsListFarmItem";
	public const string CHEST_DETAILS_USE_BUTTON = "chestDetailsUseButton";
	public const string DRAGON_KEEP_BUILDING = "dragonKeepBuilding";
	/// <summary>
	/// The value is all lowercase, unlike the constant's name and most neighbouring values, so a
	/// case-sensitive match needs exactly "dragonkeepsummonbutton".
	/// </summary>
	public const string DRAGON_KEEP_SUMMON_BUTTON = "dragonkeepsummonbutton";
	public const string DRAGON_KEEP_CONSTRUCT_BUTTON = "dragonKeepConstructButton";
	public const string RESOURCES_BUTTON = "resourcesButton";
	/// <summary>
	/// The value keeps an underscore and a lowercase "tableview", so it cannot be derived from the
	/// constant's name by a simple casing rule.
	/// </summary>
	public const string DRAGON_QUESTS_TABLEVIEW = "dragonQuests_tableview";
	public const string DRAGON_QUESTS_START_BUTTON = "dragonQuestsStartButton";
	public const string DRAGON_QUESTS_TRAIN_BUTTON = "dragonQuestsTrainButton";
	public const string TROOP_UPGRADE_BUILDING = "troopUpgradeBuilding";
	public const string TROOP_UPGRADE_REPAIR_BUILDING_BUTTON = "troopUpgradeRepairBuildingButton";
	public const string TROOP_UPGRADE_TROOP_LIST_ITEM = "troopUpgradeTroopListItem";
	public const string TROOP_UPGRADE_UNLOCK_BUTTON = "troopUpgradeUnlockButton";
	public const string TROOP_UPGRADE_UPGRADE_BUTTON = "troopUpgradeUpgradeButton";
	public const string CITY_ALLIANCE_BUILDING = "cityAllianceBuilding";
	public const string CITY_SECOND_EMPTY_SLOT = "citySecondEmptySlot";
	public const string GENERAL_GET_FREE = "generalGetFree";
	public const string GENERAL_GET_FREE_BACK_BUTTON = "generalGetFreeBackButton";
	public const string GENERAL_GET_TIME_1 = "generalGetTime1";
	public const string GENERAL_UPGRADE_TAB_BUTTON = "generalUpgradeTabButton";
	public const string GENERAL_UPGRADE_BUTTON = "generalUpgradeButton";
	public const string GENERAL_UPGRADE_MAIN_SLOT = "generalUpgradeMainSlot";
	public const string GENERAL_UPGRADE_SMALL_SLOT = "generalUpgradeSmallSlot";
	public const string GENERAL_LIST_ITEM = "generalListItem";
	public const string GENERAL_LIST_CONFIRM_BUTTON = "generalListConfirmButton";
	public const string GENERAL_UPGRADE_CONFIRM_BUTTON = "generalUpgradeConfirmButton";
	/// <summary>
	/// Both feed values are all lowercase. Neither value is a prefix of the other, because "first"
	/// sits inside the longer one ("feedfoodslot" against "feedfoodfirstslot").
	/// </summary>
	public const string FEED_FOOD_SLOT = "feedfoodslot";
	public const string FEED_FOOD_FIRST_SLOT = "feedfoodfirstslot";
	
	/// <summary>
	/// The value is all lowercase, like the feed keys above, and does not follow the camelCase form
	/// of most other values.
	/// </summary>
	public const string FTE_TASK_QUEST_A = "ftetaskquesta";
}
