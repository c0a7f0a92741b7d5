/*
 * Data holders for the grotto feature. They hold the Status enum that GrottoProxy starts at
 * UNKNOWN, item key constants and four fixed relic colours. They also hold the nested classes that
 * GrottoProxy fills from server replies (own exploration, relic lists, ally explorations, claim
 * rewards) and the request passed when opening the grotto dialog.
 */
using System.Collections.Generic;

using UnityEngine;

public class GrottoVO
{
	public enum Status
	{
		READY,
		RUNNING,
		FINISHED,
		UNKNOWN
	}

	public const string SOUL_PIECE = "soulpiece";

	public const string SOUL_PIECE_THUMB = "soulpiece_thumb";

	/// <summary>
	/// Same key that GrottoProxy uses for the player's ticket quantity.
	/// </summary>
	public const string RELIC_TICKET = "RelicTicket";

	public const string RELIC_TICKET_THUMB = "relicticket_thumb";

	public static Color Relic_0_Color = new Color(0.34117648f, 0.92941177f, 0.7294118f, 1f);

	public static Color Relic_1_Color = new Color(0.3137255f, 0.89411765f, 1f, 1f);

	public static Color Relic_2_Color = new Color(0.99f, 0.5568628f, 1f, 1f);

	public static Color Relic_3_Color = new Color(1f, 0.9137255f, 0.52156866f, 1f);

	public class MyExplor
	{
		public uint relic;

		public long runAt;

		public bool shared;

		public List<string> allyList;
	}

	public class RelicList
	{
		public List<uint> unExporedlist;

		public List<uint> exportedList;

		public uint freeTimes;
	}

	public class AllyExplore
	{
		public uint relic;

		public long runAt;

		public long allyId;

		public string allyName;

		public uint helperCount;

		public bool helped;
	}

	public class ClaimReward
	{
		public uint soulpieceQuantity;

		public string bonusItem;
	}

	public class GrottoRequestVO
	{
		public BuildingVO building;

		public int index;
	}
}
