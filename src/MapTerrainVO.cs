/*
 * Holds one map tile's position, type, level, life, occupant and boosts, and works out how the
 * tile relates to the current player. The constructors and Parse fill position, type, level and
 * boosts, and they also refresh the static currentPlayer that every instance reads. Clear resets
 * the occupant fields. The ownership, alliance and friend-or-foe checks build on IsOccupied and
 * the two virtual id methods, and FlagName maps their results to a flag name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Newtonsoft.Json;


public class MapTerrainVO
{
	public string type = string.Empty;
	public string newBoosts;
	public bool bsafty;
	public string skin;
	public int allianceId;
	public int playerId;
	public NewMapResponse.PlayerInfo playerInfo;
	public NewMapResponse.AllianceInfo allianceInfo;
	public NewMapResponse.AllianceBaseInfo allianceBaseInfo;
	public int x;
	public int y;
	public int id;
	public float screenX;
	public float screenY;
	public int level;
	public float life;
	public float maximumLife;
	public string playerName = string.Empty;
	public string cityName = string.Empty;
	public string campainDes = string.Empty;
	public string outpostType = string.Empty;
	public Dictionary<string, int> boosts;

	/// <summary>
	/// Static, so it is shared by every instance and replaced each time any instance is constructed
	/// or parsed.
	/// </summary>
	public static PlayerVO currentPlayer;
	
	public MapTerrainVO()
	{
		currentPlayer = PlayerProxy.Instance.PlayerVO;
	}

	public MapTerrainVO(int _x, int _y, string _type, int _level = 0, Dictionary<string, int> boosts = null)
	{
		x = _x;
		y = _y;
		type = _type;
		level = _level;
		this.boosts = boosts;
		currentPlayer = PlayerProxy.Instance.PlayerVO;
	}

	public void Parse(int _x, int _y, string _type, int _level = 0, Dictionary<string, int> boosts = null)
	{
		x = _x;
		y = _y;
		type = _type;
		level = _level;
		this.boosts = boosts;
		currentPlayer = PlayerProxy.Instance.PlayerVO;
	}

	/// <summary>
	/// Resets only occupant-related fields; position, type, level and life keep their values.
	/// </summary>
	public void Clear()
	{
		playerId = 0;
		allianceId = 0;
		skin = string.Empty;
		bsafty = false;
		playerName = string.Empty;
		cityName = string.Empty;
		boosts = null;
		outpostType = string.Empty;
	}

	public bool IsDamaged
	{
		get {
			return this.life < this.maximumLife;
		}
	}

	/// <summary>
	/// Virtual so a subclass can supply the player ids without reading currentPlayer. With no
	/// current player yet it is 0, which no occupied tile's player has.
	/// </summary>
	protected virtual int PlayerIdFactoryMethod()
	{
		return currentPlayer != null ? currentPlayer.id : 0;
	}

	protected virtual int PlayerAllianceIdFactoryMethod()
	{
		return currentPlayer.alliance.id;
	}

	public virtual string FlagName()
	{
		var bIsFriendToPlayer = true;

		// Own non-city tiles get the occupied flag, while own cities fall through to the checks
		// below.
		if (this.IsOccupiedByPlayer && this.type != "City")
		{
			return "map_flag_occupied";
		}

		// Comparing the nullable result with true matches only a known friend; an unknown (null)
		// result does not match.
		if (this.IsAlliedToPlayer || this.IsFriendToPlayer == bIsFriendToPlayer)
		{
			return "map_flag_friend";
		}

		// Enemy only when the result is a known false; a null result returns no flag.
		if (!this.IsFriendToPlayer.GetValueOrDefault() && this.IsFriendToPlayer.HasValue)
		{
			return "map_flag_enemy";
		}

		return null;
	}

	public bool IsOccupied
	{
		get {
			return playerId != 0;
		}
	}

	public bool IsOccupiedByPlayer
	{
		get {
			return (IsOccupied
				&& PlayerIdFactoryMethod() == playerId);
		}
	}

	public bool IsAlliedToPlayer
	{
		get {
			// Because allianceId must be non-zero and above -1, only positive ids can match, and
			// own tiles are never counted as allied.
			return (IsOccupied
				&& !IsOccupiedByPlayer
				&& currentPlayer != null
				&& currentPlayer.alliance != null
				&& allianceId != 0
				&& allianceId > -1
				&& PlayerAllianceIdFactoryMethod() == allianceId);
		}
	}

	public bool? IsFriendToPlayer
	{
		get
		{
			// Passes only for another player's tile in a different positive alliance once
			// post-login data is loaded. The friend list is checked first, so an id in both lists
			// counts as a friend, and an id in neither list gives null.
			if (currentPlayer != null
				&& IsOccupied
				&& !IsOccupiedByPlayer
				&& currentPlayer.alliance != null
				&& allianceId != 0
				&& allianceId > -1
				&& PlayerAllianceIdFactoryMethod() != allianceId
				&& ApplicationVO.postLoginData != null
				&& ApplicationVO.postLoginData.result != null)
			{
				if (ApplicationVO.postLoginData.result.alliance_friend_ids.Contains(allianceId))
				{
					return true;
				}

				if (ApplicationVO.postLoginData.result.alliance_foe_ids.Contains(allianceId))
				{
					return false;
				}

				return null;
			}

			return null;
		}
	}

	public bool IsOutpost
	{
		get {
			return outpostType == "Outpost";
		}
	}

	public bool IsOutPostOccupiedByPlayer
	{
		get {
			return IsOutpost && IsOccupiedByPlayer;
		}
	}

	public bool HasPlayer
	{
		get {
			return playerId != 0;
		}
	}

	public bool HasAlliance
	{
		get {
			return HasPlayer && allianceId != 0 && allianceId > -1;
		}
	}

	public int WildCapacity
	{
		get {
			// Types with no entry in the manifest's wildness productions have a capacity of 0.
			return ManifestProxy.manifestVO.wildnessProductions.ContainsKey(type) ? ManifestProxy.manifestVO.wildnessProductions[type].GetWildnessProduction(level) : 0;
		}
	}
}
