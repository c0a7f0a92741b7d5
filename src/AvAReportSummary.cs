/*
 * Fills a battle summary card. The header labels come from the current player's data, and each
 * entry of the report's dead_units map adds one table row. The card's layout height and its
 * background are then stretched to fit the filled table.
 */
using UnityEngine;
using System.Collections.Generic;
using PrivetorUtilities;

public class AvAReportSummary : MonoBehaviour {
	public GameObject head;
	public GameObject troopDetailHeadbar;
	public ReportTable troopDetailTable;
	public GameObject troopDetailTemplate;
	public GameObject RecoverTemplate;
	
	public UISprite sprBackground;
	
	public void SetData(AvASummaryReportVO report)
	{
		head.transform.Find("lblPlayerName").GetComponent<UILabel>().text = PlayerProxy.Instance.PlayerVO.name;
		head.transform.Find("lblcityName").GetComponent<UILabel>().text = PlayerProxy.Instance.PlayerVO.name;
		head.transform.Find("lblallianceName").GetComponent<UILabel>().text = PlayerProxy.Instance.PlayerVO.alliance.name;
		
		//Troop Detail
		GameObject headbarItem = troopDetailTable.Create(this.troopDetailHeadbar);
		headbarItem.transform.Find("lblTroopsTitle").GetComponent<UILabel>().text = DI18n.T("common.troops");
		headbarItem.transform.Find("lblInjuredTitle").GetComponent<UILabel>().text = string.Empty;
		headbarItem.transform.Find("lblSurvivedTitle").GetComponent<UILabel>().text = DI18n.T("common.survived");
		headbarItem.transform.Find("lblFoughtTitle").GetComponent<UILabel>().text = DI18n.T("common.fought");
		
		// Each value array is read by position: index 0 is shown as fought, index 1 as survived
		// and index 3 as the level, so every array needs at least four entries.
		foreach(KeyValuePair<string, int[]> item in report.dead_units) {
			GameObject instObj = troopDetailTable.Create(troopDetailTemplate);
			instObj.transform.Find("name").GetComponent<UILabel>().text = DI18n.T("troops." + item.Key + ".name");
			Utils.Trunk(instObj.transform.Find("name").GetComponent<UILabel>(), 120);
			int lv = item.Value[3];
			// A level of zero or below leaves the label empty, but the colour for that level is
			// still applied.
			instObj.transform.Find("level").GetComponent<UILabel>().text = lv<=0 ? "" : DI18n.T("common.level-abbreviation") + lv.ToString();
			instObj.transform.Find("level").GetComponent<UILabel>().color = NGUITools.ParseColor(TroopConstants.ColorByLv(lv), 0);
			
			instObj.transform.Find("injured").GetComponent<UILabel>().text = "";
			instObj.transform.Find("survived").GetComponent<UILabel>().text = Utils.FormattedNumber(item.Value[1]);
			instObj.transform.Find("fought").GetComponent<UILabel>().text = Utils.FormattedNumber(item.Value[0]);
		}
		
		// The card height runs from the card origin to the bottom of the table. Example: a table
		// at y -200 with 300 units of rows gives 500; a background at y -20 is then scaled to 480,
		// so both end at the same place.
		float newHeight = Mathf.Abs(troopDetailTable.transform.localPosition.y) + troopDetailTable.TotalHeight();
		gameObject.GetComponent<ReportLayout>().height = newHeight;
		Vector3 v = sprBackground.transform.localScale;
		v.y = newHeight - Mathf.Abs(sprBackground.transform.localPosition.y);
		sprBackground.transform.localScale = v;
	}
}
