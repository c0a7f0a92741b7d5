/*
 * Shows the dialog holding the two sides' short battle info, a table of round items and a
 * jump-to-top button. Awake sets the versus sprite and the localized no-detail text, and OnGotoTop
 * raises gotoTopHandler only when one is attached.
 */
using System;
using PrivetorUtilities;
using UnityEngine;

public class ReportRoundDetailsDialog : MonoBehaviour {
	public ReportBattleShortInfo	selfInfo;
	public ReportBattleShortInfo	enemyInfo;

	public TableView tableView;
	public ReportRound RoundItem_T;
	public LoadTexture versus;

	public UIImageButton gotoTop;
	public UILabel emptyBattle;
	
	public EventHandler gotoTopHandler;
	
	private void Awake() {	
		versus.spriteName = "report_vs";
		emptyBattle.text = DI18n.T("battlereport.nodetail");
		}
	
	public void OnGotoTop() {
		if(this.gotoTopHandler != null)
			gotoTopHandler(this, EventArgs.Empty);
	}
}
