/*
 * Holds march-related string keys as static readonly fields of a class with no methods. The values
 * are read at run time rather than compiled into callers as consts are.
 */
using UnityEngine;

public class MarchType
{
	public static readonly string MARCH = "march";

	public static readonly string ATTACK = "attack";
	public static readonly string ATTACK_WILDBOSS = "AttackWildBossMarch";
	public static readonly string SPY_WILDBOSS = "SpyWildBossMarch";

	public static readonly string REINFORCE = "reinforce";
	public static readonly string SPY = "spy";
	
	public static readonly string TRANSPORT = "transport";

    public static readonly string PVP = "pvp";
	public static readonly string TROOP_SAVING = "troopsaving";
	public static readonly string TROOP_UPDATING = "troopupdating";
	public static readonly string WALL_DEFENSE = "wallDefense";
	/// <summary>
	/// The PascalCase values ending in "March" differ from the lower-case ones above, and C# string
	/// equality is case-sensitive, so "attack" never equals "AttackMarch".
	/// </summary>
	public static readonly string ATTACK_MARCH = "AttackMarch";
	public static readonly string SPY_MARCH = "SpyMarch";
	public static readonly string TRANSPORT_MARCH = "TransportMarch";

	public static readonly string RETREATING = "retreating";
	public static readonly string MARCHING = "marching";
	public static readonly string ATTACK_CAMPAIGN = "AttackCampaignMarch";
	public static readonly string SPY_CAMPAIGN = "SpyCampaignMarch";
}
