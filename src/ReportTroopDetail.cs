/*
 * Fills one troop row of a report; SetData skips any unassigned label, so a row prefab may leave
 * out columns.
 */
using UnityEngine;

public class ReportTroopDetail : MonoBehaviour {

	[AutoBind]
	public UILabel lblName;
	
	[AutoBind]
	public UILabel lblLevel;
	
	[AutoBind]
	public UILabel lblInjured;

	[AutoBind]
	public UILabel lblSurvived;

	[AutoBind]
	public UILabel lblFought;
	
	public UILabel lblAdvLv;
	public UISprite advQuanlity;
	
	public void SetData( string name, string level, string injured, string survived, string fought )
	{
		if ( lblName != null )
			lblName.text = name;
		
		if ( lblLevel != null )
			lblLevel.text = level;
		
		if ( lblInjured != null )
			lblInjured.text = injured;

		if ( lblSurvived != null )
			lblSurvived.text = survived;
		
		if ( lblFought != null )
			lblFought.text = fought;
	}
	
	/// <summary>
	/// Returns early if either reference is unset. An advLv of -1 hides the advance group;
	/// otherwise 4 shows 5 at tier 1 and 5 shows 6 at tier 2.
	/// </summary>
	public void SetAdvInfo(int advLv)
	{
		if (lblAdvLv == null || advQuanlity == null)
			return;

		if (advLv == -1) 
		{
			lblAdvLv.transform.parent.gameObject.SetActive(false);
		}
		else
		{			
			lblAdvLv.transform.parent.gameObject.SetActive(true);
			lblAdvLv.text = (advLv+1).ToString();
			advQuanlity.spriteName = "troop_quanlity_" + (advLv/5+1);
		}
	}
}
