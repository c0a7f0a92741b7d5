/*
 * Battle report that also computes troop recovery amounts and ruby costs from the manifest's
 * recovery rate and discount bands. The integer constants name the recovery states.
 */
using System;
using System.Collections.Generic;

public class BattleReportVO : BaseReportVO
{
	public const int TROOP_RECOVERY_EXPIRED = -1;
	public const int TROOP_RECOVERY = 0;
	public const int TROOP_RECOVERED = 1;
	public const int TROOP_RECOVERY_NOTHING = 2;

	public bool sanctuary;
	public string dragon_winner;
	public Dictionary<string, float> dragon_winner_buff;
	public Dictionary<string, float> dragon_loser_buff;
	
	public string[] items;
	public Dictionary<string,int> dropped_items;
	public bool isWin;
	
	public Dictionary<string, int> RecoverTroopUnits()
	{
		Dictionary<string, int> recoverUnits = new Dictionary<string, int>();
		
		Dictionary<string, int[]> units = Self.SelfUnits;
			
		if(units != null)
		{
			foreach(KeyValuePair<string, int[]> unit in units)
			{
				// The base count is index 0 minus index 1, and also minus index 2 when present;
				// for example, [100, 30, 10] at rate 0.5 gives 60, then 30.
				int num = unit.Value[0] - unit.Value[1];
				
				if(unit.Value.Length > 2) num -= unit.Value[2];
				
				int value = CalcRecoverableQuantity(num);
				
				// Entries that round down to zero or below are left out.
				if (value > 0)
				{
					recoverUnits.Add(unit.Key, value);
				}
			}
		}

		return recoverUnits;
	}

	public static int CalcRecoverableRubies(List<SelectedTroopsVO> units)
	{
		decimal diamond = new decimal(0);

		foreach (SelectedTroopsVO item in units)
		{
			decimal troopDiamond = new decimal(0);

			TroopManifestVO tManifest = ManifestProxy.manifestVO.GetTroopManifestVO(item.troop_name);
			troopDiamond = (decimal)tManifest.recovery_ruby * (decimal)item.you_want;

			// The bands must be in ascending order. A count below a band's start stops with no
			// further discount, and an end of 0 marks an open-ended last band.
			foreach (TroopRecoveryDiscount discount in ManifestProxy.manifestVO.troop_recovery_settings.discounts)
			{
				if (item.you_want < discount.start) // out of range
				{
					break;
				}

				if (item.you_want <= discount.end) // in the range
				{
					troopDiamond = troopDiamond * discount.discount;
					break;
				}

				if (discount.end == 0) // in the last range
				{
					troopDiamond = troopDiamond * discount.discount;
					break;
				}
			}

			// The cost is rounded up for each troop; for example, ruby 2, want 150 and an open
			// band with discount 0.8 give 300, then 240.
			diamond += Math.Ceiling(troopDiamond);
		}

		return Convert.ToInt32(diamond);
	}

	public int CalcRecoverableQuantity(int amount)
	{
		double rate = ManifestProxy.manifestVO.troop_recovery_settings.recovery_rate;
		return (int)Math.Floor(amount * rate);
	}
}
