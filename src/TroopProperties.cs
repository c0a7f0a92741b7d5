/*
 * Writes a troop's combat stats, load and upkeep into eight labels, each as a localized name plus
 * a formatted value. Both methods look up the troop's level in the city's unit_levels. Level 0 or
 * a missing entry uses the base stats from the troop manifest; any other level copies stats and
 * upkeep from that level's entry in the troop upgrade manifest. UpdateContentWithAdv repeats this
 * and adds the bonus attributes' life to the shown life, while every other value matches
 * UpdateContent.
 */
using UnityEngine;
using PrivetorUtilities;
using privetor;
using adv;
/// <summary>
/// 兵种属性
/// </summary>
public class TroopProperties : MonoBehaviour {
    public UILabel life;
    public UILabel defense;
    public UILabel attack;
    public UILabel ranged;
    public UILabel range;
    public UILabel speed;
    public UILabel load;
    public UILabel upkeep;

    /// <summary>
    /// 刷新一级属性
    /// </summary>
    /// <param name="vo"></param>
    public void UpdateContent(TroopManifestVO vo)
    {
		// Stays 0 when the city has no level recorded for this troop type, which selects the base
		// manifest stats.
		int troop_level = 0;
		
		privetor.TroopStatsVO stats = null;
		if (CityProxy.instance.City.unit_levels.ContainsKey(vo.type))
		{
			troop_level = CityProxy.instance.City.unit_levels[vo.type];
		}
		
		if (troop_level == 0)
		{
			stats = vo.stats;
			// Base upkeep comes from the manifest VO itself, not from its stats object; the
			// bracketed tag colors the number that follows.
			upkeep.text = DI18n.T("common.upkeep") + ": [fde2ac]"+ Utils.FormattedNumber(vo.upkeep);
		}
		else {
			// The upgrade manifest is indexed first by troop type and then by the current level,
			// so level 2 reads troopInfo[2].stats.
			TroopUpgradeManifestVO TroopUpgradeManifestVO= ManifestProxy.manifestVO.city_troopupgrades[vo.type];
			privetor.StatsVO upTroopStatsVO = TroopUpgradeManifestVO.troopInfo[troop_level].stats;
			
			// Upgrade values are copied field by field into a new object. Upkeep is not copied and
			// is shown directly from the upgrade stats instead.
			stats= new privetor.TroopStatsVO();
			stats.life = upTroopStatsVO.life;
			stats.defense = upTroopStatsVO.defense;
			stats.melee = upTroopStatsVO.melee;
			stats.ranged = upTroopStatsVO.ranged;
			stats.range = upTroopStatsVO.range;
			stats.speed = upTroopStatsVO.speed;
			stats.load = upTroopStatsVO.load;
			
			upkeep.text = DI18n.T("common.upkeep") + ": [fde2ac]"+ Utils.FormattedNumber(upTroopStatsVO.upkeep);
		}
		
		// Both branches leave stats set, so the labels below format whichever source was chosen.
		life.text = DI18n.T("common.life") + ": [fde2ac]" + Utils.FormattedNumber(stats.life);
        defense.text = DI18n.T("common.defense") + ": [fde2ac]" + Utils.FormattedNumber(stats.defense);
        attack.text = DI18n.T("common.melee-attack") + ": [fde2ac]" + Utils.FormattedNumber(stats.melee);
        ranged.text = DI18n.T("common.ranged-attack") + ": [fde2ac]" + Utils.FormattedNumber(stats.ranged);
		range.text = DI18n.T("common.ranged") + ": [fde2ac]" + Utils.FormattedNumber(stats.range);
		speed.text = DI18n.T("common.speed") + ": [fde2ac]" + Utils.FormattedNumber(stats.speed);
		load.text = DI18n.T("common.load") + ": [fde2ac]" + Utils.FormattedNumber(stats.load);
	}

    /// <summary>
    /// 兵种(升三转时)显示相应加成
    /// </summary>
    /// <param name="vo"></param>
    /// <param name="advAttr"></param>
    public void UpdateContentWithAdv(TroopManifestVO vo, AdvAttrs advAttr)
    {
		int troop_level = 0;
		
		privetor.TroopStatsVO stats = null;
		if (CityProxy.instance.City.unit_levels.ContainsKey(vo.type))
		{
			troop_level = CityProxy.instance.City.unit_levels[vo.type];
		}
		
		if (troop_level == 0)
		{
			stats = vo.stats;
			upkeep.text = DI18n.T("common.upkeep") + ": [fde2ac]"+ Utils.FormattedNumber(vo.upkeep);
		}
		else {
			TroopUpgradeManifestVO TroopUpgradeManifestVO= ManifestProxy.manifestVO.city_troopupgrades[vo.type];
			privetor.StatsVO upTroopStatsVO = TroopUpgradeManifestVO.troopInfo[troop_level].stats;
			
			stats = new privetor.TroopStatsVO();
			stats.life = upTroopStatsVO.life;
			stats.defense = upTroopStatsVO.defense;
			stats.melee = upTroopStatsVO.melee;
			stats.ranged = upTroopStatsVO.ranged;
			stats.range = upTroopStatsVO.range;
			stats.speed = upTroopStatsVO.speed;
			stats.load = upTroopStatsVO.load;
			
			upkeep.text = DI18n.T("common.upkeep") + ": [fde2ac]"+ Utils.FormattedNumber(upTroopStatsVO.upkeep);
		}
		
		// Only life includes the bonus, so base life 100 plus bonus life 20 shows 120.
		life.text = DI18n.T("common.life") + ": [fde2ac]" + Utils.FormattedNumber(stats.life + advAttr.life);
        defense.text = DI18n.T("common.defense") + ": [fde2ac]" + Utils.FormattedNumber(stats.defense);
        attack.text = DI18n.T("common.melee-attack") + ": [fde2ac]" + Utils.FormattedNumber(stats.melee);
        ranged.text = DI18n.T("common.ranged-attack") + ": [fde2ac]" + Utils.FormattedNumber(stats.ranged);
		range.text = DI18n.T("common.ranged") + ": [fde2ac]" + Utils.FormattedNumber(stats.range);
		speed.text = DI18n.T("common.speed") + ": [fde2ac]" + Utils.FormattedNumber(stats.speed);
		load.text = DI18n.T("common.load") + ": [fde2ac]" + Utils.FormattedNumber(stats.load);
	}
}
