/*
 * Filter panel for AvA alliance reports with three checkboxes, for all, incoming and outgoing.
 * OnRadioSelected turns the checked box into category 0, 1 or 2, stores it for GetReportType and
 * raises OnReportReadioSelectHandler with it. SetEmpty toggles the no-message label.
 */
using System;
using PrivetorUtilities;
using UnityEngine;

public class AvAAllianceReportsTabPanel : MonoBehaviour
{
	public UICheckbox cbxAll;
	public UICheckbox cbxIncoming;
	public UICheckbox cbxOutGoing;
	public UILabel lblNoMsg;
	public TableView tableView;
	public AvAAllianceReportItem itemTemplate;
	public TableViewItemMore itemMoreTemplate;
	
	private int category = 0;
	
	public void Start()
	{
		this.cbxAll.GetComponentInChildren<UILabel>().text = DI18n.T("dialogs.alliance-reports-all");
		this.cbxIncoming.GetComponentInChildren<UILabel>().text = DI18n.T("dialogs.alliance.incoming");
		this.cbxOutGoing.GetComponentInChildren<UILabel>().text = DI18n.T("dialogs.alliance.outgoing");
		this.lblNoMsg.text = DI18n.T("dialogs.message.nomessagetip");
	}

	private void SetState()
	{
	}
	
	public event EventHandler OnReportReadioSelectHandler;
	private void OnRadioSelected()
	{
		// Boxes are checked in the order all, incoming, outgoing and the first checked one wins;
		// if none is checked, the previous category stays.
		if(this.cbxAll.isChecked)
		{
			this.category = 0;
		}
		else if(this.cbxIncoming.isChecked)
		{
			this.category = 1;
		}
		else if(this.cbxOutGoing.isChecked)
		{
			this.category = 2;
		}
		// The category travels boxed as the event's row data.
		this.OnReportReadioSelectHandler(this, new ListItem.ItemEventArgs(this.category, ListItem.ItemType.CLICK));
	}
	
	
	public int GetReportType()
	{
		return this.category;
	}
	
	public void SetEmpty(bool empty)
	{
		this.lblNoMsg.gameObject.SetActive(empty);
	}
}
