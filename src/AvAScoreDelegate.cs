/*
 * Derives the alliance-versus-alliance standings shown to the player from the owner proxy's board:
 * tile ownership in TilesTiles, tile type and level packed into MapData bytes, and the peer-group
 * alliance list. Scores, per-second score increments, the round total and per-alliance buff
 * fractions each sit in a cache that is refreshed at most once per server second. Each public
 * property refreshes its cache first and then hands back the shared field itself.
 * updateAllianceData pulls all the caches into display rows, while updateCurrentScoresOfPlayers
 * rebuilds the player ranking on the owner and sends a notification. Occupation points accrue as a
 * tile's per-second score times the seconds since its last_update_at.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AvAScoreDelegate
{
	/// <summary>
	/// Source of all board data; every refresh reads TilesTiles, MapData, PeerGroupAlliances and
	/// BattleDelegate.PlayerPlayer through it.
	/// </summary>
	private AvAProxy m_owner;

	/// <summary>
	/// Null until updateCurrentScores first runs; CleanUp and getAllianceScoreOfPlayer both test
	/// for that.
	/// </summary>
	private List<AvAProxy.AllianceScore> m_scores;

	private int m_totalScore;

	/// <summary>
	/// Server-second stamps, one per cache. A refresh runs only when the current server time is at
	/// least one second past its stamp, so with whole-second times each cache is rebuilt at most
	/// once per distinct second.
	/// </summary>
	private int m_lastScoreUpdateTime;

	private int m_lastTotalScoreUpdateTime;

	private int m_lastScoreIncrementUpdateTime;

	private int m_lastBuffsUpdateTime;

	/// <summary>
	/// Alliance id to points gained per second from the wild tiles it holds.
	/// </summary>
	private Dictionary<int, int> m_scoreIncrements = new Dictionary<int, int>();

	/// <summary>
	/// Alliance id to a summed buff fraction, for example 0.25, which updateAllianceData shows as
	/// 25. An alliance gets a key only when some source adds to it.
	/// </summary>
	private Dictionary<int, float> m_allianceAttackBuff = new Dictionary<int, float>();

	private Dictionary<int, float> m_allianceLifeBuff = new Dictionary<int, float>();

	private Dictionary<int, float> m_allianceDefenseBuff = new Dictionary<int, float>();

	private Dictionary<int, float> m_allianceSpeedBuff = new Dictionary<int, float>();

	/// <summary>
	/// Fixed fraction added for each active item boost of each kind, both to the buff maps and as
	/// an entry in getPlayerAllianceBuffs.
	/// </summary>
	private float m_attackItemBuff = 0.2f;

	private float m_defenseItemBuff = 0.2f;

	private float m_speedItemBuff = 0.2f;

	private float m_lifeItemBuff = 0.2f;

	/// <summary>
	/// Returns the entry for the player's own alliance, or a fresh empty AllianceScore when the
	/// list has none.
	/// </summary>
	public AvAProxy.AllianceScore CurrentScoreOfMyAlliance
	{
		get
		{
			this.updateCurrentScores();
			return this.getAllianceScoreOfPlayer();
		}
	}

	/// <summary>
	/// The returned list is the cache itself; the next refresh clears and refills it in place, so
	/// callers holding it see it change.
	/// </summary>
	public List<AvAProxy.AllianceScore> CurrentScores
	{
		get
		{
			this.updateCurrentScores();
			return this.m_scores;
		}
	}

	public int TotalScoreOfThisRound
	{
		get
		{
			this.updateTotalScore();
			return this.m_totalScore;
		}
	}

	public Dictionary<int, int> CurrentScoreIncrements
	{
		get
		{
			this.updateCurrentScoreIncrements();
			return this.m_scoreIncrements;
		}
	}

	public Dictionary<int, float> CurrentAttackBuff
	{
		get
		{
			this.updateAllianceBuffs();
			return this.m_allianceAttackBuff;
		}
	}

	public Dictionary<int, float> CurrentDefenseBuff
	{
		get
		{
			this.updateAllianceBuffs();
			return this.m_allianceDefenseBuff;
		}
	}

	public Dictionary<int, float> CurrentLifeBuff
	{
		get
		{
			this.updateAllianceBuffs();
			return this.m_allianceLifeBuff;
		}
	}

	public Dictionary<int, float> CurrentSpeedBuff
	{
		get
		{
			this.updateAllianceBuffs();
			return this.m_allianceSpeedBuff;
		}
	}

	public AvAScoreDelegate(AvAProxy owner)
	{
		this.m_owner = owner;
	}

	/// <summary>
	/// Empties the caches but leaves the timestamps alone, so a getter called again in the same
	/// server second returns the emptied data. If scores were never built, nothing is cleared, the
	/// buff and increment maps included.
	/// </summary>
	public void CleanUp()
	{
		if (this.m_scores == null)
		{
			return;
		}
		this.m_scores.Clear();
		this.m_scoreIncrements.Clear();
		this.m_allianceAttackBuff.Clear();
		this.m_allianceLifeBuff.Clear();
		this.m_allianceDefenseBuff.Clear();
		this.m_allianceSpeedBuff.Clear();
	}

	/// <summary>
	/// Fills the caller's list with one display row per peer-group alliance, with every value as a
	/// string. The list is cleared first and stays empty while the peer group is not loaded. The
	/// three refreshes run first so the rows read current caches, and any value that is absent
	/// reads as "0".
	/// </summary>
	public void updateAllianceData(List<AvAProxy.OverviewAllianceInfo> allianceData)
	{
		allianceData.Clear();
		this.updateCurrentScores();
		this.updateCurrentScoreIncrements();
		this.updateAllianceBuffs();
		if (this.m_owner.PeerGroupAlliances != null && this.m_owner.PeerGroupAlliances.alliances != null)
		{
			foreach (AvAProxy.Alliance alliance in this.m_owner.PeerGroupAlliances.alliances)
			{
				bool flag = alliance.id == this.m_owner.BattleDelegate.PlayerPlayer.ava_alliance_id;
				AvAProxy.OverviewAllianceInfo overviewAllianceInfo = new AvAProxy.OverviewAllianceInfo(flag);
				overviewAllianceInfo.m_alliance = alliance;
				overviewAllianceInfo.m_score = "0";
				for (int i = 0; i < this.m_scores.Count; i++)
				{
					if (this.m_scores[i].allianceId == alliance.id)
					{
						overviewAllianceInfo.m_score = string.Empty + this.m_scores[i].score;
						break;
					}
				}
				overviewAllianceInfo.m_scoreIncrement = "0";
				if (this.m_scoreIncrements.ContainsKey(alliance.id))
				{
					overviewAllianceInfo.m_scoreIncrement = string.Empty + this.m_scoreIncrements[alliance.id];
				}
				overviewAllianceInfo.m_attackBuff = "0";
				if (this.m_allianceAttackBuff.ContainsKey(alliance.id))
				{
					// Buff fractions become truncated whole percentages, so 0.25 gives "25".
					overviewAllianceInfo.m_attackBuff = string.Empty + (int)(this.m_allianceAttackBuff[alliance.id] * 100f);
				}
				overviewAllianceInfo.m_lifeBuff = "0";
				if (this.m_allianceLifeBuff.ContainsKey(alliance.id))
				{
					overviewAllianceInfo.m_lifeBuff = string.Empty + (int)(this.m_allianceLifeBuff[alliance.id] * 100f);
				}
				overviewAllianceInfo.m_defenseBuff = "0";
				if (this.m_allianceDefenseBuff.ContainsKey(alliance.id))
				{
					overviewAllianceInfo.m_defenseBuff = string.Empty + (int)(this.m_allianceDefenseBuff[alliance.id] * 100f);
				}
				overviewAllianceInfo.m_speedBuff = "0";
				if (this.m_allianceSpeedBuff.ContainsKey(alliance.id))
				{
					overviewAllianceInfo.m_speedBuff = string.Empty + (int)(this.m_allianceSpeedBuff[alliance.id] * 100f);
				}
				overviewAllianceInfo.m_buffs = new List<AvAProxy.OverviewAllianceInfo.Buff>();
				// Only the player's own alliance gets the itemised buff list; every other row
				// keeps an empty one.
				if (flag)
				{
					overviewAllianceInfo.m_buffs = this.getPlayerAllianceBuffs(alliance.id);
				}
				// The player's alliance goes to the front, and the rest follow peer-group order.
				if (flag)
				{
					allianceData.Insert(0, overviewAllianceInfo);
				}
				else
				{
					allianceData.Add(overviewAllianceInfo);
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the owner's PlayerRankData from scratch on every call, with no throttle, scoring
	/// each player on the board by stored score plus occupation points. It also points the owner's
	/// PlayerRank at the local player's entry. When TilesTiles is null nothing changes and no
	/// notification is sent.
	/// </summary>
	public void updateCurrentScoresOfPlayers()
	{
		AvABattleDelegate.Tiles tilesTiles = this.m_owner.BattleDelegate.TilesTiles;
		if (tilesTiles != null)
		{
			this.m_owner.PlayerRankData = new List<AvAProxy.OverviewPlayerRank>();
			foreach (AvABattleDelegate.Player player in tilesTiles.players)
			{
				AvAProxy.OverviewPlayerRank overviewPlayerRank = new AvAProxy.OverviewPlayerRank();
				overviewPlayerRank.m_name = player.name;
				overviewPlayerRank.m_score = player.score + this.getTileOccupationScore(player.id, tilesTiles.wilds);
				if (this.m_owner.PeerGroupAlliances != null && this.m_owner.PeerGroupAlliances.alliances != null)
				{
					foreach (AvAProxy.Alliance alliance in this.m_owner.PeerGroupAlliances.alliances)
					{
						if (alliance.id == player.ava_alliance_id)
						{
							// A player whose alliance is not in the peer group keeps the default
							// flag.
							overviewPlayerRank.m_flag = alliance.flag;
							break;
						}
					}
				}
				this.m_owner.PlayerRankData.Add(overviewPlayerRank);
				if (player.id == this.m_owner.BattleDelegate.PlayerPlayer.id)
				{
					this.m_owner.PlayerRank = overviewPlayerRank;
				}
			}
			// Exchange sort into descending score order; the cost grows with the square of the
			// player count.
			for (int i = 0; i < this.m_owner.PlayerRankData.Count - 1; i++)
			{
				for (int j = i + 1; j < this.m_owner.PlayerRankData.Count; j++)
				{
					if (this.m_owner.PlayerRankData[i].m_score < this.m_owner.PlayerRankData[j].m_score)
					{
						AvAProxy.OverviewPlayerRank value = this.m_owner.PlayerRankData[i];
						this.m_owner.PlayerRankData[i] = this.m_owner.PlayerRankData[j];
						this.m_owner.PlayerRankData[j] = value;
					}
				}
			}
			// Ranks run from 1 by position, so players with equal scores still get different
			// ranks.
			for (int k = 0; k < this.m_owner.PlayerRankData.Count; k++)
			{
				this.m_owner.PlayerRankData[k].m_rank = k + 1;
			}
			this.m_owner.SendNotification("avaUpdatePlayerRankScore");
		}
	}

	private AvAProxy.AllianceScore getAllianceScoreOfPlayer()
	{
		AvAProxy.AllianceScore result = new AvAProxy.AllianceScore();
		if (this.m_scores != null)
		{
			foreach (AvAProxy.AllianceScore allianceScore in this.m_scores)
			{
				if (allianceScore.allianceId == this.m_owner.BattleDelegate.PlayerPlayer.ava_alliance_id)
				{
					result = allianceScore;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// The round total is score_rate times the current round's length in seconds, multiplied as
	/// long and cast to int: a rate of 10 over a 3600-second round gives 36000. Without a
	/// flow-control delegate or a time state, the 10000000 set below stays.
	/// </summary>
	private void updateTotalScore()
	{
		int currentServerTime = ApplicationVO.CurrentServerTime;
		if (currentServerTime - this.m_lastTotalScoreUpdateTime < 1)
		{
			return;
		}
		this.m_lastTotalScoreUpdateTime = currentServerTime;
		this.m_totalScore = 10000000;
		if (this.m_owner.FlowControlDelegate != null)
		{
			AvAFlowControlDelegate.TimeState state = this.m_owner.FlowControlDelegate.State;
			if (state != null)
			{
				AvAProxy.Round round = this.m_owner.AvAStatus.rounds[state.curRound];
				this.m_totalScore = (int)((long)this.m_owner.AvAStatus.score_rate * (round.end_at - round.begin_at));
			}
		}
	}

	/// <summary>
	/// Rebuilds m_scores, where each alliance's score is its init_score plus its players' stored
	/// scores and occupation points. For example, init_score 100 and players with 40 and 60, one of
	/// them holding a tile worth 2 per second that was last updated 10 seconds ago, give 100 + 40 +
	/// 60 + 20 = 220. When TilesTiles is null the list is left empty.
	/// </summary>
	private void updateCurrentScores()
	{
		int currentServerTime = ApplicationVO.CurrentServerTime;
		if (currentServerTime - this.m_lastScoreUpdateTime < 1)
		{
			return;
		}
		this.m_lastScoreUpdateTime = currentServerTime;
		if (this.m_scores == null)
		{
			this.m_scores = new List<AvAProxy.AllianceScore>();
		}
		else
		{
			this.m_scores.Clear();
		}
		AvABattleDelegate.Tiles tilesTiles = this.m_owner.BattleDelegate.TilesTiles;
		AvAProxy.AllianceResult peerGroupAlliances = this.m_owner.PeerGroupAlliances;
		if (tilesTiles != null)
		{
			// Alliance id to the sum of its players' scores, keyed by each player's
			// ava_alliance_id.
			Dictionary<int, int> dictionary = new Dictionary<int, int>();
			foreach (AvABattleDelegate.Player player in tilesTiles.players)
			{
				if (!dictionary.ContainsKey(player.ava_alliance_id))
				{
					dictionary[player.ava_alliance_id] = 0;
				}
				dictionary[player.ava_alliance_id] += player.score + this.getTileOccupationScore(player.id, tilesTiles.wilds);
			}
			// Alliances in the peer group with no players on the board still get a zero entry, so
			// every alliance appears. Until the peer group is loaded, only the players' alliances
			// are listed.
			if (peerGroupAlliances != null && peerGroupAlliances.alliances != null)
			{
				foreach (AvAProxy.Alliance alliance in peerGroupAlliances.alliances)
				{
					if (!dictionary.ContainsKey(alliance.id))
					{
						dictionary[alliance.id] = 0;
					}
				}
			}
			// Entries follow dictionary enumeration, not score order.
			foreach (KeyValuePair<int, int> allianceTotal in dictionary)
			{
				AvAProxy.AllianceScore allianceScore = new AvAProxy.AllianceScore();
				allianceScore.allianceId = allianceTotal.Key;
				allianceScore.allianceName = string.Empty;
				if (this.m_owner.PeerGroupAlliances != null && this.m_owner.PeerGroupAlliances.alliances != null)
				{
					foreach (AvAProxy.Alliance alliance in this.m_owner.PeerGroupAlliances.alliances)
					{
						if (alliance.id == allianceScore.allianceId)
						{
							allianceScore.allianceName = alliance.name;
							allianceScore.flag = alliance.flag;
							// init_score is the starting point, and the board total is added on
							// top below. An alliance missing from the peer group gets no
							// init_score and takes the generated name.
							allianceScore.score = alliance.init_score;
							break;
						}
					}
				}
				if (string.IsNullOrEmpty(allianceScore.allianceName))
				{
					allianceScore.allianceName = "Unknown Id " + allianceScore.allianceId;
				}
				allianceScore.score += allianceTotal.Value;
				this.m_scores.Add(allianceScore);
			}
		}
	}

	/// <summary>
	/// Sums, per owning alliance, the per-second score of each wild tile. Unlike the buff refresh,
	/// a null TilesTiles leaves the previous increments in place.
	/// </summary>
	private void updateCurrentScoreIncrements()
	{
		int currentServerTime = ApplicationVO.CurrentServerTime;
		if (currentServerTime - this.m_lastScoreIncrementUpdateTime < 1)
		{
			return;
		}
		this.m_lastScoreIncrementUpdateTime = currentServerTime;
		AvABattleDelegate.Tiles tilesTiles = this.m_owner.BattleDelegate.TilesTiles;
		if (tilesTiles != null)
		{
			if (this.m_scoreIncrements == null)
			{
				this.m_scoreIncrements = new Dictionary<int, int>();
			}
			else
			{
				this.m_scoreIncrements.Clear();
			}
			foreach (AvABattleDelegate.Tile tile in tilesTiles.wilds)
			{
				// A tile maps to MapData by the index y + x * AVA_COLS. The byte's high four bits
				// give the type and its low four bits the level.
				int num = tile.y + tile.x * MapConstants.AVA_COLS;
				byte b = this.m_owner.MapData[num];
				int type = (b >> 4) % 16;
				int level = b % 16;
				if (!this.m_scoreIncrements.ContainsKey(tile.ava_alliance_id))
				{
					this.m_scoreIncrements[tile.ava_alliance_id] = 0;
				}
				this.m_scoreIncrements[tile.ava_alliance_id] += this.tileScoreIncrement(type, level);
			}
		}
	}

	/// <summary>
	/// Rebuilds the four buff maps from three sources in order: the buff tiles each alliance holds,
	/// active item boosts, and the local player's alliance-base research, which goes only to the
	/// player's own alliance. For example, two attack tiles whose row value is 0.05 plus an active
	/// attack boost give 0.05 + 0.05 + 0.2 = 0.3. The maps are cleared even when TilesTiles is
	/// null.
	/// </summary>
	private void updateAllianceBuffs()
	{
		int currentServerTime = ApplicationVO.CurrentServerTime;
		if (currentServerTime - this.m_lastBuffsUpdateTime < 1)
		{
			return;
		}
		this.m_lastBuffsUpdateTime = currentServerTime;
		AvABattleDelegate.Tiles tilesTiles = this.m_owner.BattleDelegate.TilesTiles;
		this.m_allianceAttackBuff.Clear();
		this.m_allianceLifeBuff.Clear();
		this.m_allianceDefenseBuff.Clear();
		this.m_allianceSpeedBuff.Clear();
		if (tilesTiles != null)
		{
			foreach (AvABattleDelegate.Tile tile in tilesTiles.wilds)
			{
				int num = tile.y + tile.x * MapConstants.AVA_COLS;
				byte b = this.m_owner.MapData[num];
				int type = (b >> 4) % 16;
				// The level is passed on, but buffTilePerc reads one value per type, so every
				// level of a type counts the same; types 0 and 1 add no buff here.
				int level = b % 16;
				// Type 4 (LifeTile) adds to life and type 5 (SpeedTile) to speed, as buffTilePerc
				// reads their rows.
				if (type == 2)
				{
					if (!this.m_allianceAttackBuff.ContainsKey(tile.ava_alliance_id))
					{
						this.m_allianceAttackBuff[tile.ava_alliance_id] = 0f;
					}
					this.m_allianceAttackBuff[tile.ava_alliance_id] += this.buffTilePerc(type, level);
				}
				else if (type == 3)
				{
					if (!this.m_allianceDefenseBuff.ContainsKey(tile.ava_alliance_id))
					{
						this.m_allianceDefenseBuff[tile.ava_alliance_id] = 0f;
					}
					this.m_allianceDefenseBuff[tile.ava_alliance_id] += this.buffTilePerc(type, level);
				}
				else if (type == 4)
				{
					if (!this.m_allianceLifeBuff.ContainsKey(tile.ava_alliance_id))
					{
						this.m_allianceLifeBuff[tile.ava_alliance_id] = 0f;
					}
					this.m_allianceLifeBuff[tile.ava_alliance_id] += this.buffTilePerc(type, level);
				}
				else if (type == 5)
				{
					if (!this.m_allianceSpeedBuff.ContainsKey(tile.ava_alliance_id))
					{
						this.m_allianceSpeedBuff[tile.ava_alliance_id] = 0f;
					}
					this.m_allianceSpeedBuff[tile.ava_alliance_id] += this.buffTilePerc(type, level);
				}
			}
		}
		// Item boosts last until their *_at server time. Each active boost adds a fixed 0.2 for
		// its alliance. None is counted until the peer group is loaded.
		for (int i = 0; this.m_owner.PeerGroupAlliances != null && i < this.m_owner.PeerGroupAlliances.alliances.Count; i++)
		{
			AvAProxy.AllianceBoost boost = this.m_owner.PeerGroupAlliances.alliances[i].boost;
			if (boost != null)
			{
				if (boost.attack_at > currentServerTime)
				{
					if (!this.m_allianceAttackBuff.ContainsKey(this.m_owner.PeerGroupAlliances.alliances[i].id))
					{
						this.m_allianceAttackBuff[this.m_owner.PeerGroupAlliances.alliances[i].id] = 0f;
					}
					this.m_allianceAttackBuff[this.m_owner.PeerGroupAlliances.alliances[i].id] += this.m_attackItemBuff;
				}
				if (boost.defense_at > currentServerTime)
				{
					if (!this.m_allianceDefenseBuff.ContainsKey(this.m_owner.PeerGroupAlliances.alliances[i].id))
					{
						this.m_allianceDefenseBuff[this.m_owner.PeerGroupAlliances.alliances[i].id] = 0f;
					}
					this.m_allianceDefenseBuff[this.m_owner.PeerGroupAlliances.alliances[i].id] += this.m_defenseItemBuff;
				}
				if (boost.speed_at > currentServerTime)
				{
					if (!this.m_allianceSpeedBuff.ContainsKey(this.m_owner.PeerGroupAlliances.alliances[i].id))
					{
						this.m_allianceSpeedBuff[this.m_owner.PeerGroupAlliances.alliances[i].id] = 0f;
					}
					this.m_allianceSpeedBuff[this.m_owner.PeerGroupAlliances.alliances[i].id] += this.m_speedItemBuff;
				}
				if (boost.life_at > currentServerTime)
				{
					if (!this.m_allianceLifeBuff.ContainsKey(this.m_owner.PeerGroupAlliances.alliances[i].id))
					{
						this.m_allianceLifeBuff[this.m_owner.PeerGroupAlliances.alliances[i].id] = 0f;
					}
					this.m_allianceLifeBuff[this.m_owner.PeerGroupAlliances.alliances[i].id] += this.m_lifeItemBuff;
				}
			}
		}
		// A research at level zero is skipped. Every other research is looked up by its name and
		// level, and only rows in the "ava" category count, with melee feeding the attack map.
		if (PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base && AllianceBaseProxy.Instance.AllianceBaseInstanceVO != null)
		{
			foreach (string researchName in AllianceBaseProxy.Instance.AllianceBaseInstanceVO.researches.Keys)
			{
				if (AllianceBaseProxy.Instance.AllianceBaseInstanceVO.researches[researchName] != 0)
				{
					KBN.DataTable.DataTable dT_ALLIANCE_RESEARCH_LIST = AllianceBaseCSV.DT_ALLIANCE_RESEARCH_LIST;
					string[] keys = new string[]
					{
						researchName,
						AllianceBaseProxy.Instance.AllianceBaseInstanceVO.researches[researchName].ToString()
					};
					CSV_Research_List item = dT_ALLIANCE_RESEARCH_LIST.GetItem<CSV_Research_List>(keys);
					if (item.category == "ava")
					{
						if (item.defense != 0f)
						{
							if (!this.m_allianceDefenseBuff.ContainsKey(this.m_owner.BattleDelegate.PlayerPlayer.ava_alliance_id))
							{
								this.m_allianceDefenseBuff[this.m_owner.BattleDelegate.PlayerPlayer.ava_alliance_id] = 0f;
							}
							this.m_allianceDefenseBuff[this.m_owner.BattleDelegate.PlayerPlayer.ava_alliance_id] += item.defense;
						}
						if (item.melee != 0f)
						{
							if (!this.m_allianceAttackBuff.ContainsKey(this.m_owner.BattleDelegate.PlayerPlayer.ava_alliance_id))
							{
								this.m_allianceAttackBuff[this.m_owner.BattleDelegate.PlayerPlayer.ava_alliance_id] = 0f;
							}
							this.m_allianceAttackBuff[this.m_owner.BattleDelegate.PlayerPlayer.ava_alliance_id] += item.melee;
						}
						if (item.life != 0f)
						{
							if (!this.m_allianceLifeBuff.ContainsKey(this.m_owner.BattleDelegate.PlayerPlayer.ava_alliance_id))
							{
								this.m_allianceLifeBuff[this.m_owner.BattleDelegate.PlayerPlayer.ava_alliance_id] = 0f;
							}
							this.m_allianceLifeBuff[this.m_owner.BattleDelegate.PlayerPlayer.ava_alliance_id] += item.life;
						}
						if (item.speed != 0f)
						{
							if (!this.m_allianceSpeedBuff.ContainsKey(this.m_owner.BattleDelegate.PlayerPlayer.ava_alliance_id))
							{
								this.m_allianceSpeedBuff[this.m_owner.BattleDelegate.PlayerPlayer.ava_alliance_id] = 0f;
							}
							this.m_allianceSpeedBuff[this.m_owner.BattleDelegate.PlayerPlayer.ava_alliance_id] += item.speed;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns 0 unless the owner classes the type as a buff tile. Otherwise it returns the value
	/// column of that type's row, and any buff type other than 2, 3 or 4 reads the "speedtile" row;
	/// level plays no part.
	/// </summary>
	private float buffTilePerc(int type, int level)
	{
		if (this.m_owner.isBuffTile(type))
		{
			if (type == 2)
			{
				return CSVReader.DT_AVA_Tile.GetItem<CSV_Tile>(new string[]
				{
					"attacktile"
				}).value;
			}
			if (type == 3)
			{
				return CSVReader.DT_AVA_Tile.GetItem<CSV_Tile>(new string[]
				{
					"defensetile"
				}).value;
			}
			if (type == 4)
			{
				return CSVReader.DT_AVA_Tile.GetItem<CSV_Tile>(new string[]
				{
					"lifetile"
				}).value;
			}
			return CSVReader.DT_AVA_Tile.GetItem<CSV_Tile>(new string[]
			{
				"speedtile"
			}).value;
		}
		return 0f;
	}

	/// <summary>
	/// Types 0 and 1 are the wonders, 2 to 4 map to named rows, and every other type falls back to
	/// the "speedtile" row.
	/// </summary>
	private int tileScoreIncrement(int type, int level)
	{
		// level is not used, so the score depends on the type alone.
		if (type == 0)
		{
			return CSVReader.DT_AVA_Tile.GetItem<CSV_Tile>(new string[]
			{
				"greatwonder"
			}).score;
		}
		if (type == 1)
		{
			return CSVReader.DT_AVA_Tile.GetItem<CSV_Tile>(new string[]
			{
				"wonder"
			}).score;
		}
		if (type == 2)
		{
			return CSVReader.DT_AVA_Tile.GetItem<CSV_Tile>(new string[]
			{
				"attacktile"
			}).score;
		}
		if (type == 3)
		{
			return CSVReader.DT_AVA_Tile.GetItem<CSV_Tile>(new string[]
			{
				"defensetile"
			}).score;
		}
		if (type == 4)
		{
			return CSVReader.DT_AVA_Tile.GetItem<CSV_Tile>(new string[]
			{
				"lifetile"
			}).score;
		}
		return CSVReader.DT_AVA_Tile.GetItem<CSV_Tile>(new string[]
		{
			"speedtile"
		}).score;
	}

	/// <summary>
	/// Points the tile at (x, y) has earned since last_update_at: its per-second score times the
	/// elapsed seconds, so 3 per second over 20 seconds gives 60. Only the first match counts, and
	/// the result is 0 when no wild tile has those coordinates.
	/// </summary>
	public int getTileOccupationScore(int x, int y, List<AvABattleDelegate.Tile> wilds)
	{
		int currentServerTime = ApplicationVO.CurrentServerTime;
		foreach (AvABattleDelegate.Tile tile in wilds)
		{
			if (tile.x == x && tile.y == y)
			{
				int num = tile.y + tile.x * MapConstants.AVA_COLS;
				byte b = this.m_owner.MapData[num];
				int type = (b >> 4) % 16;
				int level = b % 16;
				return this.tileScoreIncrement(type, level) * (currentServerTime - tile.last_update_at);
			}
		}
		return 0;
	}

	/// <summary>
	/// Sums the same accrual over every wild tile whose ava_player_id matches, giving 0 when the
	/// player holds none.
	/// </summary>
	private int getTileOccupationScore(int playerId, List<AvABattleDelegate.Tile> wilds)
	{
		int score = 0;
		int currentServerTime = ApplicationVO.CurrentServerTime;
		foreach (AvABattleDelegate.Tile tile in wilds)
		{
			if (tile.ava_player_id == playerId)
			{
				int tileIndex = tile.y + tile.x * MapConstants.AVA_COLS;
				byte b = this.m_owner.MapData[tileIndex];
				int type = (b >> 4) % 16;
				int level = b % 16;
				score += this.tileScoreIncrement(type, level) * (currentServerTime - tile.last_update_at);
			}
		}
		return score;
	}

	/// <summary>
	/// Maps a tile type name to a localized label, and any name other than the three listed gets
	/// the speed label. getPlayerAllianceBuffs matches on this label to merge tile buffs into
	/// existing entries.
	/// </summary>
	private string typeOffset(string type)
	{
		if (type == "AttackTile")
		{
			return PrivetorUtilities.DI18n.T("common.attack");
		}
		if (type == "DefenseTile")
		{
			return PrivetorUtilities.DI18n.T("common.defense");
		}
		if (type == "LifeTile")
		{
			return PrivetorUtilities.DI18n.T("common.life");
		}
		return PrivetorUtilities.DI18n.T("common.speed");
	}

	/// <summary>
	/// Itemises the buffs shown for the player's alliance: research entries first (m_source 1,
	/// m_timeLeft 2), then tile buffs, then one entry for each active item boost with its seconds
	/// remaining. Research comes from the local player's alliance base whatever allianceId is
	/// passed.
	/// </summary>
	private List<AvAProxy.OverviewAllianceInfo.Buff> getPlayerAllianceBuffs(int allianceId)
	{
		List<AvAProxy.OverviewAllianceInfo.Buff> list = new List<AvAProxy.OverviewAllianceInfo.Buff>();
		if (PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base && AllianceBaseProxy.Instance.AllianceBaseInstanceVO != null)
		{
			foreach (string researchName in AllianceBaseProxy.Instance.AllianceBaseInstanceVO.researches.Keys)
			{
				if (AllianceBaseProxy.Instance.AllianceBaseInstanceVO.researches[researchName] != 0)
				{
					CSV_Research_List item = AllianceBaseCSV.DT_ALLIANCE_RESEARCH_LIST.GetItem<CSV_Research_List>(new string[]
					{
						researchName,
						AllianceBaseProxy.Instance.AllianceBaseInstanceVO.researches[researchName].ToString()
					});
					if (item.category == "ava")
					{
						if (item.defense != 0f)
						{
							list.Add(new AvAProxy.OverviewAllianceInfo.Buff
							{
								m_type = PrivetorUtilities.DI18n.T("common.defense"),
								m_buff = item.defense,
								m_source = 1,
								m_timeLeft = 2
							});
						}
						if (item.melee != 0f)
						{
							list.Add(new AvAProxy.OverviewAllianceInfo.Buff
							{
								m_type = PrivetorUtilities.DI18n.T("common.attack"),
								m_buff = item.melee,
								m_source = 1,
								m_timeLeft = 2
							});
						}
						if (item.life != 0f)
						{
							list.Add(new AvAProxy.OverviewAllianceInfo.Buff
							{
								m_type = PrivetorUtilities.DI18n.T("common.life"),
								m_buff = item.life,
								m_source = 1,
								m_timeLeft = 2
							});
						}
						if (item.speed != 0f)
						{
							list.Add(new AvAProxy.OverviewAllianceInfo.Buff
							{
								m_type = PrivetorUtilities.DI18n.T("common.speed"),
								m_buff = item.speed,
								m_source = 1,
								m_timeLeft = 2
							});
						}
					}
				}
			}
		}
		AvABattleDelegate.Tiles tilesTiles = this.m_owner.BattleDelegate.TilesTiles;
		if (tilesTiles != null)
		{
			foreach (AvABattleDelegate.Tile tile in tilesTiles.wilds)
			{
				if (tile.ava_alliance_id == allianceId)
				{
					int tileIndex = tile.y + tile.x * MapConstants.AVA_COLS;
					byte b = this.m_owner.MapData[tileIndex];
					int type = (b >> 4) % 16;
					if (this.m_owner.isBuffTile(type))
					{
						int level = b % 16;
						// A tile adds to the first entry with the same label, whether research or
						// an earlier tile. Defense research of 0.1 plus two defense tiles at 0.05
						// therefore give one 0.2 entry that keeps m_source 1; only an unmatched
						// tile starts an entry with m_source 0.
						string buffLabel = this.typeOffset(this.m_owner.getTileType2(type));
						int i;
						for (i = 0; i < list.Count; i++)
						{
							if (list[i].m_type == buffLabel)
							{
								list[i].m_buff += this.buffTilePerc(type, level);
								break;
							}
						}
						// i equals list.Count only when the loop found no entry with this label.
						if (i == list.Count)
						{
							string tileType = this.m_owner.getTileType2(type);
							list.Add(new AvAProxy.OverviewAllianceInfo.Buff
							{
								m_type = this.typeOffset(tileType),
								m_buff = this.buffTilePerc(type, level),
								m_source = 0,
								m_timeLeft = 0
							});
						}
					}
				}
			}
		}
		int currentServerTime = ApplicationVO.CurrentServerTime;
		// Relies on PeerGroupAlliances and its alliances being non-null, which updateAllianceData
		// checks before calling.
		for (int j = 0; j < this.m_owner.PeerGroupAlliances.alliances.Count; j++)
		{
			if (this.m_owner.PeerGroupAlliances.alliances[j].id == allianceId)
			{
				AvAProxy.AllianceBoost boost = this.m_owner.PeerGroupAlliances.alliances[j].boost;
				if (boost != null)
				{
					// Item boosts are never merged, so each active one is its own entry; an
					// attack_at 90 seconds ahead gives m_timeLeft 90.
					if (boost.attack_at > currentServerTime)
					{
						list.Add(new AvAProxy.OverviewAllianceInfo.Buff
						{
							m_type = PrivetorUtilities.DI18n.T("common.attack"),
							m_buff = this.m_attackItemBuff,
							m_source = 1,
							m_timeLeft = boost.attack_at - currentServerTime
						});
					}
					if (boost.defense_at > currentServerTime)
					{
						list.Add(new AvAProxy.OverviewAllianceInfo.Buff
						{
							m_type = PrivetorUtilities.DI18n.T("common.defense"),
							m_buff = this.m_defenseItemBuff,
							m_source = 1,
							m_timeLeft = boost.defense_at - currentServerTime
						});
					}
					if (boost.speed_at > currentServerTime)
					{
						list.Add(new AvAProxy.OverviewAllianceInfo.Buff
						{
							m_type = PrivetorUtilities.DI18n.T("common.speed"),
							m_buff = this.m_speedItemBuff,
							m_source = 1,
							m_timeLeft = boost.speed_at - currentServerTime
						});
					}
					if (boost.life_at > currentServerTime)
					{
						list.Add(new AvAProxy.OverviewAllianceInfo.Buff
						{
							m_type = PrivetorUtilities.DI18n.T("common.life"),
							m_buff = this.m_lifeItemBuff,
							m_source = 1,
							m_timeLeft = boost.life_at - currentServerTime
						});
					}
				}
				break;
			}
		}
		return list;
	}
}
