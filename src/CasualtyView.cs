/*
 * Fills a battle report popup with casualty rows. SetData first classifies the enemy from the
 * report. It then clones the CasualtyRow template once per casualty entry into the attacking
 * side's panel. The defending side's panel is either filled the same way or, for a boss enemy, its
 * column headers are swapped for a strength slider. The side labels and the template's visibility
 * are set last.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PrivetorUtilities;
using UnityEngine;

public class CasualtyView : AGenericPopPanel
{
	public UILabel attackerName;
	public UILabel defenderName;
	public UIDraggablePanel attackers;
	public UIDraggablePanel defenders;
	public UILabel titleName;
	public UILabel titleFought;
	public UILabel titleSurvived;
	public UISlider npcBossSlider;
	public UILabel npcBossDefeated;
	public UILabel npcBossTroopName;
	public GameObject CasualtyRow;
	private bool isNpc = false;
	private bool isNpcBoss = false;
	
	public CasualtyView() {}
	
	public override void SetData(object data) 
	{
		// update UI with data
		BattleReportVO report = data as BattleReportVO;
		// An enemy with a negative x or y location counts as non-player. For those, the defender
		// label uses a campaign task title built from the enemy's player_level.
		isNpc = report.Enemy.location.x < 0 || report.Enemy.location.y < 0;
		isNpcBoss = isNpc && report.Enemy.player_level == 10;
		
		// Rows stack downward 35 units apart: the first at y 0, the next at -35, then -70.
		float coordY = 0f;
		foreach(IList<string> detail in report.attacker.Casualties) {
			CreateRow(attackers, detail, coordY);
			coordY -= 35f;
		}
		if(isNpcBoss) {
			titleName.gameObject.SetActive(false);
			titleFought.gameObject.SetActive(false);
			titleSurvived.gameObject.SetActive(false);
			npcBossTroopName.gameObject.SetActive(true);
			npcBossSlider.gameObject.SetActive(true);
			npcBossTroopName.text = DI18n.T("dialogs.report.boss");
			// The slider shows the boss's remaining strength: survivors over troops fought, zero on
			// a wipe.
			if(report.defender.Survived == 0) {
				npcBossSlider.sliderValue = 0;
			}
			else {
				// Example: unit counts whose first entries are 40 and 60 give fought 100, and with
				// 25 survivors the slider reads 0.25.
				int fought = 0;
				foreach(int[] counts in report.defender.units.Values) {
					fought += counts[0];
				}
				npcBossSlider.sliderValue = (float)report.defender.Survived / fought;
			}
			npcBossDefeated.gameObject.SetActive((report.defender.Survived == 0) ? true : false);
			
		}
		else {
			titleName.gameObject.SetActive(true);
			titleFought.gameObject.SetActive(true);
			titleSurvived.gameObject.SetActive(true);
			npcBossTroopName.gameObject.SetActive(false);
			npcBossSlider.gameObject.SetActive(false);
			coordY = 0f;
			foreach(IList<string> detail in report.defender.Casualties) {
				CreateRow(defenders, detail, coordY);
				coordY -= 35f;
			}
		}
		attackerName.text = string.Format("{0} ({1})", DI18n.T("dialgos.report.attacker"), report.attacker.name);
		if(isNpc) {
			defenderName.text = string.Format("{0} ({1})", DI18n.T("dialgos.report.defender"), DI18n.T(string.Format("campaigns.task-{0}.title",report.Enemy.player_level)));
		}
		else {
			defenderName.text = string.Format("{0} ({1})", DI18n.T("dialgos.report.defender"), report.defender.name);
		}
		// hide the row, it is out of date.
		this.CasualtyRow.SetActive(false);
	}
	
	private void CreateRow(UIDraggablePanel dragPanel, IList<string> detail, float coordY) {
		// Each clone takes the template's active state at cloning time. It is parented under the
		// panel with unit scale and gets the detail list as its data.
		GameObject row = Instantiate(CasualtyRow) as GameObject;
		row.transform.parent = dragPanel.gameObject.transform;
		row.transform.localScale = new Vector3(1f, 1f, 1f);
		row.transform.localPosition = new Vector3(0f, coordY, 0f);
		row.GetComponent<CasualtyItem>().Data = detail;
	}
	
	override public void SetHandlers(Dictionary<string, Action<object>> handlers) {}
}
