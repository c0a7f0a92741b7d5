/*
 * Renders one AvA alliance battle report row in a table view. UpdateContent casts rowData to a
 * report and shows its time of day and its attacker and target names. It picks a win or fail icon
 * by comparing the winner with the player's AvA alliance id. ClickItem hands the same rowData to
 * clickItemHandler.
 */
using System;
using PrivetorUtilities;
using UnityEngine;

public class AvAAllianceReportItem : ListItem
{
	public static string TypeName = "AllianceReportItem";
	
	public UILabel lblDate;
	public UISprite attackIco;
	public UISprite attackEyeIco;
	public UILabel lblFrom;
	public UILabel lblFromName;
	public UILabel lblTo;
	public UILabel lblToName;
	public UISprite winIco;
	public UISprite failIco;
	public UISprite arrow;
	private AvAAllianceReportsResponse.ReportItem reportItem;
	
	public event EventHandler<ListItem.ItemEventArgs> OnReportHandler;
	
    public void Start()
	{
		this.lblFromName.text = string.Empty;
		this.lblToName.text = string.Empty;
		this.arrow.gameObject.SetActive(false);
    }
	
	public override string Type
	{
		get
		{
			return AvAAllianceReportItem.TypeName;
		}
	}
	
	public override void UpdateContent()
	{
		this.reportItem = this.rowData as AvAAllianceReportsResponse.ReportItem;
		
		// created_at is parsed as Unix seconds, and TimeSpan's Hours, Minutes and Seconds drop
		// whole days, leaving the UTC time of day; values of 9 or less get a leading zero, so
		// 90061 gives "01 : 01 : 01".
		long unixTimeStamp = Convert.ToInt64(this.reportItem.created_at);
		TimeSpan span = TimeSpan.FromSeconds(unixTimeStamp);
		this.lblDate.text = (span.Hours>9?span.Hours.ToString():"0"+span.Hours) + " : " + (span.Minutes>9?span.Minutes.ToString():"0"+span.Minutes) + " : " + (span.Seconds>9?span.Seconds.ToString():"0"+span.Seconds);
		
		this.attackIco.gameObject.SetActive(false);
		this.attackEyeIco.gameObject.SetActive(true);
		
		// The bracketed hex codes are NGUI colour tags that tint the name following them.
		StringFormatter.FormatTextFieldString(this.lblFrom, DI18n.T("common.from") + " : " + "[dc0100]" + this.reportItem.from_ava_player_name);
		
		// A zero target alliance id marks the target as a map point: its name is lowercased into
		// an "ava.map.<name>.name" key and translated, while otherwise the player name is shown as
		// it is.
		if(this.reportItem.to_ava_alliance_id == 0)
		{
			string point_name = DI18n.T("ava.map." + this.reportItem.to_ava_player_name.ToLower() + ".name");
			StringFormatter.FormatTextFieldString(this.lblTo, DI18n.T("common.to") + ": " +  "[00c300]" + point_name);
		}
		else
		{
			StringFormatter.FormatTextFieldString(this.lblTo, DI18n.T("common.to") + ": " +  "[00c300]" + this.reportItem.to_ava_player_name);
		}
		
		// Any winner value other than the player's own AvA alliance id shows the fail icon.
		if(this.reportItem.winner == AvAProxy.Instance.BattleDelegate.PlayerPlayer.ava_alliance_id)
		{
			this.winIco.gameObject.SetActive(true);
			this.failIco.gameObject.SetActive(false);
		}
		else
		{
			this.winIco.gameObject.SetActive(false);
			this.failIco.gameObject.SetActive(true);
		}
	}

	public event EventHandler<ListItem.ItemEventArgs> clickItemHandler;
	public void ClickItem()
	{
        this.clickItemHandler(this, new ListItem.ItemEventArgs(this.rowData, ListItem.ItemType.CLICK));
	}
}
