/*
 * Holds the item type identifiers, item names, grouping arrays and per-dragon number tables that
 * item and dragon code compares against, as public constants and static fields of one class with
 * no methods or instance state. Type identifiers share the "Items::Types::" prefix, while
 * individual item names are bare strings. The per-dragon int arrays hold numbers that fall within
 * the positions of DARGON_SKILLS and DARGON_ACTIONS. Const members may refer to consts declared
 * further down, but the non-const static fields and the dictionary are built once, in textual
 * order, when the class is first used.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemConstants{
	
	/// <summary>
	/// Matching on these identifiers needs the full string, prefix and case included, since C#
	/// string equality is case-sensitive and ordinal.
	/// </summary>
	public const string TYPE_CHEST = "Items::Types::Chest";
	public const string TYPE_DONOTHING = "Items::Types::DoNothing";
	public const string TYPE_DRAGON_TRANSFORM = "Items::Types::DragonTransform";
	public const string TYPE_IDENTITY_ALTERNATOR = "Items::Types::IdentityAlternator";
	public const string TYPE_MASS_NULLIFIER = "Items::Types::MassNullifier";
	public const string TYPE_RESOURCEBOOST = "Items::Types::ResourceBoost";
	public const string TYPE_RESOURCE = "Items::Types::ResourceBundle";
	public const string TYPE_SATETYBOOST = "Items::Types::SafetyBoost";
	public const string TYPE_SPEEDUP = "Items::Types::SpeedUp";
	public const string TYPE_AVA_SPEEDUP = "Items::Types::AvaSpeedUp";
	public const string TYPE_WARP_DEVICE = "Items::Types::WarpDevice";
	public const string TYPE_TROOP_BUNDLE = "Items::Types::TroopBundle";
	public const string TYPE_MYSTERY_BOX = "Items::Types::MysteryBox";
	public const string TYPE_DRAGONFEED_BUNDLE = "Items::Types::DragonFeedBundle";
	/// <summary>
	/// The stored value is "Items::Types::AltarSpeedUp", so string matching sees that value and not
	/// the constant's name; TYPE_BOOST_HALLOWEEN likewise holds "Items::Types::SkinBoost".
	/// </summary>
	public const string TYPE_SANCTUARY_SPEEDUP = "Items::Types::AltarSpeedUp";
	public const string TYPE_UNLOCK_UNIT = "Items::Types::UnlockUnit";
	public const string TYPE_UNLOCK_UNIT_FRAGMENT = "Items::Types::UnlockUnitFragment";
	public const string TYPE_UPGRADE_UNIT_HIT = "Items::Types::UpgradeUnitHit";
	public const string TYPE_UPGRADE_UNIT_LUCK = "Items::Types::UpgradeUnitLuck";
	public const string TYPE_UPGRADE_UNIT = "Items::Types::UpgradeUnit";
	public const string TYPE_GENERAL = "Items::Types::General";
	public const string TYPE_TROOP_TRAIN = "Items::Types::TroopTrain";
	public const string TYPE_BUILD_TRAIN = "Items::Types::BuildTrain";
	public const string TYPE_AVA_BOOST = "Items::Types::AvaBoost";
	public const string TYPE_SOUL = "Items::Types::Soul";
	public const string TYPE_BOOST_HALLOWEEN = "Items::Types::SkinBoost";
	
	
	/// <summary>
	/// Unlike the TYPE_ values above, these item names carry no prefix.
	/// </summary>
	public const string DARK_WARP_DEVICE = "DarkWarpDevice";
	public const string CHARTED_WARP_DEVICE = "ChartedWarpDevice";
	public const string AVA_DARK_WARP_DEVICE = "AvaDarkWarpDevice";
	public const string AVA_CHARTED_WARP_DEVICE = "AvaChartedWarpDevice";
	public const string MASS_NULLIFIER = "MassNullifier";
	public const string TESTRONIUS_POWDER = "TestroniusPowder";
	public const string AVA_TESTRONIUS_POWDER = "AvaTestroniusPowder";
	public const string FORCED_MARCH_DROPS = "ForcedMarchDrops";
	public const string TRANCE_MARCH_DROPS = "TranceMarchDrops";
	public const string BLINK = "Blink";
	public const string HOP = "Hop";
	public const string JUMP = "Jump";
	public const string BOUNCE = "Bounce";
	public const string BORE = "Bore";
	public const string BOLT = "Bolt";
	public const string BLAST = "Blast";
	public const string BLITZ = "Blitz";
	public const string LEAP = "Leap";
	public const string SKIP = "Skip";
	public const string FORTUNAS_CHANCE_TICKET = "FortunasTicket";
	public const string FOUNDERS_CHEST = "FoundersChest";
	public const string EXPANSION_CHEST = "ExpansionChest";
	public const string DOUBLE_TAX_DAY = "DoubleTaxDayDeclaration";
	public const string DOUBLE_TAX_WEEK = "DoubleTaxWeekDeclaration";
	public const string HARVEST_NANOS_DAY = "AtlagenHarvestNanosDay";
	public const string HARVEST_NANOS_WEEK = "AtlagenHarvestNanosWeek";
	public const string FOREST_NANOS_DAY = "DryadForestNanosDay";
	public const string FOREST_NANOS_WEEK = "DryadForestNanosWeek";
	public const string STONE_NANOS_DAY = "OreadStoneNanosDay";
	public const string STONE_NANOS_WEEK = "OreadStoneNanosWeek";
	public const string METAL_NANOS_DAY = "EpeoradMetalsNanosDay";
	public const string METAL_NANOS_WEEK = "EpeoradMetalsNanosWeek";
	public const string NANO_COLLECTOR_DAY = "NanoCollectorDay";
	public const string NANO_COLLECTOR_WEEK = "NanoCollectorWeek";
	/// <summary>
	/// This value is lower-case with an underscore, unlike its neighbours, so it must be matched
	/// exactly as written.
	/// </summary>
	public const string RUBY_ITEM = "ruby_item";
	public const string ARENA_CHANCE = "ArenaChance";
	public const string DRAGON_ARENA_CHANCE = "DragonArenaChance";
	public const string COMPLETION_GRANT = "CompletionGrant";
	public const string OBSIDIAN = "Obsidian";
	public const string WATER_DRAGON_EGG = "WaterDragonEgg";
	public const string STONE_DRAGON_EGG = "StoneDragonEgg";
	public const string FIRE_DRAGON_EGG = "FireDragonEgg";
	public const string WIND_DRAGON_EGG = "WindDragonEgg";
	public const string OUTPOST_WARP = "OutpostWarp";
	public const string CEASE_FIRE_TREATY = "CeaseFireTreaty";
	public const string BEGINNER_CHEST_ONE = "BeginnerChestOne";
	public const string BEGINNER_CHEST_TWO = "BeginnerChestTwo";
	public const string BEGINNER_CHEST_THREE = "BeginnerChestThree";
	public const string CURSE_DEFENSE_REDUCE = "ReduceDefenseDay";
	public const string CURSE_MARCH_FORBID_FOUR_HOURS = "MarchForbidFourHour";
	public const string BREAK_CURSE = "BreakCurse";
	public const string ANTI_CURSE_WEEK = "AntiCurseWeek";
	public const string DRAGON_HEARTS = "DragonHearts";
	public const string GLOWING_SHEILDS = "GlowingShields";
	public const string ATTACK_BUFF = "100AttackBuff";
	/// <summary>
	/// The value is AQUA_TROOP_RESPIRATOR's value with "Stack" appended;
	/// STONE_TROOP_ITEM_STACK_PREFIX follows the same pattern with STONE_TROOP_ITEM.
	/// </summary>
	public const string AQUA_TROOP_RESPIRATOR_STACK_PREFIX = "AquaTroopRespiratorStack";
	public const string STONE_TROOP_ITEM_STACK_PREFIX = "StoneTroopItemStack";
	/// <summary>
	/// This is a static field rather than a const, so the array is created once at class
	/// initialization and shared by every reader, and its elements can be changed at run time.
	/// CRIMSON_BULL and PURPLE_BONES are consts declared further down, which C# allows because
	/// const values are fixed at compile time.
	/// </summary>
	public static string[] ATTACK_BOOSTS = {	DRAGON_HEARTS,
											GLOWING_SHEILDS,
											CRIMSON_BULL,
											PURPLE_BONES,
										};
	/// <summary>
	/// The two entries repeat the first two of ATTACK_BOOSTS and leave out CRIMSON_BULL and
	/// PURPLE_BONES.
	/// </summary>
	public static string[] REINFORCE_BOOSTS = {	DRAGON_HEARTS,
											GLOWING_SHEILDS,
										};
	
	
	
	//boxes	
	public const string GREAT_DRAGON_CHEST = "GreatDragonChest";
	public const string GREAT_DRAGON_ARMOR_CHEST = "GreatDragonArmorChest";
	public const string WATER_DRAGON_CHEST = "WaterDragonChest";
	public const string WATER_DRAGON_ARMOR_CHEST = "WaterDragonArmorChest";
	public const string STONE_DRAGON_CHEST = "StoneDragonChest";
	public const string STONE_DRAGON_ARMOR_CHEST = "StoneDragonArmorChest";
	public const string FIRE_DRAGON_CHEST = "FireDragonChest";
	public const string FIRE_DRAGON_ARMOR_CHEST = "FireDragonArmorChest";
	public const string WIND_DRAGON_CHEST = "WindDragonChest";
	public const string WIND_DRAGON_ARMOR_CHEST = "WindDragonArmorChest";
	public const string STONE_DRAGON_ARK = "StoneDragonArk";
	public const string ENERGY_BOX = "EnergyBox";
	public const string AQUA_TROOP_RESPIRATOR = "AquaTroopRespirator";
	public const string STONE_TROOP_ITEM = "StoneTroopItem";
	
	
	//renames
	public const string DRAGON_RENAME = "DragonRename";
	
	//armors
	public const string DRAGON_CLAW_GUARDS = "ClawGuards";
	public const string DRAGON_TAIL_GUARDS = "TailGuard";
	public const string DRAGON_BODY_ARMOR = "BodyArmor";
	public const string DRAGON_HELMET = "Helmet";

	//fragment
	public const string WATER_DRAGON_FRAGMENT = "WaterDragonFragment";

	/// <summary>
	/// Four armor names, in the order claw guards, tail guard, body armor, helmet.
	/// </summary>
	public static string[] DARGON_ARMORS = { 	DRAGON_CLAW_GUARDS,
										DRAGON_TAIL_GUARDS,
										DRAGON_BODY_ARMOR,
										DRAGON_HELMET
									};
	
	//renames
	
	public const string GENERAL_RENAME = "GeneralRename";
	
	public const string RENAME_ALLIANCE = "AllianceRename";
	/// <summary>
	/// The rename target keys are lower-case, unlike the item names, so they must be matched in
	/// that case.
	/// </summary>
	public const string RENAME_TARGET_PLAYER = "player";
	public const string RENAME_TARGET_CITY = "city";
	public const string RENAME_TARGET_DRAGON = "dragon";
	public const string RENAME_TARGET_ALLIANCE = "alliance";

	//Attack Boosts
	public const string CRIMSON_BULL = "CrimsonBull";
	public const string PURPLE_BONES = "PurpleBones";
	//Skills
	
	public const string DRAGON_TRANSFORM = "DragonTransform";
	public const string NOMADIC_RECRUITS = "NomadicRecruitsDay";
	public const string ARMISTICE_AGREEMENT = "ArmisticeAgreement";
	public const string UNITLIFE_MULTIPLIER125 = "UnitLifeMultiplier125";
	public const string WOUNDEDHEALERDAY = "WoundedHealerDay";

	/// <summary>
	/// Every value is a position inside the 13-entry DARGON_SKILLS array (0 to 12). Positions 0, 1
	/// and 2 hold CRIMSON_BULL, PURPLE_BONES and DRAGON_TRANSFORM, and position 3 holds
	/// NOMADIC_RECRUITS. Each dragon's list below repeats 0, 1 and 2 and differs only in the last
	/// number.
	/// </summary>
	public static int[] GREAT_DRAGON_SKILLS = { 	0,
											1,
											2,
											3
											};
	/// <summary>
	/// Both values are positions inside the 20-entry DARGON_ACTIONS array, where 0 and 1 hold
	/// BREATHE_FIRE and DRAGON_ROAR.
	/// </summary>
	public static int[] GREAT_DRAGON_ACTIONS = {
											0,
											1
											};

	/// <summary>
	/// The last number, 4, is the position of ARMISTICE_AGREEMENT in DARGON_SKILLS.
	/// </summary>
	public static int[] WATER_DRAGON_SKILLS = { 	0,
											1,
											2,
											4
											};
	/// <summary>
	/// Each dragon takes the next pair of positions in DARGON_ACTIONS: here 2 and 3 hold SPIT_WATER
	/// and WATER_DRAGON_ROAR.
	/// </summary>
	public static int[] WATER_DRAGON_ACTIONS = {
											2,
											3
											};

	/// <summary>
	/// The last number, 5, is the position of UNITLIFE_MULTIPLIER125 in DARGON_SKILLS.
	/// </summary>
	public static int[] NIGHTSHADE_DRAGON_SKILLS = { 	0,
												1,
												2,
												5
											};
	/// <summary>
	/// Positions 4 and 5 in DARGON_ACTIONS hold RELEASE_STORM and NIGHTSHADE_DRAGON_ROAR.
	/// </summary>
	public static int[] NIGHTSHADE_DRAGON_ACTIONS = {
											4,
											5
											};
	
	public static int[] EARTH_DRAGON_SKILLS = { 	0,
											1,
											2,
											6
											};
	public static int[] EARTH_DRAGON_ACTIONS = {
											6,
											7
											};

	public static int[] FIRE_DRAGON_SKILLS = { 	0,
											1,
											2,
											7
											};
	public static int[] FIRE_DRAGON_ACTIONS = {
											8,
											9
											};

	public static int[] TOXIC_DRAGON_SKILLS = { 	0,
											1,
											2,
											8
											};
	public static int[] TOXIC_DRAGON_ACTIONS = {
											10,
											11
											};

	public static int[] FROST_DRAGON_SKILLS = { 	0,
											1,
											2,
											9
											};
	public static int[] FROST_DRAGON_ACTIONS = {
											12,
											13
											};

	public static int[] BLACK_DRAGON_SKILLS = { 	0,
											1,
											2,
											10
											};
	public static int[] BLACK_DRAGON_ACTIONS = {
											14,
											15
											};
	
	public static int[] SILVER_DRAGON_SKILLS = { 	0,
											1,
											2,
											11
											};
	public static int[] SILVER_DRAGON_ACTIONS = {
											16,
											17
											};

	/// <summary>
	/// The last number, 12, is the final position in DARGON_SKILLS and holds Eternal_Combustion.
	/// </summary>
	public static int[] VOID_DRAGON_SKILLS = { 	0,
											1,
											2,
											12
											};
	/// <summary>
	/// Positions 18 and 19, the last two in DARGON_ACTIONS, hold Cosmic_Cyclone and
	/// VOID_DRAGON_ROAR.
	/// </summary>
	public static int[] VOID_DRAGON_ACTIONS = {
											18,
											19
											};

	/// <summary>
	/// The per-dragon skill numbers above line up with positions in this array, so inserting or
	/// reordering an entry would move the names those numbers line up with. HOLY_FIRE and the
	/// entries after it are consts declared further down, which is allowed for consts.
	/// </summary>
	public static string[] DARGON_SKILLS = {	                        CRIMSON_BULL,
																PURPLE_BONES,
																DRAGON_TRANSFORM,
																NOMADIC_RECRUITS,
																ARMISTICE_AGREEMENT,
																UNITLIFE_MULTIPLIER125,
																WOUNDEDHEALERDAY,
																HOLY_FIRE,
																TOXIC_SKIN,
																ICE_SKIN,
																BLACK_SKIN,
																GALVANIZE,
																Eternal_Combustion
																};
	

public const string HOLY_FIRE = "HolyFire";
public const string TOXIC_SKIN = "ToxicSkin";
public const string ICE_SKIN = "IceSkin";
/// <summary>
/// The stored value is "DragonCharge", which differs from the constant's name, and string
/// comparisons see only the value.
/// </summary>
public const string BLACK_SKIN = "DragonCharge";
public const string GALVANIZE = "Galvanize";
public const string Eternal_Combustion = "EternalCombustion";


	//general_gachas
	
	public const string GENERAL_GACHA_OPS = "GeneralGachaOps";
	public const string GENERAL_GACHA_JAK = "GeneralGachaJak";
	public const string GENERAL_GACHA_ITEM = "GeneralGachaItem";
	public const string GENERAL_GACHA_FREE = "GeneralGachaFree";
	public const string UNLOCK_GENERAL_SLOT = "UnlockGeneral";
	
	public const string DRAGON_SKILL_UPGRADE = "DragonSkillUpgrade";

/// <summary>
/// The entries come in pairs, one per dragon and in the same dragon order as the *_DRAGON_ACTIONS
/// arrays, so the numbers 0 to 19 in those arrays line up with positions here. Reordering this list
/// would change which names those numbers line up with.
/// </summary>
public static string[] DARGON_ACTIONS = {	BREATHE_FIRE,
										DRAGON_ROAR,
										SPIT_WATER,
										WATER_DRAGON_ROAR,
										RELEASE_STORM,
										NIGHTSHADE_DRAGON_ROAR,
										FALLING_ROCK,
										EARTH_DRAGON_ROAR,
										BREATHE_FIRE_PRO,
										FIRE_DRAGON_ROAR,
										SPRAY_POISON,
										TOXIC_DRAGON_ROAR,
										SPRAY_FROST,
										FROST_DRAGON_ROAR,
										SPRAY_BLACK,
										BLACK_DRAGON_ROAR,
										SPIT_LIGHTENING,
										SILVER_DRAGON_ROAR,
                                        Cosmic_Cyclone,
										VOID_DRAGON_ROAR
									 };

	public const string DRAGON_ROAR = "DragonRoar";
	public const string BREATHE_FIRE = "BreatheFire";
	public const string WATER_DRAGON_ROAR = "WaterDragonRoar";
	public const string SPIT_WATER = "SpitWater";
	public const string NIGHTSHADE_DRAGON_ROAR = "NightshadeDragonRoar";
	public const string RELEASE_STORM = "ReleaseStorm";
	public const string EARTH_DRAGON_ROAR = "EarthDragonRoar";
	public const string FALLING_ROCK = "FallingRock";
	public const string FIRE_DRAGON_ROAR = "FireDragonRoar";
	public const string BREATHE_FIRE_PRO = "BreatheFirePro";
	public const string TOXIC_DRAGON_ROAR = "ToxicDragonRoar";
	public const string SPRAY_POISON = "SprayPoison";
	public const string FROST_DRAGON_ROAR = "FrostDragonRoar";
	public const string SPRAY_FROST = "SprayFrost";
	/// <summary>
	/// BLACK_DRAGON_ROAR holds "DarkDragonRoar" and SPRAY_BLACK holds "SprayFog", so these values
	/// differ from the constant names.
	/// </summary>
	public const string BLACK_DRAGON_ROAR = "DarkDragonRoar";
	public const string SPRAY_BLACK = "SprayFog";
	public const string SILVER_DRAGON_ROAR = "SilverDragonRoar";
	public const string SPIT_LIGHTENING = "Lightening";
	public const string VOID_DRAGON_ROAR = "VoidDragonRoar";
    public const string Cosmic_Cyclone = "CosmicCyclone";

	/// <summary>
	/// These are plain static fields, not const or readonly. DRAGON_SLOT_UNLOCK reads their values
	/// while the class initializes, and static initializers run in textual order, so these must
	/// stay above it or the dictionary would store null. Assigning a new value to one of these
	/// later does not change the dictionary.
	/// </summary>
	public static string NIGHTSHADE_SLOT_UNLOCK = "NightshadeFieldKey";
	public static string EARTH_SLOT_UNLOCK = "EarthFieldKey";
	public static string FIRE_SLOT_UNLOCK = "FireFieldKey";
	/// <summary>
	/// The dictionary maps exactly three dragon names to their key item names, using the default
	/// case-sensitive comparer. Reading any other name with the indexer throws
	/// KeyNotFoundException, so TryGetValue or ContainsKey is needed when the name may be absent.
	/// </summary>
	public static Dictionary<string, string> DRAGON_SLOT_UNLOCK = 
		new Dictionary<string, string> {{"NightshadeDragon", NIGHTSHADE_SLOT_UNLOCK},
										{"EarthDragon", EARTH_SLOT_UNLOCK},
										{"FireDragon", FIRE_SLOT_UNLOCK}};

}
