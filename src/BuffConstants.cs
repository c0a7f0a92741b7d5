/*
 * String keys for buffs: training queue kinds, buff types sent by the server, city resource buffs
 * and dragon affinities, plus the sprite names shown when a buff is or isn't active.
 */
using System.Collections.Generic;

public class BuffConstants
{
    public const int TROOP_JOB_COUNT = 2;    //Trainning type count.
	
    public const string NO_BUFF_IMG = "button_userinfo_normal";
    public const string HAVE_BUFF_IMG = "button_userinfo_buff";

    public const string TROOP_TRAINING = "troop_train";
    public const string BUILD_TRAINING = "build_queue";

    //Buff type form server.
    public const string ATTACK = "attack";
    public const string DEFENSE = "defense";
	
    public const string DRAGON_ATTACK = "dragon_attack";
    public const string DRAGON_DEFENSE = "dragon_defense";
    public const string WATER_DRAGON_ATTACK = "water_dragon_attack";
    public const string WATER_DRAGON_DEFENSE = "water_dragon_defense";
    public const string ALL_TROOPS_DEFENSE = "all_troops_defense";
    public const string ALL_DRAGON_DEFENSE = "all_dragon_defense";
    public const string ALL_TROOPS_MELEE = "all_troops_melee";
    public const string ALL_TROOPS_ADV_ATTACK = "all_troops_adv_attack";
	
    //city
    public const string SAFETY = "safety";
    public const string FOOD = "food";
    public const string WOOD = "wood";
    public const string ORE = "ore";
    public const string STONE = "stone";
    public const string GOLD = "gold";
    /// <summary>
    /// The key behind RECRUIT is "population", not a recruit-named string.
    /// </summary>
    public const string RECRUIT = "population";
    public const string DRAGON_SKIN = "_skin_";
	public const string LIFE_MULTIPLIER = "life_multiplier";
	public const string HOSPITALCAP = "hospitalcap";
	
	//dragon affinity
	public const string WATER = "water";
	public const string NIGHTSHADE = "nightshade";
	public const string EARTH = "earth";
	public const string FIRE = "fire";
	public const string RANGE_ATTACK = "ranged_attack";
	
	public const string LOAD = "load";
	
	
	/// <summary>
	/// Maps four affinity keys to dragon names. RANGE_ATTACK and LOAD are not keys here, so reading
	/// them with the indexer throws KeyNotFoundException; use TryGetValue or ContainsKey.
	/// </summary>
	public static readonly Dictionary<string, string> DRAGON_BUFFS = new Dictionary<string, string>()
	{
		{WATER, "WaterDragon"},
		{NIGHTSHADE, "NightshadeDragon"},
		{EARTH, "EarthDragon"},
		{FIRE, "FireDragon"},
	};
}
