/*
 * Checks game state and reports finished achievements through GameSocial when a PureMVC
 * notification arrives. Execute takes exactly one branch, chosen by the body. The string
 * "building" compares CityProxy buildings with ManifestProxy level counts. The string "research"
 * compares PlayerProxy research levels with manifest maxima. A boxed int is compared with five
 * fixed thresholds, and "claimed" counts claimed quests. Each report is guarded by
 * IsAchievementCompleted returning false and sends 100.0, and a null or unmatched body does
 * nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using System;

/// <summary>
/// Reports achievements according to the body: "building", "research", "claimed", or an int amount
/// for the element thresholds.
/// </summary>
public class ReportGameCenterAchievement : SimpleCommand
{
	/// <summary>
	/// Each identifier below is used twice: first to ask IsAchievementCompleted, then to call
	/// ReportAchievementProgress with a full 100.0, so no partial progress is ever reported.
	/// </summary>
	private const string FIELD_BUILDING_5 = "YOUR_ACHIEVEMENT_ID_FIELD_BUILDING_5";
	private const string FIELD_BUILDING_10 = "YOUR_ACHIEVEMENT_ID_FIELD_BUILDING_10";
	private const string FIELD_BUILDING_15 = "YOUR_ACHIEVEMENT_ID_FIELD_BUILDING_15";
	private const string FIELD_BUILDING_20 = "YOUR_ACHIEVEMENT_ID_FIELD_BUILDING_20";
	private const string FIELD_BUILDING_30 = "YOUR_ACHIEVEMENT_ID_FIELD_BUILDING_30";
	private const string FIELD_BUILDING_IMPROVE = "YOUR_ACHIEVEMENT_ID_FIELD_BUILDING_IMPROVE";
	private const string CITY_BUILDING_1 = "YOUR_ACHIEVEMENT_ID_CITY_BUILDING_1";
	private const string CITY_BUILDING_2 = "YOUR_ACHIEVEMENT_ID_CITY_BUILDING_2";
	private const string CITY_BUILDING_3 = "YOUR_ACHIEVEMENT_ID_CITY_BUILDING_3";
	private const string CITY_BUILDING_MASTER = "YOUR_ACHIEVEMENT_ID_CITY_BUILDING_MASTER";
	private const string FORTRESS_IMPROVE = "YOUR_ACHIEVEMENT_ID_FORTRESS_IMPROVE";
	private const string DRAGON_KEEP_IMPROVE = "YOUR_ACHIEVEMENT_ID_DRAGON_KEEP_IMPROVE";
	private const string RESEARCH_UNLOCK = "YOUR_ACHIEVEMENT_ID_RESEARCH_UNLOCK";
	private const string RESEARCH_IMPROVE_1 = "YOUR_ACHIEVEMENT_ID_RESEARCH_IMPROVE_1";
	private const string RESEARCH_IMPROVE_2 = "YOUR_ACHIEVEMENT_ID_RESEARCH_IMPROVE_2";
	private const string RESEARCH_IMPROVE_3 = "YOUR_ACHIEVEMENT_ID_RESEARCH_IMPROVE_3";
	private const string RESEARCH_IMPROVE_MASTER = "YOUR_ACHIEVEMENT_ID_RESEARCH_IMPROVE_MASTER";
	private const string ELEMENT_SEEDS = "YOUR_ACHIEVEMENT_ID_ELEMENT_SEEDS";
	private const string ELEMENT_BULBS = "YOUR_ACHIEVEMENT_ID_ELEMENT_BULBS";
	private const string ELEMENT_STALKS = "YOUR_ACHIEVEMENT_ID_ELEMENT_STALKS";
	private const string ELEMENT_ROOTS = "YOUR_ACHIEVEMENT_ID_ELEMENT_ROOTS";
	private const string ELEMENT_GRAINS = "YOUR_ACHIEVEMENT_ID_ELEMENT_GRAINS";
	private const string QUEST_CHALLENGE_1 = "YOUR_ACHIEVEMENT_ID_QUEST_CHALLENGE_1";
	private const string QUEST_CHALLENGE_2 = "YOUR_ACHIEVEMENT_ID_QUEST_CHALLENGE_2";
	private const string QUEST_CHALLENGE_3 = "YOUR_ACHIEVEMENT_ID_QUEST_CHALLENGE_3";
	private const string QUEST_CHALLENGE_4 = "YOUR_ACHIEVEMENT_ID_QUEST_CHALLENGE_4";
	private const string QUEST_CHALLENGE_5 = "YOUR_ACHIEVEMENT_ID_QUEST_CHALLENGE_5";

	public ReportGameCenterAchievement ()
	{
	}
	
	/// <summary>
	/// The branches are tested in this order: "building", "research", int, "claimed". The tests are
	/// exclusive, so one notification triggers at most one group of checks.
	/// </summary>
	public override void Execute (INotification notification)
	{
		base.Execute (notification);
		
		if (notification.Body != null && notification.Body is string && (notification.Body as string) == "building") {
			// This one list feeds both the field-count tiers and the max-level scan below.
			IList<BuildingVO> fieldBuildings = CityProxy.GetInstance ().City.GetBuildingsByLocation ("field");
			// The else-if chain reports at most one field-count tier per call, the lowest one not
			// yet completed, so reaching 30 fields at once still takes several calls to report
			// every tier.
			if (fieldBuildings.Count >= 5 && !GameSocial.Instance.IsAchievementCompleted (FIELD_BUILDING_5)) {
				// For example, 12 fields with tier 5 already completed skip this branch and report
				// tier 10; 3 fields match no branch.
				GameSocial.Instance.ReportAchievementProgress (FIELD_BUILDING_5, 100.0);
			} else if (fieldBuildings.Count >= 10 && !GameSocial.Instance.IsAchievementCompleted (FIELD_BUILDING_10)) {
				GameSocial.Instance.ReportAchievementProgress (FIELD_BUILDING_10, 100.0);
			} else if (fieldBuildings.Count >= 15 && !GameSocial.Instance.IsAchievementCompleted (FIELD_BUILDING_15)) {
				GameSocial.Instance.ReportAchievementProgress (FIELD_BUILDING_15, 100.0);
			} else if (fieldBuildings.Count >= 20 && !GameSocial.Instance.IsAchievementCompleted (FIELD_BUILDING_20)) {
				GameSocial.Instance.ReportAchievementProgress (FIELD_BUILDING_20, 100.0);
			} else if (fieldBuildings.Count >= 30 && !GameSocial.Instance.IsAchievementCompleted (FIELD_BUILDING_30)) {
				GameSocial.Instance.ReportAchievementProgress (FIELD_BUILDING_30, 100.0);
			}
			// Counts field types that have at least one building at the last manifest level; the
			// break keeps duplicates of one type from counting twice.
			int fieldBuildingLevelCount = 0;
			// Skips the nested scan entirely once the improve achievement is done.
			if (!GameSocial.Instance.IsAchievementCompleted (FIELD_BUILDING_IMPROVE)) {
				for (int i = 0; i < BuildingConstants.FIELD_BUILDINGS.Length; i++) {
					for (int j = 0; j < fieldBuildings.Count; j++) {
						// A building counts as maxed when its level equals the manifest's
						// levels.Length - 1. With 21 level entries, level 20 is the top.
						if (fieldBuildings [j].type == BuildingConstants.FIELD_BUILDINGS [i]
							&& fieldBuildings [j].level == ManifestProxy.manifestVO.buildings [fieldBuildings [j].type].levels.Length - 1) {
							fieldBuildingLevelCount++;
							break;
						}
					}
				}
				// This requires one maxed building for every entry in FIELD_BUILDINGS. An empty
				// FIELD_BUILDINGS gives 0 == 0 and would report at once.
				if (fieldBuildingLevelCount == BuildingConstants.FIELD_BUILDINGS.Length) {
					GameSocial.Instance.ReportAchievementProgress (FIELD_BUILDING_IMPROVE, 100.0);
				}
			}
			// The city scan runs only while one of the four city tiers is still open.
			if (!GameSocial.Instance.IsAchievementCompleted (CITY_BUILDING_1)
				|| !GameSocial.Instance.IsAchievementCompleted (CITY_BUILDING_2)
				|| !GameSocial.Instance.IsAchievementCompleted (CITY_BUILDING_3)
				|| !GameSocial.Instance.IsAchievementCompleted (CITY_BUILDING_MASTER)) {
				// The city list is fetched only inside the guard, so fully completed city tiers
				// cost no lookup.
				IList<BuildingVO> cityBuildings = CityProxy.GetInstance ().City.GetBuildingsByLocation ("city");
				// This ends between 0 and CITY_BUILDINGS.Length, because each type counts at most
				// once.
				int cityBuildingLevelCount = 0;
				for (int i = 0; i < BuildingConstants.CITY_BUILDINGS.Length; i++) {
					for (int j = 0; j < cityBuildings.Count; j++) {
						if (cityBuildings [j].type == BuildingConstants.CITY_BUILDINGS [i]
							&& cityBuildings [j].level == ManifestProxy.manifestVO.buildings [cityBuildings [j].type].levels.Length - 1) {
							cityBuildingLevelCount++;
							break;
						}
					}
				}
				// As with fields, one tier is reported per call, starting from the lowest open
				// tier.
				if (!GameSocial.Instance.IsAchievementCompleted (CITY_BUILDING_1) && cityBuildingLevelCount >= 1) {
					GameSocial.Instance.ReportAchievementProgress (CITY_BUILDING_1, 100.0);
				} else if (!GameSocial.Instance.IsAchievementCompleted (CITY_BUILDING_2) && cityBuildingLevelCount >= 2) {
					GameSocial.Instance.ReportAchievementProgress (CITY_BUILDING_2, 100.0);
				} else if (!GameSocial.Instance.IsAchievementCompleted (CITY_BUILDING_3) && cityBuildingLevelCount >= 3) {
					GameSocial.Instance.ReportAchievementProgress (CITY_BUILDING_3, 100.0);
				} else if (!GameSocial.Instance.IsAchievementCompleted (CITY_BUILDING_MASTER) && cityBuildingLevelCount == BuildingConstants.CITY_BUILDINGS.Length) {
					// Master needs every city type maxed. If lower tiers are still open with that
					// count, they are reported first, on separate calls.
					GameSocial.Instance.ReportAchievementProgress (CITY_BUILDING_MASTER, 100.0);
				}
			}
			// GetBuildingByType may return nothing if the city has no Fortress; fortress.level is
			// then read unchecked.
			BuildingVO fortress = CityProxy.GetInstance ().City.GetBuildingByType ("Fortress");
			if (!GameSocial.Instance.IsAchievementCompleted (FORTRESS_IMPROVE)
				&& fortress.level == ManifestProxy.manifestVO.buildings ["Fortress"].levels.Length - 1) {
				GameSocial.Instance.ReportAchievementProgress (FORTRESS_IMPROVE, 100.0);
			}
			// Unlike the fortress check, a missing DragonKeep just leaves this achievement open.
			BuildingVO dragonKeep = CityProxy.GetInstance ().City.GetBuildingByType ("DragonKeep");
			if (!GameSocial.Instance.IsAchievementCompleted (DRAGON_KEEP_IMPROVE)
				&& dragonKeep != null && dragonKeep.level == ManifestProxy.manifestVO.buildings ["DragonKeep"].levels.Length - 1) {
				GameSocial.Instance.ReportAchievementProgress (DRAGON_KEEP_IMPROVE, 100.0);
			}
		} else if (notification.Body != null && notification.Body is string && (notification.Body as string) == "research") {
			// Unlock is judged by comparing the number of researched entries with the manifest
			// research list count.
			if (!GameSocial.Instance.IsAchievementCompleted (RESEARCH_UNLOCK)
				&& PlayerProxy.Instance.PlayerVO.research.Count == ManifestProxy.manifestVO.researchsList.Count) {
				// Only the number of entries is compared, not which researches they are.
				GameSocial.Instance.ReportAchievementProgress (RESEARCH_UNLOCK, 100.0);
			}
			// Counts researches whose stored level equals the manifest maximum for that key. A
			// value above the maximum does not count, because the test is equality.
			int researchLevelCount = 0;
			// research is iterated as string keys with int levels, so each research appears once.
			foreach (KeyValuePair<string, int> keyValuePair in PlayerProxy.Instance.PlayerVO.research) {
				// GetResearachMaxLv is looked up per key. The result feeds both the tier-1 report
				// and the count used by the chain below.
				if (keyValuePair.Value == ManifestProxy.manifestVO.GetResearachMaxLv (keyValuePair.Key)) {
					researchLevelCount++;
					// Any single maxed research reports tier 1 here, before the tiered chain
					// below.
					if (!GameSocial.Instance.IsAchievementCompleted (RESEARCH_IMPROVE_1)) {
						// IsAchievementCompleted is asked again for each maxed research, so
						// several maxed entries may each attempt this report.
						GameSocial.Instance.ReportAchievementProgress (RESEARCH_IMPROVE_1, 100.0);
					}
				} 
			}
			// This chain checks from the highest tier down, so one call reports only the best open
			// tier.
			if (!GameSocial.Instance.IsAchievementCompleted (RESEARCH_IMPROVE_MASTER)
				&& researchLevelCount == ManifestProxy.manifestVO.researchsList.Count) {
				// For example, 10 maxed out of a 10-entry researchsList reports master; 3 maxed
				// out of 10 falls through to tier 3, if that tier is open.
				GameSocial.Instance.ReportAchievementProgress (RESEARCH_IMPROVE_MASTER, 100.0);
			} else if (!GameSocial.Instance.IsAchievementCompleted (RESEARCH_IMPROVE_3)
				&& researchLevelCount >= 3) {
				GameSocial.Instance.ReportAchievementProgress (RESEARCH_IMPROVE_3, 100.0);
			} else if (!GameSocial.Instance.IsAchievementCompleted (RESEARCH_IMPROVE_2)
				&& researchLevelCount >= 2) {
				GameSocial.Instance.ReportAchievementProgress (RESEARCH_IMPROVE_2, 100.0);
			} else if (!GameSocial.Instance.IsAchievementCompleted (RESEARCH_IMPROVE_1)
				&& researchLevelCount >= 1) {
				// This branch is reached only when tier 1 still reads as open after the loop
				// above.
				GameSocial.Instance.ReportAchievementProgress (RESEARCH_IMPROVE_1, 100.0);
			}
		} else if (notification.Body != null && notification.Body is int) {
			// The int body is tested against every threshold on its own, so one large value such
			// as 5000 reports all five at once.
			if (!GameSocial.Instance.IsAchievementCompleted (ELEMENT_SEEDS)
				&& (int)notification.Body >= 50) {
				// The body is unboxed with a direct int cast; the is-int test above makes the cast
				// valid. A body of 49 reports nothing, and 300 reports seeds and bulbs.
				GameSocial.Instance.ReportAchievementProgress (ELEMENT_SEEDS, 100.0);
			}
			if (!GameSocial.Instance.IsAchievementCompleted (ELEMENT_BULBS)
				&& (int)notification.Body >= 250) {
				GameSocial.Instance.ReportAchievementProgress (ELEMENT_BULBS, 100.0);
			}
			if (!GameSocial.Instance.IsAchievementCompleted (ELEMENT_STALKS)
				&& (int)notification.Body >= 1000) {
				GameSocial.Instance.ReportAchievementProgress (ELEMENT_STALKS, 100.0);
			}
			if (!GameSocial.Instance.IsAchievementCompleted (ELEMENT_ROOTS)
				&& (int)notification.Body >= 2500) {
				GameSocial.Instance.ReportAchievementProgress (ELEMENT_ROOTS, 100.0);
			}
			if (!GameSocial.Instance.IsAchievementCompleted (ELEMENT_GRAINS)
				&& (int)notification.Body >= 5000) {
				GameSocial.Instance.ReportAchievementProgress (ELEMENT_GRAINS, 100.0);
			}
		} else if (notification.Body != null && notification.Body is string && (notification.Body as string) == "claimed") {
			// Quest tiers go from the lowest up, so one call reports only the lowest open tier
			// even when 150 quests are claimed.
			if (!GameSocial.Instance.IsAchievementCompleted (QUEST_CHALLENGE_1)
				&& PlayerProxy.Instance.PlayerVO.claimed_quests.Count >= 5) {
				// Thresholds are 5, 15, 30, 75 and 150 claimed quests. For example, 20 claimed
				// with tier 1 done reports tier 2 and stops there.
				GameSocial.Instance.ReportAchievementProgress (QUEST_CHALLENGE_1, 100.0);
			} else if (!GameSocial.Instance.IsAchievementCompleted (QUEST_CHALLENGE_2)
				&& PlayerProxy.Instance.PlayerVO.claimed_quests.Count >= 15) {
				GameSocial.Instance.ReportAchievementProgress (QUEST_CHALLENGE_2, 100.0);
			} else if (!GameSocial.Instance.IsAchievementCompleted (QUEST_CHALLENGE_3)
				&& PlayerProxy.Instance.PlayerVO.claimed_quests.Count >= 30) {
				GameSocial.Instance.ReportAchievementProgress (QUEST_CHALLENGE_3, 100.0);
			} else if (!GameSocial.Instance.IsAchievementCompleted (QUEST_CHALLENGE_4)
				&& PlayerProxy.Instance.PlayerVO.claimed_quests.Count >= 75) {
				GameSocial.Instance.ReportAchievementProgress (QUEST_CHALLENGE_4, 100.0);
			} else if (!GameSocial.Instance.IsAchievementCompleted (QUEST_CHALLENGE_5)
				&& PlayerProxy.Instance.PlayerVO.claimed_quests.Count >= 150) {
				GameSocial.Instance.ReportAchievementProgress (QUEST_CHALLENGE_5, 100.0);
			}
		} 
	}
}
