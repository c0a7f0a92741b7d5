/*
 * Fills one spy summary row with fixed headings and the fought, survived and injured spy counts.
 */
using UnityEngine;

public class ReportSpyHead : MonoBehaviour {
	public UILabel lblSpyTitle;
	public UILabel lblTroopTitle;
	public UILabel lblSurvivedTitle;
	public UILabel lblFoughtTitle;
	public UILabel lblInjuredTitle;
	
	public UILabel lblTroop;
	public UILabel lblFought;
	public UILabel lblInjured;
	public UILabel lblSurvived;

	/// <summary>
	/// attacker picks the heading key; the injured heading and count are filled only when self is
	/// true and are blank otherwise.
	/// </summary>
	public void UpdateUI(bool attacker, bool self, int fought, int survived, int injured) {
		lblSpyTitle.text = attacker ? PrivetorUtilities.DI18n.T( "dialgos.report.attacker" ) : PrivetorUtilities.DI18n.T( "dialgos.report.defender" );		
		lblTroopTitle.text = PrivetorUtilities.DI18n.T( "common.troops" );

		lblSurvivedTitle.text = PrivetorUtilities.DI18n.T( "common.survived" );
		lblFoughtTitle.text = PrivetorUtilities.DI18n.T( "common.fought" );
		lblInjuredTitle.text = self ? PrivetorUtilities.DI18n.T( "common.injured" ) : string.Empty;

		lblTroop.text = PrivetorUtilities.DI18n.T( "troops." + TroopConstants.SPY.ToLower() + ".name" );
		lblSurvived.text = PrivetorUtilities.Utils.FormattedNumber( survived );
		lblFought.text = PrivetorUtilities.Utils.FormattedNumber( fought );
		lblInjured.text = self ? PrivetorUtilities.Utils.FormattedNumber( injured ) : string.Empty;
	}
}
