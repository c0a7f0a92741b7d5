/*
 * Fills one tournament troop row from a troop record: icon, localized name, trained count, power,
 * bonus multiplier and score. Power comes from the troop upgrade table for the player's current
 * level when one applies, and otherwise from the base troop manifest. The score shown is also
 * stored in Score.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class TournamentTroopItem : MonoBehaviour
{
	public UILabel typeLabel;
	public UILabel trainedLabel;
	public UILabel scroeLabel;

	public UILabel powerLabel;
	public UILabel numLabel;
	public UILabel bonusLabel;
	public LoadTexture image;

	public TournamentResponseVO.TournamentTroopVO troopVO;
	public GameObject obj;
	private int _score;

	public void UpdateContent(TournamentResponseVO.TournamentTroopVO vo)
	{
		troopVO = vo;
		image.spriteName = vo.unit_type.ToLower();
		typeLabel.text = DI18n.T("troops."+vo.unit_type.ToLower()+".name");
		trainedLabel.text = DI18n.T("common.trained")+": "+ vo.trained.ToString();
		// Might stays 0 when the troop type has no manifest entry. The upgrade table is used only
		// for a non-zero level that has an entry for this type.
		TroopManifestVO manifestVO = ManifestProxy.manifestVO.GetTroopManifestVO(vo.unit_type);
		int might = 0;
		if(manifestVO!=null)
		{
			TroopUpgradeProxy troopUpgradeProxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
			int level = troopUpgradeProxy.GetTroopLevelInfoByTroopType(vo.unit_type);
			if(level!=0 && ManifestProxy.manifestVO.city_troopupgrades.ContainsKey(vo.unit_type))
			{
				TroopUpgradeManifestVO troopupgrade = ManifestProxy.manifestVO.city_troopupgrades[vo.unit_type];
				might = troopupgrade.troopInfo[level].stats.might;
			}
			else
			{
				might = manifestVO.might;
			}
		}
		powerLabel.text = DI18n.T("common.power")+": "+might;
		numLabel.text = "x"+vo.bonus_point;
		bonusLabel.text = DI18n.T("common.bonus");
		// The score is trained * might * bonus. For example, 10 trained at might 5 with bonus 2
		// gives 100.
		scroeLabel.text = DI18n.T("common.score")+": [0B9654]"+ vo.trained * might*vo.bonus_point;
		Score = vo.trained * might*vo.bonus_point;
		// The bonus object is hidden for a multiplier of 1 or less and shown otherwise, so a
		// reused row reflects the current multiplier.
		if(vo.bonus_point<=1)
		{
			obj.SetActive(false);
		}
		else
		{
			obj.SetActive(true);
		}
	}
	public int Score
	{
		get 
		{
			return _score;
		}
		set 
		{
			_score = value;
		}
	}
}
