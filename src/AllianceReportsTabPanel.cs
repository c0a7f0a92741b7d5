/*
 * Holds the report filter radios, the report table and an empty-list label. Each radio change
 * stores a category code and raises OnReportReadioSelectHandler, so a listener can read the new
 * filter.
 */
using System;

using UnityEngine;


public class AllianceReportsTabPanel : MonoBehaviour
{
    public UICheckbox cbxAll;
    public UICheckbox cbxIncoming;
    public UICheckbox cbxOutGoing;
    public UILabel    lblNoMsg;
    public TableView  tableView;
    public AllianceReportItem itemTemplate;
    public TableViewItemMore itemMoreTemplate;

    /// <summary>
    /// The category codes are -1 for all, 0 for incoming and 1 for outgoing; the panel starts at
    /// all.
    /// </summary>
    private int category = -1;

    public event System.EventHandler OnReportReadioSelectHandler;

    public void Start()
    {
        cbxAll.GetComponentInChildren<UILabel>().text = PrivetorUtilities.DI18n.T("dialogs.alliance-reports-all");
        cbxIncoming.GetComponentInChildren<UILabel>().text = PrivetorUtilities.DI18n.T("dialogs.alliance.incoming");
        cbxOutGoing.GetComponentInChildren<UILabel>().text = PrivetorUtilities.DI18n.T("dialogs.alliance.outgoing");
        lblNoMsg.text = PrivetorUtilities.DI18n.T("dialogs.message.nomessagetip");
    }

    private void SetState()
    {
    }

    private void OnRadioSelected()
    {
        // When no radio is checked, the previous category stays. The event args carry the category
        // as their row data, and a subscriber must exist because the event is raised directly.
        if (cbxAll.isChecked)
        {
            category = -1;
        }
        else if (cbxIncoming.isChecked)
        {
            category = 0;
        }
        else if (cbxOutGoing.isChecked)
        {
            category = 1;
        }
        OnReportReadioSelectHandler(this, new ListItem.ItemEventArgs(category, (int)ItemState.CLICKED_ITEM));
    }

    public int GetReportType()
    {
        // Returns the last category chosen, or -1 before any selection.
        return category;
    }

    public void SetEmpty(bool empty)
    {
        lblNoMsg.gameObject.SetActive(empty);
    }
}
