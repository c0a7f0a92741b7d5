/*
 * String identifiers for the nine resource types and their groups. RESOURCE_LIST holds the five
 * base entries followed by the four dragon entries, and DRAGON_RESOUCES maps each dragon resource
 * to a name string. The arrays are not readonly, so their contents can change at run time.
 */
using System.Collections.Generic;

/**
 * Constants for the basic resource types in the game.
 */
public class ResourceType
{
	public const string FOOD = "food";
	public const string WOOD = "wood";
	public const string STONE = "stone";
	public const string ORE = "ore";
	public const string GOLD = "gold";
	public const string WATER = "water";
	public const string	NIGHTSHADE 	= "nightshade";
	public const string	EARTH 		= "earth";
	public const string	FIRE 		= "fire";

	public static string[] RESOURCE_LIST = 
	{
		FOOD, WOOD, STONE, ORE, GOLD, WATER, NIGHTSHADE, EARTH, FIRE
	};
	public static string[] RESOURCE_BASE_LIST = 
	{
		FOOD, WOOD, STONE, ORE, GOLD
	};
	public static string[] RESOURCE_DRAGON = 
	{
		WATER, NIGHTSHADE, EARTH, FIRE
	};
	public static readonly Dictionary<string, string> DRAGON_RESOUCES = new Dictionary<string, string>
	{
		{WATER, "WaterDragon"},
		{NIGHTSHADE, "NightshadeDragon"},
		{EARTH, "EarthDragon"},
		{FIRE, "FireDragon"}
	};
}
