/*
 * Builds one side's view of an arena battle report. GetSelfArmyVM picks the attacker or defender
 * side relative to the report's owner. GetArmyVM copies that side's identity, troops and general
 * from report_detail and derives its win flag, medals and before/after ranks. Each call returns a
 * new instance.
 */
using System.Collections.Generic;

public class ArenaReportArmyVM
{
	public bool isSelf;
	
	public int playerId;
	public int medals;
	
	public bool isAttacker;
	public bool win;
	
	public string military;
	public string name;
	public string alliance_name;
	public int level;
	
	public int preRank;
	public int curRank;
	
	public GeneralVO general;	
	public ArenaProxy.ArenaReportVO.DragonStatus dragon;
	public Dictionary<string, int[]> units;

	public static ArenaReportArmyVM GetSelfArmyVM(ArenaProxy.ArenaReportVO report, bool self)
	{
		// The XOR selects the owner's own side when self is true and the opponent's side when
		// false: an owner who attacked, with self true, gives true^true=false, so attacker=true.
		return GetArmyVM(report, report.player_id == report.report_detail.attacker_id ^ self ? false : true);
	}
	
	public static ArenaReportArmyVM GetArmyVM(ArenaProxy.ArenaReportVO report, bool attacker)
	{
		ArenaReportArmyVM vm = new ArenaReportArmyVM();
		
		vm.isAttacker = attacker;
		// A side wins when challenger_win equals attacker: challenger_win=false with
		// attacker=false gives the defender win=true.
		vm.win = report.report_detail.challenger_win ^ attacker ? false : true;
		// The attacker gets 10 medals on a win and 5 on a loss; the defender always gets 0.
		vm.medals = vm.isAttacker ? (vm.win ? 10 : 5) : 0;
		
		// These locals hold the attacker's and the defender's ranks before the fight.
		int preRank = report.report_detail.attacker_rank; 
		int curRank = report.report_detail.defender_rank;
		
		int curRank2 = preRank;
		int preRank2 = curRank;
		
		// Ranks swap only when the challenger wins from a larger rank number or from rank 0. If
		// attacker 50 beats defender 10, the attacker ends at 10 and the defender at 50; otherwise
		// both keep their ranks.
		bool attackerWithHigherRank = report.report_detail.challenger_win && (preRank > curRank || preRank == 0);
		
		if (attackerWithHigherRank)
		{
			curRank2 = curRank;
			preRank2 = preRank;
		}
		
		if (attacker)
		{
			vm.playerId = report.report_detail.attacker_id;
			vm.name = report.report_detail.attacker_name;
			vm.alliance_name = report.report_detail.attacker_alliance_name;
			vm.level = report.report_detail.attacker_level;
			vm.military = report.report_detail.attacker_title;
			
			vm.preRank = preRank;
			vm.curRank = curRank2;
			
			vm.dragon = report.report_detail.attacker_troops.dragon;
			// general stays null when the report carries none; otherwise ConfigureTemplate runs
			// after the JSON load and the assistant lists are set.
			if (report.report_detail.attacker_troops.general != null)
			{
				vm.general = new GeneralVO();
				vm.general.LoadFromJson(report.report_detail.attacker_troops.general);
				
				// 解析新版将领卡牌
				vm.general.assistant_list = report.report_detail.attacker_troops.assistant_general;
				vm.general.assistantGeneralList = report.report_detail.attacker_troops.g_slot;
				
				// 额外属性计算
				GeneralManifestProxy.Instance.ConfigureTemplate(vm.general);					
			}
			else
			{
				vm.general = null;
			}
			vm.units = report.report_detail.attacker_troops.units;
		}
		else
		{
			vm.playerId = report.report_detail.defender_id;
			vm.name = report.report_detail.defender_name;
			vm.alliance_name = report.report_detail.defender_alliance_name;
			vm.level = report.report_detail.defender_level;
			vm.military = report.report_detail.defender_title;
			
			// The defender ends at attacker_rank only after a swap; otherwise it keeps
			// defender_rank.
			vm.preRank = curRank;
			vm.curRank = preRank2;
			
			vm.dragon = report.report_detail.defender_troops.dragon;
			if (report.report_detail.defender_troops.general != null)
			{
				vm.general = new GeneralVO();
				vm.general.LoadFromJson(report.report_detail.defender_troops.general);
				
				// 解析新版将领卡牌
				vm.general.assistant_list = report.report_detail.defender_troops.assistant_general;
				vm.general.assistantGeneralList = report.report_detail.defender_troops.g_slot;
				
				// 额外属性计算		
				GeneralManifestProxy.Instance.ConfigureTemplate(vm.general);							
			}
			else
			{
				vm.general = null;
			}
			vm.units = report.report_detail.defender_troops.units;
		}
		
		// This compares against the report owner's id, so it holds for whichever side the owner
		// fought on.
		vm.isSelf = report.player_id == vm.playerId;
		return vm;
	}
}
