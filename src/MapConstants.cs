/*
 * Shared world-map values: a fixed 750 by 750 map size, a 60 by 60 AvA grid, two ten-entry might
 * lists, tile and boost name strings, and a flat integer table for the AvA map. Static fields are
 * set in declaration order when the class is first used, and several lists and arrays are mutable.
 */
using System.Collections.Generic;

public class MapConstants
{
	public const int   ROWS = 750;
	public const  int COLS = 750;
	public static int AVA_ROWS = 60;
	/// <summary>
	/// Static initializers run in textual order, so AVA_ROWS must stay above this line. Moved below
	/// it, AVA_COLS would read 0.
	/// </summary>
	public static int AVA_COLS = AVA_ROWS;
	/// <summary>
	/// Computed once at class initialization as 60 * 60 = 3600. Later changes to AVA_ROWS or
	/// AVA_COLS do not update it.
	/// </summary>
	public static int AVA_TILES = AVA_ROWS * AVA_COLS;
	/// <summary>
	/// Members take the default underlying values 0 to 7 in the order listed, so reordering them
	/// changes their numbers.
	/// </summary>
	public enum AVA_TYPE { GREAT_WONDER, WONDER, ATTACK, DEFENSE, LIFE, SPEED, CAMP, PLAIN }
	public static List<long> WILD_LEVEL_MIGHT = new List<long>()
	{
		70,
		250,
		300,
		500,
		1200,
		3000,
		3000,
		5000,
		5000,
		5000
	};
	public static List<long> ANTHROPUS_LEVEL_MIGHT = new List<long>()
	{
		500,
		1000,
		2000,
		9000,
		10000,
		20000,
		40000,
		40000,
		40000,
		80000
	};
	/// <summary>
	/// Writable copies of the fixed size. Both start at 750 and, unlike ROWS and COLS, can be
	/// reassigned.
	/// </summary>
	public static int CURRENT_MAP_COLS = ROWS;
	public static int CURRENT_MAP_ROWS = COLS;
	
	public const string GRASSLAND = "Grassland";
	public const string LAKE = "Lake";
	public const string FOREST = "Forest";
	public const string MOUNTAIN = "Mountain";
	public const string CITY = "City";
	public const string HILL = "Hill";
	public const string BOG = "Bog";
	public const string PLAIN = "Plain";
	public const string OUTPOST = "Outpost";
	public const string ANTHROPUSCAMP = "AnthropusCamp";
	/// <summary>
	/// Entries 1 and 2 repeat the values of BOOSTS_SKIN_CHRIST and BOOSTS_HALLOWEEN as literals, so
	/// editing those constants does not change this array.
	/// </summary>
	public static readonly string[] Buff_BOOSTS_SKIN = new string[]
	{
		"",
		"christ",
		"thanksgivingday",
		"festival1",
		"festival2"
	};
	/// <summary>
	/// BOOSTS_HALLOWEEN is declared further down, but as a const it is fixed at compile time, so
	/// this entry is thanksgivingday whatever the field order.
	/// </summary>
	public static readonly string[] BuffActivities = new string[]
	{
		BOOSTS_HALLOWEEN,
		"festival1",
		"festival2"
	};
	public static readonly string[] BuffTargets = new string[3]
	{
		"attack",
		"life",
		"defense"
	};
	public const string FOG = "Fog";
	public const string RESERVED = "Reserved";
	public const string WILDBOSS = "WildBossSnowman";
	public const string WILDBOSSCASTAL = "WildBossCastle";
	public const string ALLIANCEBASE = "AllianceBase";
	public const string WORLDBOSS = "WorldBoss";
	public const string AVA_GREAT_WONDER = "GreatWonder";
	public const string AVA_WONDER = "Wonder";
	public const string AVA_ATTACK = "AttackTile";
	public const string AVA_DEFENSE = "DefenseTile";
	public const string AVA_LIFE = "LifeTile";
	public const string AVA_SPEED = "SpeedTile";
	public const string AVA_CAMP = "Camp";
	public const string AVA_PLAIN = "Plain";
	public const string BOOSTS_EMPTY = "";
	public const string BOOSTS_SAFETY = "safety";
	public const string BOOSTS_CHRIST = "christ";
	public const string BOOSTS_ALL = "all";
	public const string BOOSTS_HALLOWEEN = "thanksgivingday";
	public const string BOOSTS_SKIN_EMPTY = "";
	public const string BOOSTS_SKIN_CHRIST = "christ";
	/// <summary>
	/// Flat, non-readonly int array. Inserting or removing a value shifts the index of every value
	/// after it.
	/// </summary>
	public static int[] AVA_MAP_DATA = new int[]
	{
		0,
		1,
		30,
		30,
		1,
		1,
		33,
		33,
		1,
		1,
		36,
		36,
		1,
		1,
		39,
		39,
		1,
		1,
		42,
		42,
		4,
		1,
		36,
		41,
		4,
		1,
		41,
		36,
		2,
		1,
		32,
		38,
		2,
		1,
		38,
		32,
		5,
		1,
		32,
		42,
		5,
		1,
		42,
		32,
		3,
		1,
		35,
		32,
		3,
		1,
		32,
		35,
		4,
		1,
		34,
		39,
		4,
		1,
		39,
		34,
		2,
		1,
		37,
		45,
		2,
		1,
		45,
		37,
		5,
		1,
		40,
		47,
		5,
		1,
		47,
		40,
		3,
		1,
		32,
		46,
		3,
		1,
		46,
		32,
		1,
		1,
		33,
		25,
		1,
		1,
		36,
		22,
		1,
		1,
		39,
		19,
		1,
		1,
		42,
		16,
		4,
		1,
		36,
		17,
		4,
		1,
		41,
		22,
		2,
		1,
		32,
		20,
		2,
		1,
		38,
		26,
		5,
		1,
		32,
		16,
		5,
		1,
		42,
		26,
		3,
		1,
		35,
		26,
		3,
		1,
		32,
		23,
		4,
		1,
		34,
		19,
		4,
		1,
		39,
		24,
		2,
		1,
		37,
		13,
		2,
		1,
		45,
		21,
		5,
		1,
		40,
		11,
		5,
		1,
		47,
		18,
		3,
		1,
		32,
		12,
		3,
		1,
		46,
		26,
		1,
		1,
		25,
		33,
		1,
		1,
		22,
		36,
		1,
		1,
		19,
		39,
		1,
		1,
		16,
		42,
		4,
		1,
		22,
		41,
		4,
		1,
		17,
		36,
		2,
		1,
		26,
		38,
		2,
		1,
		20,
		32,
		5,
		1,
		26,
		42,
		5,
		1,
		16,
		32,
		3,
		1,
		23,
		32,
		3,
		1,
		26,
		35,
		4,
		1,
		24,
		39,
		4,
		1,
		19,
		34,
		2,
		1,
		21,
		45,
		2,
		1,
		13,
		37,
		5,
		1,
		18,
		47,
		5,
		1,
		11,
		40,
		3,
		1,
		26,
		46,
		3,
		1,
		12,
		32,
		1,
		1,
		25,
		25,
		1,
		1,
		22,
		22,
		1,
		1,
		19,
		19,
		1,
		1,
		16,
		16,
		4,
		1,
		22,
		17,
		4,
		1,
		17,
		22,
		2,
		1,
		26,
		20,
		2,
		1,
		20,
		26,
		5,
		1,
		26,
		16,
		5,
		1,
		16,
		26,
		3,
		1,
		23,
		26,
		3,
		1,
		26,
		23,
		4,
		1,
		24,
		19,
		4,
		1,
		19,
		24,
		2,
		1,
		21,
		13,
		2,
		1,
		13,
		21,
		5,
		1,
		18,
		11,
		5,
		1,
		11,
		18,
		3,
		1,
		26,
		12,
		3,
		1,
		12,
		26
	};
}
